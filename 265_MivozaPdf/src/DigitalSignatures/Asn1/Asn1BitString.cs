// Missing from the shipped part: written for the build from its callers. An ASN.1 BIT STRING (whole bytes).
namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1BitString : Asn1Object
    {
        /// <summary>The content octets as read: the unused-bits count, then the bits.</summary>
        public Asn1BitString(byte[] content)
        {
            tag = Asn1Tag.BitString;
            Content = content ?? new byte[] { 0 };
        }

        public byte[] Content { get; }

        protected override void DerEncode()
        {
            derEncoded = Encode(0x03, Content);
            isObjectEncoded = true;
        }
    }
}
