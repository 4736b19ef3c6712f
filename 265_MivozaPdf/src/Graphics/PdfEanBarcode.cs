/*
 * Turns a digit string into EAN/UPC-style bars on a PDF page and sizes the result. Initialize must
 * run first: it fills the parity tables, the symbol table and the defaults that every other method
 * reads. GetBarcodeText joins the prefix, the data and a weighted mod-10 check digit.
 * GetDataToEncode turns that text into symbol codes: the first digit chooses a parity offset for
 * each left-half digit, then the middle guard and the right half follow. Render draws the bars
 * through RenderValue, with DrawSymbol drawing one symbol, places the digit text, and finally
 * draws an optional 2- or 5-digit supplement to the right.
 */
using System;
using Mivoza.Pdf.NETStandard;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Encapsulates the functionality for all barcode symbologies that derive from EAN/UPC.
    /// </summary>
    public abstract class PdfEanBarcode : Pdf1DBarcode
    {

     /// <summary>
     /// Backing field for FirstDigitOnSameBaseline; Render reads it to choose whether the leading
     /// digit's text box spans the full bar height or starts half a text height lower.
     /// </summary>
     bool firstDigitOnSameBaseline = false;
     /// <summary>
     /// Null or empty means no supplement; GetSupplementWih and RenderSupplement then add no width
     /// and draw nothing.
     /// </summary>
     protected string supplement = null;
     protected PdfBarcodeTextPosition supplementTextPosition;
     protected double supplementYDimension;
     private double symbolShift = 0;


     /// <summary>
     /// Number of digits under one half of the bars; Render multiplies it by digitModuleCount and
     /// xDimension to get the width of each text fragment when splitData is set.
     /// </summary>
     protected int groupEncodeCount;
     /// <summary>
     /// Number of characters of display text, after the leading digit, that Render prints under the
     /// first half when splitData is set.
     /// </summary>
     protected int groupDisplayCount;
     /// <summary>
     /// Modules per digit, set to 7 in Initialize; Render uses it only to size the text fragments.
     /// </summary>
     int digitModuleCount;
     /// <summary>
     /// Space between the main bars and the supplement, in modules; GetSupplementWih adds it and
     /// RenderSupplement subtracts it again.
     /// </summary>
     double supplementGap;

     /// <summary>
     /// When true, the check digit is printed on its own to the right of the bars and removed from
     /// the text under them, and GetActualWidth reserves its measured width.
     /// </summary>
     protected bool separateCheckDigit;
     /// <summary>
     /// When true, the digit text is printed as two groups, and the symbol at index sbs.Length / 2
     /// is drawn at full height like the start and stop symbols.
     /// </summary>
     protected bool splitData;
     /// <summary>
     /// Symbol code that GetDataToEncode inserts between the two halves of the data.
     /// </summary>
     protected Char middleSymbol;
     /// <summary>
     /// Parities of the left hand digits, selected by the first digit.
     /// </summary>
     byte[][] firstDigitParities;
     /// <summary>
     /// Parities of the 2-digit supplement.
     /// </summary>
     byte[][] supplement2Parities;
     /// <summary>
     /// Parities of the 5-digit supplement.
     /// </summary>
     byte[][] supplement5Parities;



        /// <summary>
        /// Initializes a new instance of the PdfEanBarcode class.
        /// </summary>
        public PdfEanBarcode()
     : base()
   {
    symbolShift = 0;
    firstDigitOnSameBaseline = false;
   }


        /// <summary>
        /// Initializes a new instance of the PdfEanBarcode class. 
        /// </summary>
        /// <param name="data">data to encode.</param>
        public PdfEanBarcode(string data)
     : base(data)
   {
    symbolShift = 0;
    firstDigitOnSameBaseline = false;
   }



        /// <summary>
        /// Gets or sets value indicating whether the first digit should be on the same line as the other visible digits.
        /// </summary>
        public bool FirstDigitOnSameBaseline
     {
    get
    {
     return firstDigitOnSameBaseline;
    }

    set
    {
     firstDigitOnSameBaseline = value;
    }
   }


        /// <summary>
        /// Gets or sets the supplement to the main data.
        /// </summary>
        public string Supplement
     {
    get
    {
     return supplement;
    }

    set
    {
     // Null and empty values skip validation and are stored as given, which turns the supplement
     // off.
     if (value != null)
     {
      if (value.Length > 0)
      {
       // Characters are checked before length, so "12a" fails with the invalid-characters message,
       // not the length message.
       for (int i = 0; i < value.Length; i++)
       {
        if (allowedSymbols.IndexOf(value[i]) == -1)
        {
         throw new System.ArgumentOutOfRangeException("Supplement", "Invalid characters in data supplement");
        }
       }

       // Only 2 or 5 digits are accepted, matching the two parity tables that GetSupplementSymbols
       // chooses between.
       if (value.Length != 2 && value.Length != 5)
       {
        throw new System.ArgumentOutOfRangeException("Supplement", "Supplement allows only 2 or 5 digits.");
       }
      }
     }

     // Nothing here touches the bars directly; the supplement is read again on each width
     // calculation and render.
     supplement = value;
    }
   }


        /// <summary>
        /// Gets or sets the supplement text position.
        /// </summary>
        public PdfBarcodeTextPosition SupplementTextPosition
        {
            get { return supplementTextPosition; }
            set { supplementTextPosition = value; }
        }


        /// <summary>
        /// Gets or sets the height of the supplement bars.
        /// </summary>
        public double SupplementYDimension
     {
    get
    {
     return supplementYDimension;
    }

    set
    {
     // Zero and negative heights are rejected, because the value is used directly as the height of
     // the supplement bars.
     if (value <= 0)
     {
      throw new System.ArgumentOutOfRangeException("SupplementYDimension", "SupplementYDimension can not be less than or equal to zero.");
     }

     supplementYDimension = value;
    }
   }


        /// <summary>
        /// Initializes the barcode.
        /// </summary>
        protected override void Initialize()
     {
    // Module count per digit and supplement gap in modules; both are multiplied by xDimension when
    // widths are computed.
    digitModuleCount = 7;
    supplementGap = 10;
    font.Size = 8;

    // These three codes name the start, middle and stop entries added to symbolTable further down;
    // GetBarcodeSymbols and GetDataToEncode emit them around and between the digit codes.
    startSymbol = (char)253;
    middleSymbol = (char)254;
    stopSymbol = (char)255;
    allowedSymbols = "0123456789";

    // No extra space between symbols; each symbol's own gap widths set the spacing.
    intercharacterGapSize = 0;

    this.enableCheckSum = true;
    this.showCheckSum = true;

    barcodeTextPosition = PdfBarcodeTextPosition.BottomEmbedded;
    supplementTextPosition = PdfBarcodeTextPosition.Top;

    #region Create a table of first digit parities.

    // Indexed by the leading digit, each row holds six offsets for the six left-half digits; an
    // offset of 16 moves a digit from code 0–9 to code 16–25 in symbolTable, and 0 leaves it
    // unchanged.
    firstDigitParities = new byte[10][];
    firstDigitParities[0] = new byte[6] { 0, 0, 0, 0, 0, 0 };
    firstDigitParities[1] = new byte[6] { 0, 0, 16, 0, 16, 16 };
    firstDigitParities[2] = new byte[6] { 0, 0, 16, 16, 0, 16 };
    firstDigitParities[3] = new byte[6] { 0, 0, 16, 16, 16, 0 };
    firstDigitParities[4] = new byte[6] { 0, 16, 0, 0, 16, 16 };
    firstDigitParities[5] = new byte[6] { 0, 16, 16, 0, 0, 16 };
    firstDigitParities[6] = new byte[6] { 0, 16, 16, 16, 0, 0 };
    firstDigitParities[7] = new byte[6] { 0, 16, 0, 16, 0, 16 };
    firstDigitParities[8] = new byte[6] { 0, 16, 0, 16, 16, 0 };
    firstDigitParities[9] = new byte[6] { 0, 16, 16, 0, 16, 0 };

    #endregion

    #region Create a table of supplemental character parities

    // Indexed by the 2-digit supplement value mod 4, as computed in GetSupplementParityIndex.
    supplement2Parities = new byte[4][];
    supplement2Parities[0] = new byte[] { 0, 0 };
    supplement2Parities[1] = new byte[] { 0, 16 };
    supplement2Parities[2] = new byte[] { 16, 0 };
    supplement2Parities[3] = new byte[] { 16, 16 };

    // Indexed by the 5-digit weighted check from GetSupplementParityIndex, so every row 0–9 can be
    // chosen.
    supplement5Parities = new byte[10][];
    supplement5Parities[0] = new byte[] { 16, 16, 0, 0, 0 };
    supplement5Parities[1] = new byte[] { 16, 0, 16, 0, 0 };
    supplement5Parities[2] = new byte[] { 16, 0, 0, 16, 0 };
    supplement5Parities[3] = new byte[] { 16, 0, 0, 0, 16 };
    supplement5Parities[4] = new byte[] { 0, 16, 16, 0, 0 };
    supplement5Parities[5] = new byte[] { 0, 0, 16, 16, 0 };
    supplement5Parities[6] = new byte[] { 0, 0, 0, 16, 16 };
    supplement5Parities[7] = new byte[] { 0, 16, 0, 16, 0 };
    supplement5Parities[8] = new byte[] { 0, 16, 0, 0, 16 };
    supplement5Parities[9] = new byte[] { 0, 0, 16, 0, 16 };

    #endregion

    #region Create a table patterns

    // Codes 0–9 are the left-half digits with offset 0; their value argument equals the digit
    // itself.
    symbolTable[(char)0] = new GapData(
     (char)0,
     0,
     0,
     3,
     2,
     1,
     1
    );

    symbolTable[(char)1] = new GapData(
     (char)1,
     1,
     0,
     2,
     2,
     2,
     1
    );

    symbolTable[(char)2] = new GapData(
     (char)2,
     2,
     0,
     2,
     1,
     2,
     2
    );

    symbolTable[(char)3] = new GapData(
     (char)3,
     3,
     0,
     1,
     4,
     1,
     1
    );

    symbolTable[(char)4] = new GapData(
     (char)4,
     4,
     0,
     1,
     1,
     3,
     2
    );

    symbolTable[(char)5] = new GapData(
     (char)5,
     5,
     0,
     1,
     2,
     3,
     1
    );

    symbolTable[(char)6] = new GapData(
     (char)6,
     6,
     0,
     1,
     1,
     1,
     4
    );

    symbolTable[(char)7] = new GapData(
     (char)7,
     7,
     0,
     1,
     3,
     1,
     2
    );

    symbolTable[(char)8] = new GapData(
     (char)8,
     8,
     0,
     1,
     2,
     1,
     3
    );

    symbolTable[(char)9] = new GapData(
     (char)9,
     9,
     0,
     3,
     1,
     1,
     2
    );



    // Codes 16–25 are the same digits 0–9 with offset 16 added, chosen by a 16 in a parity table;
    // the value argument is still the plain digit.
    symbolTable[(char)16] = new GapData(
     (char)16,
     0,
     0,
     1,
     1,
     2,
     3
    );

    symbolTable[(char)17] = new GapData(
     (char)17,
     1,
     0,
     1,
     2,
     2,
     2
    );

    symbolTable[(char)18] = new GapData(
     (char)18,
     2,
     0,
     2,
     2,
     1,
     2
    );

    symbolTable[(char)19] = new GapData(
     (char)19,
     3,
     0,
     1,
     1,
     4,
     1
    );

    symbolTable[(char)20] = new GapData(
     (char)20,
     4,
     0,
     2,
     3,
     1,
     1
    );

    symbolTable[(char)21] = new GapData(
     (char)21,
     5,
     0,
     1,
     3,
     2,
     1
    );

    symbolTable[(char)22] = new GapData(
     (char)22,
     6,
     0,
     4,
     1,
     1,
     1
    );

    symbolTable[(char)23] = new GapData(
     (char)23,
     7,
     0,
     2,
     1,
     3,
     1
    );

    symbolTable[(char)24] = new GapData(
     (char)24,
     8,
     0,
     3,
     1,
     2,
     1
    );

    symbolTable[(char)25] = new GapData(
     (char)25,
     9,
     0,
     2,
     1,
     1,
     3
    );



    // Codes 48–57 are the characters '0' to '9'; GetDataToEncode copies the right half of the text
    // unchanged, so right-half digits are looked up here.
    symbolTable[(char)48] = new GapData(
     (char)48,
     0,
     3,
     2,
     1,
     1
    );

    symbolTable[(char)49] = new GapData(
     (char)49,
     1,
     2,
     2,
     2,
     1
    );

    symbolTable[(char)50] = new GapData(
     (char)50,
     2,
     2,
     1,
     2,
     2
    );

    symbolTable[(char)51] = new GapData(
     (char)51,
     3,
     1,
     4,
     1,
     1
    );

    symbolTable[(char)52] = new GapData(
     (char)52,
     4,
     1,
     1,
     3,
     2
    );

    symbolTable[(char)53] = new GapData(
     (char)53,
     5,
     1,
     2,
     3,
     1
    );

    symbolTable[(char)54] = new GapData(
     (char)54,
     6,
     1,
     1,
     1,
     4
    );

    symbolTable[(char)55] = new GapData(
     (char)55,
     7,
     1,
     3,
     1,
     2
    );

    symbolTable[(char)56] = new GapData(
     (char)56,
     8,
     1,
     2,
     1,
     3
    );

    symbolTable[(char)57] = new GapData(
     (char)57,
     9,
     3,
     1,
     1,
     2
    );



    // Code 240 opens the supplement and code 241 separates its digits; GetSupplementSymbols emits
    // both.
    symbolTable[(char)240] = new GapData(
     (char)240,
     0,
     1,
     1,
     2
    );

    symbolTable[(char)241] = new GapData(
     (char)241,
     1,
     0,
     1,
     1
    );



    // Start, middle and stop guard codes, matching startSymbol, middleSymbol and stopSymbol set
    // above.
    symbolTable[(char)253] = new GapData(
     (char)253,
     0,
     1,
     1,
     1
    );

    symbolTable[(char)254] = new GapData(
     (char)254,
     0,
     0,
     1,
     1,
     1,
     1,
     1
    );

    symbolTable[(char)255] = new GapData(
     (char)255,
     0,
     1,
     1,
     1
    );

    #endregion
   }


        /// <summary>
        /// Gets the first symbol of the barcode text.
        /// </summary>
        protected virtual string GetFirstDigit()
        {
            // Takes the first character of the full text, including any prefix and check digit;
            // throws if that text is empty.
            return this.GetBarcodeText().Substring(0, 1);
        }


        /// <summary>
        /// Gets barcode actual width.
        /// </summary>
        /// <returns>Actual width.</returns>
        protected override double GetActualWidth()
        {
            // Embedded text needs room beside the bars, so measured text widths are added to the
            // base width.
            double actualWidth = base.GetActualWidth();

            if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded || barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
            {
                string firstDigit = this.GetFirstDigit();

                if (firstDigit.Length > 0)
                {
                    actualWidth += this.font.MeasureString(firstDigit);
                }

                // A separate check digit reserves its own measured width on the right.
                if (separateCheckDigit)
                {
                    Char[] checkSumSymbols = this.GetCheckSumSymbols();
                    actualWidth += this.font.MeasureString(new string(checkSumSymbols));
                }
                else
                {
                    // Without a separate check digit, the leading digit's width is added a second
                    // time in place of it.
                    if (firstDigit.Length > 0)
                    {
                        actualWidth += this.font.MeasureString(firstDigit);
                    }
                }
            }

            // Adds the supplement's width, which is 0 when there is no supplement.
            actualWidth += this.GetSupplementWih();

            return actualWidth;
        }


        /// <summary>
        /// Gets barcode actual height.
        /// </summary>
        /// <returns>Actual height.</returns>
        protected override double GetActualHeight()
        {
            // Bar height plus top and bottom quiet zones, which are measured in modules and so
            // scaled by xDimension.
            double actualHeight = yDimension + (quietZoneTop + quietZoneBottom) * xDimension;
            if (barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                double textHeight = this.font.Size;

                // Text above or below the bars adds a full font size of height.
                if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
                {
                    actualHeight += textHeight;
                }

                // Embedded text only adds half a font size, because the shortened bars leave room
                // for the other half.
                if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded || barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
                {
                    actualHeight += textHeight / 2;
                }
            }

            return actualHeight;
        }


        /// <summary>
        /// Calculates the check sum symbols and returns them.
        /// </summary>
        /// <returns>A bunch of characters with check sum symbols.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // Uses the data field; the overload below also prepends GetDataPrefix.
            return this.GetCheckSumSymbols(data);
        }


        /// <summary>
        /// Calculates the check sum symbols and returns them.
        /// </summary>
        /// <param name="data">data to calculate the check sum for.</param>
        /// <returns>A bunch of characters with check sum symbols.</returns>
        protected char[] GetCheckSumSymbols(string data)
        {
            char[] checksum = new char[1];

            int sum = 0;
            // Weights run 3, 1, 3, … starting from the rightmost digit, so the digit next to the
            // check digit always gets weight 3.
            bool tripple = true;
            string dataPrefix = this.GetDataPrefix();

            // The prefix takes part in the sum; for the ISBN subclass the data is weighted after
            // "978".
            string fullData = dataPrefix + data;

            for (int i = fullData.Length - 1; i >= 0; i--)
            {
                int multiplier = tripple ? 3 : 1;
                // Subtracting 48 maps '0'–'9' to 0–9; a non-digit would give an out-of-range value
                // instead of failing here.
                int currentDigit = fullData[i] - 48;

                sum += currentDigit * multiplier;
                tripple = !tripple;
            }

            // Example: for "12" the sum is 2×3 + 1×1 = 7, so the check digit is '3'; a sum of 30
            // gives '0' rather than 10.
            if (sum % 10 == 0)
            {
                checksum[0] = (char)48;
            }
            else
            {
                checksum[0] = (char)(48 + (10 - (sum % 10)));
            }

            return checksum;
        }

        /// <summary>
        /// Gets the barcode text.
        /// </summary>
        /// <returns>The barcode text.</returns>
        protected override string GetBarcodeText()
        {
            // With enableCheckSum off, the text is prefix plus data only, with no check digit.
            char[] checkSumSymbols = null;
            string checkSum = "";

            if (enableCheckSum)
            {
                checkSumSymbols = this.GetCheckSumSymbols();

                for (int i = 0; i < checkSumSymbols.Length; i++)
                {
                    checkSum += checkSumSymbols[i];
                }
            }

            // This string is what Render prints and what GetDataToEncode encodes, so the prefix
            // and check digit are in both.
            return this.GetDataPrefix() + data + checkSum;
        }


        /// <summary>
        /// Gets a data prefix that will be used while calculating the checksum or generating the symbols.
        /// </summary>
        /// <returns>Prefix data.</returns>
        protected virtual string GetDataPrefix()
        {
            return "";
        }


        /// <summary>
        /// Gets barcode symbols.
        /// </summary>
        /// <returns>all checksumed barcode symbols.</returns>
        protected override string GetBarcodeSymbols()
        {
            // Start and stop codes are added only when showStartStopCharacters is set and the code
            // is not 0.
            string startSymbolString = (startSymbol != 0) && showStartStopCharacters ? new string(startSymbol, 1) : "";
            string stopSymbolString = (stopSymbol != 0) && showStartStopCharacters ? new string(stopSymbol, 1) : "";
            string totalData = this.GetBarcodeText();

            return startSymbolString + GetDataToEncode(totalData) + stopSymbolString;
        }

        /// <summary>
        /// Gets the data to be converted and rendered.
        /// </summary>
        /// <param name="originalData">data to process.</param>
        /// <returns>New transformed data that will be rendered.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder sb = new StringBuilder();

            // The leading digit is not drawn as bars; it only picks the parity row. Anything
            // outside '0'–'9' indexes outside the table and throws.
            int firstDigit = originalData[0] - 48;
            byte[] firstParityPattern = firstDigitParities[firstDigit];
            // Example: for 13 characters "5901234123457", half is 6; row 5 is {0,16,16,0,0,16}, so
            // "901234" becomes codes 9, 16, 17, 2, 3, 20.
            int half = (originalData.Length - 1) / 2;

            for (int i = 1; i <= half; i++)
            {
                int currentDigit = originalData[i] - 48;
                currentDigit += firstParityPattern[i - 1];
                sb.Append((char)currentDigit);
            }

            // Middle guard goes between the left half and the right half.
            sb.Append(middleSymbol);

            // The right half, here "123457", is appended as the characters themselves, so it maps
            // to symbol codes 48–57.
            sb.Append(originalData.Substring(half + 1));

            return sb.ToString();
        }


        /// <summary>
        /// Calculates the index of the parity pattern for the supplement data.
        /// </summary>
        /// <returns>The parity pattern index.</returns>
        private int GetSupplementParityIndex()
        {
            int check = 0;

            // Example: "53" gives 53 % 4 = 1, which selects parities {0,16}.
            if (supplement.Length == 2)
            {
                check = int.Parse(supplement) % 4;
            }
            if (supplement.Length == 5)
            {
                int d1, d2, d3, d4, d5;
                d1 = supplement[0] - 48;
                d2 = supplement[1] - 48;
                d3 = supplement[2] - 48;
                d4 = supplement[3] - 48;
                d5 = supplement[4] - 48;
                // Example: "12345" gives (1+3+5)×3 = 27 plus (2+4)×9 = 54, so 81 % 10 = 1 and row
                // {16,0,16,0,0} is used.
                int oddSum = (d1 + d3 + d5) * 3;
                int evenSum = (d2 + d4) * 9;
                check = (oddSum + evenSum) % 10;
            }
            return check;
        }

        /// <summary>
        /// Gets the supplement's barcode symbols.
        /// </summary>
        /// <returns>The supplement symbols.</returns>
        private string GetSupplementSymbols()
        {
            StringBuilder sb = new StringBuilder();

            // Every supplement starts with code 240; the symbol count is 1 plus the digit count
            // plus one separator between each pair, so 4 for 2 digits and 10 for 5.
            sb.Append((char)240);

            int check = GetSupplementParityIndex();
            // The Supplement setter limits the length to 2 or 5, so any other length here means it
            // was bypassed.
            byte[] parityPattern = (supplement.Length == 2) ? supplement2Parities[check] : supplement5Parities[check];

            for (int i = 0; i < supplement.Length; i++)
            {
                int currentDigit = supplement[i] - 48;

                currentDigit += parityPattern[i];

                sb.Append((char)currentDigit);

                // Code 241 goes between digits but not after the last one.
                if (i != supplement.Length - 1)
                {
                    sb.Append((char)241);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Gets the actual width of the supplement.
        /// </summary>
        /// <returns>Actual supplement width.</returns>
        private double GetSupplementWih()
        {
            double supplementWidth = 0;

            // Width stays 0 for a null or empty supplement.
            if (supplement != null && supplement.Length > 0)
            {
                string symbols = GetSupplementSymbols();
                for (int i = 0; i < symbols.Length; i++)
                {
                    GapData gapInfo = symbolTable[symbols[i]];

                    // Each symbol adds its own advance in modules, scaled by xDimension.
                    supplementWidth += gapInfo.GetOffsetAdvance(1) * xDimension;
                }

                // Adds the gap before the supplement and the right quiet zone after it;
                // RenderSupplement subtracts only the gap to get the width it places from the
                // right edge.
                supplementWidth += supplementGap * xDimension + quietZoneRight * xDimension;
            }

            return supplementWidth;
        }


        /// <summary>
        /// Renders the barcode.
        /// </summary>
        protected internal override void Render()
        {
            double xd = this.xDimension;
            double yd = this.yDimension;
            double actualHeight = this.GetActualHeight();
            // Uses the Width property rather than GetActualWidth for the background and supplement
            // placement.
            double actualWidth = this.Width;

            double textWidth = 0;
            double textHeight = 0;

            string display = this.GetBarcodeText();

            textWidth = this.font.MeasureString(display);
            textHeight = this.font.Size;

            if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded || barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
            {
                // Symbols are built before the width check; a zero barcode width ends rendering
                // here, before the background is drawn and before RenderSupplement runs.
                string sbs = this.GetBarcodeSymbols();

                if (this.GetBarcodeWidth() == 0)
                {
                    return;
                }

                // Bar y positions start below the top quiet zone.
                double barcodeY = top + quietZoneTop * xd;

                if (backgroundColor != null)
                {
                    _page.AddItem(left, top, actualWidth, actualHeight, backgroundColor);
                }

                // From here on actualHeight excludes the quiet zones; it is used as the text box
                // height.
                actualHeight = actualHeight - (quietZoneTop + quietZoneBottom) * xd;

                double actualFirstDigitWidth = font.MeasureString(GetFirstDigit());
                double checkSumWidth = 0;

                Char[] checkSumSymbols;

                if (separateCheckDigit)
                {
                    checkSumSymbols = this.GetCheckSumSymbols();
                    checkSumWidth = font.MeasureString(new string(checkSumSymbols));
                }

                // Bars start after the left quiet zone and the space kept for the leading digit;
                // the x passed on is relative, and DrawSymbol adds the barcode's left.
                double barcodeX = quietZoneLeft * xd + actualFirstDigitWidth;

                double currentSymbolWidth = 0;
                double currentTopTextY = 0;
                double tempTextHeight = 0;

                for (int i = 0; i < sbs.Length; i++)
                {
                    // The first and last symbols, and the middle symbol when splitData is set, are
                    // drawn at full height; every other symbol is shortened by half a text height
                    // to leave room for the digits. With the start, 6 digits, middle, 6 digits and
                    // stop, index 15 / 2 = 7 is the middle.
                    if (i == 0 || i == sbs.Length - 1 || (splitData && (i == sbs.Length / 2)))
                    {
                        tempTextHeight = 0;
                    }
                    else
                    {
                        tempTextHeight = textHeight / 2;
                    }


                    #region Calculate current top Y coordinate.

                    // With text on top, full-height guards start half a text height down and
                    // shortened bars a full text height down, so the bottoms line up; for bottom
                    // text the y offset stays 0.
                    if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                    {
                        currentTopTextY = tempTextHeight + textHeight / 2;
                    }

                    #endregion

                    // Each call returns the horizontal advance, which moves barcodeX to the next
                    // symbol.
                    currentSymbolWidth = this.RenderValue(sbs[i], barcodeX, barcodeY + currentTopTextY, yd - tempTextHeight, xd);

                    barcodeX += currentSymbolWidth;
                }

                PdfStringVerticalAlign textVerticalAlign = barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

                if ((actualFirstDigitWidth > 0))
                {
                    // On the same baseline the leading digit uses the full bar area; otherwise its
                    // box starts half a text height lower and is one text height shorter.
                    double currentTop = firstDigitOnSameBaseline ? barcodeY : barcodeY + textHeight / 2;
                    double currentHeight = firstDigitOnSameBaseline ? actualHeight : actualHeight - textHeight;

                    _page.AddText(this.GetFirstDigit(), this.font, left + quietZoneLeft * xd, currentTop, actualFirstDigitWidth, currentHeight, actualFirstDigitWidth, PdfStringHorizontalAlign.Left, textVerticalAlign, textColor, null);
                }

                // Text is shifted 3 modules right of the fragment start to clear the guard bars.
                double separatorSymbolWidth = 3 * xd;

                if (splitData)
                {
                    // Skips the leading digit in the display text only when it was measured as
                    // having width.
                    int shift = actualFirstDigitWidth > 0 ? 1 : 0;
                    // Example: with groupEncodeCount 6, each fragment is 7 × 6 = 42 modules wide.
                    double fragmentSymbolWidth = digitModuleCount * xd * groupEncodeCount;

                    // Example: for 13-character ISBN text with shift 1 and groupDisplayCount 6,
                    // characters 1–6 go under the first half and the rest under the second.
                    string data = display.Substring(shift, groupDisplayCount);
                    textWidth = font.MeasureString(data);
                    _page.AddText(data, this.font, left + quietZoneLeft * xd + actualFirstDigitWidth + separatorSymbolWidth, barcodeY, fragmentSymbolWidth, actualHeight, textWidth, textVerticalAlign, textColor, null);

                    data = display.Substring(groupDisplayCount + shift);

                    // A separately printed check digit is removed from the second group.
                    if (this.separateCheckDigit)
                    {
                        data = data.Substring(0, data.Length - 1);
                    }

                    textWidth = font.MeasureString(data);
                    // The second group starts after the first fragment, two separators and one
                    // more module.
                    _page.AddText(data, this.font, left + quietZoneLeft * xd + actualFirstDigitWidth + separatorSymbolWidth + fragmentSymbolWidth + separatorSymbolWidth + 1 * xd, barcodeY, fragmentSymbolWidth, actualHeight, textWidth, textVerticalAlign, textColor, null);
                }
                else
                {
                    // Without a split, one text box covers requiredLength[0] digits of 7 modules
                    // plus one separator.
                    double fragmentSymbolWidth = digitModuleCount * xd * requiredLength[0] + separatorSymbolWidth;

                    string data = display;

                    if (actualFirstDigitWidth > 0)
                    {
                        data = data.Substring(1);
                    }

                    if (this.separateCheckDigit)
                    {
                        data = data.Substring(0, data.Length - 1);
                    }

                    _page.AddText(data, this.font, left + quietZoneLeft * xd + actualFirstDigitWidth + 1 + separatorSymbolWidth, barcodeY, fragmentSymbolWidth, actualHeight, fragmentSymbolWidth, textVerticalAlign, textColor, null);
                }

                #region Add check sum symbol if necessary.

                if (separateCheckDigit)
                {
                    PdfStringVerticalAlign currentVertical = barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
                    // The check digit is placed after the bars, taking the base width minus both
                    // quiet zones as the bar width, and is right-aligned in its own box.
                    double currentLeft = base.GetActualWidth() - (quietZoneLeft + quietZoneRight) * xd;
                    string lastDigit = display.Substring(display.Length - 1);
                    _page.AddText(lastDigit, this.font, left + quietZoneLeft * xd + actualFirstDigitWidth + currentLeft, barcodeY + textHeight / 2, checkSumWidth, actualHeight - textHeight, checkSumWidth, PdfStringHorizontalAlign.Right, currentVertical, textColor, null);
                }

                #endregion
            }
            else
            {
                base.Render();
            }

            // In the embedded branch actualHeight has already had the quiet zones removed once
            // above, and they are removed again here before being passed on.
            double barcodeTextY = actualHeight - (quietZoneTop + quietZoneBottom) * xd;
            this.RenderSupplement(barcodeTextY, textHeight);
        }

        internal override double DrawSymbol(char symbol, double left, double top, double height, double xDimens)
        {
            int minusMulti = 1;
            double shift = 0;

            // Only the listed codes get a shift and a starting sign; every other code keeps shift
            // 0 and sign +1.
            switch (symbol)
            {
                case (char)1:
                    shift = symbolShift;
                    minusMulti = -1;
                    break;
                case (char)2:
                    shift = symbolShift;
                    minusMulti = -1;
                    break;
                case (char)7:
                    shift = -(symbolShift);
                    minusMulti = 1;
                    break;
                case (char)8:
                    shift = -(symbolShift);
                    minusMulti = 1;
                    break;
                case (char)17:
                    shift = -(symbolShift);
                    minusMulti = 1;
                    break;
                case (char)18:
                    shift = -(symbolShift);
                    minusMulti = 1;
                    break;
                case (char)23:
                    shift = symbolShift;
                    minusMulti = -1;
                    break;
                case (char)24:
                    shift = symbolShift;
                    minusMulti = -1;
                    break;
                case (char)49:
                    shift = -(symbolShift);
                    minusMulti = 1;
                    break;
                case (char)50:
                    shift = -(symbolShift);
                    minusMulti = 1;
                    break;
                case (char)55:
                    shift = symbolShift;
                    minusMulti = -1;
                    break;
                case (char)56:
                    shift = symbolShift;
                    minusMulti = -1;
                    break;
            }

            // A code missing from symbolTable gives null, so nothing is drawn and the advance is
            // 0.
            GapData gapInfo = symbolTable[symbol];
            double startLeft = left;
            // Callers pass a left relative to the barcode; it is made absolute here and made
            // relative again in the return value.
            left = this.left + left;

            if (gapInfo != null)
            {
                // The shift is in modules, so it is scaled by the module width before being
                // applied.
                double barWidthReductionTemp = xDimens * shift;

                for (int i = 0; i < gapInfo.Gaps.Length; i++)
                {
                    // Even indexes are bars and odd indexes are spaces; each bar is narrowed by
                    // barWidthReduction, centred by moving it right by half of that amount.
                    if (i % 2 == 0)
                    {
                        if (gapInfo.Gaps[i] * xDimens - barWidthReduction > 0)
                        {
                            _page.AddItem(left + barWidthReduction / 2, top, gapInfo.Gaps[i] * xDimens - barWidthReduction - barWidthReductionTemp, height, barColor);
                        }
                    }

                    // A zero width adds no advance and does not flip the sign, so a leading 0 in
                    // Gaps draws nothing and the next width at an odd index is a space.
                    if (gapInfo.Gaps[i] > 0)
                    {
                        left = left + gapInfo.Gaps[i] * xDimens + minusMulti * barWidthReductionTemp;
                        minusMulti = -minusMulti;
                    }
                }
            }

            // Returns only the distance advanced, which Render and RenderSupplement add to their
            // running x.
            return left - this.left - startLeft;
        }

        private void RenderSupplement(double barcodeTextY, double textHeight)
        {
            #region Draw the supplement bars and second text.

            if (supplement != null && supplement.Length > 0)
            {
                double xd = xDimension;
                double yd = supplementYDimension;
                // Height of the supplement block: the bar height, plus one text height when its
                // text is shown.
                double textHeightBackup = yd;

                if (supplementTextPosition != PdfBarcodeTextPosition.None)
                {
                    textHeightBackup = yd + textHeight;
                }

                // The supplement width without the gap still includes the right quiet zone, so the
                // bars end one quiet zone before the right edge.
                double supplementWidth = this.GetSupplementWih() - supplementGap * xd;
                // Relative x, because DrawSymbol adds the barcode's left.
                double supplementX = this.Width - supplementWidth;
                double supplementSymbolWidth = 0;
                // Centres the supplement block vertically within barcodeTextY below the top quiet
                // zone.
                double supplementY = top + quietZoneTop * xd + (barcodeTextY - textHeightBackup) / 2;
                double supplementYY = supplementY;

                #region Move the supplemental bars below the text when the text is on top.

                // Text on top pushes the supplement bars down by one text height, and the text
                // takes that space.
                if (supplementTextPosition == PdfBarcodeTextPosition.Top || supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                {
                    supplementYY = supplementYY + textHeight;
                }

                #endregion

                string symbols = GetSupplementSymbols();
                for (int i = 0; i < symbols.Length; i++)
                {
                    supplementSymbolWidth = RenderValue(symbols[i], supplementX, supplementYY, yd, xd);
                    supplementX += supplementSymbolWidth;
                }

                if (supplementTextPosition != PdfBarcodeTextPosition.None)
                {
                    PdfStringVerticalAlign currentTextPosition = ((supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded) || (supplementTextPosition == PdfBarcodeTextPosition.Top)) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
                    // This measures the string's width and is passed as the text width.
                    double supplementSymbolHeight = font.MeasureString(supplement);

                    // The text box covers the same area as the supplement block and is aligned to
                    // its top or bottom.
                    _page.AddText(supplement, this.font, left + this.Width - supplementWidth, supplementY, supplementWidth, textHeightBackup, supplementSymbolHeight, currentTextPosition, textColor, null);
                }
            }

            #endregion
        }
    }
}
