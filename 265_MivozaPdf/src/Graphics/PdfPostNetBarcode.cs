/*
 * Configures the PostNet postal barcode: 5, 9 or 11 digits, a single '*' bar at each end, and one
 * mod-10 check digit taken from the plain digit sum. Bar drawing and length checks come from the
 * base classes, and this class supplies only the settings, the bar table and the check digit.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PostNet barcode.
	/// </summary>
	public class PdfPostNetBarcode : PdfPostalBarcode
	{
		/// <summary>
		/// Creates an instance of PostNet barcode.
		/// </summary>
		public PdfPostNetBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of PostNet barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfPostNetBarcode(string data)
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
			requiredLength = new int[] { 5, 9, 11 };
			// Five bars per digit, each equal to the Planet pattern for the same digit with 1 and
			// 2 swapped, so every digit here has two 2s and three 1s.
			symbolPatterns['0'] = new LineDictionary('0', 0, new byte[] { 2, 2, 1, 1, 1 });
			symbolPatterns['1'] = new LineDictionary('1', 1, new byte[] { 1, 1, 1, 2, 2 });
			symbolPatterns['2'] = new LineDictionary('2', 2, new byte[] { 1, 1, 2, 1, 2 });
			symbolPatterns['3'] = new LineDictionary('3', 3, new byte[] { 1, 1, 2, 2, 1 });
			symbolPatterns['4'] = new LineDictionary('4', 4, new byte[] { 1, 2, 1, 1, 2 });
			symbolPatterns['5'] = new LineDictionary('5', 5, new byte[] { 1, 2, 1, 2, 1 });
			symbolPatterns['6'] = new LineDictionary('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			symbolPatterns['7'] = new LineDictionary('7', 7, new byte[] { 2, 1, 1, 1, 2 });
			symbolPatterns['8'] = new LineDictionary('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			symbolPatterns['9'] = new LineDictionary('9', 9, new byte[] { 2, 1, 2, 1, 1 });
			symbolPatterns['*'] = new LineDictionary('*', 0, new byte[] { 2 });
		}

		/// <summary>
		/// Gets barcode checksum symbol.
		/// </summary>
		/// <returns>Returns array of barcode checksum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				char[] checkSumSymbols = new char[1];
				int checkSum = 0;
				// An unweighted digit sum (48 is the code of '0'), so scanning from the end gives
				// the same total as scanning from the start.
				for (int count = data.Length - 1; count >= 0; count--)
				{
					int dataDigit = data[count] - 48;
					checkSum = checkSum + (dataDigit);
				}
				// A remainder of 0 needs its own case because 10 - 0 would give 10, which is not
				// one digit. For example, "12345" sums to 15, remainder 5, check digit '5'; a sum
				// of 20 gives '0'.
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
			// Null when enableCheckSum is false, so callers must read null as no check digit.
			return null;
		}
	}
}
