/*
 * Reads an AFM font metrics text stream in three passes and fills a DriveHelper. The first pass
 * reads header keywords up to StartCharMetrics. The second reads one width per character line up
 * to EndCharMetrics. The third scans for EndFontMetrics. All three passes share one StreamReader,
 * so each loop resumes on the line after the one that ended the previous loop. Along with the raw
 * widths, the second pass derives the space width, the lowest and highest character codes and the
 * largest width. An empty stream, a wrong first line or a missing section marker ends the parse
 * with an exception instead of a partial result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{

    /// <summary>Provides tools to parse Afm stream.</summary>
    internal class DriveInvoker
    {
        #region Public Methods

        /// <summary>Parse Afm file and returns corresponding AfmMDL.</summary>
        /// <param name="stream">Stream to compute.</param>
        /// <returns>AfmMDL.</returns>
        /// <exception cref="Exception">The AFM Stream is in unknown format.</exception>
        internal static DriveHelper GenerateContext(Stream stream)
        {
            // The reader decodes as UTF-8 and starts at the stream's current position, so the
            // caller must place the stream at the start of the AFM text.
            StreamReader sr = new StreamReader(stream, Encoding.UTF8);

            string line = sr.ReadLine();
            if (line == null)
            {
                throw new Exception("The AFM stream is empty.");
            }

            // Only the first line is checked for the keyword; anything after StartFontMetrics on
            // that line, such as a version number, is ignored.
            if (!line.StartsWith("StartFontMetrics"))
            {
                throw new Exception("The AFM Stream is not valid because it does not starts with StartFontMetrics tag.");
            }

            DriveHelper afmMDL = new DriveHelper();
            bool isTopMarginFound = false;

            while ((line = sr.ReadLine()) != null)
            {
                // Header lines are split on spaces only, and a line with a single token is
                // skipped. This means a bare StartCharMetrics with no count after it does not end
                // the header.
                string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    string prefix = parts[0];
                    // Keywords are matched case-sensitively; keywords not listed here fall through
                    // without effect.
                    switch (prefix)
                    {
                        case "FontName":
                            {
                                afmMDL.FontName = parts[1];
                                break;
                            }

                        case "FullName":
                            {
                                afmMDL.FullName = parts[1];
                                break;
                            }

                        case "EncodingScheme":
                            {
                                afmMDL.EncodingScheme = parts[1];
                                break;
                            }

                        case "FamilyName":
                            {
                                afmMDL.FamilyName = parts[1];
                                break;
                            }

                        case "Weight":
                            {
                                afmMDL.Weight = parts[1];
                                break;
                            }

                        case "FontBBox":
                            {
                                // FontBBox needs four numeric tokens. Fewer tokens throw
                                // IndexOutOfRangeException, and non-numeric tokens throw
                                // FormatException.
                                afmMDL.FontBBox = new double[] { double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture), double.Parse(parts[3], CultureInfo.InvariantCulture), double.Parse(parts[4], CultureInfo.InvariantCulture) };
                                break;
                            }

                        case "CharacterSet":
                            {
                                afmMDL.CharacterSet = parts[1];
                                break;
                            }

                        case "CapHeight":
                            {
                                // Numbers are parsed with the invariant culture, so a decimal
                                // point is read the same way under any current culture: "-12.5"
                                // gives -12.5 even where the comma is the decimal separator.
                                afmMDL.CapHeight = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "XHeight":
                            {
                                afmMDL.XHeight = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "Ascender":
                            {
                                afmMDL.Ascender = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "Descender":
                            {
                                afmMDL.Descender = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "StdHW":
                            {
                                afmMDL.StdHW = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "StdVW":
                            {
                                afmMDL.StdVW = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "UnderlinePosition":
                            {
                                afmMDL.UnderlinePosition = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "UnderlineThickness":
                            {
                                afmMDL.UnderlineThickness = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "ItalicAngle":
                            {
                                afmMDL.ItalicAngle = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                break;
                            }

                        case "IsFixedPitch":
                            {
                                // The match is exact and case-sensitive: only "true" sets the
                                // flag, and any other text, "True" included, stores false.
                                afmMDL.IsFixedPitch = parts[1] == "true";
                                break;
                            }

                        case "StartCharMetrics":
                            {
                                // Finding StartCharMetrics ends the header pass; the count that
                                // follows it is not read.
                                isTopMarginFound = true;
                                break;
                            }
                    }

                    // Breaking here leaves the reader on the line after StartCharMetrics, which is
                    // where the character metrics loop starts.
                    if (isTopMarginFound)
                    {
                        break;
                    }
                }
            }

            // Reaching the end of the stream without StartCharMetrics is an error, even if header
            // keywords were read.
            if (!isTopMarginFound)
            {
                throw new Exception("The StartCharMetrics section is missing in AFM stream.");
            }

            bool isEndCharMetricsFound = false;
            double spaceWidth = 0;
            double maxWidth = 0;
            // minGlyphCode starts at 999 so that the first smaller code replaces it. If the
            // section holds no lines, MinCode stays 999 and MaxCode stays 0.
            int minGlyphCode = 999;
            int maxGlyphCode = 0;

            while ((line = sr.ReadLine()) != null)
            {
                if (line.StartsWith("EndCharMetrics"))
                {
                    isEndCharMetricsFound = true;
                    break;
                }

                // Character lines are split on spaces and semicolons. For example, "C 32 ; WX 250
                // ; N space ;" becomes C, 32, WX, 250, N, space, which yields code 32 with width
                // 250.
                string[] parts = line.Split(new char[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);

                int glyphCode = 0;

                // Tokens are scanned in order. C records the code, and WX stores the width under
                // the code seen so far and then stops the scan, so tokens after WX on the line are
                // not read.
                for (int j = 0; j < parts.Length; j++)
                {
                    bool isBreakRequired = false;

                    string prefix = parts[j];
                    switch (prefix)
                    {
                        case "C":
                            {
                                glyphCode = int.Parse(parts[j + 1]);
                                break;
                            }

                        case "WX":
                            {
                                afmMDL.CharWidths[glyphCode] = double.Parse(parts[j + 1], CultureInfo.InvariantCulture);
                                isBreakRequired = true;
                                break;
                            }
                    }

                    if (isBreakRequired)
                    {
                        break;
                    }
                }

                // In AFM, code -1 marks a character with no code; such lines are left out of the
                // space width, the code range and the widest width.
                if (glyphCode != -1)
                {
                    // Code 32 is the space character, so its width becomes SpaceWidth; a font with
                    // no code 32 keeps a space width of 0.
                    if (glyphCode == 32)
                    {
                        spaceWidth = afmMDL.CharWidths[glyphCode];
                    }

                    if (glyphCode < minGlyphCode)
                    {
                        minGlyphCode = glyphCode;
                    }

                    if (glyphCode > maxGlyphCode)
                    {
                        maxGlyphCode = glyphCode;
                    }

                    // Example: widths 250, 722 and 500 leave maxWidth at 722.
                    if (afmMDL.CharWidths[glyphCode] > maxWidth)
                    {
                        maxWidth = afmMDL.CharWidths[glyphCode];
                    }
                }

                glyphCode = -1;
            }

            afmMDL.SpaceWidth = spaceWidth;
            afmMDL.MinCode = minGlyphCode;
            afmMDL.MaxCode = maxGlyphCode;
            afmMDL.MaxWidth = maxWidth;

            if (!isEndCharMetricsFound)
            {
                throw new Exception("The EndCharMetrics section is missing in AFM stream.");
            }

            bool isEndFontMetricsFound = false;

            // Everything between EndCharMetrics and EndFontMetrics, such as kerning data, is
            // skipped; this loop only confirms that the closing marker exists.
            while ((line = sr.ReadLine()) != null)
            {
                if (line.StartsWith("EndFontMetrics"))
                {
                    isEndFontMetricsFound = true;
                    break;
                }
            }

            if (!isEndFontMetricsFound)
            {
                throw new Exception("The EndFontMetrics section is missing in AFM stream.");
            }

            return afmMDL;
        }
        #endregion
    }
}
