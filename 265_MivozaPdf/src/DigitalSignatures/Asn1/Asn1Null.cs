// Missing from the shipped part: written for the build from its callers. ASN.1 NULL.
namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1Null : Asn1Object
    {
        public Asn1Null()
        {
            tag = Asn1Tag.Null;
            derEncoded = new byte[] { 0x05, 0x00 };
            isObjectEncoded = true;
        }
    }
}
