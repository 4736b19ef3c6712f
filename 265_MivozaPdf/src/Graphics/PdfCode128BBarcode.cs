/*
 * Defines a Code 128 barcode limited to code set B. Its Initialize builds a table that maps each
 * key character to a check value and a list of bar and space widths, and its GetDataToEncode
 * passes the data through untouched. The constructors clear isMixedBarcode, so the inherited
 * GetCheckSumSymbols computes the weighted checksum from this table and looks the checksum symbol
 * up by value. It does not use the offset that only the mixed encoder fills in. The three
 * constants name table keys that the mixed encoder in the base class emits when it shifts or
 * switches sets.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics;

/// <summary>
/// Represents PDF document Code 128 B barcode. Can be used to generate horizontal barcodes.
/// </summary>
public class PdfCode128BBarcode : PdfCode128Barcode
{
	#region Fields

	/// <summary>
	/// Shift symbol.
	/// </summary>
	internal const char ShiftSymbol = 'ô';

	/// <summary>
	/// Switch to code set C symbol.
	/// </summary>
	internal const char CodeCSymbol = 'ü';

	/// <summary>
	/// Switch to code set A symbol.
	/// </summary>
	internal const char CodeASymbol = 'ú';

	#endregion Fields

	#region Constructors

	/// <summary>
	/// Creates new instance of the PdfCode128BBarcode class.
	/// </summary>
	public PdfCode128BBarcode()
	{
		// The base constructor that runs first sets this flag to true, so it is cleared here. That
		// makes GetCheckSumSymbols take the GetSymbolByValue branch, which needs no offset from
		// the mixed encoder.
		this.isMixedBarcode = false;
	}

	/// <summary>
	/// Creates new instance of the PdfCode128BBarcode class.
	/// </summary>
	/// <param name="data">Barcode data.</param>
	public PdfCode128BBarcode(string data) : base(data)
	{
		// base(data) chains to the parameterless base constructor and assigns Data while the flag
		// is still true; only after that is the flag cleared for this set-B-only barcode.
		this.isMixedBarcode = false;
	}

	#endregion Constructors

	#region Methods

	/// <summary>
	/// Initializes barcode. Sets allowed symbols, amount of checksym bytes and start/stop symbolys.
	/// </summary>
	protected override void Initialize()
	{
		// Runs first so the base values for stop symbol, gap size and checksum flags stay in
		// place. The start symbol and allowed symbols set below then replace the base ones.
		base.Initialize();

		// 'ý' has check value 104 in the table below, and that value seeds the checksum sum in
		// GetCheckSumSymbols.
		this.startSymbol = 'ý';

		// Replaces the base list and drops its leading control characters. The keys ü, ú, ý and ÿ
		// get table entries below but are not listed here, so they exist only as switch, start and
		// stop entries.
		this.allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007Fðñòóô";
		// Each entry stores a key, its check value and six alternating bar and space widths that
		// add up to 11, here 2+1+2+2+2+2. Check values run from 0 to 95 in the same order as the
		// printable characters from space to DEL.
		this.symbolPatterns[' '] = new RegistrySettings(' ', 0, [2, 1, 2, 2, 2, 2]);
		this.symbolPatterns['!'] = new RegistrySettings('!', 1, [2, 2, 2, 1, 2, 2]);
		this.symbolPatterns['\"'] = new RegistrySettings('\"', 2, [2, 2, 2, 2, 2, 1]);
		this.symbolPatterns['#'] = new RegistrySettings('#', 3, [1, 2, 1, 2, 2, 3]);
		this.symbolPatterns['$'] = new RegistrySettings('$', 4, [1, 2, 1, 3, 2, 2]);
		this.symbolPatterns['%'] = new RegistrySettings('%', 5, [1, 3, 1, 2, 2, 2]);
		this.symbolPatterns['&'] = new RegistrySettings('&', 6, [1, 2, 2, 2, 1, 3]);
		this.symbolPatterns['\''] = new RegistrySettings('\'', 7, [1, 2, 2, 3, 1, 2]);
		this.symbolPatterns['('] = new RegistrySettings('(', 8, [1, 3, 2, 2, 1, 2]);
		this.symbolPatterns[')'] = new RegistrySettings(')', 9, [2, 2, 1, 2, 1, 3]);
		this.symbolPatterns['*'] = new RegistrySettings('*', 10, [2, 2, 1, 3, 1, 2]);
		this.symbolPatterns['+'] = new RegistrySettings('+', 11, [2, 3, 1, 2, 1, 2]);
		this.symbolPatterns[','] = new RegistrySettings(',', 12, [1, 1, 2, 2, 3, 2]);
		this.symbolPatterns['-'] = new RegistrySettings('-', 13, [1, 2, 2, 1, 3, 2]);
		this.symbolPatterns['.'] = new RegistrySettings('.', 14, [1, 2, 2, 2, 3, 1]);
		this.symbolPatterns['/'] = new RegistrySettings('/', 15, [1, 1, 3, 2, 2, 2]);
		this.symbolPatterns['0'] = new RegistrySettings('0', 16, [1, 2, 3, 1, 2, 2]);
		this.symbolPatterns['1'] = new RegistrySettings('1', 17, [1, 2, 3, 2, 2, 1]);
		this.symbolPatterns['2'] = new RegistrySettings('2', 18, [2, 2, 3, 2, 1, 1]);
		this.symbolPatterns['3'] = new RegistrySettings('3', 19, [2, 2, 1, 1, 3, 2]);
		this.symbolPatterns['4'] = new RegistrySettings('4', 20, [2, 2, 1, 2, 3, 1]);
		this.symbolPatterns['5'] = new RegistrySettings('5', 21, [2, 1, 3, 2, 1, 2]);
		this.symbolPatterns['6'] = new RegistrySettings('6', 22, [2, 2, 3, 1, 1, 2]);
		this.symbolPatterns['7'] = new RegistrySettings('7', 23, [3, 1, 2, 1, 3, 1]);
		this.symbolPatterns['8'] = new RegistrySettings('8', 24, [3, 1, 1, 2, 2, 2]);
		this.symbolPatterns['9'] = new RegistrySettings('9', 25, [3, 2, 1, 1, 2, 2]);
		this.symbolPatterns[':'] = new RegistrySettings(':', 26, [3, 2, 1, 2, 2, 1]);
		this.symbolPatterns[';'] = new RegistrySettings(';', 27, [3, 1, 2, 2, 1, 2]);
		this.symbolPatterns['<'] = new RegistrySettings('<', 28, [3, 2, 2, 1, 1, 2]);
		this.symbolPatterns['='] = new RegistrySettings('=', 29, [3, 2, 2, 2, 1, 1]);
		this.symbolPatterns['>'] = new RegistrySettings('>', 30, [2, 1, 2, 1, 2, 3]);
		this.symbolPatterns['?'] = new RegistrySettings('?', 31, [2, 1, 2, 3, 2, 1]);
		this.symbolPatterns['@'] = new RegistrySettings('@', 32, [2, 3, 2, 1, 2, 1]);
		// 'A' has check value 33. For data "AB": 104 + 33×1 + 34×2 = 205, and 205 % 103 = 102,
		// which is the check value stored for 'ð' further down.
		this.symbolPatterns['A'] = new RegistrySettings('A', 33, [1, 1, 1, 3, 2, 3]);
		this.symbolPatterns['B'] = new RegistrySettings('B', 34, [1, 3, 1, 1, 2, 3]);
		this.symbolPatterns['C'] = new RegistrySettings('C', 35, [1, 3, 1, 3, 2, 1]);
		this.symbolPatterns['D'] = new RegistrySettings('D', 36, [1, 1, 2, 3, 1, 3]);
		this.symbolPatterns['E'] = new RegistrySettings('E', 37, [1, 3, 2, 1, 1, 3]);
		this.symbolPatterns['F'] = new RegistrySettings('F', 38, [1, 3, 2, 3, 1, 1]);
		this.symbolPatterns['G'] = new RegistrySettings('G', 39, [2, 1, 1, 3, 1, 3]);
		this.symbolPatterns['H'] = new RegistrySettings('H', 40, [2, 3, 1, 1, 1, 3]);
		this.symbolPatterns['I'] = new RegistrySettings('I', 41, [2, 3, 1, 3, 1, 1]);
		this.symbolPatterns['J'] = new RegistrySettings('J', 42, [1, 1, 2, 1, 3, 3]);
		this.symbolPatterns['K'] = new RegistrySettings('K', 43, [1, 1, 2, 3, 3, 1]);
		this.symbolPatterns['L'] = new RegistrySettings('L', 44, [1, 3, 2, 1, 3, 1]);
		this.symbolPatterns['M'] = new RegistrySettings('M', 45, [1, 1, 3, 1, 2, 3]);
		this.symbolPatterns['N'] = new RegistrySettings('N', 46, [1, 1, 3, 3, 2, 1]);
		this.symbolPatterns['O'] = new RegistrySettings('O', 47, [1, 3, 3, 1, 2, 1]);
		this.symbolPatterns['P'] = new RegistrySettings('P', 48, [3, 1, 3, 1, 2, 1]);
		this.symbolPatterns['Q'] = new RegistrySettings('Q', 49, [2, 1, 1, 3, 3, 1]);
		this.symbolPatterns['R'] = new RegistrySettings('R', 50, [2, 3, 1, 1, 3, 1]);
		this.symbolPatterns['S'] = new RegistrySettings('S', 51, [2, 1, 3, 1, 1, 3]);
		this.symbolPatterns['T'] = new RegistrySettings('T', 52, [2, 1, 3, 3, 1, 1]);
		this.symbolPatterns['U'] = new RegistrySettings('U', 53, [2, 1, 3, 1, 3, 1]);
		this.symbolPatterns['V'] = new RegistrySettings('V', 54, [3, 1, 1, 1, 2, 3]);
		this.symbolPatterns['W'] = new RegistrySettings('W', 55, [3, 1, 1, 3, 2, 1]);
		this.symbolPatterns['X'] = new RegistrySettings('X', 56, [3, 3, 1, 1, 2, 1]);
		this.symbolPatterns['Y'] = new RegistrySettings('Y', 57, [3, 1, 2, 1, 1, 3]);
		this.symbolPatterns['Z'] = new RegistrySettings('Z', 58, [3, 1, 2, 3, 1, 1]);
		this.symbolPatterns['['] = new RegistrySettings('[', 59, [3, 3, 2, 1, 1, 1]);
		this.symbolPatterns['\\'] = new RegistrySettings('\\', 60, [3, 1, 4, 1, 1, 1]);
		this.symbolPatterns[']'] = new RegistrySettings(']', 61, [2, 2, 1, 4, 1, 1]);
		this.symbolPatterns['^'] = new RegistrySettings('^', 62, [4, 3, 1, 1, 1, 1]);
		this.symbolPatterns['_'] = new RegistrySettings('_', 63, [1, 1, 1, 2, 2, 4]);
		this.symbolPatterns['`'] = new RegistrySettings('`', 64, [1, 1, 1, 4, 2, 2]);
		this.symbolPatterns['a'] = new RegistrySettings('a', 65, [1, 2, 1, 1, 2, 4]);
		this.symbolPatterns['b'] = new RegistrySettings('b', 66, [1, 2, 1, 4, 2, 1]);
		this.symbolPatterns['c'] = new RegistrySettings('c', 67, [1, 4, 1, 1, 2, 2]);
		this.symbolPatterns['d'] = new RegistrySettings('d', 68, [1, 4, 1, 2, 2, 1]);
		this.symbolPatterns['e'] = new RegistrySettings('e', 69, [1, 1, 2, 2, 1, 4]);
		this.symbolPatterns['f'] = new RegistrySettings('f', 70, [1, 1, 2, 4, 1, 2]);
		this.symbolPatterns['g'] = new RegistrySettings('g', 71, [1, 2, 2, 1, 1, 4]);
		this.symbolPatterns['h'] = new RegistrySettings('h', 72, [1, 2, 2, 4, 1, 1]);
		this.symbolPatterns['i'] = new RegistrySettings('i', 73, [1, 4, 2, 1, 1, 2]);
		this.symbolPatterns['j'] = new RegistrySettings('j', 74, [1, 4, 2, 2, 1, 1]);
		this.symbolPatterns['k'] = new RegistrySettings('k', 75, [2, 4, 1, 2, 1, 1]);
		this.symbolPatterns['l'] = new RegistrySettings('l', 76, [2, 2, 1, 1, 1, 4]);
		this.symbolPatterns['m'] = new RegistrySettings('m', 77, [4, 1, 3, 1, 1, 1]);
		this.symbolPatterns['n'] = new RegistrySettings('n', 78, [2, 4, 1, 1, 1, 2]);
		this.symbolPatterns['o'] = new RegistrySettings('o', 79, [1, 3, 4, 1, 1, 1]);
		this.symbolPatterns['p'] = new RegistrySettings('p', 80, [1, 1, 1, 2, 4, 2]);
		this.symbolPatterns['q'] = new RegistrySettings('q', 81, [1, 2, 1, 1, 4, 2]);
		this.symbolPatterns['r'] = new RegistrySettings('r', 82, [1, 2, 1, 2, 4, 1]);
		this.symbolPatterns['s'] = new RegistrySettings('s', 83, [1, 1, 4, 2, 1, 2]);
		this.symbolPatterns['t'] = new RegistrySettings('t', 84, [1, 2, 4, 1, 1, 2]);
		this.symbolPatterns['u'] = new RegistrySettings('u', 85, [1, 2, 4, 2, 1, 1]);
		this.symbolPatterns['v'] = new RegistrySettings('v', 86, [4, 1, 1, 2, 1, 2]);
		this.symbolPatterns['w'] = new RegistrySettings('w', 87, [4, 2, 1, 1, 1, 2]);
		this.symbolPatterns['x'] = new RegistrySettings('x', 88, [4, 2, 1, 2, 1, 1]);
		this.symbolPatterns['y'] = new RegistrySettings('y', 89, [2, 1, 2, 1, 4, 1]);
		this.symbolPatterns['z'] = new RegistrySettings('z', 90, [2, 1, 4, 1, 2, 1]);
		this.symbolPatterns['{'] = new RegistrySettings('{', 91, [4, 1, 2, 1, 2, 1]);
		this.symbolPatterns['|'] = new RegistrySettings('|', 92, [1, 1, 1, 1, 4, 3]);
		this.symbolPatterns['}'] = new RegistrySettings('}', 93, [1, 1, 1, 3, 4, 1]);
		this.symbolPatterns['~'] = new RegistrySettings('~', 94, [1, 3, 1, 1, 4, 1]);
		this.symbolPatterns['\x007F'] = new RegistrySettings('\x007F', 95, [1, 1, 4, 1, 1, 3]);
		// From here on check values are not in key order (ð has 102, ñ 97, ò 96). A checksum
		// therefore has to be matched to its key by check value, not by position in
		// allowedSymbols.
		this.symbolPatterns['ð'] = new RegistrySettings('ð', 102, [4, 1, 1, 1, 3, 1]);
		this.symbolPatterns['ñ'] = new RegistrySettings('ñ', 97, [4, 1, 1, 1, 1, 3]);
		this.symbolPatterns['ò'] = new RegistrySettings('ò', 96, [1, 1, 4, 3, 1, 1]);
		this.symbolPatterns['ó'] = new RegistrySettings('ó', 100, [1, 1, 4, 1, 3, 1]);
		// 'ô' is ShiftSymbol with check value 98; the mixed encoder emits it in front of a single
		// character taken from the other set.
		this.symbolPatterns['ô'] = new RegistrySettings('ô', 98, [4, 1, 1, 3, 1, 1]);
		// 'ü' is CodeCSymbol (99) and the next line's 'ú' is CodeASymbol (101); the mixed encoder
		// writes them when it changes to set C or set A.
		this.symbolPatterns['ü'] = new RegistrySettings('ü', 99, [1, 1, 3, 1, 4, 1]);
		this.symbolPatterns['ú'] = new RegistrySettings('ú', 101, [3, 1, 1, 1, 4, 1]);
		// Start entry. It must be present because GetCheckSumSymbols reads
		// symbolPatterns[startSymbol] without checking for the key.
		this.symbolPatterns['ý'] = new RegistrySettings('ý', 104, [2, 1, 1, 2, 1, 4]);
		// The stop entry has seven widths summing to 13 and check value -1, so no reduced checksum
		// in the range 0 to 102 maps to it.
		this.symbolPatterns['ÿ'] = new RegistrySettings('ÿ', -1, [2, 3, 3, 1, 1, 1, 2]);

	}

	/// <summary>
	/// Returns the original data unchanged, as code set B encodes it directly.
	/// </summary>
	/// <param name="originalData">Original data.</param>
	/// <returns>Data to encode.</returns>
	protected override string GetDataToEncode(string originalData)
	{
		// Returning the input keeps each data character as its own key in the table above, so
		// GetCheckSumSymbols weights each character by its position. Characters with no entry add
		// nothing to the sum.
		return originalData;
	}

	#endregion Methods
}
