/*
 * Supports drawing strings. DetectScript classifies text by Unicode ranges, GetRenderingMode turns
 * a pen and brush into a PDF text rendering mode, and AlignText shifts a start point by text width
 * and cap height before passing it to DialogStream.RotatePoint. SplitLines cuts text into pieces
 * that fit a width, and FitLines takes such lines, keeps those that fit the box height for the
 * vertical alignment, and reports the first baseline. PdfNumberReader decodes big-endian integers
 * and fixed-point values into a caller-supplied scratch buffer, which each call overwrites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard
{
    internal class TextHelper
    {
        /// <summary>
        /// Hangul returns 2 and kana returns 4 at once. Ideographs only set 3 and scanning goes on,
        /// so "漢か" ends as 4. The check for a char above 255 sets 1 only while script is still 0,
        /// so it never lowers a 3. Text whose chars are all 255 or below, and empty text, give 0.
        /// </summary>
        internal static int DetectScript(string text)
        {
            int script = 0;

            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 255)
                {
                    if (script == 0)
                    {
                        script = 1;
                    }
                }
                if ((text[i] >= 0x1100 && text[i] <= 0x11FF)
                        || (text[i] >= 0x3130 && text[i] <= 0x318F)
                        || (text[i] >= 0xAC00 && text[i] <= 0xD7A3))
                {
                    script = 2; //Korean
                    break;
                }
                else if (text[i] >= 0x3400 && text[i] <= 0x9FFF)
                {
                    script = 3; //Chinese Japanese Korean
                }


                if (text[i] >= 0x3040 && text[i] <= 0x30FF)
                {
                    script = 4; //Japanese
                    break;
                }
            }

            return script;
        }

        /// <summary>
        /// The values are PDF text rendering modes: 0 fill, 1 stroke, 2 fill then stroke, 3
        /// invisible. A pen or brush counts only when its Color is not null.
        /// </summary>
        internal static int GetRenderingMode(Graphics.PdfPen pen, Graphics.PdfBrush brush)
        {
            int renderingMode = 3;

            if (pen != null && pen.Color != null && brush != null && brush.Color != null)
            {
                renderingMode = 2;
            }
            else if (pen != null && pen.Color != null)
            {
                renderingMode = 1;
            }
            else if (brush != null && brush.Color != null)
            {
                renderingMode = 0;
            }

            return renderingMode;
        }


        internal static void AlignText(string text, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double angle)
        {
            AlignText(font.GetTextWidth(text), font, horizontalAlign, verticalAlign, ref x, ref y, angle);
        }

        /// <summary>
        /// x moves back by the full width for Right or half of it for Center, and y grows by
        /// CapHeight for Top or half of it for Middle; any other alignment value leaves its offset
        /// at 0. For example, width 100, CapHeight 7, Center and Top shift (200,300) to (150,307).
        /// </summary>
        internal static void AlignText(double textWidth, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double angle)
        {
            double offsetX = 0;
            double offsetY = 0;

            if (verticalAlign == PdfStringVerticalAlign.Top)
            {
                offsetY = font.CapHeight;
            }

            if (verticalAlign == PdfStringVerticalAlign.Middle)
            {
                offsetY = font.CapHeight / 2;
            }

            if (verticalAlign == PdfStringVerticalAlign.Bottom)
            {
                offsetY = 0;
            }


            if (horizontalAlign == PdfStringHorizontalAlign.Left)
            {
                offsetX = 0;
            }

            if (horizontalAlign == PdfStringHorizontalAlign.Center)
            {
                offsetX = textWidth / 2;
            }

            if (horizontalAlign == PdfStringHorizontalAlign.Right)
            {
                offsetX = textWidth;
            }

            OffsetPoint(ref x, ref y, offsetX, offsetY, angle);
        }

        internal static void OffsetPoint(ref double x, ref double y, double offsetX, double offsetY, double angle)
        {
            double newX = x - offsetX;
            double newY = y + offsetY;

            // DialogStream.RotatePoint receives the original point, the shifted point and angle,
            // and writes its result back into x and y, which the caller sees.
            DialogStream.RotatePoint(x, y, newX, newY, angle, out x, out y);
        }


        /// <summary>
        /// Tabs become single spaces first. The pieces are not trimmed, so joined together they
        /// give the tab-replaced text, unless a 0 result stops the loop early and leaves the rest
        /// out.
        /// </summary>
        internal static System.Collections.Generic.List<string> SplitLines(string text, Graphics.PdfFont font, Graphics.PdfStringLayoutOptions layout)
        {
            List<string> lines = new List<string>();
            int fittedLength = 0;

            StringBuilder builder = new StringBuilder(text);
            builder = builder.Replace("\t", " ");


            text = builder.ToString();

            while (true)
            {
                double width = layout.Width;
                // The 0.01 margin lets text whose measured width equals layout.Width still fit.
                fittedLength = font.GetFittedTextLength(text, width + 0.01f, layout);

                if (fittedLength == 0)
                {
                    break;
                }


                // A negative result is used by its absolute value as the fitted length.
                if (fittedLength < 0)
                {
                    fittedLength = -fittedLength;
                }

                string line = text.Substring(0, fittedLength);
                lines.Add(line);

                if (fittedLength == text.Length)
                {
                    break;
                }

                text = text.Substring(fittedLength);
            }

            return lines;
        }

        /// <summary>
        /// firstBaseline is measured down from the top of the box. It stays NaN for an alignment
        /// none of the branches handle, and for Middle or Bottom when lines is empty. A Height of 0
        /// or less means no limit, and every line is kept.
        /// </summary>
        internal static System.Collections.Generic.List<string> FitLines(System.Collections.Generic.List<string> lines, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout, out double firstBaseline)
        {
            firstBaseline = double.NaN;
            double lineHeight = appearance.Font.LineHeight;
            bool unlimitedHeight = layout.Height <= 0;

            List<string> fittedLines = new List<string>();

            if (layout.VerticalAlign == PdfStringVerticalAlign.Top)
            {
                firstBaseline = appearance.Font.CapHeight;

                double usedHeight = 0;

                for (int i = 0; i < lines.Count; i++)
                {
                    if (unlimitedHeight)
                    {
                        fittedLines.Add(lines[i]);
                        continue;
                    }

                    // Lines are added while their total stays within Height, with a 0.001
                    // tolerance; setting i to Count ends the loop. The spacing adjustment first
                    // counts at the third line: with LineHeight 12, adjustment 2 and Height 30,
                    // two lines fit (12, then 24), and the third is rejected because 24+14 exceeds
                    // 30.
                    if (usedHeight + lineHeight - layout.Height > 0.001)
                    {
                        i = lines.Count;
                        continue;
                    }


                    fittedLines.Add(lines[i]);
                    usedHeight += lineHeight;

                    if (i > 0)
                    {
                        lineHeight = appearance.Font.LineHeight + layout.LineSpacingAdjustment;
                    }
                }
            }

            if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
            {
                // The first line counts as CapHeight and each further line as LineHeight plus the
                // adjustment, and position starts at the block top centered in Height. For
                // example, Height 40, CapHeight 8, LineHeight 12 and three lines give a block of
                // 32 and a start of 4, so the baseline is 12 and the lines end at 12, 24 and 36,
                // all of which fit.
                double textHeight = appearance.Font.CapHeight + (lines.Count - 1) * (lineHeight + layout.LineSpacingAdjustment);

                double position = (layout.Height - textHeight) / 2;

                double currentLineHeight = lineHeight;

                for (int i = 0; i < lines.Count; i++)
                {
                    if (i == 0)
                    {
                        currentLineHeight = appearance.Font.CapHeight;
                    }
                    else
                    {
                        currentLineHeight = lineHeight;
                    }

                    if (unlimitedHeight)
                    {
                        if (double.IsNaN(firstBaseline))
                        {
                            firstBaseline = position + appearance.Font.CapHeight;
                        }

                        fittedLines.Add(lines[i]);
                        continue;
                    }

                    // Text taller than the box starts at a negative position. Lines where position
                    // + lineHeight does not exceed CapHeight are skipped, but position still
                    // advances; the first kept line sets firstBaseline, and the first line that
                    // would end past Height stops the loop.
                    if (position + lineHeight > appearance.Font.CapHeight)
                    {
                        if (double.IsNaN(firstBaseline))
                        {
                            firstBaseline = position + appearance.Font.CapHeight;
                        }

                        if (position + currentLineHeight > layout.Height)
                        {
                            i = lines.Count;
                            continue;
                        }


                        fittedLines.Add(lines[i]);
                    }

                    position += currentLineHeight;

                    if (i > 0)
                    {
                        lineHeight = appearance.Font.LineHeight + layout.LineSpacingAdjustment;
                    }
                }
            }


            if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
            {
                // Works upward from the last line, whose baseline is at Height, inserting at the
                // front so the order is kept. A line is kept while position - CapHeight is above
                // 0; at the first line that fails, firstBaseline becomes the topmost kept
                // baseline. For example, Height 30, CapHeight 8, LineHeight 12 and four lines:
                // baselines 30 and 18 fit, 6 does not, so the last two lines remain with
                // firstBaseline 18.
                double position = layout.Height;
                for (int i = lines.Count - 1; i >= 0; i--)
                {
                    if (unlimitedHeight)
                    {
                        if (i == 0)
                        {
                            firstBaseline = position;
                        }

                        fittedLines.Insert(0, lines[i]);
                        position -= lineHeight;
                        continue;
                    }

                    if (position - appearance.Font.CapHeight > 0)
                    {
                        fittedLines.Insert(0, lines[i]);
                        position -= lineHeight;
                        if (i == 0)
                        {
                            firstBaseline = position + lineHeight;
                        }
                    }
                    else
                    {
                        firstBaseline = position + lineHeight;
                        i = -1;
                        continue;
                    }

                    if (i > 0)
                    {
                        lineHeight = appearance.Font.LineHeight + layout.LineSpacingAdjustment;
                    }

                }
            }

            return fittedLines;
        }

        internal static int CountChar(string text, char character)
        {
            int count = 0;

            // Null text gives 0.
            if (text != null)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == character)
                    {
                        count++;
                    }
                }
            }

            return count;
        }
    }
}

namespace Mivoza.Pdf.Services
{
    /// <summary>
    /// Helper class, that reads various number types from the data stream
    /// It reads all data in BigEndian format
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class PdfNumberReader
    {
        /// <summary>
        /// Reads a byte from the font file.
        /// </summary>
        public static int ReadByte(System.IO.Stream stream) { return stream.ReadByte(); }

        /// <summary>
        /// Reads a F2DOT14 numbe
        /// </summary>
        /// <remarks>F2DOT14 is a signed fixed-point number with 2-bits
        /// for int part, and 14 bits for fract part</remarks>
        public static double ReadF2Dot14(System.IO.Stream stream, byte[] buffer)
        {
            // The top two bits are a two's-complement integer from -2 to 1, and the low 14 bits
            // are a fraction of 16384. So 0x7000 gives 1 + 0.75 = 1.75, and 0xC000 gives -1.
            ushort value = ReadUShort(stream, buffer);
            
            // Get int part.
            ushort num = (ushort)(value >> 14);
            
            // Sign extend negative exponent
            if ((num & 0x0002) == 0x0002)
            {
                // sign extend exponent since it is signed
                num |= 0xFFFE;
            }
            
            // Get fraction part.
            float denom = (value & 0x3FFF) / 16384f;

            return (short)num + denom;
        }

        /// <summary>
        /// Reads a UInt32 number from a data stream
        /// </summary>
        public static uint ReadUInt(System.IO.Stream stream, byte[] buffer)
        {
            // Reinterprets the same four bytes as unsigned, so FF FF FF FE gives 4294967294.
            return (uint)ReadInt(stream, buffer);
        }

        /// <summary>
        /// Reads a Int32 number from a data stream
        /// </summary>
        public static int ReadInt(System.IO.Stream stream, byte[] buffer)
        {
            int read = stream.Read(buffer, 0, 4);
            // Bytes 00 01 02 03 give 66051. A first byte of 0x80 or more gives a negative result,
            // e.g. FF FF FF FE is -2.
            return (buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3];
        }

        /// <summary>
        /// Reads a UInt24 number from a data stream (BigEndian)
        /// </summary>
        public static uint ReadUInt24(System.IO.Stream stream, byte[] buffer)
        {
            stream.Read(buffer, 0, 3);
            // Bytes 01 00 00 give 65536.
            return ((uint)buffer[0] << 16) + ((uint)buffer[1] << 8) + buffer[2];
        }

        /// <summary>
        /// Reads a fixed point number from a data stream.
        /// Format is 16.16 bit.
        /// </summary>
        public static double ReadFixed(System.IO.Stream stream, byte[] buffer)
        {
            // The 16.16 division is done in single precision, so 0x00018000 gives 1.5.
            return (float)ReadUInt(stream, buffer) / (float)0x10000;
        }

        /// <summary>
        /// Reads a UInt16 number from a data stream
        /// </summary>
        public static ushort ReadUShort(System.IO.Stream stream, byte[] buffer)
        {
            stream.Read(buffer, 0, 2);
            // Bytes 12 34 give 4660.
            return (ushort)((buffer[0] << 8) + buffer[1]);
        }

        /// <summary>
        /// Reads a Int16 number from a data stream
        /// </summary>
        public static short ReadShort(System.IO.Stream stream, byte[] buffer)
        {
            // Reinterprets the 16 bits as signed, so FF FE gives -2.
            return (short)ReadUShort(stream, buffer);
        }
    }
}
