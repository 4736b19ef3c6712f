using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents Planet barcode.
	/// </summary>
	public class PdfPlanetBarcode : PdfPostalBarcode
	{
		/// <summary>
		/// Creates an instance of Planet barcode.
		/// </summary>
		public PdfPlanetBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of Planet barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfPlanetBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode parameters.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			startSymbol = stopSymbol = '*';
			enableCheckSum = true;
			allowedSymbols = "0123456789";
			// Either 12 or 14 digits are accepted; anything else fails length validation.
			requiredLength = new int[] { 12, 14 };
			// Five bars per digit; 2 is a tall bar and 1 is a short one. Each digit has exactly
			// three tall bars.
			symbolPatterns['0'] = new LineDictionary('0', 0, new byte[] { 1, 1, 2, 2, 2 });
			symbolPatterns['1'] = new LineDictionary('1', 1, new byte[] { 2, 2, 2, 1, 1 });
			symbolPatterns['2'] = new LineDictionary('2', 2, new byte[] { 2, 2, 1, 2, 1 });
			symbolPatterns['3'] = new LineDictionary('3', 3, new byte[] { 2, 2, 1, 1, 2 });
			symbolPatterns['4'] = new LineDictionary('4', 4, new byte[] { 2, 1, 2, 2, 1 });
			symbolPatterns['5'] = new LineDictionary('5', 5, new byte[] { 2, 1, 2, 1, 2 });
			symbolPatterns['6'] = new LineDictionary('6', 6, new byte[] { 2, 1, 1, 2, 2 });
			symbolPatterns['7'] = new LineDictionary('7', 7, new byte[] { 1, 2, 2, 2, 1 });
			symbolPatterns['8'] = new LineDictionary('8', 8, new byte[] { 1, 2, 2, 1, 2 });
			symbolPatterns['9'] = new LineDictionary('9', 9, new byte[] { 1, 2, 1, 2, 2 });
			// Start and stop are both a single tall frame bar.
			symbolPatterns['*'] = new LineDictionary('*', 0, new byte[] { 2 });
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
				// The sum is plain, so digit order does not matter.
				for (int count = data.Length - 1; count >= 0; count--)
				{
					int dataDigit = data[count] - 48;
					checkSum = checkSum + (dataDigit);
				}
				// Gives the digit that brings the total up to a multiple of ten. Example: sum 37
				// gives 3.
				if ((checkSum % 10) == 0)
				{
					checkSumSymbols[0] = '0';
				}
				else
				{
					checkSumSymbols[0] = (char)('0' + (10 - (checkSum % 10)));
				}
				return checkSumSymbols;
			}
			return null;
		}
	}
}
