/*
 * Static text-layout helpers for drawing strings: classifying the characters of a string, choosing
 * a paint mode from a pen and brush, moving a draw anchor for alignment and rotation, wrapping
 * text to a width and trimming wrapped lines to a height. QuoteVector and GenerateAction work as a
 * pipeline: the first splits text into lines that fit options.Width, and the second keeps the
 * lines that fit layout.Height and reports an offset for the first line. ListStore feeds
 * FindEditor, which applies the alignment offset and then hands the point to
 * ConditionProvider.RotatePoint. Every method is static and no state is kept between calls.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Graphics;

    internal class BuilderInfo
    {
        #region Internal Methods

        /// <summary>
        /// Returns 0 when every character is at most 255, 1 once a wider character appears, 3 for a
        /// character in 0x3400–0x9FFF, and stops early with 2 on Hangul or 4 on kana. Example: "Ωa"
        /// gives 1, "漢a" gives 3 and "漢か" gives 4. Empty text gives 0.
        /// </summary>
        internal static int GenerateContext(string text)
        {
            // Detects the script class of the text
            int byteOrder = 0;

            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 255)
                {
                    // Only a 0 is raised to 1 here, so a 3 already found is never lowered back to
                    // 1 by a later wide character.
                    if (byteOrder == 0)
                    {
                        byteOrder = 1;
                    }
                }

                if (((text[i] >= 0x1100) & (text[i] <= 0x11FF)) | // Hangul Jamo
                    ((text[i] >= 0x3130) & (text[i] <= 0x318F)) | // Hangul Compatibility Jamo
                    ((text[i] >= 0xAC00) & (text[i] <= 0xD7A3)))  // Hangul Syllables
                {
                    byteOrder = 2;
                    break;
                }

                // CJK ideographs do not stop the loop, so a later Hangul or kana character can
                // still replace this 3; whichever of Hangul or kana appears first decides the
                // result.
                if ((text[i] >= 0x3400) & (text[i] <= 0x9FFF))
                {
                    byteOrder = 3;
                }

                if ((text[i] >= 0x3040) & (text[i] <= 0x30FF))
                {
                    byteOrder = 4;
                    break;
                }
            }

            return byteOrder;
        }

        /// <summary>
        /// Returns 2 when both pen and brush carry a colour, 1 for the pen alone, 0 for the brush
        /// alone, and 3 when neither does, including when both are null. A pen or brush whose Color
        /// is null counts as absent.
        /// </summary>
        internal static int BuildDrive(PdfPen pen, PdfBrush brush)
        {
            int color = 3;

            if ((pen != null) && (pen.Color != null) && (brush != null) && (brush.Color != null))
            {
                color = 2;
            }
            else if ((pen != null) && (pen.Color != null))
            {
                color = 1;
            }
            else if ((brush != null) && (brush.Color != null))
            {
                color = 0;
            }

            return color;
        }

        internal static void ListStore(string text, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double rotation)
        {
            // Measures the text with font.OpenDirectory and passes that value as the width to the
            // numeric overload, which does the shifting.
            ListStore(font.OpenDirectory(text), font, horizontalAlign, verticalAlign, ref x, ref y, rotation);
        }

        /// <summary>
        /// Shifts the anchor so the text lands at the requested alignment. Example: Center with
        /// width 100 moves x left by 50. Top moves y by the full Ascent and Middle by half
        /// of it.
        /// </summary>
        internal static void ListStore(double textWidth, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double rotation)
        {
            // Offsets start at 0, so Bottom and Left, and any alignment value not tested below,
            // leave that coordinate unshifted before rotation.
            double tempX = 0;
            double tempY = 0;

            if (verticalAlign == PdfStringVerticalAlign.Top)
            {
                tempY = font.Ascent;
            }

            if (verticalAlign == PdfStringVerticalAlign.Middle)
            {
                tempY = font.Ascent / 2;
            }

            if (verticalAlign == PdfStringVerticalAlign.Bottom)
            {
                tempY = 0;
            }

            if (horizontalAlign == PdfStringHorizontalAlign.Left)
            {
                tempX = 0;
            }

            if (horizontalAlign == PdfStringHorizontalAlign.Center)
            {
                tempX = textWidth / 2;
            }

            if (horizontalAlign == PdfStringHorizontalAlign.Right)
            {
                tempX = textWidth;
            }

            // FindEditor rewrites x and y, so the caller's variables end up holding the aligned
            // and rotated point.
            FindEditor(ref x, ref y, tempX, tempY, rotation);
        }

        internal static void FindEditor(ref double x, ref double y, double offsetX, double offsetY, double rotation)
        {
            // The shifted point moves x left by offsetX and adds offsetY to y. The first two
            // arguments are passed by value before the out parameters overwrite x and y, so
            // RotatePoint receives the original anchor alongside the shifted point.
            double lhsValue = x - offsetX;
            double line2 = y + offsetY;

            ConditionProvider.RotatePoint(x, y, lhsValue, line2, rotation, out x, out y);
        }

        /// <summary>
        /// Wraps text into lines no wider than options.Width by repeatedly asking
        /// font.GetFittedTextLength how many leading characters fit and cutting them off. The lines
        /// come back in order and together hold every character, since nothing is dropped or
        /// trimmed between them.
        /// </summary>
        internal static List<string> QuoteVector(string text, PdfFont font, PdfStringLayoutOptions options)
        {
            List<string> lines = new List<string>();

            int pos;

            StringBuilder sb1 = new StringBuilder(text);
            // Tabs become single spaces before measuring, so each tab is measured and wrapped as
            // one space.
            sb1.Replace("\t", " ");
            string sourceText = sb1.ToString();

            while (true)
            {
                double width = options.Width;

                // 0.01 is added to the width as a tolerance, so a line that overshoots the limit
                // only by rounding still fits.
                pos = font.GetFittedTextLength(sourceText, width + 0.01f, options);

                // Any zero result ends wrapping; if it comes on the first pass, the list is empty.
                if (pos == 0) //если пустую строку кинули
                    break;
                // A negative result is used by its magnitude as the number of characters to take.
                if (pos < 0)
                    pos = -pos;

                string line = sourceText.Substring(0, pos);

                lines.Add(line);

                // Example: 25 characters fitting 10 per line give lines of 10, 10 and 5
                // characters; the last prefix equals the remaining text, which ends the loop.
                if (pos == sourceText.Length) //или так получилось
                {
                    break;
                }
                else
                {
                    sourceText = sourceText.Substring(pos);
                }
            }

            return lines;
        }

        /// <summary>
        /// Chooses which wrapped lines fit into layout.Height and computes firstLineOffset for the
        /// first kept line, according to layout.VerticalAlign. Line steps are based on
        /// Font.Descent, with LineSpacingAdjustment entering lineHeight only after a step has
        /// already been taken. An alignment other than Top, Middle and Bottom returns an empty list
        /// and leaves the offset NaN.
        /// </summary>
        internal static List<string> GenerateAction(List<string> lines, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout, out double firstLineOffset)
        {
            firstLineOffset = double.NaN;

            double lineHeight = appearance.Font.Descent;

            // A height of 0 or less means unbounded: every line is kept and only the offset is
            // worked out.
            bool adjust = layout.Height <= 0;

            List<string> resultLines = new List<string>();

            if (layout.VerticalAlign == PdfStringVerticalAlign.Top)
            {
                // With Top alignment the offset is always one Ascent, however many lines are
                // dropped below.
                firstLineOffset = appearance.Font.Ascent;

                double consumed_height = 0;

                for (int i = 0; i < lines.Count; i++)
                {
                    if (adjust == true)
                    {
                        resultLines.Add(lines[i]);
                        continue;
                    }

                    // Lines are kept while the running height stays within layout.Height plus a
                    // 0.001 tolerance. Example: Descent 12, adjustment 2 and Height 30 keep two
                    // lines (12, then 24) and reject a third at 38, because the adjustment enters
                    // lineHeight only after the second line.
                    if (consumed_height + lineHeight - layout.Height > 0.001)
                    {
                        // Setting i past the end and continuing is how the loop is left here and
                        // in the Middle branch.
                        i = lines.Count; //exit
                        continue;
                    }

                    resultLines.Add(lines[i]);

                    consumed_height += lineHeight;

                    if (i > 0)
                    {
                        lineHeight = appearance.Font.Descent + layout.LineSpacingAdjustment;
                    }
                }
            }
            else if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
            {
                // Example: Ascent 10, Descent 12, no adjustment, 3 lines and height
                // 50 give textHeight 34, space 8 and a first offset of 18.
                double textHeight = appearance.Font.Ascent + (lines.Count - 1) * (lineHeight + layout.LineSpacingAdjustment);

                double space = (layout.Height - textHeight) / 2;

                double lineHeight2 = lineHeight;

                for (int i = 0; i < lines.Count; i++)
                {
                    if (i == 0)
                    {
                        lineHeight2 = appearance.Font.Ascent;
                    }
                    else
                    {
                        lineHeight2 = lineHeight;
                    }

                    if (adjust == true)
                    {
                        // In unbounded mode the offset is fixed once as the centring space plus
                        // Ascent, and every line is kept.
                        if (double.IsNaN(firstLineOffset))
                        {
                            firstLineOffset = space + appearance.Font.Ascent;
                        }

                        resultLines.Add(lines[i]);
                        continue;
                    }

                    if (space + lineHeight > appearance.Font.Ascent)
                    {
                        // The offset comes from the first line that passes the check above; if
                        // none does, it stays NaN.
                        if (double.IsNaN(firstLineOffset))
                        {
                            firstLineOffset = space + appearance.Font.Ascent;
                        }

                        if ((space + lineHeight2) > layout.Height)
                        {
                            i = lines.Count;
                            continue;
                        }

                        resultLines.Add(lines[i]);
                    }

                    // space advances for skipped lines as well, so the remaining lines keep their
                    // centred positions.
                    space += lineHeight2;

                    if (i > 0)
                    {
                        lineHeight = appearance.Font.Descent + layout.LineSpacingAdjustment;
                    }
                }
            }
            else if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
            {
                // Lines are placed from the last one upward, starting at the bottom of the box,
                // and each is inserted at the front, so the result keeps the original order.
                double space = layout.Height;

                for (int i = lines.Count - 1; i >= 0; i--)
                {
                    if (adjust == true)
                    {
                        // In unbounded mode lineHeight never gets the spacing adjustment, because
                        // the continue skips the update at the end of the loop. Example: Height 0,
                        // Descent 12 and 3 lines give an offset of −24.
                        if (i == 0)
                        {
                            firstLineOffset = space;
                        }

                        resultLines.Insert(0, lines[i]);

                        space -= lineHeight;
                        continue;
                    }

                    // A line is kept only while more than Ascent of height remains above
                    // it.
                    if (space - appearance.Font.Ascent > 0)
                    {
                        resultLines.Insert(0, lines[i]);
                        space -= lineHeight;

                        if (i == 0)
                        {
                            firstLineOffset = space + lineHeight;
                        }
                    }
                    else
                    {
                        firstLineOffset = space + lineHeight;
                        i = -1;
                        continue;
                    }

                    if (i > 0)
                    {
                        lineHeight = appearance.Font.Descent + layout.LineSpacingAdjustment;
                    }
                }
            }

            return resultLines;
        }

        /// <summary>
        /// Counts occurrences of character in text; null or empty text gives 0.
        /// </summary>
        internal static int CountChar(string text, char character)
        {
            int result = 0;

            if (text != null)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == character)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        #endregion Internal Methods
    }
}
