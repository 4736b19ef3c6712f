// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The soft-mask dictionary of an ExtGState (/SMask) read under the names the content parsers call:
// both hand on to Create.
#pragma warning disable
namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicSoftMask
    {
        internal static GraphicSoftMask EnableBookmark(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) => Create(p0);
        internal static GraphicSoftMask IncreaseQueue(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) => Create(p0);
    }
}
