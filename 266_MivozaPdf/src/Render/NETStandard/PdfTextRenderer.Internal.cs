// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PdfTextRenderer
    {
        internal global::Mivoza.Pdf.Graphics.PdfMatrix FontMatrix { get; set; }
        internal global::Mivoza.Pdf.Core.PdfStream GetGlyphStream(dynamic p0) { throw new global::System.NotSupportedException("PdfTextRenderer.GetGlyphStream is not available in this build."); }
    }
}
