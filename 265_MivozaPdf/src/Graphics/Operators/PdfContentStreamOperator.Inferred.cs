// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Operators
{
    partial class PdfContentStreamOperator
    {
        internal static global::Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType GetOperatorType(byte[] p0, int p1) { throw new global::System.NotSupportedException("PdfContentStreamOperator.GetOperatorType is not available in this build."); }
        internal static string ChangeDomain(global::Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType p0) { throw new global::System.NotSupportedException("PdfContentStreamOperator.ChangeDomain is not available in this build."); }
    }
}
