namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Encapsulates the functionality for FedExGround96 barcode.
    /// </summary>
    public class PdfFedExGround96Barcode : PdfCode128CBarcode
    {



        /// <summary>
        /// Initializes a new instance of the PdfFedExGround96Barcode class. 
        /// </summary>
        public PdfFedExGround96Barcode()
     : base()
   {
   }


        /// <summary>
        /// Initializes a new instance of the PdfFedExGround96Barcode class. 
        /// </summary>
        /// <param name="data">data to be encoded.</param>
        public PdfFedExGround96Barcode(string data)
     : base(data)
   {
   }



        /// <summary>
        /// Initialize the barcode.
        /// </summary>
        protected override void Initialize()
     {
    base.Initialize();

    allowedSymbols = "0123456789";
    requiredLength = new int[] { 21 };
    this.showCheckSum = true;
    this.enableCheckSum = true;
   }


        /// <summary>
        /// Gets text of the barcode.
        /// </summary>
        /// <returns>The barcode text.</returns>
        protected override string GetBarcodeText()
     {
    //the data to encode doesn't have the same format as the returned value and as the check digit symbol is calculated from the original data
    //we take the original data and make it look nice

    string dataForChecksum = this.GetDataForChecksum();
    // Display groups are the first 7 characters in parentheses, then 7, then the rest including
    // the appended check digit. The input must have all 21 digits or Substring throws.
    return "(" + dataForChecksum.Substring(0, 7) + ") " + dataForChecksum.Substring(7, 7) + " " + dataForChecksum.Substring(14);
   }


        /// <summary>
        /// Gets data for check sum calculation.
        /// </summary>
        /// <returns>The data used in checksum calculation.</returns>
        protected internal override string GetDataForChecksum()
     {
    //calculating the checksum digit is a bit different than in C128 and we also need to append an arbitrary digit to the string so we create a new one containing the full data string

    string dataSubstring = this.data.Substring(7, 14);
    int sum1 = 0, sum2 = 0, i;

    for (i = 0; i < dataSubstring.Length; i++)
    {
     if (i % 2 == 0)
     {
      sum1 += dataSubstring[i] - 48;
     }
     else
     {
      sum2 += 3 * (dataSubstring[i] - 48);
     }
    }

    int checksum = (sum1 + sum2) % 10;
    checksum = (10 - checksum) % 10;

    return this.data + ((char)(checksum + 48)).ToString();
   }



        /// <summary>
        /// Gets the symbols used to encode data.
        /// </summary>
        /// <returns>The symbols.</returns>
        protected override string GetBarcodeSymbols()
     {
    string startSymbolString = (startSymbol != 0) && showStartStopCharacters ? new string(startSymbol, 1) : "";
    string stopSymbolString = (stopSymbol != 0) && showStartStopCharacters ? new string(stopSymbol, 1) : "";

    // Code 240 is placed between the start symbol and the data. Its meaning comes from the
    // inherited symbol table.
    string fncSymbols = new string((char)240, 1);
    char[] checkSum = this.GetCheckSumSymbols();

    // The encoded data includes the appended digit, so it is 22 characters instead of the 21
    // entered.
    string newData = this.GetDataForChecksum();
    newData = startSymbolString + fncSymbols + this.GetDataToEncode(newData) + checkSum[0] + stopSymbolString;

    return newData;
   }
   
    }
}
