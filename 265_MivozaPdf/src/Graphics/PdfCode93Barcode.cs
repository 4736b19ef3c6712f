using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a Code93 and Code93 Extended barcode.
    /// Code 93 is a variable length alphanumeric bar code.
    /// Each symbol character consists of three bars and three spaces.
    /// It is a bar code similar to Code 39, but with a more complex error control method.
    /// </summary>
    public class PdfCode93Barcode: Pdf1DBarcode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfCode93Barcode class.
        /// Format: Code93/93 Ext.
        /// </summary>
        public PdfCode93Barcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the PdfCode93Barcode class with the specified data.
        /// Format: Code93/93 Ext.
        /// </summary>
        /// <param name="data">The data that should be encoded in barcode.</param>
        public PdfCode93Barcode(string data): this()
        {
            this.Data = data;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Initializes barcode
        /// </summary>
        protected override void Initialize()
        {
            // The start symbol '*' and the stop symbol 0xFF share the same six-element pattern.
            // The stop pattern adds a seventh element, which draws the final bar.
            startSymbol = '*';
            stopSymbol = '\xFF';
            // The allowed input is the 43 basic Code 93 characters. The shift characters 0xFB to
            // 0xFE are added to the table but left out of this list.
            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            enableCheckSum = true;
            // Code 93 symbols are placed directly next to each other, so no extra gap is added
            // between characters.
            intercharacterGapSize = 0;

            // The second argument is the value used in the checksum sums, from 0 to 46. Each
            // pattern gives three bar widths and three space widths.
            symbolPatterns['0'] = new RegistrySettings('0', 0, new byte[] { 1, 3, 1, 1, 1, 2 });
            symbolPatterns['1'] = new RegistrySettings('1', 1, new byte[] { 1, 1, 1, 2, 1, 3 });
            symbolPatterns['2'] = new RegistrySettings('2', 2, new byte[] { 1, 1, 1, 3, 1, 2 });
            symbolPatterns['3'] = new RegistrySettings('3', 3, new byte[] { 1, 1, 1, 4, 1, 1 });
            symbolPatterns['4'] = new RegistrySettings('4', 4, new byte[] { 1, 2, 1, 1, 1, 3 });
            symbolPatterns['5'] = new RegistrySettings('5', 5, new byte[] { 1, 2, 1, 2, 1, 2 });
            symbolPatterns['6'] = new RegistrySettings('6', 6, new byte[] { 1, 2, 1, 3, 1, 1 });
            symbolPatterns['7'] = new RegistrySettings('7', 7, new byte[] { 1, 1, 1, 1, 1, 4 });
            symbolPatterns['8'] = new RegistrySettings('8', 8, new byte[] { 1, 3, 1, 2, 1, 1 });
            symbolPatterns['9'] = new RegistrySettings('9', 9, new byte[] { 1, 4, 1, 1, 1, 1 });
            symbolPatterns['A'] = new RegistrySettings('A', 10, new byte[] { 2, 1, 1, 1, 1, 3 });
            symbolPatterns['B'] = new RegistrySettings('B', 11, new byte[] { 2, 1, 1, 2, 1, 2 });
            symbolPatterns['C'] = new RegistrySettings('C', 12, new byte[] { 2, 1, 1, 3, 1, 1 });
            symbolPatterns['D'] = new RegistrySettings('D', 13, new byte[] { 2, 2, 1, 1, 1, 2 });
            symbolPatterns['E'] = new RegistrySettings('E', 14, new byte[] { 2, 2, 1, 2, 1, 1 });
            symbolPatterns['F'] = new RegistrySettings('F', 15, new byte[] { 2, 3, 1, 1, 1, 1 });
            symbolPatterns['G'] = new RegistrySettings('G', 16, new byte[] { 1, 1, 2, 1, 1, 3 });
            symbolPatterns['H'] = new RegistrySettings('H', 17, new byte[] { 1, 1, 2, 2, 1, 2 });
            symbolPatterns['I'] = new RegistrySettings('I', 18, new byte[] { 1, 1, 2, 3, 1, 1 });
            symbolPatterns['J'] = new RegistrySettings('J', 19, new byte[] { 1, 2, 2, 1, 1, 2 });
            symbolPatterns['K'] = new RegistrySettings('K', 20, new byte[] { 1, 3, 2, 1, 1, 1 });
            symbolPatterns['L'] = new RegistrySettings('L', 21, new byte[] { 1, 1, 1, 1, 2, 3 });
            symbolPatterns['M'] = new RegistrySettings('M', 22, new byte[] { 1, 1, 1, 2, 2, 2 });
            symbolPatterns['N'] = new RegistrySettings('N', 23, new byte[] { 1, 1, 1, 3, 2, 1 });
            symbolPatterns['O'] = new RegistrySettings('O', 24, new byte[] { 1, 2, 1, 1, 2, 2 });
            symbolPatterns['P'] = new RegistrySettings('P', 25, new byte[] { 1, 3, 1, 1, 2, 1 });
            symbolPatterns['Q'] = new RegistrySettings('Q', 26, new byte[] { 2, 1, 2, 1, 1, 2 });
            symbolPatterns['R'] = new RegistrySettings('R', 27, new byte[] { 2, 1, 2, 2, 1, 1 });
            symbolPatterns['S'] = new RegistrySettings('S', 28, new byte[] { 2, 1, 1, 1, 2, 2 });
            symbolPatterns['T'] = new RegistrySettings('T', 29, new byte[] { 2, 1, 1, 2, 2, 1 });
            symbolPatterns['U'] = new RegistrySettings('U', 30, new byte[] { 2, 2, 1, 1, 2, 1 });
            symbolPatterns['V'] = new RegistrySettings('V', 31, new byte[] { 2, 2, 2, 1, 1, 1 });
            symbolPatterns['W'] = new RegistrySettings('W', 32, new byte[] { 1, 1, 2, 1, 2, 2 });
            symbolPatterns['X'] = new RegistrySettings('X', 33, new byte[] { 1, 1, 2, 2, 2, 1 });
            symbolPatterns['Y'] = new RegistrySettings('Y', 34, new byte[] { 1, 2, 2, 1, 2, 1 });
            symbolPatterns['Z'] = new RegistrySettings('Z', 35, new byte[] { 1, 2, 3, 1, 1, 1 });
            symbolPatterns['-'] = new RegistrySettings('-', 36, new byte[] { 1, 2, 1, 1, 3, 1 });
            symbolPatterns['.'] = new RegistrySettings('.', 37, new byte[] { 3, 1, 1, 1, 1, 2 });
            symbolPatterns[' '] = new RegistrySettings(' ', 38, new byte[] { 3, 1, 1, 2, 1, 1 });
            symbolPatterns['$'] = new RegistrySettings('$', 39, new byte[] { 3, 2, 1, 1, 1, 1 });
            symbolPatterns['/'] = new RegistrySettings('/', 40, new byte[] { 1, 1, 2, 1, 3, 1 });
            symbolPatterns['+'] = new RegistrySettings('+', 41, new byte[] { 1, 1, 3, 1, 2, 1 });
            symbolPatterns['%'] = new RegistrySettings('%', 42, new byte[] { 2, 1, 1, 1, 3, 1 });
            // Start and stop carry the value 0. They are never part of the data passed to the
            // check computation.
            symbolPatterns['*'] = new RegistrySettings('*', 0, new byte[] { 1, 1, 1, 1, 4, 1 });
            symbolPatterns['\xFF'] = new RegistrySettings('\xFF', 0, new byte[] { 1, 1, 1, 1, 4, 1, 1 });
            // The values 43 to 46 complete the set of 47 possible remainders, so every mod-47
            // result has a symbol for GetSymbolByValue to return.
            symbolPatterns['\xFB'] = new RegistrySettings('\xFB', 43, new byte[] { 1, 2, 1, 2, 2, 1 });
            symbolPatterns['\xFC'] = new RegistrySettings('\xFC', 44, new byte[] { 3, 1, 2, 1, 1, 1 });
            symbolPatterns['\xFD'] = new RegistrySettings('\xFD', 45, new byte[] { 3, 1, 1, 1, 2, 1 });
            symbolPatterns['\xFE'] = new RegistrySettings('\xFE', 46, new byte[] { 1, 2, 2, 2, 1, 1 });
        }

        /// <summary>
        /// Returns symbols used for checksum calculation and result data. Must be overriden
        /// for barcodes that requires checksum.
        /// </summary>
        /// <returns>Returns checksum symbols.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // When checksums are off this method returns null instead of an empty array.
            if(enableCheckSum == true)
            {
                char[] result = new char[2];

            // Step 1. Compute Check Character "C". Read data right to left.
            // Each time you read a character, multiply it’s modulo 47 value 
            // by it’s weighted value 1, 2, 3,… 19, 20, 1, 2, 3,.. (repeat 20 group).
            // Sum these the products, divide the Sum by 47 to produce C as the remainder.
                int weightValue1 = 0;
                // The weights are computed from the processed data, not from the raw Data
                // property, so they match the characters that are actually drawn.
                string dataToEncode = GetDataToEncode(this.data);

                int length = dataToEncode.Length;

                for(int i = 0; i < length; i++)
                {
                    // The weight counts from the right end and cycles from 1 to 20. The last
                    // character gets 1, and the 20th from the end gets 20. The 21st from the end
                    // gets 1 again, because 21 % 20 is 1.
                    int weight = ((length - i) % 20);
                    if(weight == 0)
                        weight = 20;
                    
                    // The indexer is given a character produced by GetDataToEncode, so that
                    // character must be in the table.
                    RegistrySettings nextVersionRecord = symbolPatterns[dataToEncode[i]];
                    if(nextVersionRecord != null)
                    {
                    weightValue1 = weightValue1 + nextVersionRecord.CheckValue * weight;
                    }
                }

                // Example: for "AB", the sum is 10*2 + 11*1 = 31, and 31 % 47 gives C = 31, which
                // is the symbol 'V'.
                weightValue1 = weightValue1 % 47;

                char reminder1 = GetSymbolByValue(weightValue1);

            // C is appended before the second pass because K must also weight C. If C is not
            // appended, K is computed over the data alone and the check pair no longer matches.
            if(reminder1 != '\0')
            {
                result[0] = reminder1;
                    // This is a local copy only. The data stored in the object is not changed.
                    dataToEncode = dataToEncode + reminder1;
            }

            // Step 2. Compute Check Character "K". Process data (including C) right to left.
            // Each time you read a character, multiply it's modulo 47 value 
            // by it’s weighted value 1, 2, 3,… 14, 15, 1, 2, 3,… 14, 15, 1, 2,.. (repeat 15 group).
            // Sum these the products, divide the Sum by 47 to produce K as the remainder.
                int weightValue2 = 0;

                length = dataToEncode.Length;

                for(int i = 0; i < length; i++)
                {
                    // The same right-to-left weighting is used, but with a cycle of 15. C, now the
                    // last character, gets weight 1.
                    int weight = ((length - i) % 15);
                    if(weight == 0)
                        weight = 15;

                    RegistrySettings nextVersionRecord = symbolPatterns[dataToEncode[i]];
                    if(nextVersionRecord != null)
                    {
                        weightValue2 = weightValue2 + nextVersionRecord.CheckValue * weight;
                    }
                }

                // For "AB" followed by 'V', the sum is 10*3 + 11*2 + 31*1 = 83, and 83 % 47 gives
                // K = 36, which is the symbol '-'.
                weightValue2 = weightValue2 % 47;

                char reminder2 = GetSymbolByValue(weightValue2);

                // If no symbol matches, that slot keeps the default '\0' character.
                if(reminder2 != '\0')
                    result[1] = reminder2;

                // The order is C first, then K. This matches the order in which they are computed
                // and appended after the data.
                return result;
            }

            return null;
        }

        #endregion
    }
}
