// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.DigitalSignatures
{
    partial class PdfTimeStampEventData
    {
        internal byte[] TimeStampToken { get; set; }
        internal byte[] TimeStampResponse { get; set; }
        internal PdfTimeStampEventData(byte[] p0, byte[] p1) { }
    }
}
