// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.DigitalSignatures
{
    partial class PdfComputedDigitalSignature
    {
        internal PdfComputedDigitalSignature(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
    }
}
