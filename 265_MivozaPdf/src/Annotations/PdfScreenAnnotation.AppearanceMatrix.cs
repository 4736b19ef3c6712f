// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class PdfScreenAnnotation
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray DisposeActivity() { throw new global::System.NotSupportedException("PdfScreenAnnotation.DisposeActivity is not available in this build."); }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject NavigateControl { get; set; }
    }
}
