/*
 * Describes a composite PDF font built from an existing font dictionary. The constructor reads the
 * first descendant font's default width, its W width array and its font descriptor once, and later
 * width queries and the Ascent property use that data. Widths are kept per character code in a
 * dictionary, with the DW value as the fallback. Text is encoded by wrapping it in parentheses and
 * passing it to an encoder.
 */
using FormInvoker = Mivoza.Pdf.NETStandard.FormInvoker;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Represents the core font state.
    /// </summary>
    internal partial class StubInfo : PdfFont
    {
        #region Public Methods

        /// <summary>
        /// Gets size of cap height.
        /// </summary>
        internal override double Ascent
        {
            get
            {
                double capHeight = 750;

                PdfCosDictionary fontDescriptor = null;

                // Requires DescendantFonts whose first entry is a dictionary holding a
                // FontDescriptor dictionary.
                fontDescriptor = ((this.AddSymbol[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary)[PdfNames.FontDescriptor] as PdfCosDictionary;

                // The default of -1 marks a missing key, so the value falls back from CapHeight to
                // Ascent and then to 750.
                capHeight = fontDescriptor.QuoteMemory("/CapHeight", -1);
                if (capHeight < 0)
                {
                    capHeight = fontDescriptor.QuoteMemory("/Ascent", -1);
                    if (capHeight < 0)
                    {
                        capHeight = 750;
                    }
                }

                // Descriptor values are in thousandths of text space, so they are scaled by the
                // font size: Size 12 and CapHeight 700 give 8.4.
                return this.Size * capHeight / 1000f;
            }
        }

        /// <summary>
        /// Gets font size.
        /// </summary>
        internal override double Descent
        {
            get
            {
                return this.Size;
            }
        }

        /// <summary>
        /// Gets a flag value that is always false for this font.
        /// </summary>
        internal override bool ConnectConfig
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Non-public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StubInfo"/> class with specified dictionary.
        /// </summary>
        /// <param name="dictionary">Dictionary that contains font settings.</param>
        internal StubInfo(PdfCosDictionary dictionary)
        {
            this.AddSymbol = dictionary;
            this.characterWidths = new Dictionary<int, int>();
            // 1000 is set before PrepareFontState so that it stays in force when the dictionary
            // has no usable descendant font.
            this.defaultWidth = 1000;
            this.PrepareFontState();
        }

        /// <summary>
        /// Prepares the font state.
        /// </summary>
        private void PrepareFontState()
        {
            PdfCosDictionary fontDescriptor = null;

            PdfCosArray descendantFonts = this.AddSymbol[PdfNames.DescendantFonts] as PdfCosArray;
            if (descendantFonts != null)
            {
                PdfCosDictionary descendant = descendantFonts[0] as PdfCosDictionary;
                if (descendant != null)
                {
                    // DW falls back to 1000 when the descendant font has no DW entry.
                    this.defaultWidth = descendant.AddQueue(PdfNames.DW, 1000);

                    PdfCosArray widthArray = descendant[PdfNames.W] as PdfCosArray;
                    if (widthArray != null)
                    {
                        PdfCosArray subArray = null;

                        int widthArrayLength = widthArray.Length;

                        // The W array mixes two forms, and i advances by 2 or 3 to match. "c [w1
                        // w2 ...]" gives widths to consecutive codes starting at c, and "cfirst
                        // clast w" gives one width to every code in the range. For example, [1
                        // [500 600] 10 12 300] sets codes 1 and 2 to 500 and 600, and codes 10, 11
                        // and 12 to 300.
                        for (int i = 0; i < widthArrayLength;)
                        {
                            int startIndex = (int)widthArray.GetElementAsNumber(i);
                            subArray = widthArray[i + 1] as PdfCosArray;
                            if (subArray != null)
                            {
                                int length = subArray.Length;
                                for (int j = 0; j < length; j++)
                                {
                                    int width = (int)subArray.GetElementAsNumber(j);
                                    // Indexer assignment overwrites, so a code listed twice keeps
                                    // the width from its last entry.
                                    this.characterWidths[startIndex + j] = width;
                                }

                                i += 2;
                            }
                            else
                            {
                                int endIndex = (int)widthArray.GetElementAsNumber(i + 1);
                                int width = (int)widthArray.GetElementAsNumber(i + 2);
                                for (int j = startIndex; j <= endIndex; j++)
                                {
                                    this.characterWidths[j] = width;
                                }

                                i += 3;
                            }
                        }
                    }

                    fontDescriptor = descendant[PdfNames.FontDescriptor] as PdfCosDictionary;
                }
            }

            if (fontDescriptor != null)
            {
                // Substring(1) drops the first character of the returned value before the name is
                // unescaped.
                string fontName = FormInvoker.UnescapeName(fontDescriptor.EnableReference("/FontName", "/").Substring(1));
                PdfCosArray fontBbox = fontDescriptor[PdfNames.FontBBox] as PdfCosArray;
                // A missing FontBBox becomes a box of four zeros, so the metrics object always
                // receives four values.
                if (fontBbox == null)
                {
                    fontBbox = new PdfCosArray(new double[] { 0, 0, 0, 0 });
                }

                // Missing keys give 0 here, unlike the -1 default used by the Ascent property.
                double ascent = fontDescriptor.QuoteMemory("/Ascent", 0);
                double descent = fontDescriptor.QuoteMemory("/Descent", 0);

                double leading = fontDescriptor.QuoteMemory("/Leading", 0);
                double capHeight = fontDescriptor.QuoteMemory("/CapHeight", 0);
                double xHeight = fontDescriptor.QuoteMemory("/XHeight", 0);
                double stemV = fontDescriptor.QuoteMemory("/StemV", 0);
                double stemH = fontDescriptor.QuoteMemory("/StemH", 0);

                double avgWidth = fontDescriptor.QuoteMemory("/AvgWidth", 0);
                double maxWidth = fontDescriptor.QuoteMemory("/MaxWidth", 0);

                fontMetrics = new PdfFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, fontBbox.CheckProcess());
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Encodes specified string and returns array of character codes.
        /// </summary>
        /// <param name="text">String which contains text to encode.</param>
        internal override byte[] DisconnectAction(string text, bool hinting)
        {
            // The encoder receives the text after OpenRegistry, wrapped in parentheses.
            text = "(" + OpenRegistry(text) + ")";

            byte[] encodedText = ConditionToken.QuoteOutline.ClearQueue(text);

            return encodedText;
        }

        /// <summary>
        /// Returns width of specified character.
        /// </summary>
        /// <param name="character">Character to obtain width.</param>
        internal override double TestContext(char character)
        {
            int width = this.defaultWidth;

            // TryGetValue sets width to 0 on a miss, so the default has to be assigned again. The
            // char is looked up by its numeric code, and a code with no W entry gets DW, which is
            // 1000 by default.
            if (!this.characterWidths.TryGetValue(character, out width))
            {
                width = this.defaultWidth;
            }

            return width;
        }
        #endregion

        #region Global Variables

        /// <summary>
        /// Specifies dictionary which contains character widths.
        /// </summary>
        private Dictionary<int, int> characterWidths;

        /// <summary>
        /// Specifies default character width.
        /// </summary>
        private int defaultWidth;
        #endregion
    }
}
