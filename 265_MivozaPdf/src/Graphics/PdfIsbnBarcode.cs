namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Encapsulates the functionality for Isbn barcode.
    /// </summary>
    public class PdfIsbnBarcode : PdfEanBarcode
    {



        /// <summary>
        /// Initializes a new instance of the PdfIsbnBarcode class. 
        /// </summary>
        public PdfIsbnBarcode()
     : base()
   {
   }


        /// <summary>
        /// Initializes a new instance of the PdfIsbnBarcode class. 
        /// </summary>
        /// <param name="data">Data to encode.</param>
        public PdfIsbnBarcode(string data)
     : base(data)
   {
   }



        /// <summary>
        /// Initializes the barcode.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // The check digit stays in the right-hand text group instead of being drawn apart.
            separateCheckDigit = false;
            splitData = true;
            // Nine data digits plus the 978 prefix and the check digit give the 13 characters that
            // the EAN layout needs.
            requiredLength = new int[] { 9 };

            groupEncodeCount = 6;
            groupDisplayCount = 6;
        }


        /// <summary>
        /// Gets the data that will be used as the prefix for the checksum and barcode calculations.
        /// </summary>
        /// <returns>Prefix data.</returns>
        protected override string GetDataPrefix()
        {
            // The prefix is counted in the check digit and encoded as the parity-selecting first
            // digit.
            return "978";
        }
    }
}
