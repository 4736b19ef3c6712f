/*
 * Draws postal-style bars: each symbol is a run of one-module bars, and each gap code picks a
 * bar's height and vertical position rather than its width. Render computes the bar area, shrinks
 * it when text is shown, draws the background, then walks the symbols through RenderValue with
 * DrawSymbol drawing one symbol, and finally draws the text over the whole area. Bars are spaced
 * one module apart inside a symbol, with intercharacterGapSize added between symbols.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Encapsulates the functionality for all barcode symbologies that derive from postal code symbology.
    /// </summary>
    public abstract class PdfPostalBarcode : Pdf1DBarcode
    {
        /// <summary>
        /// Initializes a new instance of the PdfPostalBarcode class.
        /// </summary>
        public PdfPostalBarcode()
     : base()
   {
   }


        /// <summary>
        /// Initializes a new instance of the PdfPostalBarcode class.
        /// </summary>
        /// <param name="data">data to encode.</param>
        public PdfPostalBarcode(string data)
     : base(data)
   {
   }



        /// <summary>
        /// Initializes the barcode.
        /// </summary>
        protected override void Initialize()
        {
            enableCheckSum = true;
        }



        /// <summary>
        /// Renders the barcode.
        /// </summary>
        protected internal override void Render()
        {
            string barcodeSymbols = this.GetBarcodeSymbols();

            // A zero barcode width ends rendering before anything, including the background, is
            // drawn.
            if (this.GetBarcodeWidth() == 0)
            {
                return;
            }

            double textWidth = 0;
            double textHeight = 0;
            double barcodeHeight = Height - (quietZoneTop + quietZoneBottom) * xDimension;
            double barcodeWidth = Width;
            double barcodeTop = top + quietZoneTop * xDimension;

            #region Calculate text size
            string barcodeText = this.GetBarcodeText();

            if (barcodeTextPosition != PdfBarcodeTextPosition.None && font != null)
            {
                textWidth = font.MeasureString(barcodeText);
                textHeight = font.Size;

                #region Bar code height
                // Shown text takes one text height plus one unit away from the bars.
                barcodeHeight = barcodeHeight - textHeight - 1;
                #endregion

                #region Verify a barcode top

                if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                {
                    // With text on top, bars start one text height plus one unit below the top.
                    barcodeTop = top + textHeight + 1;
                }
                #endregion
            }
            #endregion

            #region Draw background
            if (backgroundColor != null)
            {
                _page.AddItem(left, top, barcodeWidth, Height, backgroundColor);
            }
            #endregion

            #region Draw barcode symbols

            double barcodeX = quietZoneLeft * xDimension;

            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                double width = RenderValue(barcodeSymbols[i], barcodeX, barcodeTop, barcodeHeight, xDimension);
                // Adds the symbol's advance plus the intercharacter gap, which is in modules.
                barcodeX += width + intercharacterGapSize * xDimension;
            }
            #endregion

            #region Draw Text
            if (barcodeTextPosition != PdfBarcodeTextPosition.None && font != null)
            {
                PdfStringVerticalAlign textPosition = ((barcodeTextPosition == PdfBarcodeTextPosition.Top) || (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
                // The text box spans the full width and the height inside the quiet zones, aligned
                // to its top or bottom.
                _page.AddText(barcodeText, font, left, top + quietZoneTop * xDimension, Width, Height - (quietZoneTop + quietZoneBottom) * xDimension, textWidth, textPosition, textColor, backgroundColor);
            }
            #endregion
        }


        internal override double DrawSymbol(char symbol, double left, double top, double height, double xDimens)
        {
            // The cast throws if the entry is a GapData that is not PostalGapData; a missing entry
            // gives null, which draws nothing and advances 0.
            PostalGapData gapInfo = (PostalGapData)symbolTable[symbol];

            double currentModuleCount = left;
            left = this.left + left;

            if (gapInfo != null)
            {
                for (int i = 0; i < gapInfo.Gaps.Length; i++)
                {
                    // Code 1 is the lower half, 2 full height, 3 the top 5/8, 0 a 2/8 band
                    // starting 3/8 down, and 6 the bottom 5/8 from 3/8 down. Other codes draw
                    // nothing but still advance.
                    switch (gapInfo.Gaps[i])
                    {
                        case 1:
                            _page.AddItem(left + barWidthReduction / 2, top + height / 2, xDimens - barWidthReduction, height / 2, barColor);

                            break;
                        case 2:
                            _page.AddItem(left + barWidthReduction / 2, top, xDimens - barWidthReduction, height, barColor);

                            break;
                        case 3:
                            _page.AddItem(left + barWidthReduction / 2, top, xDimens - barWidthReduction, 5f / 8 * height, barColor);

                            break;
                        case 0:
                            _page.AddItem(left + barWidthReduction / 2, top + 3f / 8 * height, xDimens - barWidthReduction, 2f / 8 * height, barColor);

                            break;
                        case 6:
                            _page.AddItem(left + barWidthReduction / 2, top + 3f / 8 * height, xDimens - barWidthReduction, 5f / 8 * height, barColor);

                            break;
                    }

                    left += xDimens;

                    // Every bar advances one module, plus one module of space except after the
                    // last, so 4 codes take 7 modules.
                    if (i != gapInfo.Gaps.Length - 1)
                    {
                        left += xDimens;
                    }
                }
            }

            return left - this.left - currentModuleCount;
        }

    }
}
