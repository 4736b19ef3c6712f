// Missing from the shipped part: written for the build from its callers.
using BuilderInfo = Mivoza.Pdf.NetStandard.BuilderInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>Big-endian readers used by the ICC profile tags.</summary>
    internal static class NetworkInfo
    {
        /// <summary>
        /// Reads four bytes as a big-endian signed int, so 00 00 01 2C gives 300; a negative offset
        /// or a read that would run past the end yields 0 instead of throwing.
        /// </summary>
        internal static int FormatTextFile(byte[] data, int offset)
        {
            if (offset < 0 || offset + 4 > data.Length) return 0;
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
        /// <summary>
        /// Two bytes, big-endian, cast to short, so FF FE reads as -2; out-of-range offsets give 0.
        /// </summary>
        internal static short EnableResource(byte[] data, int offset)
        {
            if (offset < 0 || offset + 2 > data.Length) return 0;
            return (short)((data[offset] << 8) | data[offset + 1]);
        }
        /// <summary>
        /// The three consecutive big-endian ints at offset, offset+4 and offset+8 go to
        /// NetworkDictionary in that order; any that fall outside data become 0.
        /// </summary>
        internal static NetworkDictionary CleanEmulator(byte[] data, int offset)
        {
            return new NetworkDictionary(FormatTextFile(data, offset), FormatTextFile(data, offset + 4), FormatTextFile(data, offset + 8));
        }
        /// <summary>
        /// Writes the low 32 bits of value big-endian and drops the higher bits, so 0x100000001 and
        /// 1 both give 00 00 00 01.
        /// </summary>
        internal static byte[] EditActivator(long value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }

    internal static class PdfTextEncodings
    {
        /// <summary>
        /// Latin1 maps each character from 0 to 255 to a single byte of the same value.
        /// </summary>
        internal static readonly Encoding Simple = Encoding.Latin1;
    }

    internal static class PDFEncoding
    {
        internal static readonly Encoding PasswordEncoding = Encoding.Latin1;
    }

    internal static class PdfCharacters
    {
        /// <summary>
        /// The PDF white-space set: NUL, tab, line feed, form feed, carriage return and space.
        /// </summary>
        internal static bool IsWhiteSpace(int c) => c == 0 || c == 9 || c == 10 || c == 12 || c == 13 || c == 32;
        /// <summary>
        /// The ten PDF delimiter characters; any of them ends a name or number token.
        /// </summary>
        internal static bool IsDelimiter(int c) => c == '(' || c == ')' || c == '<' || c == '>' || c == '[' || c == ']' || c == '{' || c == '}' || c == '/' || c == '%';
        internal static bool IsSpecial(int c) => IsWhiteSpace(c) || IsDelimiter(c);
    }

    internal static class PdfNumberParser
    {
        internal static double ExtractDouble(byte[] buffer, int offset, int length)
        {
            // Hand parser: PDF numbers are [+-]digits[.digits], sometimes with stray signs.
            double sign = 1, value = 0, scale = 0;
            int i = offset, end = offset + length;
            // Each leading sign is consumed and every minus flips the sign, so '--3' reads as 3
            // and '+-3' as -3.
            while (i < end && (buffer[i] == '+' || buffer[i] == '-')) { if (buffer[i] == '-') sign = -sign; i++; }
            // A second '.' or any other byte ends parsing and keeps the digits read so far; empty
            // input returns 0.
            for (; i < end; i++)
            {
                byte b = buffer[i];
                if (b >= '0' && b <= '9')
                {
                    // A scale of 0 means the integer part is still being read. After the point,
                    // each digit adds digit/scale and scale grows tenfold, so '12.5' gives 12 and
                    // then 12 + 5/10.
                    if (scale == 0) value = value * 10 + (b - '0');
                    else { value += (b - '0') / scale; scale *= 10; }
                }
                else if (b == '.' && scale == 0) scale = 10;
                else if (b == 'e' || b == 'E')
                {
                    // Everything after 'e' is parsed as the exponent. If that fails, exp is 0 and
                    // value stays unchanged, so '1.5e2' gives 150 and '1.5eX' gives 1.5.
                    double.TryParse(Encoding.ASCII.GetString(buffer, i + 1, end - i - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double exp);
                    value *= Math.Pow(10, exp);
                    break;
                }
                else break;
            }
            return sign * value;
        }
    }

    internal static class PdfEnumHelper
    {
        /// <summary>
        /// Leading slashes are stripped and the match ignores case, so '/Center' and 'center' give
        /// the same member; null, empty or unknown names return defaultValue.
        /// </summary>
        internal static T ParseName<T>(string name, T defaultValue) where T : struct
        {
            if (string.IsNullOrEmpty(name)) return defaultValue;
            name = name.TrimStart('/');
            return Enum.TryParse<T>(name, true, out T v) ? v : defaultValue;
        }
    }

    internal static class PdfNameHelper
    {
        /// <summary>
        /// The result always starts with exactly one '/'. With hasSlash true, a leading '/' in name
        /// serves as that slash; otherwise it is escaped, so '/A' becomes '/#2FA'.
        /// </summary>
        internal static string EncodeName(string name, bool hasSlash)
        {
            StringBuilder sb = new StringBuilder();
            int start = 0;
            if (hasSlash && name.StartsWith("/")) { sb.Append('/'); start = 1; }
            else sb.Append('/');
            for (int i = start; i < name.Length; i++)
            {
                char c = name[i];
                // Characters outside 33..126, '#' and delimiters are written as #XX for each UTF-8
                // byte, so a space becomes #20 and 'é' becomes #C3#A9.
                if (c < 33 || c > 126 || c == '#' || PdfCharacters.IsDelimiter(c))
                {
                    foreach (byte b in Encoding.UTF8.GetBytes(c.ToString())) sb.Append('#').Append(b.ToString("X2"));
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }

    internal static class PdfGeometryHelper
    {
        internal static PdfVisualRectangle GetBoundingRectangle(PdfPoint[] points)
        {
            // A null or empty array gives the default rectangle; null entries are skipped.
            if (points == null || points.Length == 0) return new PdfVisualRectangle();
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (PdfPoint p in points)
            {
                if (p == null) continue;
                minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
            }
            // The origin is the smallest X and Y: points (1,5) and (4,2) give x 1, y 2, width 3,
            // height 3.
            return new PdfVisualRectangle(minX, minY, maxX - minX, maxY - minY);
        }
    }

    internal static class PdfIndirectReference
    {
        internal static PdfCosIndirectReference CreateReference(PdfCosDictionary dictionary)
        {
            PdfCosDictionaryContainer container = dictionary as PdfCosDictionaryContainer;
            // The object number comes from NavigateAspect when the dictionary is a
            // PdfCosDictionaryContainer and is 0 otherwise; the long is cast to int, and the
            // generation is always 0.
            long n = container != null ? container.NavigateAspect : 0;
            return new PdfCosIndirectReference((int)n, 0);
        }
    }

    internal static class StreamExtensions
    {
        private static void W(Stream s, string text) { byte[] b = Encoding.Latin1.GetBytes(text); s.Write(b, 0, b.Length); }
        internal static void Print(Stream stream, string text) => W(stream, text);
        /// <summary>
        /// Numbers use the invariant culture with at most four decimals and no trailing zeros, so
        /// 1.5 prints '1.5' and 2.00004 prints '2'; each is followed by a space.
        /// </summary>
        internal static void Print(Stream stream, double a, double b) => W(stream, a.ToString("0.####", CultureInfo.InvariantCulture) + " " + b.ToString("0.####", CultureInfo.InvariantCulture) + " ");
        internal static void Print(Stream stream, double a) => W(stream, a.ToString("0.####", CultureInfo.InvariantCulture) + " ");
    }

    internal static class PathWriter
    {
        private static string N(double v) => v.ToString("0.####", CultureInfo.InvariantCulture);
        /// <summary>
        /// Writes 'x y w h re' on its own line, with each number formatted like Print's.
        /// </summary>
        internal static void Rectangle(Stream stream, double x, double y, double w, double h, double unused)
            => StreamExtensions.Print(stream, N(x) + " " + N(y) + " " + N(w) + " " + N(h) + " re\n");
        /// <summary>
        /// 'W n' makes the current path the clip and then ends it without painting.
        /// </summary>
        internal static void ClipPath(Stream stream) => StreamExtensions.Print(stream, "W n\n");
    }

    internal static class FontType
    {
        internal const int Standard = 1;
        internal const int HanyangSystemsGothicMedium = 2;
        internal const int SinoTypeSongLight = 3;
        internal const int KozMinProVIRegular = 4;
    }

    internal static class PdfTextAnnotationName
    {
        /// <summary>
        /// An ordinal, case-sensitive set. IsPredefined strips leading slashes first, so '/Note'
        /// matches but 'note' does not; null returns false.
        /// </summary>
        private static readonly HashSet<string> names = new HashSet<string> { "Comment", "Key", "Note", "Help", "NewParagraph", "Paragraph", "Insert", "Check", "Circle", "Cross", "RightArrow", "RightPointer", "Star", "UpArrow", "UpLeftArrow", "CrossHairs", "Speaker", "Mic", "Graph", "PushPin", "Paperclip", "Tag" };
        internal static bool IsPredefined(string name) => name != null && names.Contains(name.TrimStart('/'));
    }

    internal static class PackageStream
    {
        /// <summary>
        /// Null text is passed on as the empty string, so GenerateContext never receives null.
        /// </summary>
        internal static int AllocatePath(string text) => BuilderInfo.GenerateContext(text ?? "");

        /// <summary>Breaks text into lines that fit layout.Width; each line keeps its trailing blanks.</summary>
        internal static List<string> SplitLines(string text, PdfFont font, PdfStringLayoutOptions layout)
        {
            List<string> lines = new List<string>();
            double width = layout.Width;
            // CRLF and lone CR become LF first, so each hard break starts a new paragraph; an
            // empty paragraph still adds one empty line.
            foreach (string para in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                // A width of zero or less turns off wrapping, and the whole paragraph is kept as
                // one line.
                if (width <= 0) { lines.Add(para); continue; }
                StringBuilder line = new StringBuilder();
                int i = 0;
                while (i < para.Length)
                {
                    // A word is a run of non-blanks plus the blanks that follow it, so 'ab  cd'
                    // splits into 'ab  ' and 'cd'.
                    int j = i;
                    while (j < para.Length && para[j] != ' ' && para[j] != '\t') j++;
                    while (j < para.Length && (para[j] == ' ' || para[j] == '\t')) j++;
                    string word = para.Substring(i, j - i);
                    string trial = line.ToString() + word;
                    // Width is measured with trailing blanks trimmed, so spaces at a break never
                    // force a wrap. An empty line always accepts the next word, so a word wider
                    // than the limit stays whole unless ForceLongWordsWrap is set.
                    if (font.GetTextWidth(trial.TrimEnd()) <= width || line.Length == 0)
                    {
                        if (line.Length == 0 && font.GetTextWidth(word.TrimEnd()) > width && layout.ForceLongWordsWrap)
                        {
                            // Split a long word character by character.
                            foreach (char c in word)
                            {
                                // A new line starts before any character that would push the
                                // current piece past width; the last piece stays in line, so
                                // following words can continue it.
                                if (line.Length > 0 && font.GetTextWidth(line.ToString() + c) > width) { lines.Add(line.ToString()); line.Clear(); }
                                line.Append(c);
                            }
                        }
                        else line.Append(word);
                    }
                    else
                    {
                        // The word that does not fit opens the next line, and no line is ever left
                        // empty before it.
                        lines.Add(line.ToString());
                        line.Clear();
                        line.Append(word);
                    }
                    i = j;
                }
                // The unfinished line is always added, so every paragraph yields at least one
                // line.
                lines.Add(line.ToString());
            }
            return lines;
        }
    }
}
