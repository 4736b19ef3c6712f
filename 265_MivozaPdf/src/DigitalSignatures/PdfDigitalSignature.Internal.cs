// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.DigitalSignatures
{
    partial class PdfDigitalSignature
    {
        internal dynamic Certificate { get; set; }
        internal void OrderTemplate() { throw new global::System.NotSupportedException("PdfDigitalSignature.OrderTemplate is not available in this build."); }
        internal void SortDrive() { throw new global::System.NotSupportedException("PdfDigitalSignature.SortDrive is not available in this build."); }
    }
}
namespace Mivoza.Pdf.DigitalSignatures
{
    partial class PdfDigitalSignature
    {
        internal void ConnectProcess(global::Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureAllowedChanges p0) { throw new global::System.NotSupportedException("PdfDigitalSignature.ConnectProcess is not available in this build."); }
    }
}
