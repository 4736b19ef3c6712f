/*
 * Sets up a Code 128 A barcode by filling in inherited tables from PdfCode128Barcode: the start
 * symbol, the string of characters the data may contain, and one pattern entry per symbol. Each
 * entry ties a character to a numeric value and a list of widths. The two constructors only differ
 * in whether data is passed to the base, and both end by forcing isMixedBarcode to false.
 * Initialize runs the base setup first and then assigns the A-specific values on top of it.
 * GetDataToEncode hands the text back unchanged, so this class does no character mapping before
 * the inherited code uses it.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    // Code 128 A
    public class PdfCode128ABarcode : PdfCode128Barcode
    {
        /// <summary>
        /// Same character as the last entry of allowedSymbols; the table below gives it the value
        /// 98.
        /// </summary>
        internal const char shiftSymbol = '\xF4';
        /// <summary>
        /// Has a pattern entry with value 99 but is not in allowedSymbols.
        /// </summary>
        internal const char codeCSymbol = '\xFC';
        /// <summary>
        /// Has a pattern entry with value 100 but, like codeCSymbol, is not in allowedSymbols.
        /// </summary>
        internal const char codeBSymbol = '\xFB';

        // constructors
        public PdfCode128ABarcode()
        {
            // Assigned in the constructor body, after the base constructor has finished, so it
            // overrides any value the base set there.
            isMixedBarcode = false;
        }

        /// <summary>
        /// The data goes to the base constructor unchanged; this class does not inspect or store it
        /// itself.
        /// </summary>
        public PdfCode128ABarcode(string data)
            : base(data)
        {
            // Set after base(data) returns, so whatever the base did with the data, the instance
            // ends up marked as not mixed.
            isMixedBarcode = false;
        }

        // overriden methods

        protected override void Initialize()
        {
            // The base setup comes first so that startSymbol, allowedSymbols and the pattern
            // entries assigned below replace anything the base put in them, not the other way
            // round.
            base.Initialize();

            // This character is not in allowedSymbols, but it has its own pattern entry, value
            // 103, at the end of the table.
            startSymbol = '\xF9';

            // Holds control characters 0x00–0x1F, the printable range from space through
            // underscore, and the five characters 0xF0–0xF4. Lowercase letters and anything after
            // underscore are absent. The shift, code and start characters beyond 0xF4 are also
            // absent even though they get pattern entries.
            allowedSymbols = "\u0000\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008\u0009\u000a\u000b\u000c\u000d\u000e\u000f\u0010\u0011\u0012\u0013\u0014\u0015\u0016\u0017\u0018\u0019\u001a\u001b\u001c\u001d\u001e\u001f !\"#$%&\'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_\xF0\xF1\xF2\xF3\xF4";

            symbolPatterns['\u0000'] = new RegistrySettings('\u0000', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            symbolPatterns['\u0001'] = new RegistrySettings('\u0001', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            symbolPatterns['\u0002'] = new RegistrySettings('\u0002', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            symbolPatterns['\u0003'] = new RegistrySettings('\u0003', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            symbolPatterns['\u0004'] = new RegistrySettings('\u0004', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            symbolPatterns['\u0005'] = new RegistrySettings('\u0005', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            symbolPatterns['\u0006'] = new RegistrySettings('\u0006', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            symbolPatterns['\u0007'] = new RegistrySettings('\u0007', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            symbolPatterns['\u0008'] = new RegistrySettings('\u0008', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            symbolPatterns['\u0009'] = new RegistrySettings('\u0009', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            symbolPatterns['\u000a'] = new RegistrySettings('\u000a', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            symbolPatterns['\u000b'] = new RegistrySettings('\u000b', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            symbolPatterns['\u000c'] = new RegistrySettings('\u000c', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            symbolPatterns['\u000d'] = new RegistrySettings('\u000d', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            symbolPatterns['\u000e'] = new RegistrySettings('\u000e', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            symbolPatterns['\u000f'] = new RegistrySettings('\u000f', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            symbolPatterns['\u0010'] = new RegistrySettings('\u0010', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            symbolPatterns['\u0011'] = new RegistrySettings('\u0011', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            symbolPatterns['\u0012'] = new RegistrySettings('\u0012', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            symbolPatterns['\u0013'] = new RegistrySettings('\u0013', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            symbolPatterns['\u0014'] = new RegistrySettings('\u0014', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            symbolPatterns['\u0015'] = new RegistrySettings('\u0015', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            symbolPatterns['\u0016'] = new RegistrySettings('\u0016', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            symbolPatterns['\u0017'] = new RegistrySettings('\u0017', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            symbolPatterns['\u0018'] = new RegistrySettings('\u0018', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            symbolPatterns['\u0019'] = new RegistrySettings('\u0019', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            symbolPatterns['\u001a'] = new RegistrySettings('\u001a', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            symbolPatterns['\u001b'] = new RegistrySettings('\u001b', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            symbolPatterns['\u001c'] = new RegistrySettings('\u001c', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            symbolPatterns['\u001d'] = new RegistrySettings('\u001d', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            symbolPatterns['\u001e'] = new RegistrySettings('\u001e', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            symbolPatterns['\u001f'] = new RegistrySettings('\u001f', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            // From space onward the value is the character code minus 32, so space (32) gets 0.
            // This keeps the printable characters on values 0–63 and puts the control characters
            // after them.
            symbolPatterns['\u0020'] = new RegistrySettings('\u0020', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            symbolPatterns['\u0021'] = new RegistrySettings('\u0021', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            symbolPatterns['\u0022'] = new RegistrySettings('\u0022', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            symbolPatterns['\u0023'] = new RegistrySettings('\u0023', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            symbolPatterns['\u0024'] = new RegistrySettings('\u0024', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            symbolPatterns['\u0025'] = new RegistrySettings('\u0025', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            symbolPatterns['\u0026'] = new RegistrySettings('\u0026', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            symbolPatterns['\u0027'] = new RegistrySettings('\u0027', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            symbolPatterns['\u0028'] = new RegistrySettings('\u0028', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            symbolPatterns['\u0029'] = new RegistrySettings('\u0029', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            symbolPatterns['\u002a'] = new RegistrySettings('\u002a', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            symbolPatterns['\u002b'] = new RegistrySettings('\u002b', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            symbolPatterns['\u002c'] = new RegistrySettings('\u002c', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            symbolPatterns['\u002d'] = new RegistrySettings('\u002d', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            symbolPatterns['\u002e'] = new RegistrySettings('\u002e', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            symbolPatterns['\u002f'] = new RegistrySettings('\u002f', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            symbolPatterns['\u0030'] = new RegistrySettings('\u0030', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            symbolPatterns['\u0031'] = new RegistrySettings('\u0031', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            symbolPatterns['\u0032'] = new RegistrySettings('\u0032', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            symbolPatterns['\u0033'] = new RegistrySettings('\u0033', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            symbolPatterns['\u0034'] = new RegistrySettings('\u0034', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            symbolPatterns['\u0035'] = new RegistrySettings('\u0035', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            symbolPatterns['\u0036'] = new RegistrySettings('\u0036', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            symbolPatterns['\u0037'] = new RegistrySettings('\u0037', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            symbolPatterns['\u0038'] = new RegistrySettings('\u0038', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            symbolPatterns['\u0039'] = new RegistrySettings('\u0039', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            symbolPatterns['\u003a'] = new RegistrySettings('\u003a', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            symbolPatterns['\u003b'] = new RegistrySettings('\u003b', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            symbolPatterns['\u003c'] = new RegistrySettings('\u003c', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            symbolPatterns['\u003d'] = new RegistrySettings('\u003d', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            symbolPatterns['\u003e'] = new RegistrySettings('\u003e', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            symbolPatterns['\u003f'] = new RegistrySettings('\u003f', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            symbolPatterns['\u0040'] = new RegistrySettings('\u0040', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            // Worked example of the minus-32 rule: 'A' is 0x41, which is 65, and 65 − 32 = 33, the
            // value given here.
            symbolPatterns['\u0041'] = new RegistrySettings('\u0041', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            symbolPatterns['\u0042'] = new RegistrySettings('\u0042', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            symbolPatterns['\u0043'] = new RegistrySettings('\u0043', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            symbolPatterns['\u0044'] = new RegistrySettings('\u0044', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            symbolPatterns['\u0045'] = new RegistrySettings('\u0045', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            symbolPatterns['\u0046'] = new RegistrySettings('\u0046', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            symbolPatterns['\u0047'] = new RegistrySettings('\u0047', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            symbolPatterns['\u0048'] = new RegistrySettings('\u0048', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            symbolPatterns['\u0049'] = new RegistrySettings('\u0049', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            symbolPatterns['\u004a'] = new RegistrySettings('\u004a', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            symbolPatterns['\u004b'] = new RegistrySettings('\u004b', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            symbolPatterns['\u004c'] = new RegistrySettings('\u004c', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            symbolPatterns['\u004d'] = new RegistrySettings('\u004d', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            symbolPatterns['\u004e'] = new RegistrySettings('\u004e', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            symbolPatterns['\u004f'] = new RegistrySettings('\u004f', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            symbolPatterns['\u0050'] = new RegistrySettings('\u0050', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            symbolPatterns['\u0051'] = new RegistrySettings('\u0051', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            symbolPatterns['\u0052'] = new RegistrySettings('\u0052', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            symbolPatterns['\u0053'] = new RegistrySettings('\u0053', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            symbolPatterns['\u0054'] = new RegistrySettings('\u0054', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            symbolPatterns['\u0055'] = new RegistrySettings('\u0055', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            symbolPatterns['\u0056'] = new RegistrySettings('\u0056', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            symbolPatterns['\u0057'] = new RegistrySettings('\u0057', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            symbolPatterns['\u0058'] = new RegistrySettings('\u0058', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            symbolPatterns['\u0059'] = new RegistrySettings('\u0059', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            symbolPatterns['\u005a'] = new RegistrySettings('\u005a', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            symbolPatterns['\u005b'] = new RegistrySettings('\u005b', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            symbolPatterns['\u005c'] = new RegistrySettings('\u005c', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            symbolPatterns['\u005d'] = new RegistrySettings('\u005d', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            symbolPatterns['\u005e'] = new RegistrySettings('\u005e', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            // Underscore (0x5F = 95) gets 63, the last value of the printable run. The next free
            // value after the control characters is 96.
            symbolPatterns['\u005f'] = new RegistrySettings('\u005f', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            // The five extra allowed characters 0xF0–0xF4 take values in the 96–102 range. Their
            // values do not follow character order: 0xF0 gets 102 and 0xF2 gets 96.
            symbolPatterns['\x00F0'] = new RegistrySettings('\x00F0', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            symbolPatterns['\x00F1'] = new RegistrySettings('\x00F1', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            symbolPatterns['\x00F2'] = new RegistrySettings('\x00F2', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            symbolPatterns['\x00F3'] = new RegistrySettings('\x00F3', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            // This is the shiftSymbol character. It is both in allowedSymbols and in the table.
            symbolPatterns['\x00F4'] = new RegistrySettings('\x00F4', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            // Keys for codeCSymbol and codeBSymbol. They are listed here with 0xFC before 0xFB,
            // and their values are 99 and 100 respectively.
            symbolPatterns['\x00FC'] = new RegistrySettings('\x00FC', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            symbolPatterns['\x00FB'] = new RegistrySettings('\x00FB', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            // Key matches startSymbol set above. Its value 103 is the highest in the table.
            symbolPatterns['\x00F9'] = new RegistrySettings('\x00F9', 103, new byte[] { 2, 1, 1, 4, 1, 2 });
            // The only entry with value -1 and with seven widths instead of six. The key 0xFF is
            // neither in allowedSymbols nor among the named constants.
            symbolPatterns['\x00FF'] = new RegistrySettings('\x00FF', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }

        /// <summary>
        /// The input comes back as is: no characters are mapped, dropped or checked here, and a
        /// null input is returned as null.
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            return originalData;
        }
    }
}
