// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfCosRawString
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObjectType parentOutput { get; set; }
    }
}
