/*
 * Configures the RM4SCC postal barcode: digits and uppercase letters, '(' and ')' framing bars,
 * and one check character picked from a 6×6 table. Each symbol's check value packs a row number in
 * its high byte and a column number in its low byte. GetCheckSumSymbols sums both parts over the
 * data, reduces each sum mod 6 and reads the table cell. The KIX subclass clears the framing bars
 * and returns no checksum; the Singapore Post subclass inherits everything unchanged.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents RM4SCC barcode.
	/// </summary>
	public class PdfRm4sccBarcode : PdfPostalBarcode
	{
		/// <summary>
		/// Indexed [row][column] by the two mod-6 sums. Each cell holds the symbol whose own check
		/// value encodes that row and column, so the check character is always a valid data symbol.
		/// </summary>
		private char[][] checkSumTable;

		/// <summary>
		/// Creates an instance of RM4SCC barcode.
		/// </summary>
		public PdfRm4sccBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of RM4SCC barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfRm4sccBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes barcode parameters.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			startSymbol = '(';
			stopSymbol = ')';
			enableCheckSum = true;
			allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

			// Built here, so an override that skips base.Initialize() leaves this null, and
			// GetCheckSumSymbols then fails while enableCheckSum is true.
			checkSumTable = new char[6][];
			checkSumTable[0] = new char[] { 'Z', 'U', 'V', 'W', 'X', 'Y' };
			checkSumTable[1] = new char[] { '5', '0', '1', '2', '3', '4' };
			checkSumTable[2] = new char[] { 'B', '6', '7', '8', '9', 'A' };
			checkSumTable[3] = new char[] { 'H', 'C', 'D', 'E', 'F', 'G' };
			checkSumTable[4] = new char[] { 'N', 'I', 'J', 'K', 'L', 'M' };
			checkSumTable[5] = new char[] { 'T', 'O', 'P', 'Q', 'R', 'S' };

			// Check values are row * 256 + column, with both parts in 0..5. For example, '0' is
			// 257 (row 1, column 1) and '5' is 256 (row 1, column 0), which matches
			// checkSumTable[1][1] and checkSumTable[1][0].
			symbolPatterns['0'] = new LineDictionary('0', 257, new byte[] { 0, 0, 2, 2 });
			symbolPatterns['1'] = new LineDictionary('1', 258, new byte[] { 0, 6, 3, 2 });
			symbolPatterns['2'] = new LineDictionary('2', 259, new byte[] { 0, 6, 2, 3 });
			symbolPatterns['3'] = new LineDictionary('3', 260, new byte[] { 6, 0, 3, 2 });
			symbolPatterns['4'] = new LineDictionary('4', 261, new byte[] { 6, 0, 2, 3 });
			symbolPatterns['5'] = new LineDictionary('5', 256, new byte[] { 6, 6, 3, 3 });
			symbolPatterns['6'] = new LineDictionary('6', 513, new byte[] { 0, 3, 6, 2 });
			symbolPatterns['7'] = new LineDictionary('7', 514, new byte[] { 0, 2, 0, 2 });
			symbolPatterns['8'] = new LineDictionary('8', 515, new byte[] { 0, 2, 6, 3 });
			symbolPatterns['9'] = new LineDictionary('9', 516, new byte[] { 6, 3, 0, 2 });
			symbolPatterns['A'] = new LineDictionary('A', 517, new byte[] { 6, 3, 6, 3 });
			symbolPatterns['B'] = new LineDictionary('B', 512, new byte[] { 6, 2, 0, 3 });
			symbolPatterns['C'] = new LineDictionary('C', 769, new byte[] { 0, 3, 2, 6 });
			symbolPatterns['D'] = new LineDictionary('D', 770, new byte[] { 0, 2, 3, 6 });
			symbolPatterns['E'] = new LineDictionary('E', 771, new byte[] { 0, 2, 2, 0 });
			symbolPatterns['F'] = new LineDictionary('F', 772, new byte[] { 6, 3, 3, 6 });
			symbolPatterns['G'] = new LineDictionary('G', 773, new byte[] { 6, 3, 2, 0 });
			symbolPatterns['H'] = new LineDictionary('H', 768, new byte[] { 6, 2, 3, 0 });
			symbolPatterns['I'] = new LineDictionary('I', 1025, new byte[] { 3, 0, 6, 2 });
			symbolPatterns['J'] = new LineDictionary('J', 1026, new byte[] { 3, 6, 0, 2 });
			symbolPatterns['K'] = new LineDictionary('K', 1027, new byte[] { 3, 6, 6, 3 });
			symbolPatterns['L'] = new LineDictionary('L', 1028, new byte[] { 2, 0, 0, 2 });
			symbolPatterns['M'] = new LineDictionary('M', 1029, new byte[] { 2, 0, 6, 3 });
			symbolPatterns['N'] = new LineDictionary('N', 1024, new byte[] { 2, 6, 0, 3 });
			symbolPatterns['O'] = new LineDictionary('O', 1281, new byte[] { 3, 0, 2, 6 });
			symbolPatterns['P'] = new LineDictionary('P', 1282, new byte[] { 3, 6, 3, 6 });
			symbolPatterns['Q'] = new LineDictionary('Q', 1283, new byte[] { 3, 6, 2, 0 });
			symbolPatterns['R'] = new LineDictionary('R', 1284, new byte[] { 2, 0, 3, 6 });
			symbolPatterns['S'] = new LineDictionary('S', 1285, new byte[] { 2, 0, 2, 0 });
			symbolPatterns['T'] = new LineDictionary('T', 1280, new byte[] { 2, 6, 3, 0 });
			symbolPatterns['U'] = new LineDictionary('U', 1, new byte[] { 3, 3, 6, 6 });
			symbolPatterns['V'] = new LineDictionary('V', 2, new byte[] { 3, 2, 0, 6 });
			symbolPatterns['W'] = new LineDictionary('W', 3, new byte[] { 3, 2, 6, 0 });
			symbolPatterns['X'] = new LineDictionary('X', 4, new byte[] { 2, 3, 0, 6 });
			symbolPatterns['Y'] = new LineDictionary('Y', 5, new byte[] { 2, 3, 6, 0 });
			symbolPatterns['Z'] = new LineDictionary('Z', 0, new byte[] { 2, 2, 0, 0 });
			symbolPatterns['('] = new LineDictionary('(', 0, new byte[] { 3 });
			symbolPatterns[')'] = new LineDictionary(')', 0, new byte[] { 2 });
		}

		/// <summary>
		/// Gets checksum symbol.
		/// </summary>
		/// <returns>Returns barcode checksum symbol.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				char[] checkSumSymbols = new char[1];
				int checkSumH = 0;
				int checkSumK = 0;
				for (int count = 0; count < data.Length; count++)
				{
					// The lookup is keyed by the data character, so every character in data needs
					// an entry; the 36 data keys equal allowedSymbols.
					LineDictionary pattern = (LineDictionary)symbolPatterns[data[count]];
					// >> 8 takes the row part and & 0xFF the column part; for 'A' (517 = 2 * 256 +
					// 5) this adds 2 and 5.
					checkSumH = checkSumH + (pattern.CheckValue >> 8);
					checkSumK = checkSumK + (pattern.CheckValue & 0xFF);
				}
				// Mod 6 keeps both indexes inside the table. For "12", '1' is 258 (1, 2) and '2'
				// is 259 (1, 3), so the sums are 2 and 5 and the check character is
				// checkSumTable[2][5] = 'A'.
				checkSumH = checkSumH % 6;
				checkSumK = checkSumK % 6;
				checkSumSymbols[0] = checkSumTable[checkSumH][checkSumK];
				return checkSumSymbols;
			}
			// Null when enableCheckSum is false; callers treat null as no check character.
			return null;
		}
	}
}
