// Missing from the shipped part: written for the build from its callers. A value that is already DER-encoded
// (a certificate, a CRL, a time stamp token), written as it is.
namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1EncodedData : Asn1Object
    {
        public Asn1EncodedData(byte[] encoded)
        {
            derEncoded = encoded ?? new byte[0];
            isObjectEncoded = true;
        }

        public byte[] Value => derEncoded;

        protected override void DerEncode()
        {
        }
    }
}
