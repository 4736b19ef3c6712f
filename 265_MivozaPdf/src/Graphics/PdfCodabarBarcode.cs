/*
 * Sets up a one-dimensional barcode for Codabar. The Initialize override fills the inherited start
 * and stop symbols, the set of characters allowed in data, and a table giving a seven-element
 * pattern for each allowed character and for both framing characters. The data constructor chains
 * to the parameterless one before assigning Data.
 */
namespace Mivoza.Pdf.Graphics
{
    using NETStandard;

    /// <summary>
    /// Represents a method control the displaying Codabar barcode.
    /// </summary>
    public class PdfCodabarBarcode : Pdf1DBarcode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCodabarBarcode" /> class.
        /// </summary>
        public PdfCodabarBarcode()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCodabarBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfCodabarBarcode(string data) : this()
        {
            // Chaining to this() first means the base constructor has finished before Data is
            // assigned.
            Data = data;
        }

        #endregion Constructors

        #region API's methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // A and B are not in allowedSymbols but still get patterns below, so the table covers
            // both the data characters and these framing characters.
            startSymbol = 'A';
            stopSymbol = 'B';
            allowedSymbols = "0123456789-$:/.+";
            // Each pattern lists seven element widths using only 1 and 2, in line with Codabar's
            // narrow and wide bars and spaces. Every entry passes 0 as the second argument.
            symbolPatterns['0'] = new RegistrySettings('0', 0, new byte[] { 1, 1, 1, 1, 1, 2, 2 });
            symbolPatterns['1'] = new RegistrySettings('1', 0, new byte[] { 1, 1, 1, 1, 2, 2, 1 });
            symbolPatterns['2'] = new RegistrySettings('2', 0, new byte[] { 1, 1, 1, 2, 1, 1, 2 });
            symbolPatterns['3'] = new RegistrySettings('3', 0, new byte[] { 2, 2, 1, 1, 1, 1, 1 });
            symbolPatterns['4'] = new RegistrySettings('4', 0, new byte[] { 1, 1, 2, 1, 1, 2, 1 });
            symbolPatterns['5'] = new RegistrySettings('5', 0, new byte[] { 2, 1, 1, 1, 1, 2, 1 });
            symbolPatterns['6'] = new RegistrySettings('6', 0, new byte[] { 1, 2, 1, 1, 1, 1, 2 });
            symbolPatterns['7'] = new RegistrySettings('7', 0, new byte[] { 1, 2, 1, 1, 2, 1, 1 });
            symbolPatterns['8'] = new RegistrySettings('8', 0, new byte[] { 1, 2, 2, 1, 1, 1, 1 });
            symbolPatterns['9'] = new RegistrySettings('9', 0, new byte[] { 2, 1, 1, 2, 1, 1, 1 });
            symbolPatterns['-'] = new RegistrySettings('-', 0, new byte[] { 1, 1, 1, 2, 2, 1, 1 });
            symbolPatterns['$'] = new RegistrySettings('$', 0, new byte[] { 1, 1, 2, 2, 1, 1, 1 });
            symbolPatterns[':'] = new RegistrySettings(':', 0, new byte[] { 2, 1, 1, 1, 2, 1, 2 });
            symbolPatterns['/'] = new RegistrySettings('/', 0, new byte[] { 2, 1, 2, 1, 1, 1, 2 });
            symbolPatterns['.'] = new RegistrySettings('.', 0, new byte[] { 2, 1, 2, 1, 2, 1, 1 });
            symbolPatterns['+'] = new RegistrySettings('+', 0, new byte[] { 1, 1, 2, 1, 2, 1, 2 });
            // These are the patterns for startSymbol and stopSymbol, so changing either symbol
            // needs a matching entry here.
            symbolPatterns['A'] = new RegistrySettings('A', 0, new byte[] { 1, 1, 2, 2, 1, 2, 1 });
            symbolPatterns['B'] = new RegistrySettings('B', 0, new byte[] { 1, 2, 1, 2, 1, 1, 2 });
        }

        #endregion API's methods
    }
}
