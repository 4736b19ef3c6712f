/*
 * Configures Code 11 for the shared one-dimensional renderer: digits and the hyphen as data, '*'
 * as both start and stop, and check symbols on by default. GetCheckSumSymbols weights each
 * character's check value, takes the sum modulo 11, and maps the remainder back to a symbol
 * through GetSymbolByValue. For longer data it repeats this over the data plus the first check
 * symbol.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics;
/// <summary>
/// Represents PDF Code 11 barcode.
/// </summary>
public class PdfCode11Barcode : Pdf1DBarcode
{
    /// <summary>
    /// Initializes new instance of the <see cref="PdfCode11Barcode"/> class.
    /// </summary>
    public PdfCode11Barcode() : base() { }

    /// <summary>
    /// Initializes new instance of the <see cref="PdfCode11Barcode"/> class.
    /// </summary>
    /// <param name="data">The barcode data.</param>
    public PdfCode11Barcode(string data) : base(data) { }

    /// <summary>
    /// Called from the base constructor. The second argument of each entry is the check value that
    /// the checksum sums and GetSymbolByValue maps back, so a remainder of 10 becomes '-'.
    /// </summary>
    protected override void Initialize()
    {
        startSymbol = '*';
        stopSymbol = '*';
        allowedSymbols = "0123456789-";
        enableCheckSum = true;

        symbolPatterns['0'] = new('0', 0, new byte[] { 1, 1, 1, 1, 2 });
        symbolPatterns['1'] = new('1', 1, new byte[] { 2, 1, 1, 1, 2 });
        symbolPatterns['2'] = new('2', 2, new byte[] { 1, 2, 1, 1, 2 });
        symbolPatterns['3'] = new('3', 3, new byte[] { 2, 2, 1, 1, 1 });
        symbolPatterns['4'] = new('4', 4, new byte[] { 1, 1, 2, 1, 2 });
        symbolPatterns['5'] = new('5', 5, new byte[] { 2, 1, 2, 1, 1 });
        symbolPatterns['6'] = new('6', 6, new byte[] { 1, 2, 2, 1, 1 });
        symbolPatterns['7'] = new('7', 7, new byte[] { 1, 1, 1, 2, 2 });
        symbolPatterns['8'] = new('8', 8, new byte[] { 2, 1, 1, 2, 1 });
        symbolPatterns['9'] = new('9', 9, new byte[] { 2, 1, 1, 1, 1 });
        symbolPatterns['-'] = new('-', 10, new byte[] { 1, 1, 2, 1, 1 });
        symbolPatterns['*'] = new('*', 0, new byte[] { 1, 1, 2, 2, 1 });
    }

    protected internal override char[] GetCheckSumSymbols()
    {
        if (enableCheckSum)
        {
            char firstCheckSymbol = char.MinValue;
            char secondCheckSymbol = char.MinValue;
            int algorithmResult = 0;
            string dataToCheck = data;
            int length;
            int index0;
            int sum = 0;

            length = dataToCheck.Length;
            for (index0 = 0; index0 < length; index0++)
            {
                // Weights run from 1 to 10 starting at the rightmost character, then repeat. For
                // "123" the sum is 1×3 + 2×2 + 3×1 = 10, and 10 % 11 = 10 gives '-'.
                int weight = (length - index0) % 10;
                if (weight == 0)
                    weight = 10;

                RegistrySettings charInfo = symbolPatterns[dataToCheck[index0]];
                if (charInfo != null)
                    sum += (charInfo.CheckValue * weight);
            }

            algorithmResult = sum % 11;
            firstCheckSymbol = GetSymbolByValue(algorithmResult);
            if (firstCheckSymbol != char.MinValue)
                dataToCheck += firstCheckSymbol.ToString();

            // A second symbol is computed only when the data plus the first check symbol reaches
            // 10 characters, that is, for 9 or more data characters. Its weights cycle from 1 to 9
            // and include the first check symbol.
            if (dataToCheck.Length >= 10)
            {
                sum = 0;
                length = dataToCheck.Length;
                for (int index1 = 0; index1 < length; index1++)
                {
                    int weight = (length - index1) % 9;
                    if (weight == 0)
                        weight = 9;

                    RegistrySettings charInfo = symbolPatterns[dataToCheck[index1]];
                    if (charInfo != null)
                        sum += (charInfo.CheckValue * weight);
                }

                algorithmResult = sum % 11;
                secondCheckSymbol = GetSymbolByValue(algorithmResult);
            }
            // The result holds one symbol, or two when a second one was computed and found.
            int retValLength = 1;
            if (secondCheckSymbol != char.MinValue)
                retValLength++;

            char[] retVal = new char[retValLength];
            retVal[0] = firstCheckSymbol;
            if (secondCheckSymbol != char.MinValue)
                retVal[1] = secondCheckSymbol;

            return retVal;
        }

        // A disabled checksum yields null, so GetBarcodeSymbols and GetBarcodeText append nothing.
        return null;
    }

}
