// Missing from the shipped part: written for the build from its callers. The metrics of a font:
// the descriptor values (ascent, descent, cap height, bounding box, ...), and, for text
// extraction, the advance width of each character code read from the font dictionary (/Widths,
// the CID /W array, or the standard 14 fonts' AFM metrics, which PdfPig ships), with the vertical
// metrics of vertical CID fonts.
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using UglyToad.PdfPig.Fonts.Standard14Fonts;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Holds descriptor values fixed at construction, plus per-code widths and vertical metrics
    /// that FromFontDictionary fills. Lookups for codes it did not list fall back to defaultWidth
    /// and defaultVertical.
    /// </summary>
    public class PdfFontMetrics
    {
        /// <summary>
        /// Advance width per character code, filled from /Widths, the CID /W array or the AFM
        /// metrics.
        /// </summary>
        private readonly Dictionary<int, double> widths = new Dictionary<int, double>();
        /// <summary>
        /// w1y, vx, vy per code, read from W2. All codes of one range entry share a single array.
        /// </summary>
        private readonly Dictionary<int, double[]> verticalMetrics = new Dictionary<int, double[]>();
        /// <summary>
        /// Width of codes absent from widths. For CID fonts it is DW; for simple fonts it is the
        /// scaled MissingWidth, or the AFM space width. It is 0 until one of these is set.
        /// </summary>
        private double defaultWidth;
        /// <summary>
        /// The DW2 pair, vy then w1y, used for codes without a W2 entry. Only a DW2 array of
        /// exactly two numbers replaces it.
        /// </summary>
        private double[] defaultVertical = { 880, -1000 };

        public PdfFontMetrics(string fontName, double ascent, double descent, double leading, double capHeight, double xHeight,
            double stemV, double stemH, double avgWidth, double maxWidth, double[] boundingBox)
        {
            FontName = fontName;
            Ascent = ascent;
            Descent = descent;
            Leading = leading;
            CapHeight = capHeight;
            XHeight = xHeight;
            StemV = stemV;
            StemH = stemH;
            AverageWidth = avgWidth;
            MaximumWidth = maxWidth;
            // A bounding box that is null or not exactly four numbers becomes four zeros.
            BoundingBox = new PdfStandardRectangle(boundingBox != null && boundingBox.Length == 4 ? boundingBox : new double[4]);
        }

        public string FontName { get; }
        public double Ascent { get; private set; }
        public double Descent { get; private set; }
        public double Leading { get; }
        public double CapHeight { get; private set; }
        public double XHeight { get; }
        public double StemV { get; }
        public double StemH { get; }
        public double AverageWidth { get; }
        public double MaximumWidth { get; }
        public PdfStandardRectangle BoundingBox { get; }

        /// <summary>True for vertical CID fonts, whose glyphs are laid out top to bottom.</summary>
        internal bool IsVertical { get; private set; }

        /// <summary>
        /// CleanDrive, ResolveOptions, ConnectProcess and OrderTemplate are other names for
        /// IsVertical, GetCodeWidth, GetVerticalMetrics and FromFontDictionary.
        /// </summary>
        internal bool CleanDrive => IsVertical;

        /// <summary>The advance width of a character code in thousandths of the font size.</summary>
        internal double GetCodeWidth(int code) => widths.TryGetValue(code, out double w) ? w : defaultWidth;

        internal double ResolveOptions(int code) => GetCodeWidth(code);

        /// <summary>Vertical metrics of a code: w1y, then the position vector vx, vy.</summary>
        internal double[] GetVerticalMetrics(int code)
        {
            // Returns a new array on every call, so a caller cannot alter the arrays shared by
            // range entries. Without a W2 entry, vx is half the horizontal width: a code 1000 wide
            // with the default DW2 gives {-1000, 500, 880}.
            double w0 = GetCodeWidth(code);
            if (verticalMetrics.TryGetValue(code, out double[] v))
                return new[] { v[0], v[1], v[2] };
            return new[] { defaultVertical[1], w0 / 2, defaultVertical[0] };
        }

        internal double[] ConnectProcess(int code) => GetVerticalMetrics(code);

        internal static PdfFontMetrics OrderTemplate(PdfCosDictionary font, PdfEncoding encoding) => FromFontDictionary(font, encoding);

        /// <summary>Reads the metrics of a font dictionary; the encoding maps codes of simple fonts to characters.</summary>
        internal static PdfFontMetrics FromFontDictionary(PdfCosDictionary font, PdfEncoding encoding)
        {
            // With no font dictionary there are no metrics.
            if (font == null)
                return null;
            string subtype = font.GetKeyValueAsString(PdfNames.Subtype, "");
            PdfCosDictionary descriptorOwner = font;
            PdfCosDictionary cidFont = null;
            // A composite font takes its descriptor and widths from the first descendant CIDFont.
            // If that is missing, the Type0 dictionary itself is used and is read as a simple
            // font.
            if (subtype == "/Type0")
            {
                var descendants = font[PdfNames.DescendantFonts] as PdfCosArray;
                cidFont = descendants != null && descendants.Length > 0 ? descendants[0] as PdfCosDictionary : null;
                if (cidFont != null)
                    descriptorOwner = cidFont;
            }

            // BaseFont is read from the top-level dictionary. A missing BaseFont reads as "/" and
            // trims to an empty name. FontName keeps any subset tag; the tag is stripped only for
            // the AFM lookup.
            string baseFont = font.GetKeyValueAsString(PdfNames.BaseFont, "/").TrimStart('/');
            var afm = Standard14.GetAdobeFontMetrics(StripSubsetTag(baseFont));
            var descriptor = descriptorOwner[PdfNames.FontDescriptor] as PdfCosDictionary;
            var bbox = descriptor?[PdfNames.FontBBox] as PdfCosArray;
            PdfFontMetrics metrics = new PdfFontMetrics(
                baseFont,
                descriptor?.GetKeyValueAsNumber(PdfNames.Ascent, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.Descent, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.Leading, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.CapHeight, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.XHeight, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.StemV, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.StemH, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.AvgWidth, 0) ?? 0,
                descriptor?.GetKeyValueAsNumber(PdfNames.MaxWidth, 0) ?? 0,
                bbox?.UnregisterDirectory());
            // The AFM vertical values apply only when there is no descriptor at all. A descriptor
            // that merely lacks Ascent still gives 0.
            if (afm != null && descriptor == null)
            {
                metrics.Ascent = afm.Ascender;
                metrics.Descent = afm.Descender;
                metrics.CapHeight = afm.CapHeight;
            }

            if (cidFont != null)
            {
                // DW defaults to 1000 when absent.
                metrics.defaultWidth = cidFont.GetKeyValueAsNumber(PdfNames.DW, 1000);
                ReadCidWidths(cidFont[PdfNames.W] as PdfCosArray, metrics.widths);
                string encodingName = font.GetKeyValueAsString(PdfNames.Encoding, "");
                // A font counts as vertical only when its Encoding string value ends in "-V", for
                // example /Identity-V.
                if (encodingName.EndsWith("-V"))
                {
                    metrics.IsVertical = true;
                    var dw2 = cidFont[PdfNames.DW2] as PdfCosArray;
                    if (dw2 != null && dw2.Length == 2)
                        metrics.defaultVertical = dw2.UnregisterDirectory();
                    ReadVerticalWidths(cidFont[PdfNames.W2] as PdfCosArray, metrics.verticalMetrics);
                }
                // CID fonts return here, so the Type3 scaling and /Widths reading below never
                // apply to them.
                return metrics;
            }

            double scale = 1;
            // Type 3 widths are scaled by FontMatrix[0] × 1000. A matrix starting 0.001 gives
            // scale 1; one starting 0.01 multiplies every width by 10.
            if (subtype == "/Type3")
            {
                var matrix = font[PdfNames.FontMatrix] as PdfCosArray;
                scale = matrix != null && matrix.Length > 0 ? matrix.GetElementAsNumber(0) * 1000 : 1;
            }
            // MissingWidth is scaled like the widths; it is 0 without a descriptor.
            metrics.defaultWidth = (descriptor?.GetKeyValueAsNumber(PdfNames.MissingWidth, 0) ?? 0) * scale;
            var widthsArray = font[PdfNames.Widths] as PdfCosArray;
            if (widthsArray != null)
            {
                // Widths[i] belongs to code FirstChar + i, and FirstChar defaults to 0.
                int firstChar = font.GetIntValOrDefault(PdfNames.FirstChar, 0);
                for (int i = 0; i < widthsArray.Length; i++)
                    metrics.widths[firstChar + i] = widthsArray.GetElementAsNumber(i) * scale;
            }
            else if (afm != null)
            {
                // With no /Widths, each of the 256 codes goes through the encoding to a character,
                // then to a glyph name the AFM defines, whose width it takes. Codes that the
                // encoding does not map, or that have no AFM glyph, keep defaultWidth.
                for (int code = 0; code < 256; code++)
                {
                    char[] chars = encoding?.GetChars(code);
                    string name = chars != null && chars.Length > 0 ? GlyphName(chars[0], afm.CharacterMetrics) : null;
                    if (name != null && afm.CharacterMetrics.TryGetValue(name, out var cm))
                        metrics.widths[code] = cm.Width.X;
                }
                // The AFM space width becomes the default and replaces any MissingWidth.
                if (afm.CharacterMetrics.TryGetValue("space", out var space))
                    metrics.defaultWidth = space.Width.X;
            }
            return metrics;
        }

        private static string StripSubsetTag(string name)
        {
            // A subset font is named like ABCDEF+Helvetica.
            int plus = name.IndexOf('+');
            // Only a '+' at index 6, after any six characters, counts as a tag:
            // "XYZABC+Times-Roman" becomes "Times-Roman", while "AB+Font" is kept whole.
            return plus == 6 ? name.Substring(7) : name;
        }

        /// <summary>
        /// Reverse glyph-list map from a character to every glyph name for it. It is built on first
        /// use and shared by all fonts.
        /// </summary>
        private static Dictionary<char, List<string>> glyphNames;

        private static string GlyphName(char c, IReadOnlyDictionary<string, UglyToad.PdfPig.Fonts.AdobeFontMetrics.AdobeFontMetricsIndividualCharacterMetric> available)
        {
            // Built once from PdfAdobeGlyphList.SortCommand, grouping names by character in that
            // map's enumeration order.
            if (glyphNames == null)
            {
                var names = new Dictionary<char, List<string>>();
                foreach (var pair in PdfAdobeGlyphList.SortCommand)
                {
                    if (!names.TryGetValue(pair.Value, out var list))
                        names[pair.Value] = list = new List<string>();
                    list.Add(pair.Key);
                }
                glyphNames = names;
            }
            if (glyphNames.TryGetValue(c, out var candidates))
            {
                // One character can have several names; the first that the AFM defines wins.
                foreach (string n in candidates)
                {
                    if (available.ContainsKey(n))
                        return n;
                }
            }
            return null;
        }

        /// <summary>
        /// /W mixes two forms: "first [w1 w2 ...]" gives consecutive codes starting at first, and
        /// "first last w" gives every code in the range one width. Example: [10 [500 600] 20 22
        /// 700] sets 10 to 500, 11 to 600, and 20, 21 and 22 to 700.
        /// </summary>
        private static void ReadCidWidths(PdfCosArray w, Dictionary<int, double> widths)
        {
            if (w == null)
                return;
            int i = 0;
            while (i < w.Length)
            {
                int first = (int)w.GetElementAsNumber(i);
                if (i + 1 < w.Length && w[i + 1] is PdfCosArray list)
                {
                    for (int k = 0; k < list.Length; k++)
                        widths[first + k] = list.GetElementAsNumber(k);
                    i += 2;
                }
                else if (i + 2 < w.Length)
                {
                    int last = (int)w.GetElementAsNumber(i + 1);
                    double width = w.GetElementAsNumber(i + 2);
                    // A range stops after 65536 codes. A last below first sets nothing.
                    for (int c = first; c <= last && c - first < 65536; c++)
                        widths[c] = width;
                    i += 3;
                }
                else
                {
                    // An incomplete trailing entry ends parsing; the widths read so far are kept.
                    break;
                }
            }
        }

        /// <summary>
        /// /W2 uses the same two forms with triples of w1y, vx, vy. Example: [5 [-1000 500 880 -900
        /// 450 880]] sets codes 5 and 6. The range form is "first last w1y vx vy".
        /// </summary>
        private static void ReadVerticalWidths(PdfCosArray w2, Dictionary<int, double[]> vertical)
        {
            if (w2 == null)
                return;
            int i = 0;
            while (i < w2.Length)
            {
                int first = (int)w2.GetElementAsNumber(i);
                if (i + 1 < w2.Length && w2[i + 1] is PdfCosArray list)
                {
                    // Fewer than three numbers left at the end of a list are ignored.
                    for (int k = 0; k + 2 < list.Length; k += 3)
                        vertical[first + k / 3] = new[] { list.GetElementAsNumber(k), list.GetElementAsNumber(k + 1), list.GetElementAsNumber(k + 2) };
                    i += 2;
                }
                else if (i + 4 < w2.Length)
                {
                    int last = (int)w2.GetElementAsNumber(i + 1);
                    var v = new[] { w2.GetElementAsNumber(i + 2), w2.GetElementAsNumber(i + 3), w2.GetElementAsNumber(i + 4) };
                    for (int c = first; c <= last && c - first < 65536; c++)
                        vertical[c] = v;
                    i += 5;
                }
                else
                {
                    break;
                }
            }
        }
    }
}
