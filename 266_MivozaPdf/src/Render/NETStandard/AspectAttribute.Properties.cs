// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class AspectAttribute
    {
        internal int EnableMemory { get; set; }
        internal string NavigateDomain { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox FontBBox { get; set; }
        internal global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfEncodingRecordTable syncObjectToken { get; set; }
        internal dynamic pathToken { get; set; }
        internal int UnitsPerEm { get; set; }
        internal int GlyphCount { get; set; }
        internal double ReduceRegistry { get; set; }
        internal string[] QuoteSymbol { get; set; }
        internal dynamic DeleteDockingPane { get; set; }
    }
}
