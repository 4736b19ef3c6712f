// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicShading
    {
        internal dynamic CosShading { get; set; }
        internal double[] CalculateColor(double[] p0) { throw new global::System.NotSupportedException("GraphicShading.CalculateColor is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.PdfColorSpace ColorSpace { get; set; }
        internal dynamic Extend { get; set; }
        internal static global::Mivoza.Pdf.Rendering.Core.GraphicShading UncheckTreeNode(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("GraphicShading.UncheckTreeNode is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.PdfMatrix Matrix { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfMatrix CTM { get; set; }
        internal global::Mivoza.Pdf.PdfFunctions.PdfFunction[] Functions { get; set; }
        internal static global::Mivoza.Pdf.Rendering.Core.GraphicShading IncreaseControl(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("GraphicShading.IncreaseControl is not available in this build."); }
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox GetBounds(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { throw new global::System.NotSupportedException("GraphicShading.GetBounds is not available in this build."); }
        internal bool UseBackground { get; set; }
        internal dynamic Background { get; set; }
        internal dynamic Bbox { get; set; }
    }
}
