// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicSoftMask
    {
        internal static dynamic EnableBookmark(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("GraphicSoftMask.EnableBookmark is not available in this build."); }
        internal static dynamic IncreaseQueue(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("GraphicSoftMask.IncreaseQueue is not available in this build."); }
    }
}
