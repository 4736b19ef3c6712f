/*
 * Sets up an interleaved 2 of 5 barcode by filling the inherited pattern table and turning a digit
 * string into the symbol string that is drawn. Initialize stores one pattern for every two-digit
 * value from 0 to 99, keyed by the char whose code equals that value, plus entries for the start
 * and stop chars. GetBarcodeSymbols appends any checksum chars from GetCheckSumSymbols to data,
 * hands the result to GetDataToEncode, and wraps the output in the start and stop chars.
 * GetDataToEncode pads the input to an even length and maps each digit pair to one char, so every
 * char it returns is a key in the table Initialize built. Initialize and GetDataToEncode share
 * this keying rule, so a change to one has to be matched in the other.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics;

/// <summary>
/// Represents a PDF code 2 of 5 interleaved barcode class.
/// </summary>
public class PdfCode25InterleavedBarcode : PdfCode25Barcode
{
    /// <summary>
    /// Initializes a new instance of the PdfCode25InterleavedBarcode class.
    /// </summary>
    public PdfCode25InterleavedBarcode() { }

    /// <summary>
    /// Initializes a new instance of the PdfCode25InterleavedBarcode class.
    /// </summary>
    /// <param name="data">The data to be encoded.</param>
    public PdfCode25InterleavedBarcode(string data) : base(data) { }

    /// <summary>
    /// Simplifies initialization of the start/stop symbols, allowed characters,
    /// size of inter-character gap and wide-to-narrow ratio for the object.
    /// Allows initializing tables of width codes needed to encode all
    /// allowable characters and required length property.
    /// </summary>
    protected override void Initialize()
    {
        // The start and stop chars are 'þ' and 'ÿ', codes 254 and 255. Both are above 99, so they
        // can never clash with a digit-pair key in the pattern table.
        startSymbol = 'þ';
        stopSymbol = 'ÿ';
        // Only the ten decimal digits are listed as allowed, since GetDataToEncode parses every
        // two-char slice of its input with int.Parse.
        allowedSymbols = "0123456789";
        intercharacterGapSize = 0.0D;
        wideToNarrowRatio = 3D;
        // Entries 0 to 99 cover every value a two-digit pair can take. In each entry the key and
        // the stored char have the same code, and the second argument repeats that number. Each
        // entry holds ten widths, all of them 1 or 2. For example, the data pair "45" becomes
        // (char)45 and selects the '-' entry below.
        symbolPatterns[(char)0] = new RegistrySettings((char)0, 0, [1, 1, 1, 1, 2, 2, 2, 2, 1, 1]);
        symbolPatterns[(char)1] = new RegistrySettings((char)1, 1, [1, 2, 1, 1, 2, 1, 2, 1, 1, 2]);
        symbolPatterns[(char)2] = new RegistrySettings((char)2, 2, [1, 1, 1, 2, 2, 1, 2, 1, 1, 2]);
        symbolPatterns[(char)3] = new RegistrySettings((char)3, 3, [1, 2, 1, 2, 2, 1, 2, 1, 1, 1]);
        symbolPatterns[(char)4] = new RegistrySettings((char)4, 4, [1, 1, 1, 1, 2, 2, 2, 1, 1, 2]);
        symbolPatterns[(char)5] = new RegistrySettings((char)5, 5, [1, 2, 1, 1, 2, 2, 2, 1, 1, 1]);
        symbolPatterns[(char)6] = new RegistrySettings((char)6, 6, [1, 1, 1, 2, 2, 2, 2, 1, 1, 1]);
        symbolPatterns[(char)7] = new RegistrySettings((char)7, 7, [1, 1, 1, 1, 2, 1, 2, 2, 1, 2]);
        symbolPatterns[(char)8] = new RegistrySettings((char)8, 8, [1, 2, 1, 1, 2, 1, 2, 2, 1, 1]);
        symbolPatterns[(char)9] = new RegistrySettings((char)9, 9, [1, 1, 1, 2, 2, 1, 2, 2, 1, 1]);
        symbolPatterns[(char)10] = new RegistrySettings((char)10, 10, [2, 1, 1, 1, 1, 2, 1, 2, 2, 1]);
        symbolPatterns[(char)11] = new RegistrySettings((char)11, 11, [2, 2, 1, 1, 1, 1, 1, 1, 2, 2]);
        symbolPatterns[(char)12] = new RegistrySettings((char)12, 12, [2, 1, 1, 2, 1, 1, 1, 1, 2, 2]);
        symbolPatterns[(char)13] = new RegistrySettings((char)13, 13, [2, 2, 1, 2, 1, 1, 1, 1, 2, 1]);
        symbolPatterns[(char)14] = new RegistrySettings((char)14, 14, [2, 1, 1, 1, 1, 2, 1, 1, 2, 2]);
        symbolPatterns[(char)15] = new RegistrySettings((char)15, 15, [2, 2, 1, 1, 1, 2, 1, 1, 2, 1]);
        symbolPatterns[(char)16] = new RegistrySettings((char)16, 16, [2, 1, 1, 2, 1, 2, 1, 1, 2, 1]);
        symbolPatterns[(char)17] = new RegistrySettings((char)17, 17, [2, 1, 1, 1, 1, 1, 1, 2, 2, 2]);
        symbolPatterns[(char)18] = new RegistrySettings((char)18, 18, [2, 2, 1, 1, 1, 1, 1, 2, 2, 1]);
        symbolPatterns[(char)19] = new RegistrySettings((char)19, 19, [2, 1, 1, 2, 1, 1, 1, 2, 2, 1]);
        symbolPatterns[(char)20] = new RegistrySettings((char)20, 20, [1, 1, 2, 1, 1, 2, 1, 2, 2, 1]);
        symbolPatterns[(char)21] = new RegistrySettings((char)21, 21, [1, 2, 2, 1, 1, 1, 1, 1, 2, 2]);
        symbolPatterns[(char)22] = new RegistrySettings((char)22, 22, [1, 1, 2, 2, 1, 1, 1, 1, 2, 2]);
        symbolPatterns[(char)23] = new RegistrySettings((char)23, 23, [1, 2, 2, 2, 1, 1, 1, 1, 2, 1]);
        symbolPatterns[(char)24] = new RegistrySettings((char)24, 24, [1, 1, 2, 1, 1, 2, 1, 1, 2, 2]);
        symbolPatterns[(char)25] = new RegistrySettings((char)25, 25, [1, 2, 2, 1, 1, 2, 1, 1, 2, 1]);
        symbolPatterns[(char)26] = new RegistrySettings((char)26, 26, [1, 1, 2, 2, 1, 2, 1, 1, 2, 1]);
        symbolPatterns[(char)27] = new RegistrySettings((char)27, 27, [1, 1, 2, 1, 1, 1, 1, 2, 2, 2]);
        symbolPatterns[(char)28] = new RegistrySettings((char)28, 28, [1, 2, 2, 1, 1, 1, 1, 2, 2, 1]);
        symbolPatterns[(char)29] = new RegistrySettings((char)29, 29, [1, 1, 2, 2, 1, 1, 1, 2, 2, 1]);
        symbolPatterns[(char)30] = new RegistrySettings((char)30, 30, [2, 1, 2, 1, 1, 2, 1, 2, 1, 1]);
        symbolPatterns[(char)31] = new RegistrySettings((char)31, 31, [2, 2, 2, 1, 1, 1, 1, 1, 1, 2]);
        // From code 32 on, the stored char is written as its printable literal, such as ' ' for 32
        // or 'A' for 65. It still has the same code as its key, so these entries are looked up
        // exactly like entries 0 to 31.
        symbolPatterns[(char)32] = new RegistrySettings(' ', 32, [2, 1, 2, 2, 1, 1, 1, 1, 1, 2]);
        symbolPatterns[(char)33] = new RegistrySettings('!', 33, [2, 2, 2, 2, 1, 1, 1, 1, 1, 1]);
        symbolPatterns[(char)34] = new RegistrySettings('"', 34, [2, 1, 2, 1, 1, 2, 1, 1, 1, 2]);
        symbolPatterns[(char)35] = new RegistrySettings('#', 35, [2, 2, 2, 1, 1, 2, 1, 1, 1, 1]);
        symbolPatterns[(char)36] = new RegistrySettings('$', 36, [2, 1, 2, 2, 1, 2, 1, 1, 1, 1]);
        symbolPatterns[(char)37] = new RegistrySettings('%', 37, [2, 1, 2, 1, 1, 1, 1, 2, 1, 2]);
        symbolPatterns[(char)38] = new RegistrySettings('&', 38, [2, 2, 2, 1, 1, 1, 1, 2, 1, 1]);
        symbolPatterns[(char)39] = new RegistrySettings('\'', 39, [2, 1, 2, 2, 1, 1, 1, 2, 1, 1]);
        symbolPatterns[(char)40] = new RegistrySettings('(', 40, [1, 1, 1, 1, 2, 2, 1, 2, 2, 1]);
        symbolPatterns[(char)41] = new RegistrySettings(')', 41, [1, 2, 1, 1, 2, 1, 1, 1, 2, 2]);
        symbolPatterns[(char)42] = new RegistrySettings('*', 42, [1, 1, 1, 2, 2, 1, 1, 1, 2, 2]);
        symbolPatterns[(char)43] = new RegistrySettings('+', 43, [1, 2, 1, 2, 2, 1, 1, 1, 2, 1]);
        symbolPatterns[(char)44] = new RegistrySettings(',', 44, [1, 1, 1, 1, 2, 2, 1, 1, 2, 2]);
        symbolPatterns[(char)45] = new RegistrySettings('-', 45, [1, 2, 1, 1, 2, 2, 1, 1, 2, 1]);
        symbolPatterns[(char)46] = new RegistrySettings('.', 46, [1, 1, 1, 2, 2, 2, 1, 1, 2, 1]);
        symbolPatterns[(char)47] = new RegistrySettings('/', 47, [1, 1, 1, 1, 2, 1, 1, 2, 2, 2]);
        symbolPatterns[(char)48] = new RegistrySettings('0', 48, [1, 2, 1, 1, 2, 1, 1, 2, 2, 1]);
        symbolPatterns[(char)49] = new RegistrySettings('1', 49, [1, 1, 1, 2, 2, 1, 1, 2, 2, 1]);
        symbolPatterns[(char)50] = new RegistrySettings('2', 50, [2, 1, 1, 1, 2, 2, 1, 2, 1, 1]);
        symbolPatterns[(char)51] = new RegistrySettings('3', 51, [2, 2, 1, 1, 2, 1, 1, 1, 1, 2]);
        symbolPatterns[(char)52] = new RegistrySettings('4', 52, [2, 1, 1, 2, 2, 1, 1, 1, 1, 2]);
        symbolPatterns[(char)53] = new RegistrySettings('5', 53, [2, 2, 1, 2, 2, 1, 1, 1, 1, 1]);
        symbolPatterns[(char)54] = new RegistrySettings('6', 54, [2, 1, 1, 1, 2, 2, 1, 1, 1, 2]);
        symbolPatterns[(char)55] = new RegistrySettings('7', 55, [2, 2, 1, 1, 2, 2, 1, 1, 1, 1]);
        symbolPatterns[(char)56] = new RegistrySettings('8', 56, [2, 1, 1, 2, 2, 2, 1, 1, 1, 1]);
        symbolPatterns[(char)57] = new RegistrySettings('9', 57, [2, 1, 1, 1, 2, 1, 1, 2, 1, 2]);
        symbolPatterns[(char)58] = new RegistrySettings(':', 58, [2, 2, 1, 1, 2, 1, 1, 2, 1, 1]);
        symbolPatterns[(char)59] = new RegistrySettings(';', 59, [2, 1, 1, 2, 2, 1, 1, 2, 1, 1]);
        symbolPatterns[(char)60] = new RegistrySettings('<', 60, [1, 1, 2, 1, 2, 2, 1, 2, 1, 1]);
        symbolPatterns[(char)61] = new RegistrySettings('=', 61, [1, 2, 2, 1, 2, 1, 1, 1, 1, 2]);
        symbolPatterns[(char)62] = new RegistrySettings('>', 62, [1, 1, 2, 2, 2, 1, 1, 1, 1, 2]);
        symbolPatterns[(char)63] = new RegistrySettings('?', 63, [1, 2, 2, 2, 2, 1, 1, 1, 1, 1]);
        symbolPatterns[(char)64] = new RegistrySettings('@', 64, [1, 1, 2, 1, 2, 2, 1, 1, 1, 2]);
        symbolPatterns[(char)65] = new RegistrySettings('A', 65, [1, 2, 2, 1, 2, 2, 1, 1, 1, 1]);
        symbolPatterns[(char)66] = new RegistrySettings('B', 66, [1, 1, 2, 2, 2, 2, 1, 1, 1, 1]);
        symbolPatterns[(char)67] = new RegistrySettings('C', 67, [1, 1, 2, 1, 2, 1, 1, 2, 1, 2]);
        symbolPatterns[(char)68] = new RegistrySettings('D', 68, [1, 2, 2, 1, 2, 1, 1, 2, 1, 1]);
        symbolPatterns[(char)69] = new RegistrySettings('E', 69, [1, 1, 2, 2, 2, 1, 1, 2, 1, 1]);
        symbolPatterns[(char)70] = new RegistrySettings('F', 70, [1, 1, 1, 1, 1, 2, 2, 2, 2, 1]);
        symbolPatterns[(char)71] = new RegistrySettings('G', 71, [1, 2, 1, 1, 1, 1, 2, 1, 2, 2]);
        symbolPatterns[(char)72] = new RegistrySettings('H', 72, [1, 1, 1, 2, 1, 1, 2, 1, 2, 2]);
        symbolPatterns[(char)73] = new RegistrySettings('I', 73, [1, 2, 1, 2, 1, 1, 2, 1, 2, 1]);
        symbolPatterns[(char)74] = new RegistrySettings('J', 74, [1, 1, 1, 1, 1, 2, 2, 1, 2, 2]);
        symbolPatterns[(char)75] = new RegistrySettings('K', 75, [1, 2, 1, 1, 1, 2, 2, 1, 2, 1]);
        symbolPatterns[(char)76] = new RegistrySettings('L', 76, [1, 1, 1, 2, 1, 2, 2, 1, 2, 1]);
        symbolPatterns[(char)77] = new RegistrySettings('M', 77, [1, 1, 1, 1, 1, 1, 2, 2, 2, 2]);
        symbolPatterns[(char)78] = new RegistrySettings('N', 78, [1, 2, 1, 1, 1, 1, 2, 2, 2, 1]);
        symbolPatterns[(char)79] = new RegistrySettings('O', 79, [1, 1, 1, 2, 1, 1, 2, 2, 2, 1]);
        symbolPatterns[(char)80] = new RegistrySettings('P', 80, [2, 1, 1, 1, 1, 2, 2, 2, 1, 1]);
        symbolPatterns[(char)81] = new RegistrySettings('Q', 81, [2, 2, 1, 1, 1, 1, 2, 1, 1, 2]);
        symbolPatterns[(char)82] = new RegistrySettings('R', 82, [2, 1, 1, 2, 1, 1, 2, 1, 1, 2]);
        symbolPatterns[(char)83] = new RegistrySettings('S', 83, [2, 2, 1, 2, 1, 1, 2, 1, 1, 1]);
        symbolPatterns[(char)84] = new RegistrySettings('T', 84, [2, 1, 1, 1, 1, 2, 2, 1, 1, 2]);
        symbolPatterns[(char)85] = new RegistrySettings('U', 85, [2, 2, 1, 1, 1, 2, 2, 1, 1, 1]);
        symbolPatterns[(char)86] = new RegistrySettings('V', 86, [2, 1, 1, 2, 1, 2, 2, 1, 1, 1]);
        symbolPatterns[(char)87] = new RegistrySettings('W', 87, [2, 1, 1, 1, 1, 1, 2, 2, 1, 2]);
        symbolPatterns[(char)88] = new RegistrySettings('X', 88, [2, 2, 1, 1, 1, 1, 2, 2, 1, 1]);
        symbolPatterns[(char)89] = new RegistrySettings('Y', 89, [2, 1, 1, 2, 1, 1, 2, 2, 1, 1]);
        symbolPatterns[(char)90] = new RegistrySettings('Z', 90, [1, 1, 2, 1, 1, 2, 2, 2, 1, 1]);
        symbolPatterns[(char)91] = new RegistrySettings('[', 91, [1, 2, 2, 1, 1, 1, 2, 1, 1, 2]);
        symbolPatterns[(char)92] = new RegistrySettings('\\', 92, [1, 1, 2, 2, 1, 1, 2, 1, 1, 2]);
        symbolPatterns[(char)93] = new RegistrySettings(']', 93, [1, 2, 2, 2, 1, 1, 2, 1, 1, 1]);
        symbolPatterns[(char)94] = new RegistrySettings('^', 94, [1, 1, 2, 1, 1, 2, 2, 1, 1, 2]);
        symbolPatterns[(char)95] = new RegistrySettings('_', 95, [1, 2, 2, 1, 1, 2, 2, 1, 1, 1]);
        symbolPatterns[(char)96] = new RegistrySettings('`', 96, [1, 1, 2, 2, 1, 2, 2, 1, 1, 1]);
        symbolPatterns[(char)97] = new RegistrySettings('a', 97, [1, 1, 2, 1, 1, 1, 2, 2, 1, 2]);
        symbolPatterns[(char)98] = new RegistrySettings('b', 98, [1, 2, 2, 1, 1, 1, 2, 2, 1, 1]);
        symbolPatterns[(char)99] = new RegistrySettings('c', 99, [1, 1, 2, 2, 1, 1, 2, 2, 1, 1]);
        // The start entry holds four widths and the stop entry holds three. Both pass 0 as their
        // number, unlike the data entries, whose number matches their key.
        symbolPatterns['þ'] = new RegistrySettings('þ', 0, [1, 1, 1, 1]);
        symbolPatterns['ÿ'] = new RegistrySettings('ÿ', 0, [2, 1, 1]);
    }

    /// <summary>
    /// Generates symbol string, which represents barcode on the drawing canvas
    /// (includes start/stop symbols, data and checksum symbols).
    /// </summary>
    /// <returns>Text string representing astual drawn barcode.</returns>
    protected override string GetBarcodeSymbols()
    {
        // A start or stop char is left out when showStartStopCharacters is false or the symbol
        // field is the zero char; otherwise it becomes a one-char string. With the values set in
        // Initialize and display switched on, start is "þ" and stop is "ÿ".
        string start = (startSymbol == (char)0 || showStartStopCharacters == false) == true ? "" : new string(startSymbol, 1);
        string stop = (stopSymbol == (char)0 || showStartStopCharacters == false) == true ? "" : new string(stopSymbol, 1);

        char[] chkSymbols = null;
        string chkStr = "";
        // GetCheckSumSymbols may return null. In that case chkStr stays empty and only data is
        // encoded; otherwise its chars are joined in order.
        chkSymbols = GetCheckSumSymbols();
        if (chkSymbols != null)
        {
            for (int i = 0; i < chkSymbols.Length; i++)
                chkStr += chkSymbols[i];
        }

        // The checksum is appended before encoding, so its digits are paired together with the
        // data digits, and the padding is decided on the combined length. For data "1234" with one
        // checksum char "5", the string "12345" is padded to "012345" and yields (char)1,
        // (char)23, (char)45.
        return start + GetDataToEncode(data + chkStr) + stop;
    }

    /// <summary>
    /// The GetDataToEncode method is used to convert binary raw data 
    /// into set of codes activaling bars on the specific positions.
    /// </summary>
    /// <param name="originalData">Data to be converted</param>
    /// <returns>Either converted string</returns>
    protected override string GetDataToEncode(string originalData)
    {
        var chars = new System.Text.StringBuilder();
        var parseData = originalData;
        // An odd-length input gets one "0" in front so that it splits into whole pairs. A leading
        // zero does not change the value of the first pair, so "5" becomes "05" and still encodes
        // 5. An empty input has even length, skips the loop and returns an empty string.
        if ((originalData.Length % 2) == 1)
            parseData = "0" + originalData;

        int i = 0;
        while (i < parseData.Length)
        {
            // Each two-char slice is parsed as a number from 00 to 99 and cast to the char with
            // that code, which is the key of its pattern in the table. A slice that int.Parse
            // cannot read, such as "1a", throws a FormatException.
            char chr = (char)int.Parse(parseData.Substring(i, 2));
            chars.Append(chr);
            // The index moves by two each time, and after the padding above the length is always
            // even, so the last Substring call never reads past the end.
            i += 2;
        }

        // The output has half as many chars as the padded input; for example, six digits give
        // three chars.
        return chars.ToString();
    }
}
