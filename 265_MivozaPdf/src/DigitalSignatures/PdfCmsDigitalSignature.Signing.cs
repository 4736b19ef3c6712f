// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.DigitalSignatures
{
    partial class PdfCmsDigitalSignature
    {
        internal void OnComputeSignature(global::Mivoza.Pdf.DigitalSignatures.PdfCmsDigitalSignature p0, global::Mivoza.Pdf.DigitalSignatures.PdfComputeSignatureEventData p1) { throw new global::System.NotSupportedException("PdfCmsDigitalSignature.OnComputeSignature is not available in this build."); }
        /// <summary>
        /// Starts null and holds the X509Certificate2 a caller assigns.
        /// </summary>
        internal global::System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; set; }
        internal global::System.Collections.Generic.List<global::System.Security.Cryptography.X509Certificates.X509Certificate2> DisconnectOutline(bool p0) { throw new global::System.NotSupportedException("PdfCmsDigitalSignature.DisconnectOutline is not available in this build."); }
        /// <summary>
        /// SignatureDigestAlgorithm and TimestampDigestAlgorithm are independent: setting one
        /// leaves the other at its own value, which starts as the enum's default.
        /// </summary>
        internal global::Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm SignatureDigestAlgorithm { get; set; }
        /// <summary>
        /// Raw bytes, null until a caller assigns them.
        /// </summary>
        internal byte[] SignaturePolicyIdentifier { get; set; }
        /// <summary>
        /// OcspInformation and CrlInformation have no initializer, so they stay null until a list
        /// is assigned. Callers must create the list before adding entries, each entry being one
        /// byte array.
        /// </summary>
        internal global::System.Collections.Generic.List<byte[]> OcspInformation { get; set; }
        internal global::System.Collections.Generic.List<byte[]> CrlInformation { get; set; }
        internal void OnSignatureTimestampNeeded(global::Mivoza.Pdf.DigitalSignatures.PdfTimeStampEventData p0) { throw new global::System.NotSupportedException("PdfCmsDigitalSignature.OnSignatureTimestampNeeded is not available in this build."); }
        internal global::Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm TimestampDigestAlgorithm { get; set; }
    }
}
