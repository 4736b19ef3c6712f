// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class SolutionContext
    {
        /// <summary>The DiskToken of the font program.</summary>
        internal dynamic BuildStream { get; set; }
        internal int ConnectProcess { get; set; }
        internal double OrderTemplate { get; set; }
        internal double ShowAddin { get; set; }
        internal double SortDrive { get; set; }
        internal double OrderDockingPane { get; set; }
        internal double OrderForm { get; set; }
        internal double RebuildCondition { get; set; }
        internal bool ConnectPackage { get; set; }
        /// <summary>Code (simple fonts) or CID (CIDToGIDMap) to glyph index.</summary>
        internal ushort[] SplitDockingPane { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.FormLayout AttachCommand { get; set; }
        /// <summary>The default width triple (first code, last code, width); the loader sets its width.</summary>
        internal int[] OrderSolution { get; set; } = new int[] { 0, 0xffff, 0 };
        /// <summary>Width triples (first code, last code, width) sorted by first code.</summary>
        internal int[] SortContext { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.FormLayout AttachMenu { get; set; }
        /// <summary>True for horizontal writing.</summary>
        internal bool SearchIcon { get; set; } = true;
        /// <summary>Vertical metric quintuples (first CID, last CID, w1y, vx, vy).</summary>
        internal int[] ExtractEmulator { get; set; }
    }
}
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class SolutionContext
    {
        /// <summary>The glyph index of a character code (CID for composite fonts).</summary>
        internal int UpdateContext(int p0)
        {
            if (SplitDockingPane != null)
                return p0 >= 0 && p0 < SplitDockingPane.Length ? SplitDockingPane[p0] : 0;
            DomainContext program = BuildStream?.EnableBookmark;
            if (!ConnectPackage && AttachMenu != null && program != null)
            {
                // A CID font drawn with a font of this machine: CID -> Unicode -> glyph.
                int unicode = AttachMenu.Lookup(p0);
                return unicode > 0 ? program.GetGlyphIndexWithFallbacks(unicode) : 0;
            }
            return p0;
        }

        /// <summary>Horizontal metrics: p1[2] gets the advance width in thousandths of an em.</summary>
        internal void DetachPlugin(int p0, double[] p1)
        {
            p1[2] = Lookup(SortContext, 3, p0, 2, OrderSolution[2]);
        }

        /// <summary>Vertical metrics: p1[2] gets w1y, p1[3] and p1[4] the position vector vx, vy.</summary>
        internal void QuoteDeployment(int p0, double[] p1)
        {
            double width = Lookup(SortContext, 3, p0, 2, OrderSolution[2]);
            p1[2] = Lookup(ExtractEmulator, 5, p0, 2, -1000);
            p1[3] = Lookup(ExtractEmulator, 5, p0, 3, width / 2);
            p1[4] = Lookup(ExtractEmulator, 5, p0, 4, 880);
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
