// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class SolutionContext
    {
        /// <summary>The DiskToken of the font program.</summary>
        internal dynamic FontProgram { get; set; }
        internal int Flags { get; set; }
        internal double ItalicAngle { get; set; }
        internal double Ascent { get; set; }
        internal double Descent { get; set; }
        internal double CapHeight { get; set; }
        internal double XHeight { get; set; }
        internal double MissingWidth { get; set; }
        internal bool IsEmbedded { get; set; }
        /// <summary>Code (simple fonts) or CID (CIDToGIDMap) to glyph index.</summary>
        internal ushort[] CodeToGlyphIndex { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.FormLayout EncodingCMap { get; set; }
        /// <summary>The default width triple (first code, last code, width); the loader sets its width.</summary>
        internal int[] DefaultWidth { get; set; } = new int[] { 0, 0xffff, 0 };
        /// <summary>Width triples (first code, last code, width) sorted by first code.</summary>
        internal int[] Widths { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.FormLayout UnicodeCMap { get; set; }
        /// <summary>True for horizontal writing.</summary>
        internal bool Horizontal { get; set; } = true;
        /// <summary>Vertical metric quintuples (first CID, last CID, w1y, vx, vy).</summary>
        internal int[] VerticalMetrics { get; set; }
    }
}
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class SolutionContext
    {
        /// <summary>The glyph index of a character code (CID for composite fonts).</summary>
        internal int GetGlyphIndex(int p0)
        {
            if (CodeToGlyphIndex != null)
                return p0 >= 0 && p0 < CodeToGlyphIndex.Length ? CodeToGlyphIndex[p0] : 0;
            DomainContext program = FontProgram?.FontReader;
            if (!IsEmbedded && UnicodeCMap != null && program != null)
            {
                // A CID font drawn with a font of this machine: CID -> Unicode -> glyph.
                int unicode = UnicodeCMap.Lookup(p0);
                return unicode > 0 ? program.GetGlyphIndexWithFallbacks(unicode) : 0;
            }
            return p0;
        }

        /// <summary>Horizontal metrics: p1[2] gets the advance width in thousandths of an em.</summary>
        internal void GetHorizontalMetrics(int p0, double[] p1)
        {
            p1[2] = Lookup(Widths, 3, p0, 2, DefaultWidth[2]);
        }

        /// <summary>Vertical metrics: p1[2] gets w1y, p1[3] and p1[4] the position vector vx, vy.</summary>
        internal void GetVerticalMetrics(int p0, double[] p1)
        {
            double width = Lookup(Widths, 3, p0, 2, DefaultWidth[2]);
            p1[2] = Lookup(VerticalMetrics, 5, p0, 2, -1000);
            p1[3] = Lookup(VerticalMetrics, 5, p0, 3, width / 2);
            p1[4] = Lookup(VerticalMetrics, 5, p0, 4, 880);
        }

        private static double Lookup(int[] entries, int stride, int code, int field, double fallback)
        {
            if (entries == null)
                return fallback;
            for (int i = 0; i + stride <= entries.Length; i += stride)
            {
                if (code >= entries[i] && code <= entries[i + 1])
                    return entries[i + field];
            }
            return fallback;
        }
    }
}
