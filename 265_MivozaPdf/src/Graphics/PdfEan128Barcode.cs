/*
 * Builds an EAN-128 barcode on top of the Code 128 base by supplying its own symbol table and by
 * wrapping the data with an application identifier. Both constructors turn isMixedBarcode off
 * after the base constructor has run. Initialize sets the start symbol ý, the allowed characters
 * and a pattern for each symbol. The identifier, held in logCache through ApplicationIdentifier,
 * is placed after the ð symbol ahead of the data in GetDataToEncode. It is also shown in
 * parentheses in GetBarcodeText. GetBarcodeSymbols joins the start symbol, the encoded data with
 * its first checksum symbol appended, and the stop symbol into the final symbol string.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics {
	/// <summary>
	/// Represents EAN 128 barcode.
	/// </summary>
	public class PdfEan128Barcode : PdfCode128Barcode {
		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class.
		/// </summary>
		public PdfEan128Barcode() {
			// A derived constructor body runs after the base constructor, so this assignment wins
			// over any value the base constructor left.
			isMixedBarcode = false;
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfEan128Barcode(string data)
			: base(data) {
			// Same as in the parameterless constructor: this runs after base(data) has finished.
			isMixedBarcode = false;
		}


		/// <summary>
		/// Backing field for ApplicationIdentifier. It stays null until the identifier is set.
		/// String concatenation treats null as empty, so an unset identifier contributes nothing to
		/// the encoded data and leaves "()" in the barcode text.
		/// </summary>
		private string logCache;

		/// <summary>
		/// Application identifier.
		/// </summary>
		public string ApplicationIdentifier {
			get {
				return logCache;
			}
			set {
				logCache = value;
			}
		}

		/// <summary>
		/// Initializes the barcode.
		/// </summary>
		protected override void Initialize() {
			// The base setup runs first, so the start symbol, allowed characters and any patterns
			// with the same keys assigned below replace the base values.
			base.Initialize();

			// This start symbol also has its own pattern near the end of this method, with the
			// value 104.
			startSymbol = 'ý';
			// Covers the 95 characters from space (code 32) through code 127, plus ð, ñ, ò, ó and
			// ô. The symbols õ, ö, ý and ÿ receive patterns below but are not in this list.
			allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007Fðñòóô";

			// For the characters from space through code 127, the second argument equals the
			// character code minus 32; for example, 'A' (65) gets 33. Each six-number width array
			// in this method sums to 11.
			symbolPatterns[' '] = new RegistrySettings(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			symbolPatterns['!'] = new RegistrySettings('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			symbolPatterns['"'] = new RegistrySettings('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			symbolPatterns['#'] = new RegistrySettings('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			symbolPatterns['$'] = new RegistrySettings('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			symbolPatterns['%'] = new RegistrySettings('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			symbolPatterns['&'] = new RegistrySettings('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			symbolPatterns['\''] = new RegistrySettings('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			symbolPatterns['('] = new RegistrySettings('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			symbolPatterns[')'] = new RegistrySettings(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			symbolPatterns['*'] = new RegistrySettings('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			symbolPatterns['+'] = new RegistrySettings('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			symbolPatterns[','] = new RegistrySettings(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			symbolPatterns['-'] = new RegistrySettings('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			symbolPatterns['.'] = new RegistrySettings('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			symbolPatterns['/'] = new RegistrySettings('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			symbolPatterns['0'] = new RegistrySettings('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			symbolPatterns['1'] = new RegistrySettings('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			symbolPatterns['2'] = new RegistrySettings('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			symbolPatterns['3'] = new RegistrySettings('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			symbolPatterns['4'] = new RegistrySettings('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			symbolPatterns['5'] = new RegistrySettings('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			symbolPatterns['6'] = new RegistrySettings('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			symbolPatterns['7'] = new RegistrySettings('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			symbolPatterns['8'] = new RegistrySettings('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			symbolPatterns['9'] = new RegistrySettings('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			symbolPatterns[':'] = new RegistrySettings(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			symbolPatterns[';'] = new RegistrySettings(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			symbolPatterns['<'] = new RegistrySettings('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			symbolPatterns['='] = new RegistrySettings('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			symbolPatterns['>'] = new RegistrySettings('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			symbolPatterns['?'] = new RegistrySettings('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			symbolPatterns['@'] = new RegistrySettings('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });

			symbolPatterns['A'] = new RegistrySettings('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			symbolPatterns['B'] = new RegistrySettings('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			symbolPatterns['C'] = new RegistrySettings('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			symbolPatterns['D'] = new RegistrySettings('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			symbolPatterns['E'] = new RegistrySettings('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			symbolPatterns['F'] = new RegistrySettings('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			symbolPatterns['G'] = new RegistrySettings('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			symbolPatterns['H'] = new RegistrySettings('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			symbolPatterns['I'] = new RegistrySettings('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			symbolPatterns['J'] = new RegistrySettings('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			symbolPatterns['K'] = new RegistrySettings('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			symbolPatterns['L'] = new RegistrySettings('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			symbolPatterns['M'] = new RegistrySettings('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			symbolPatterns['N'] = new RegistrySettings('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			symbolPatterns['O'] = new RegistrySettings('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			symbolPatterns['P'] = new RegistrySettings('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			symbolPatterns['Q'] = new RegistrySettings('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			symbolPatterns['R'] = new RegistrySettings('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			symbolPatterns['S'] = new RegistrySettings('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			symbolPatterns['T'] = new RegistrySettings('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			symbolPatterns['U'] = new RegistrySettings('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			symbolPatterns['V'] = new RegistrySettings('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			symbolPatterns['W'] = new RegistrySettings('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			symbolPatterns['X'] = new RegistrySettings('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			symbolPatterns['Y'] = new RegistrySettings('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			symbolPatterns['Z'] = new RegistrySettings('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			symbolPatterns['['] = new RegistrySettings('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			symbolPatterns['\\'] = new RegistrySettings('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			symbolPatterns[']'] = new RegistrySettings(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			symbolPatterns['^'] = new RegistrySettings('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			symbolPatterns['_'] = new RegistrySettings('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });

			symbolPatterns['`'] = new RegistrySettings('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			symbolPatterns['a'] = new RegistrySettings('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			symbolPatterns['b'] = new RegistrySettings('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			symbolPatterns['c'] = new RegistrySettings('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			symbolPatterns['d'] = new RegistrySettings('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			symbolPatterns['e'] = new RegistrySettings('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			symbolPatterns['f'] = new RegistrySettings('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			symbolPatterns['g'] = new RegistrySettings('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			symbolPatterns['h'] = new RegistrySettings('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			symbolPatterns['i'] = new RegistrySettings('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			symbolPatterns['j'] = new RegistrySettings('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			symbolPatterns['k'] = new RegistrySettings('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			symbolPatterns['l'] = new RegistrySettings('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			symbolPatterns['m'] = new RegistrySettings('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			symbolPatterns['n'] = new RegistrySettings('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			symbolPatterns['o'] = new RegistrySettings('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			symbolPatterns['p'] = new RegistrySettings('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			symbolPatterns['q'] = new RegistrySettings('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			symbolPatterns['r'] = new RegistrySettings('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			symbolPatterns['s'] = new RegistrySettings('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			symbolPatterns['t'] = new RegistrySettings('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			symbolPatterns['u'] = new RegistrySettings('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			symbolPatterns['v'] = new RegistrySettings('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			symbolPatterns['w'] = new RegistrySettings('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			symbolPatterns['x'] = new RegistrySettings('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			symbolPatterns['y'] = new RegistrySettings('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			symbolPatterns['z'] = new RegistrySettings('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			symbolPatterns['{'] = new RegistrySettings('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			symbolPatterns['|'] = new RegistrySettings('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			symbolPatterns['}'] = new RegistrySettings('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			symbolPatterns['~'] = new RegistrySettings('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			symbolPatterns['\x007F'] = new RegistrySettings('\x007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });

			// The non-ASCII symbols take the values 96 through 102, though not in character order.
			// ð, which GetDataToEncode places in front of every payload, gets 102.
			symbolPatterns['ð'] = new RegistrySettings('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });

			symbolPatterns['ñ'] = new RegistrySettings('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			symbolPatterns['ò'] = new RegistrySettings('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			symbolPatterns['ó'] = new RegistrySettings('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			symbolPatterns['ô'] = new RegistrySettings('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			symbolPatterns['õ'] = new RegistrySettings('õ', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			symbolPatterns['ö'] = new RegistrySettings('ö', 101, new byte[] { 3, 1, 1, 1, 4, 1 });

			// This pattern belongs to the start symbol set above.
			symbolPatterns['ý'] = new RegistrySettings('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
			// ÿ is the only entry with seven widths (summing to 13) and a value of -1.
			symbolPatterns['ÿ'] = new RegistrySettings('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}


		/// <summary>
		/// Returns the data to encode.
		/// </summary>
		/// <param name="originalData">The data the barcode representing.</param>
		/// <returns>Encoded data.</returns>
		protected override string GetDataToEncode(string originalData) {
			// The identifier goes between ð and the data. For example, identifier "01" and data
			// "123" give "ð01123"; with no identifier set the result is "ð123".
			string application = "ð" + logCache + originalData;

			return application;
		}


		/// <summary>
		/// Gets the barcode text.
		/// </summary>
		/// <returns>The barcode text.</returns>
		protected override string GetBarcodeText() {
			string checkSumText = "";

			// The checksum is shown only when showCheckSum is on and GetCheckSumSymbols returns an
			// array; only its first symbol is used.
			if (showCheckSum) {
				char[] checksums = GetCheckSumSymbols();

				if (checksums != null) {
					checkSumText = new string(checksums[0], 1);
				}
			}

			// Uses the data field rather than the encoded string, so neither ð nor the start and
			// stop symbols appear. For example, identifier "01" and data "123" with the checksum
			// hidden give "(01)123".
			return "(" + logCache + ")" + data + checkSumText;
		}

		protected override string GetBarcodeSymbols() {
			// A start or stop symbol of code 0, or showStartStopCharacters being off, leaves that
			// end empty.
			string initial = startSymbol == '\x0000' || !showStartStopCharacters ? "" : new string(startSymbol, 1);
			string final = stopSymbol == '\x0000' || !showStartStopCharacters ? "" : new string(stopSymbol, 1);

			// The first checksum symbol is taken here whatever showCheckSum says, so it is always
			// part of the symbol string.
			string currentCheckSum = new string(GetCheckSumSymbols()[0], 1);

			// The checksum is passed through GetDataToEncode along with the data, so it lands
			// after the identifier. For example, identifier "01", data "123" and checksum c give
			// ý, then "ð01123c", then the stop symbol.
			string returnValue = initial + GetDataToEncode(data + currentCheckSum) + final;

			return returnValue;
		}
	}
}
