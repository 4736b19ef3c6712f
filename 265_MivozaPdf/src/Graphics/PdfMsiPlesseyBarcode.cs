using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents MSI Plessey barcode.
	/// </summary>
	public class PdfMsiPlesseyBarcode : Pdf1DBarcode
	{
		/// <summary>
		/// Creates an instance of MSI Plessey barcode.
		/// </summary>
		public PdfMsiPlesseyBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of MSI Plessey barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfMsiPlesseyBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode parameters.
		/// </summary>
		protected override void Initialize()
		{
			// Start and stop use code points outside the digit range so they cannot collide with
			// data.
			startSymbol = (char)254;
			stopSymbol = (char)255;
			enableCheckSum = true;
			allowedSymbols = "0123456789";
			// There is no gap between characters; patterns are drawn back to back.
			intercharacterGapSize = 0;
			// Every digit has eight elements, and each narrow/wide pair stands for one bit.
			symbolPatterns['0'] = new RegistrySettings('0', 0, new byte[] { 1, 2, 1, 2, 1, 2, 1, 2 });
			symbolPatterns['1'] = new RegistrySettings('1', 1, new byte[] { 1, 2, 1, 2, 1, 2, 2, 1 });
			symbolPatterns['2'] = new RegistrySettings('2', 2, new byte[] { 1, 2, 1, 2, 2, 1, 1, 2 });
			symbolPatterns['3'] = new RegistrySettings('3', 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1 });
			symbolPatterns['4'] = new RegistrySettings('4', 4, new byte[] { 1, 2, 2, 1, 1, 2, 1, 2 });
			symbolPatterns['5'] = new RegistrySettings('5', 5, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1 });
			symbolPatterns['6'] = new RegistrySettings('6', 6, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2 });
			symbolPatterns['7'] = new RegistrySettings('7', 7, new byte[] { 1, 2, 2, 1, 2, 1, 2, 1 });
			symbolPatterns['8'] = new RegistrySettings('8', 8, new byte[] { 2, 1, 1, 2, 1, 2, 1, 2 });
			symbolPatterns['9'] = new RegistrySettings('9', 9, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1 });
			symbolPatterns[(char)254] = new RegistrySettings((char)254, 0, new byte[] { 2, 1 });
			symbolPatterns[(char)255] = new RegistrySettings((char)255, 0, new byte[] { 1, 2, 1 });
		}

		/// <summary>
		/// Gets barcode checksum symbols.
		/// </summary>
		/// <returns>Returns array of barcode checksum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				char[] checkSumSymbols = new char[1];
				int checkSum = 0;
				int position = 2;
				// Weights run 2 through 7 from the rightmost digit, wrapping back to 2 after 7.
				for (int count = data.Length - 1; count >= 0; count--)
				{
					int dataDigit = data[count] - '0';
					checkSum = checkSum + (dataDigit * position);
					position++;
					if (position > 7)
					{
						position = 2;
					}
				}
				// A zero remainder maps to '0' instead of computing 11 - 0.
				if ((checkSum % 11) == 0)
				{
					checkSumSymbols[0] = '0';
				}
				else if ((checkSum % 11) == 1)
				{
					// A check value of 11 - 1 = 10 is written as the two digits "10".
					checkSumSymbols = new char[] { '1', '0' };
				}
				else
				{
					checkSumSymbols[0] = (char)('0' + (11 - (checkSum % 11)));
				}
				return checkSumSymbols;
			}
			return null;
		}
	}
}
