using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Text
{
    // Text Engine class provides a set of helper methods for measuring and wrapping text strings.
    public class PdfTextEngine
    {
        internal PdfTextEngine()
        {
        }

        /// <summary>
        /// Determine the space that the string will occupy when the text moves the current point.
        /// </summary>
        /// <param name="s">The string to measure.</param>
        /// <param name="font">A PdfFont that defines the font of the string.</param>
        /// <returns>PdfSize struct that represents the size of a string when displayed in the specified PdfFont.</returns>
        public static PdfSize MeasureString(string s, PdfFont font)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s cannot be null.");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font cannot be null.");
            }

            return new PdfSize()
            {
                Width = font.GetTextWidth(s),
                Height = font.LineHeight
            };
        }

        /// <summary>
        /// Wraps string into lines accordingly to the specified parameters. 
        /// </summary>
        /// <param name="s">The string to format.</param>
        /// <param name="font">A PdfFont that defines the font to measure the string with.</param>
        /// <param name="width">The maximum allowed width of single line of the string.</param>
        /// <returns>PdfTextLineCollection cotaining lines of the string wrapped to according to specified parameters.</returns>
        public static PdfTextLineCollection WrapString(string s, PdfFont font, double width)
        {
            return WrapString(s, font, width, false);
        }

        /// <summary>
        /// Wraps string into lines accordingly to the specified parameters. 
        /// </summary>
        /// <param name="s">The string to format.</param>
        /// <param name="font">A PdfFont that defines the font to measure the string with.</param>
        /// <param name="width">The maximum allowed width of single line of the string.</param>
        /// <param name="forceLongWordsWrap">If true individual words will be wraped when not fit into the width otherwise full wrap will not occur. Defaults to false.</param>
        /// <returns>PdfTextLineCollection cotaining lines of the string wrapped to according to specified parameters.</returns>
        public static PdfTextLineCollection WrapString(string s, PdfFont font, double width, bool forceLongWordsWrap)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s cannot be null.");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font cannot be null.");
            }
            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException("width cannot be less than or equal to 0.");
            }

            List<PdfTextLine> lines = new List<PdfTextLine>();

            PdfStringLayoutOptions slo = new PdfStringLayoutOptions();
            slo.Width = width;
            slo.ForceLongWordsWrap = forceLongWordsWrap;
            List<string> lineString = PackageStream.SplitLines(s, font, slo);
            for (int i = 0; i < lineString.Count; i++)
            {
                string strUntrimmed = lineString[i];
                // Trailing spaces, tabs and line breaks are cut before measuring, so the rectangle
                // width covers only visible text.
                string str = strUntrimmed.TrimEnd(' ', '\r', '\n', '\t');
                // Every line rectangle starts at the origin with the font's line height; callers
                // place the lines themselves.
                PdfTextLine line = new PdfTextLine(str, new PdfVisualRectangle(0, 0, font.GetTextWidth(str), font.LineHeight));
                lines.Add(line);
            }

            return new PdfTextLineCollection(lines);
        }

        /// <summary>
        /// Determines hight that the output text will occupy.
        /// </summary>
        /// <param name="s">The string to measure.</param>
        /// <param name="font">A PdfFont that defines the text format of the string.</param>
        /// <param name="width">Maximum width of a single line to create a hight for.</param>
        /// <returns>Number of points.</returns>
        public static double GetStringHeight(string s, PdfFont font, double width)
        {
            return GetStringHeight(s, font, width, false);
        }

        /// <summary>
        /// Determines height that the output text will occupy.
        /// </summary>
        /// <param name="s">The string to measure.</param>
        /// <param name="font">A PdfFont that defines the text format of the string.</param>
        /// <param name="width">Maximum width of a single line to create a height for.</param>
        /// <param name="forceLongWordsWrap">If true individual words will be wraped when not fit into the width otherwise full wrap will not occur. Defaults to false.</param>
        /// <returns>Number of points.</returns>
        public static double GetStringHeight(string s, PdfFont font, double width, bool forceLongWordsWrap)
        {
            PdfStringLayoutOptions slo = new PdfStringLayoutOptions();
            slo.Width = width;
            slo.ForceLongWordsWrap = forceLongWordsWrap;
            return GetStringHeight(s, font, slo);
        }

        /// <summary>
        /// Determines height that the output text will occupy.
        /// </summary>
        /// <param name="s">The string to measure.</param>
        /// <param name="font">A PdfFont that defines the text format of the string.</param>
        /// <param name="slo">PdfStringLayoutOptions that defines various aspects of the layout of a string.</param>
        /// <returns>Number of points.</returns>
        public static double GetStringHeight(string s, PdfFont font, PdfStringLayoutOptions slo)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s cannot be null.");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font cannot be null.");
            }
            if (slo == null)
            {
                throw new ArgumentNullException("slo cannot be null.");
            }

            // Width is checked inside WrapString, so a width of zero or less throws
            // ArgumentOutOfRangeException here too.
            PdfTextLineCollection lines = WrapString(s, font, slo.Width, slo.ForceLongWordsWrap);
            // Spacing is added only between lines: 3 lines of height 12 with adjustment 2 give
            // 3*12 + 2*2 = 40. With no lines the result is -LineSpacingAdjustment.
            return lines.Count * font.LineHeight + (lines.Count - 1) * slo.LineSpacingAdjustment;
        }

        /// <summary>
        /// Fits a chunk of text into a bounding box by breaking the text so that the chunk of text fits a width and a height.
        /// </summary>
        /// <param name="s">The string to break.</param>
        /// <param name="font">A PdfFont that defines the text format of the string.</param>
        /// <param name="width">Maximum width of a single line to create a text chunk for.</param>
        /// <param name="height">Maximum height of the bounding box for the text block.</param>
        /// <returns>A string chunk that will fit the designated bounding box.</returns>
        public static string GetStringInBox(string s, PdfFont font, double width, double height)
        {
            return GetStringInBox(s, font, width, height, false);
        }

        /// <summary>
        /// Fits a chunk of text into a bounding box by breaking the text so that the chunk of text fits a width and a height.
        /// </summary>
        /// <param name="s">The string to break.</param>
        /// <param name="font">A PdfFont that defines the text format of the string.</param>
        /// <param name="width">Maximum width of a single line to create a text chunk for.</param>
        /// <param name="height">Maximum height of the bounding box for the text block.</param>
        /// <param name="forceLongWordsWrap">If true individual words will be wraped when not fit into the width otherwise full wrap will not occur. Defaults to false.</param>
        /// <returns>A string chunk that will fit the designated bounding box.</returns>
        public static string GetStringInBox(string s, PdfFont font, double width, double height, bool forceLongWordsWrap)
        {
            PdfStringLayoutOptions slo = new PdfStringLayoutOptions();
            slo.Width = width;
            slo.Height = height;
            slo.ForceLongWordsWrap = forceLongWordsWrap;
            return GetStringInBox(s, font, slo);
        }

        /// <summary>
        /// Fits a chunk of text into a bounding box by breaking the text so that the chunk of text fits a width and a height.
        /// </summary>
        /// <param name="s">The string to break.</param>
        /// <param name="font">A PdfFont that defines the text format of the string.</param>
        /// <param name="slo">PdfStringLayoutOptions that defines various aspects of the layout of a string.</param>
        /// <returns>A string chunk that will fit the designated bounding box.</returns>
        public static string GetStringInBox(string s, PdfFont font, PdfStringLayoutOptions slo)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s cannot be null.");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font cannot be null.");
            }
            if (slo == null)
            {
                throw new ArgumentNullException("slo cannot be null.");
            }
            if (slo.Width <= 0)
            {
                throw new ArgumentOutOfRangeException("width cannot be less than or equal to 0.");
            }

            int numParsed = 0;
            List<string> words = PackageStream.SplitLines(s, font, slo);
            // The whole text is kept when all lines, with spacing between them, fit the height.
            if (words.Count * font.LineHeight + (words.Count - 1) * slo.LineSpacingAdjustment <= slo.Height)
            {
                numParsed = words.Count;
            }
            else
            {
                // Otherwise each line is counted with one spacing step, so the last line's spacing
                // is also charged: height 40, line 12, spacing 2 gives 40/14 = 2 lines, even
                // though 3 lines need 40 and would fit exactly.
                numParsed = Math.Min((int)(slo.Height / (font.LineHeight + slo.LineSpacingAdjustment)), words.Count);
            }
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < numParsed; i++)
            {
                // Lines are joined with no separator, so the result holds only what the wrapped
                // pieces themselves contain.
                strBuilder.Append(words[i]);
            }
            return strBuilder.ToString();
        }
    }
}
