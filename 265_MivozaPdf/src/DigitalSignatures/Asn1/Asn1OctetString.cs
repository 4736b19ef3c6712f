// Missing from the shipped part: written for the build from its callers. An ASN.1 OCTET STRING.
namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1OctetString : Asn1Object
    {
        public Asn1OctetString(byte[] value)
        {
            tag = Asn1Tag.OctetString;
            Value = value ?? new byte[0];
        }

        public byte[] Value { get; }

        protected override void DerEncode()
        {
            derEncoded = Encode(0x04, Value);
            isObjectEncoded = true;
        }
    }
}
