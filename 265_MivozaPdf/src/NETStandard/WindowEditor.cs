/*
 * Represents a composite font read from a document dictionary without a font program, and answers
 * width and metric queries from its first descendant font. The constructor fills a code-to-width
 * map from /W, takes a default from /DW (1000 if absent) and reads metrics from that descendant's
 * descriptor. Text operands are written as parenthesised literal strings by OutlineLayout's
 * encoder, and width lookups fall back to the default.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Core.Encodings;
    
namespace Mivoza.Pdf.NETStandard
{
    internal class WindowEditor : Mivoza.Pdf.Graphics.PdfFont
    {
        /// <summary>
        /// Width for each character code listed in /W; other codes use defaultWidth.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, int> charWidths;
        private int defaultWidth;
        
        /// <summary>
        /// FontDictionary has to be set before LoadFontMetrics, which reads everything from it.
        /// </summary>
        internal WindowEditor(Mivoza.Pdf.Core.Cos.PdfCosDictionary font)
        {
            this.FontDictionary = font;
            this.charWidths = new System.Collections.Generic.Dictionary<int, int>();
            this.defaultWidth = 1000;
            LoadFontMetrics();
        }
        
        /// <summary>
        /// Expects a /DescendantFonts array whose first entry has a font descriptor.
        /// </summary>
        internal override double CapHeight
        {
            get
            { 
                double emScale = 750;
                
                Mivoza.Pdf.Core.Cos.PdfCosDictionary descriptor = null;
                descriptor = ((FontDictionary[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary)
                    [PdfNames.FontDescriptor] as PdfCosDictionary;
                // The fallback order here is CapHeight, then Ascent, then 750.
                // PdfTrueTypeFont.CapHeight tries Ascent first. Example: CapHeight 700 at
                // size 12 gives 12 * 700 / 1000 = 8.4.
                emScale = descriptor.ToggleOptions("/CapHeight", -1);
                if (emScale < 0)
                {
                    emScale = descriptor.ToggleOptions("/Ascent", -1);
                    if (emScale < 0)
                    {
                        emScale = 750;
                    }
                }
                
                return this.Size * emScale / 1000;
            }
        }
        
        /// <summary>
        /// Line height is the font size itself, with no metric scaling.
        /// </summary>
        internal override double LineHeight
        {
            get
            { 
                return this.Size;
            }
        }
        
        /// <summary>
        /// Always composite, so callers take the multi-byte paths.
        /// </summary>
        internal override bool IsSimple
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Reads /DW, /W and the descriptor from the first descendant only. A font without
        /// descendants keeps defaultWidth 1000, an empty width map and no metrics.
        /// </summary>
        private void LoadFontMetrics()
        {
            Mivoza.Pdf.Core.Cos.PdfCosDictionary descriptor = null;
            Mivoza.Pdf.Core.Cos.PdfCosArray descendants = (this.FontDictionary[PdfNames.DescendantFonts] as PdfCosArray);
            if (descendants != null)
            {
                PdfCosDictionary fontObject = (descendants[0] as PdfCosDictionary);
                if (fontObject != null)
                {
                    defaultWidth = fontObject.PublishAction(PdfNames.DW, 1000);
                    
                    Mivoza.Pdf.Core.Cos.PdfCosArray wArray = (fontObject[PdfNames.W] as PdfCosArray);
                    if (wArray != null)
                    {
                        Mivoza.Pdf.Core.Cos.PdfCosArray arr = null;
                        int wArrayLen = wArray.Length;
                        
                        // Example: /W [10 [500 600] 20 30 700] maps 10 to 500, 11 to 600, and 20
                        // through 30 to 700. Later entries overwrite earlier ones for the same
                        // code.
                        for (int widthIndex = 0; widthIndex < wArrayLen; )
                        {
                            // entries are either: first, [widths] or: first, last, width
                            int startChar = (int)wArray.GetElementAsNumber(widthIndex);
                            
                            arr = (wArray[widthIndex + 1] as PdfCosArray);
                            if (arr != null)
                            {
                                int arrayLength = arr.Length;
                                for (int i=0; i<arrayLength; i++)
                                {
                                    int width = (int)arr.GetElementAsNumber(i);
                                    this.charWidths[startChar + i] = width;
                                }

                                widthIndex += 2;
                            }
                            else
                            {
                                int endChar = (int)wArray.GetElementAsNumber(widthIndex + 1);
                                int width = (int)wArray.GetElementAsNumber(widthIndex + 2);

                                // widths are looked up by char code, so only that range is stored
                                int firstCode = System.Math.Max(startChar, (int)char.MinValue);
                                int lastCode = System.Math.Min(endChar, (int)char.MaxValue);

                                // Example: the entry 65530 70000 500 stores only 65530 through
                                // 65535, and a range lying wholly outside 0 to 65535 stores
                                // nothing.
                                for (int i=firstCode; i<=lastCode; i++)
                                {
                                    this.charWidths[i] = width;
                                }

                                widthIndex += 3;
                            }
                        }
                    }
                    
                    // get the font descriptor...
                    descriptor = (fontObject[PdfNames.FontDescriptor] as PdfCosDictionary);
                }
            }
            
            // Missing numeric entries default to 0 and a missing /FontBBox to four zeros, as in
            // PdfTrueTypeFont.LoadFontMetrics.
            if (descriptor != null)
            {
                string fontName = EditorInfo.UnescapeName(descriptor.DeployRegistry("/FontName", "/").Substring(1));
                Mivoza.Pdf.Core.Cos.PdfCosArray bbox = (descriptor[PdfNames.FontBBox] as PdfCosArray);
                if (bbox == null)
                {
                    bbox = new PdfCosArray(new double[] { 0, 0, 0, 0 });
                }
                
                double ascent = descriptor.ToggleOptions("/Ascent", 0);
                double descent = descriptor.ToggleOptions("/Descent", 0);
                double leading = descriptor.ToggleOptions("/Leading", 0);
                double capHeight = descriptor.ToggleOptions("/CapHeight", 0);
                double xHeight = descriptor.ToggleOptions("/XHeight", 0);
                double stemV = descriptor.ToggleOptions("/StemV", 0);
                double stemH = descriptor.ToggleOptions("/StemH", 0);
                double avgWidth = descriptor.ToggleOptions("/AvgWidth", 0);
                double maxWidth = descriptor.ToggleOptions("/MaxWidth", 0);
                
                this.fontMetrics = new Mivoza.Pdf.Graphics.PdfFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, bbox.UnregisterDirectory());
            }
        }
        
        /// <summary>
        /// Sizes the buffer from the escaped text at two bytes per char plus two for the
        /// parentheses. OutlineLayout writes from offset 1, then '(' goes first and ')' last.
        /// </summary>
        internal override byte[] EncodeStringOperand(string text, bool descendant)
        {
            byte[] bytesOut = new byte[this.EscapeString(text).Length * 2 + 2];
            
            int chars = OutlineLayout.Instance.Encode(text, bytesOut, 1);
            
            bytesOut[0] = (byte)'(';
            bytesOut[bytesOut.Length - 1] = (byte)')';
            
            return bytesOut;
        }
        
        /// <summary>
        /// The char converts implicitly to an int key. TryGetValue sets width to 0 on a miss, so
        /// the default, which is /DW or 1000, is assigned again.
        /// </summary>
        public override double GetCharWidth(char charCode)
        {
            int width = this.defaultWidth;
            if (!this.charWidths.TryGetValue(charCode, out width))
            {
                width = this.defaultWidth;
            }
            
            return width;
        }
        
    }
}
