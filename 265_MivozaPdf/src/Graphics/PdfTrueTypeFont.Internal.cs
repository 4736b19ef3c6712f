// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfTrueTypeFont
    {
        internal bool Subset { get; set; }
        internal PdfTrueTypeFont(global::System.IO.Stream p0, int p1, int p2, bool p3, bool p4) { }
        internal dynamic ClearMenu { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfFont PublishView() { throw new global::System.NotSupportedException("PdfTrueTypeFont.PublishView is not available in this build."); }
        internal bool Bold { get; set; }
        internal bool Italic { get; set; }
    }
}
