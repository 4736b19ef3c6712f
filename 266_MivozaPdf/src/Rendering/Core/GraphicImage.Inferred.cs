// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicImage
    {
        internal void ConvertToColorSpace(global::Mivoza.Pdf.Graphics.PdfColorSpace p0) { throw new global::System.NotSupportedException("GraphicImage.ConvertToColorSpace is not available in this build."); }
        internal global::Mivoza.Pdf.Rendering.Core.GraphicImage TransformImage(global::Mivoza.Pdf.Graphics.PdfMatrix p0, int p1, int p2, int p3, int p4) { throw new global::System.NotSupportedException("GraphicImage.TransformImage is not available in this build."); }
    }
}
