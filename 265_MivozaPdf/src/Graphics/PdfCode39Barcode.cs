// Missing from the shipped part: written for the build from its callers. Code 39: each
// character is five bars and four spaces, three of them wide; the data is framed by '*', with an
// optional modulo 43 check character. The derived Code 32, PZN and Code 39 Extended barcodes
// change the character set and the check.
using System;
using System.Collections.Generic;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supplies the Code 39 tables to Pdf1DBarcode and derives the check symbol from those same
    /// tables. Initialize fills the start and stop symbols, the width ratio, the allowed characters
    /// and the patterns. GetCheckSumSymbols reads the check values back out of symbolPatterns, so a
    /// pattern entry and its check value must always change together.
    /// </summary>
    public class PdfCode39Barcode : Pdf1DBarcode
    {
        /// <summary>
        /// Leaves the data unset; GetCheckSumSymbols treats null data as an empty string.
        /// </summary>
        public PdfCode39Barcode()
        {
        }

        public PdfCode39Barcode(string data)
            : base(data)
        {
        }

        /// <summary>
        /// Replaces every table the base class reads. '*' gets a pattern but is not in
        /// allowedSymbols; it serves only as the start and stop symbol.
        /// </summary>
        protected override void Initialize()
        {
            startSymbol = '*';
            stopSymbol = '*';
            // Each 3 in the patterns below marks a wide element, so a wide bar or space is three
            // narrow widths.
            wideToNarrowRatio = 3D;
            // The position of each character in this string equals the check value given to it
            // below, 0 to 42: '0' is 0, 'A' is 10, '-' is 36 and '%' is 42.
            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            // Each entry holds the character, its check value and nine element widths. Every
            // pattern has exactly three 3s, so every symbol is 6 × 1 + 3 × 3 = 15 narrow units
            // wide.
            symbolPatterns['0'] = new RegistrySettings('0', 0, [1, 1, 1, 3, 3, 1, 3, 1, 1]);
            symbolPatterns['1'] = new RegistrySettings('1', 1, [3, 1, 1, 3, 1, 1, 1, 1, 3]);
            symbolPatterns['2'] = new RegistrySettings('2', 2, [1, 1, 3, 3, 1, 1, 1, 1, 3]);
            symbolPatterns['3'] = new RegistrySettings('3', 3, [3, 1, 3, 3, 1, 1, 1, 1, 1]);
            symbolPatterns['4'] = new RegistrySettings('4', 4, [1, 1, 1, 3, 3, 1, 1, 1, 3]);
            symbolPatterns['5'] = new RegistrySettings('5', 5, [3, 1, 1, 3, 3, 1, 1, 1, 1]);
            symbolPatterns['6'] = new RegistrySettings('6', 6, [1, 1, 3, 3, 3, 1, 1, 1, 1]);
            symbolPatterns['7'] = new RegistrySettings('7', 7, [1, 1, 1, 3, 1, 1, 3, 1, 3]);
            symbolPatterns['8'] = new RegistrySettings('8', 8, [3, 1, 1, 3, 1, 1, 3, 1, 1]);
            symbolPatterns['9'] = new RegistrySettings('9', 9, [1, 1, 3, 3, 1, 1, 3, 1, 1]);
            symbolPatterns['A'] = new RegistrySettings('A', 10, [3, 1, 1, 1, 1, 3, 1, 1, 3]);
            symbolPatterns['B'] = new RegistrySettings('B', 11, [1, 1, 3, 1, 1, 3, 1, 1, 3]);
            symbolPatterns['C'] = new RegistrySettings('C', 12, [3, 1, 3, 1, 1, 3, 1, 1, 1]);
            symbolPatterns['D'] = new RegistrySettings('D', 13, [1, 1, 1, 1, 3, 3, 1, 1, 3]);
            symbolPatterns['E'] = new RegistrySettings('E', 14, [3, 1, 1, 1, 3, 3, 1, 1, 1]);
            symbolPatterns['F'] = new RegistrySettings('F', 15, [1, 1, 3, 1, 3, 3, 1, 1, 1]);
            symbolPatterns['G'] = new RegistrySettings('G', 16, [1, 1, 1, 1, 1, 3, 3, 1, 3]);
            symbolPatterns['H'] = new RegistrySettings('H', 17, [3, 1, 1, 1, 1, 3, 3, 1, 1]);
            symbolPatterns['I'] = new RegistrySettings('I', 18, [1, 1, 3, 1, 1, 3, 3, 1, 1]);
            symbolPatterns['J'] = new RegistrySettings('J', 19, [1, 1, 1, 1, 3, 3, 3, 1, 1]);
            symbolPatterns['K'] = new RegistrySettings('K', 20, [3, 1, 1, 1, 1, 1, 1, 3, 3]);
            symbolPatterns['L'] = new RegistrySettings('L', 21, [1, 1, 3, 1, 1, 1, 1, 3, 3]);
            symbolPatterns['M'] = new RegistrySettings('M', 22, [3, 1, 3, 1, 1, 1, 1, 3, 1]);
            symbolPatterns['N'] = new RegistrySettings('N', 23, [1, 1, 1, 1, 3, 1, 1, 3, 3]);
            symbolPatterns['O'] = new RegistrySettings('O', 24, [3, 1, 1, 1, 3, 1, 1, 3, 1]);
            symbolPatterns['P'] = new RegistrySettings('P', 25, [1, 1, 3, 1, 3, 1, 1, 3, 1]);
            symbolPatterns['Q'] = new RegistrySettings('Q', 26, [1, 1, 1, 1, 1, 1, 3, 3, 3]);
            symbolPatterns['R'] = new RegistrySettings('R', 27, [3, 1, 1, 1, 1, 1, 3, 3, 1]);
            symbolPatterns['S'] = new RegistrySettings('S', 28, [1, 1, 3, 1, 1, 1, 3, 3, 1]);
            symbolPatterns['T'] = new RegistrySettings('T', 29, [1, 1, 1, 1, 3, 1, 3, 3, 1]);
            symbolPatterns['U'] = new RegistrySettings('U', 30, [3, 3, 1, 1, 1, 1, 1, 1, 3]);
            symbolPatterns['V'] = new RegistrySettings('V', 31, [1, 3, 3, 1, 1, 1, 1, 1, 3]);
            symbolPatterns['W'] = new RegistrySettings('W', 32, [3, 3, 3, 1, 1, 1, 1, 1, 1]);
            symbolPatterns['X'] = new RegistrySettings('X', 33, [1, 3, 1, 1, 3, 1, 1, 1, 3]);
            symbolPatterns['Y'] = new RegistrySettings('Y', 34, [3, 3, 1, 1, 3, 1, 1, 1, 1]);
            symbolPatterns['Z'] = new RegistrySettings('Z', 35, [1, 3, 3, 1, 3, 1, 1, 1, 1]);
            symbolPatterns['-'] = new RegistrySettings('-', 36, [1, 3, 1, 1, 1, 1, 3, 1, 3]);
            symbolPatterns['.'] = new RegistrySettings('.', 37, [3, 3, 1, 1, 1, 1, 3, 1, 1]);
            symbolPatterns[' '] = new RegistrySettings(' ', 38, [1, 3, 3, 1, 1, 1, 3, 1, 1]);
            symbolPatterns['$'] = new RegistrySettings('$', 39, [1, 3, 1, 3, 1, 3, 1, 1, 1]);
            symbolPatterns['/'] = new RegistrySettings('/', 40, [1, 3, 1, 3, 1, 1, 1, 3, 1]);
            symbolPatterns['+'] = new RegistrySettings('+', 41, [1, 3, 1, 1, 1, 3, 1, 3, 1]);
            symbolPatterns['%'] = new RegistrySettings('%', 42, [1, 1, 1, 3, 1, 3, 1, 3, 1]);
            // Its check value 43 lies outside what sum % 43 can produce, so GetSymbolByValue is
            // never asked for it as a check symbol.
            symbolPatterns['*'] = new RegistrySettings('*', 43, [1, 3, 1, 1, 3, 1, 3, 1, 1]);
        }

        /// <summary>The modulo 43 check character.</summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            // With the check turned off the result is null, not an empty array.
            if (!enableCheckSum)
                return null;
            int sum = 0;
            // Sums over what GetDataToEncode returns for the data, not over the raw text. Null
            // data is summed as empty, which gives 0 and so the check symbol whose value is 0.
            foreach (char c in GetDataToEncode(data ?? string.Empty))
            {
                // A character with no pattern adds nothing to the sum and raises no error.
                if (symbolPatterns.TryGetValue(c, out RegistrySettings settings))
                    sum += settings.CheckValue;
            }
            // Example: "AB-1" gives 10 + 11 + 36 + 1 = 58, and 58 % 43 = 15, so the check symbol
            // is 'F'.
            return new[] { GetSymbolByValue(sum % 43) };
        }
    }
}
