using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{

    /// <summary>
    /// Encapsulates the functionality for Iata25 barcode.
    /// </summary>
    public class PdfIata25Barcode : PdfCode25Barcode
    {



        /// <summary>
        /// Initializes a new instance of the PdfIata25Barcode class. 
        /// </summary>
        public PdfIata25Barcode()
     : base()
   {
   }


        /// <summary>
        /// Initializes a new instance of the PdfIata25Barcode class. 
        /// </summary>
        /// <param name="data">data to be encoded.</param>
        public PdfIata25Barcode(string data)
     : base(data)
   {
   }



        /// <summary>
        /// Initializes the barcode.
        /// </summary>
        protected override void Initialize()
     {
    startSymbol = (char)254;
    stopSymbol = (char)255;

    allowedSymbols = "0123456789";
    // Wide elements are twice the narrow width, matching the 2 entries in the tables below.
    wideToNarrowRatio = 2;


    // Nine elements alternate bar and space. Each digit has two wide bars among its five bars, and
    // every space is narrow.
    this.symbolTable['0'] = new GapData(
     '0',
     0,
     1, 1, 1, 1, 2, 1, 2, 1, 1
    );

    this.symbolTable['1'] = new GapData(
     '1',
     1,
     2, 1, 1, 1, 1, 1, 1, 1, 2
    );

    this.symbolTable['2'] = new GapData(
     '2',
     2,
     1, 1, 2, 1, 1, 1, 1, 1, 2
    );

    this.symbolTable['3'] = new GapData(
     '3',
     3,
     2, 1, 2, 1, 1, 1, 1, 1, 1
    );

    this.symbolTable['4'] = new GapData(
     '4',
     4,
     1, 1, 1, 1, 2, 1, 1, 1, 2
    );

    this.symbolTable['5'] = new GapData(
     '5',
     5,
     2, 1, 1, 1, 2, 1, 1, 1, 1
    );

    this.symbolTable['6'] = new GapData(
     '6',
     6,
     1, 1, 2, 1, 2, 1, 1, 1, 1
    );

    this.symbolTable['7'] = new GapData(
     '7',
     7,
     1, 1, 1, 1, 1, 1, 2, 1, 2
    );

    this.symbolTable['8'] = new GapData(
     '8',
     8,
     2, 1, 1, 1, 1, 1, 2, 1, 1
    );

    this.symbolTable['9'] = new GapData(
     '9',
     9,
     1, 1, 2, 1, 1, 1, 2, 1, 1
    );



    // Start and stop symbols. The stop begins with a wide bar.
    this.symbolTable[(char)254] = new GapData(
     (char)254,
     0,
     1, 1, 1
    );

    this.symbolTable[(char)255] = new GapData(
     (char)255,
     0,
     2, 1, 1
    );

   }

    }
}
