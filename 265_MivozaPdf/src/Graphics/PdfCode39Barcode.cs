// Missing from the shipped part: written for the build from its callers. Code 39: each
// character is five bars and four spaces, three of them wide; the data is framed by '*', with an
// optional modulo 43 check character. The derived Code 32, PZN and Code 39 Extended barcodes
// change the character set and the check.
using System;
using System.Collections.Generic;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfCode39Barcode : Pdf1DBarcode
    {
        public PdfCode39Barcode()
        {
        }

        public PdfCode39Barcode(string data)
            : base(data)
        {
        }

        protected override void Initialize()
        {
            startSymbol = '*';
            stopSymbol = '*';
            wideToNarrowRatio = 3D;
            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            nextVersion['0'] = new RegistrySettings('0', 0, [1, 1, 1, 3, 3, 1, 3, 1, 1]);
            nextVersion['1'] = new RegistrySettings('1', 1, [3, 1, 1, 3, 1, 1, 1, 1, 3]);
            nextVersion['2'] = new RegistrySettings('2', 2, [1, 1, 3, 3, 1, 1, 1, 1, 3]);
            nextVersion['3'] = new RegistrySettings('3', 3, [3, 1, 3, 3, 1, 1, 1, 1, 1]);
            nextVersion['4'] = new RegistrySettings('4', 4, [1, 1, 1, 3, 3, 1, 1, 1, 3]);
            nextVersion['5'] = new RegistrySettings('5', 5, [3, 1, 1, 3, 3, 1, 1, 1, 1]);
            nextVersion['6'] = new RegistrySettings('6', 6, [1, 1, 3, 3, 3, 1, 1, 1, 1]);
            nextVersion['7'] = new RegistrySettings('7', 7, [1, 1, 1, 3, 1, 1, 3, 1, 3]);
            nextVersion['8'] = new RegistrySettings('8', 8, [3, 1, 1, 3, 1, 1, 3, 1, 1]);
            nextVersion['9'] = new RegistrySettings('9', 9, [1, 1, 3, 3, 1, 1, 3, 1, 1]);
            nextVersion['A'] = new RegistrySettings('A', 10, [3, 1, 1, 1, 1, 3, 1, 1, 3]);
            nextVersion['B'] = new RegistrySettings('B', 11, [1, 1, 3, 1, 1, 3, 1, 1, 3]);
            nextVersion['C'] = new RegistrySettings('C', 12, [3, 1, 3, 1, 1, 3, 1, 1, 1]);
            nextVersion['D'] = new RegistrySettings('D', 13, [1, 1, 1, 1, 3, 3, 1, 1, 3]);
            nextVersion['E'] = new RegistrySettings('E', 14, [3, 1, 1, 1, 3, 3, 1, 1, 1]);
            nextVersion['F'] = new RegistrySettings('F', 15, [1, 1, 3, 1, 3, 3, 1, 1, 1]);
            nextVersion['G'] = new RegistrySettings('G', 16, [1, 1, 1, 1, 1, 3, 3, 1, 3]);
            nextVersion['H'] = new RegistrySettings('H', 17, [3, 1, 1, 1, 1, 3, 3, 1, 1]);
            nextVersion['I'] = new RegistrySettings('I', 18, [1, 1, 3, 1, 1, 3, 3, 1, 1]);
            nextVersion['J'] = new RegistrySettings('J', 19, [1, 1, 1, 1, 3, 3, 3, 1, 1]);
            nextVersion['K'] = new RegistrySettings('K', 20, [3, 1, 1, 1, 1, 1, 1, 3, 3]);
            nextVersion['L'] = new RegistrySettings('L', 21, [1, 1, 3, 1, 1, 1, 1, 3, 3]);
            nextVersion['M'] = new RegistrySettings('M', 22, [3, 1, 3, 1, 1, 1, 1, 3, 1]);
            nextVersion['N'] = new RegistrySettings('N', 23, [1, 1, 1, 1, 3, 1, 1, 3, 3]);
            nextVersion['O'] = new RegistrySettings('O', 24, [3, 1, 1, 1, 3, 1, 1, 3, 1]);
            nextVersion['P'] = new RegistrySettings('P', 25, [1, 1, 3, 1, 3, 1, 1, 3, 1]);
            nextVersion['Q'] = new RegistrySettings('Q', 26, [1, 1, 1, 1, 1, 1, 3, 3, 3]);
            nextVersion['R'] = new RegistrySettings('R', 27, [3, 1, 1, 1, 1, 1, 3, 3, 1]);
            nextVersion['S'] = new RegistrySettings('S', 28, [1, 1, 3, 1, 1, 1, 3, 3, 1]);
            nextVersion['T'] = new RegistrySettings('T', 29, [1, 1, 1, 1, 3, 1, 3, 3, 1]);
            nextVersion['U'] = new RegistrySettings('U', 30, [3, 3, 1, 1, 1, 1, 1, 1, 3]);
            nextVersion['V'] = new RegistrySettings('V', 31, [1, 3, 3, 1, 1, 1, 1, 1, 3]);
            nextVersion['W'] = new RegistrySettings('W', 32, [3, 3, 3, 1, 1, 1, 1, 1, 1]);
            nextVersion['X'] = new RegistrySettings('X', 33, [1, 3, 1, 1, 3, 1, 1, 1, 3]);
            nextVersion['Y'] = new RegistrySettings('Y', 34, [3, 3, 1, 1, 3, 1, 1, 1, 1]);
            nextVersion['Z'] = new RegistrySettings('Z', 35, [1, 3, 3, 1, 3, 1, 1, 1, 1]);
            nextVersion['-'] = new RegistrySettings('-', 36, [1, 3, 1, 1, 1, 1, 3, 1, 3]);
            nextVersion['.'] = new RegistrySettings('.', 37, [3, 3, 1, 1, 1, 1, 3, 1, 1]);
            nextVersion[' '] = new RegistrySettings(' ', 38, [1, 3, 3, 1, 1, 1, 3, 1, 1]);
            nextVersion['$'] = new RegistrySettings('$', 39, [1, 3, 1, 3, 1, 3, 1, 1, 1]);
            nextVersion['/'] = new RegistrySettings('/', 40, [1, 3, 1, 3, 1, 1, 1, 3, 1]);
            nextVersion['+'] = new RegistrySettings('+', 41, [1, 3, 1, 1, 1, 3, 1, 3, 1]);
            nextVersion['%'] = new RegistrySettings('%', 42, [1, 1, 1, 3, 1, 3, 1, 3, 1]);
            nextVersion['*'] = new RegistrySettings('*', 43, [1, 3, 1, 1, 3, 1, 3, 1, 1]);
        }

        /// <summary>The modulo 43 check character.</summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (!enableCheckSum)
                return null;
            int sum = 0;
            foreach (char c in GetDataToEncode(data ?? string.Empty))
            {
                if (nextVersion.TryGetValue(c, out RegistrySettings settings))
                    sum += settings.DisconnectOutline;
            }
            return new[] { GetSymbolByValue(sum % 43) };
        }
    }
}
