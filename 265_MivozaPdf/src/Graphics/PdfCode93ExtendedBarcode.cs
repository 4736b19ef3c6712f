/*
 * Lets Code 93 carry any character from code 0 to 127 by rewriting each input character into one
 * or two symbols from a smaller set. Initialize widens allowedSymbols to the full 128-character
 * range and builds activeFilter, which maps each character either to itself or to one of the
 * prefix symbols ü, û, ý or þ followed by an uppercase letter. GetDataToEncode then replaces each
 * character of the input through that table, so its output holds only digits, uppercase letters,
 * space and those four prefix symbols. Initialize must have run before GetDataToEncode, because
 * the table exists only after Initialize fills it.
 */
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics {
	/// <summary>
	/// Represents Code93 extended barcode.
	/// </summary>
	public class PdfCode93ExtendedBarcode : PdfCode93Barcode {

		/// <summary>
		/// Lookup from an input character to the one or two symbols that replace it. It stays null
		/// until Initialize runs and is read only by GetDataToEncode.
		/// </summary>
		private Dictionary<char, char[]> activeFilter;

		/// <summary>
		/// Initializes a new instance of the PdfCode93ExtendedBarcode class.
		/// </summary>
		public PdfCode93ExtendedBarcode() {

		}

		/// <summary>
		/// Initializes a new instance of the PdfCode93ExtendedBarcode class.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfCode93ExtendedBarcode(string data) : base(data) {

		}

		/// <summary>
		/// Initializes the barcode.
		/// </summary>
		protected override void Initialize() {
			// The base setup runs first, so the allowedSymbols value assigned below replaces
			// whatever the base left there.
			base.Initialize();

			// Every code point from 0 through 127 appears here in ascending order, and each one
			// has a matching activeFilter entry below.
			allowedSymbols = "\0" + "\x0001" + "\x0002" + "\x0003" + "\x0004" + "\x0005" + "\x0006" + "\x0007" + "\x0008" + "\t" + "\n" +
								"\x000B" + "\x000C" + "\r" + "\x000E" + "\x000F" + "\x0010" + "\x0011" + "\x0012" + "\x0013" + "\x0014" + "\x0015" + "\x0016" + "\x0017" + "\x0018" + "\x0019" + "\x001A" + "\x001B" + "\x001C" + "\x001D" + "\x001E" + "\x001F" + " " +
								"!" + "\"" + "#" + "$" + "%" + "&" + "'" + "(" + ")" + "*" + "+" + "," + "-" + "." + "/" + "0" + "1" + "2" + "3" + "4" + "5" + "6" + "7" + "8" + "9" + ":" + ";" + "<" + "=" + ">" + "?" + "@" +
								"A" + "B" + "C" + "D" + "E" + "F" + "G" + "H" + "I" + "J" + "K" + "L" + "M" + "N" + "O" + "P" + "Q" + "R" + "S" + "T" + "U" + "V" + "W" + "X" + "Y" + "Z" + "[" + "\\" + "]" + "^" + "_" + "`" +
								"a" + "b" + "c" + "d" + "e" + "f" + "g" + "h" + "i" + "j" + "k" + "l" + "m" + "n" + "o" + "p" + "q" + "r" + "s" + "t" + "u" + "v" + "w" + "x" + "y" + "z" + "{" + "|" + "}" + "~" + "\x007F";

			// A new table is built on each Initialize call, so it holds exactly the 128 entries
			// assigned below.
			activeFilter = new Dictionary<char, char[]>();


			// Code 0 uses the ü prefix with U. Code 21 below uses the û prefix with U, so the
			// prefix is what tells the two apart.
			activeFilter['\0'] = new char[] { 'ü', 'U' };
			// Codes 1 through 26 use the û prefix followed by the letters A through Z in order.
			// For example, tab (code 9) becomes û then I.
			activeFilter['\x0001'] = new char[] { 'û', 'A' };
			activeFilter['\x0002'] = new char[] { 'û', 'B' };
			activeFilter['\x0003'] = new char[] { 'û', 'C' };
			activeFilter['\x0004'] = new char[] { 'û', 'D' };
			activeFilter['\x0005'] = new char[] { 'û', 'E' };
			activeFilter['\x0006'] = new char[] { 'û', 'F' };
			activeFilter['\x0007'] = new char[] { 'û', 'G' };
			activeFilter['\x0008'] = new char[] { 'û', 'H' };
			activeFilter['\t'] = new char[] { 'û', 'I' };
			activeFilter['\n'] = new char[] { 'û', 'J' };
			activeFilter['\x000B'] = new char[] { 'û', 'K' };
			activeFilter['\x000C'] = new char[] { 'û', 'L' };
			activeFilter['\r'] = new char[] { 'û', 'M' };
			activeFilter['\x000E'] = new char[] { 'û', 'N' };
			activeFilter['\x000F'] = new char[] { 'û', 'O' };
			activeFilter['\x0010'] = new char[] { 'û', 'P' };
			activeFilter['\x0011'] = new char[] { 'û', 'Q' };
			activeFilter['\x0012'] = new char[] { 'û', 'R' };
			activeFilter['\x0013'] = new char[] { 'û', 'S' };
			activeFilter['\x0014'] = new char[] { 'û', 'T' };
			activeFilter['\x0015'] = new char[] { 'û', 'U' };
			activeFilter['\x0016'] = new char[] { 'û', 'V' };
			activeFilter['\x0017'] = new char[] { 'û', 'W' };
			activeFilter['\x0018'] = new char[] { 'û', 'X' };
			activeFilter['\x0019'] = new char[] { 'û', 'Y' };
			activeFilter['\x001A'] = new char[] { 'û', 'Z' };
			// Codes 27 through 31 continue under the ü prefix with the letters A through E.
			activeFilter['\x001B'] = new char[] { 'ü', 'A' };
			activeFilter['\x001C'] = new char[] { 'ü', 'B' };
			activeFilter['\x001D'] = new char[] { 'ü', 'C' };
			activeFilter['\x001E'] = new char[] { 'ü', 'D' };
			activeFilter['\x001F'] = new char[] { 'ü', 'E' };
			// Space is kept as a single symbol with no prefix.
			activeFilter[' '] = new char[] { ' ' };
			// The characters ! through / (codes 33 to 47) use the ý prefix with the letters A
			// through O in order.
			activeFilter['!'] = new char[] { 'ý', 'A' };
			activeFilter['"'] = new char[] { 'ý', 'B' };
			activeFilter['#'] = new char[] { 'ý', 'C' };
			activeFilter['$'] = new char[] { 'ý', 'D' };
			activeFilter['%'] = new char[] { 'ý', 'E' };
			activeFilter['&'] = new char[] { 'ý', 'F' };
			activeFilter['\''] = new char[] { 'ý', 'G' };
			activeFilter['('] = new char[] { 'ý', 'H' };
			activeFilter[')'] = new char[] { 'ý', 'I' };
			activeFilter['*'] = new char[] { 'ý', 'J' };
			activeFilter['+'] = new char[] { 'ý', 'K' };
			activeFilter[','] = new char[] { 'ý', 'L' };
			activeFilter['-'] = new char[] { 'ý', 'M' };
			activeFilter['.'] = new char[] { 'ý', 'N' };
			activeFilter['/'] = new char[] { 'ý', 'O' };
			// Digits pass through unchanged as one symbol each.
			activeFilter['0'] = new char[] { '0' };
			activeFilter['1'] = new char[] { '1' };
			activeFilter['2'] = new char[] { '2' };
			activeFilter['3'] = new char[] { '3' };
			activeFilter['4'] = new char[] { '4' };
			activeFilter['5'] = new char[] { '5' };
			activeFilter['6'] = new char[] { '6' };
			activeFilter['7'] = new char[] { '7' };
			activeFilter['8'] = new char[] { '8' };
			activeFilter['9'] = new char[] { '9' };
			// The colon breaks the ý sequence: it takes Z instead of the next letter P.
			activeFilter[':'] = new char[] { 'ý', 'Z' };
			// The characters ; through ? return to the ü prefix with the letters F through J,
			// picking up after the E used for code 31.
			activeFilter[';'] = new char[] { 'ü', 'F' };
			activeFilter['<'] = new char[] { 'ü', 'G' };
			activeFilter['='] = new char[] { 'ü', 'H' };
			activeFilter['>'] = new char[] { 'ü', 'I' };
			activeFilter['?'] = new char[] { 'ü', 'J' };
			// @ uses ü with V, and ` further down uses ü with W.
			activeFilter['@'] = new char[] { 'ü', 'V' };
			// Uppercase letters pass through unchanged as one symbol each.
			activeFilter['A'] = new char[] { 'A' };
			activeFilter['B'] = new char[] { 'B' };
			activeFilter['C'] = new char[] { 'C' };
			activeFilter['D'] = new char[] { 'D' };
			activeFilter['E'] = new char[] { 'E' };
			activeFilter['F'] = new char[] { 'F' };
			activeFilter['G'] = new char[] { 'G' };
			activeFilter['H'] = new char[] { 'H' };
			activeFilter['I'] = new char[] { 'I' };
			activeFilter['J'] = new char[] { 'J' };
			activeFilter['K'] = new char[] { 'K' };
			activeFilter['L'] = new char[] { 'L' };
			activeFilter['M'] = new char[] { 'M' };
			activeFilter['N'] = new char[] { 'N' };
			activeFilter['O'] = new char[] { 'O' };
			activeFilter['P'] = new char[] { 'P' };
			activeFilter['Q'] = new char[] { 'Q' };
			activeFilter['R'] = new char[] { 'R' };
			activeFilter['S'] = new char[] { 'S' };
			activeFilter['T'] = new char[] { 'T' };
			activeFilter['U'] = new char[] { 'U' };
			activeFilter['V'] = new char[] { 'V' };
			activeFilter['W'] = new char[] { 'W' };
			activeFilter['X'] = new char[] { 'X' };
			activeFilter['Y'] = new char[] { 'Y' };
			activeFilter['Z'] = new char[] { 'Z' };
			// The characters [ through _ use the ü prefix with the letters K through O.
			activeFilter['['] = new char[] { 'ü', 'K' };
			activeFilter['\\'] = new char[] { 'ü', 'L' };
			activeFilter[']'] = new char[] { 'ü', 'M' };
			activeFilter['^'] = new char[] { 'ü', 'N' };
			activeFilter['_'] = new char[] { 'ü', 'O' };
			activeFilter['`'] = new char[] { 'ü', 'W' };
			// Lowercase letters become þ followed by the matching uppercase letter. For example,
			// 'q' becomes þ then Q.
			activeFilter['a'] = new char[] { 'þ', 'A' };
			activeFilter['b'] = new char[] { 'þ', 'B' };
			activeFilter['c'] = new char[] { 'þ', 'C' };
			activeFilter['d'] = new char[] { 'þ', 'D' };
			activeFilter['e'] = new char[] { 'þ', 'E' };
			activeFilter['f'] = new char[] { 'þ', 'F' };
			activeFilter['g'] = new char[] { 'þ', 'G' };
			activeFilter['h'] = new char[] { 'þ', 'H' };
			activeFilter['i'] = new char[] { 'þ', 'I' };
			activeFilter['j'] = new char[] { 'þ', 'J' };
			activeFilter['k'] = new char[] { 'þ', 'K' };
			activeFilter['l'] = new char[] { 'þ', 'L' };
			activeFilter['m'] = new char[] { 'þ', 'M' };
			activeFilter['n'] = new char[] { 'þ', 'N' };
			activeFilter['o'] = new char[] { 'þ', 'O' };
			activeFilter['p'] = new char[] { 'þ', 'P' };
			activeFilter['q'] = new char[] { 'þ', 'Q' };
			activeFilter['r'] = new char[] { 'þ', 'R' };
			activeFilter['s'] = new char[] { 'þ', 'S' };
			activeFilter['t'] = new char[] { 'þ', 'T' };
			activeFilter['u'] = new char[] { 'þ', 'U' };
			activeFilter['v'] = new char[] { 'þ', 'V' };
			activeFilter['w'] = new char[] { 'þ', 'W' };
			activeFilter['x'] = new char[] { 'þ', 'X' };
			activeFilter['y'] = new char[] { 'þ', 'Y' };
			activeFilter['z'] = new char[] { 'þ', 'Z' };
			// The characters { through code 127 use the ü prefix with the letters P through T,
			// which completes the ü series.
			activeFilter['{'] = new char[] { 'ü', 'P' };
			activeFilter['|'] = new char[] { 'ü', 'Q' };
			activeFilter['}'] = new char[] { 'ü', 'R' };
			activeFilter['~'] = new char[] { 'ü', 'S' };
			activeFilter['\x007F'] = new char[] { 'ü', 'T' };
		}


		/// <summary>
		/// Returns the data to encode
		/// </summary>
		/// <param name="originalData">The data the barcode representing</param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData) {
			// The output grows by one or two symbols per input character. For example, "Ab!"
			// becomes A, then þB, then ýB, giving "AþBýB": five symbols from three characters.
			StringBuilder returnValue = new StringBuilder();
			for (int i = 0; i < originalData.Length; i++) {
				// The Dictionary indexer throws KeyNotFoundException for any character above code
				// 127. A null originalData fails earlier, at the Length read in the loop
				// condition.
				char[] chars = activeFilter[originalData[i]];

				if (chars != null) {
					for (int j = 0; j < chars.Length; j++) {
						returnValue.Append(chars[j]);
					}
				}
			}

			// An empty input yields an empty string.
			return returnValue.ToString();
		}
	}
}
