// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfSignatureWidget
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray DisposeActivity() { throw new global::System.NotSupportedException("PdfSignatureWidget.DisposeActivity is not available in this build."); }
    }
}
