// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfGraphics
    {
        internal void _BeginUpdate() { throw new global::System.NotSupportedException("PdfGraphics._BeginUpdate is not available in this build."); }
        internal dynamic _ContentStream { get; set; }
    }
}
