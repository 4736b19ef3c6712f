// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering
{
    partial class PdfRenderList
    {
        internal global::Mivoza.Pdf.Rendering.Core.PdfRenderNode BatchBuildIcon { get; set; }
        internal int ExtractProcess { get; set; }
    }
}
