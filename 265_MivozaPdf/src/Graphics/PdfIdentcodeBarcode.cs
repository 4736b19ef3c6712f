namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Encapsulates the functionality for Identcode barcode.
    /// </summary>
    public class PdfIdentcodeBarcode : PdfCode25InterleavedBarcode
    {



        /// <summary>
        /// Initializes a new instance of the PdfIdentcodeBarcode class.
        /// </summary>
        public PdfIdentcodeBarcode()
     : base()
   {
   }


        /// <summary>
        /// Initializes a new instance of the PdfIdentcodeBarcode class.
        /// </summary>
        /// <param name="data">data to encode.</param>
        public PdfIdentcodeBarcode(string data)
     : base(data)
   {
   }



        /// <summary>
        /// Initializes the barcode.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Eleven data digits plus the check digit give the 12 characters that GetBarcodeText
            // splits.
            requiredLength = new int[] { 11 };
            showCheckSum = true;
        }


        /// <summary>
        /// Gets check sum symbols.
        /// </summary>
        /// <returns>Check sum symbols.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            #region Calculate checksum

            char[] checksum = new char[1];

            int temp = 0;
            // Weights alternate 4 and 9 from the left. For "12", 1*4 + 2*9 = 22, so the check
            // digit is (10 - 2) % 10 = 8.
            int[] mark = new int[] { 4, 9 };

            for (int i = 0; i < data.Length; i++)
            {
                temp += ((data[i] - 48) * mark[i % 2]);
            }

            temp = temp % 10;
            temp = (10 - temp) % 10;

            checksum[0] = (char)(48 + temp);

            #endregion

            return checksum;
        }


        /// <summary>
        /// Gets barcode text.
        /// </summary>
        /// <returns>Barcode text.</returns>
        protected override string GetBarcodeText()
        {
            string temp = base.GetBarcodeText();

            // Formats 12 characters as 2.3 3.3 1, for example "12.345 678.901 2". This requires
            // the check digit to be present.
            temp = temp.Substring(0, 2) + "." + temp.Substring(2, 3) + " " + temp.Substring(5, 3) + "." + temp.Substring(8, 3) + " " + temp.Substring(11, 1);

            return temp;
        }


    }
}
