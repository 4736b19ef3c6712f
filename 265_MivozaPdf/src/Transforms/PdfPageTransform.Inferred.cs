// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Transforms
{
    partial class PdfPageTransform
    {
        internal void ConnectConfig(global::Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperator p0) { throw new global::System.NotSupportedException("PdfPageTransform.ConnectConfig is not available in this build."); }
    }
}
