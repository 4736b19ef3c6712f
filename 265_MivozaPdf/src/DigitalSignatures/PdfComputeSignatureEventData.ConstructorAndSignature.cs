// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.DigitalSignatures
{
    partial class PdfComputeSignatureEventData
    {
        internal PdfComputeSignatureEventData(byte[] p0, byte[] p1) { }
        internal byte[] Signature { get; set; }
    }
}
