// Missing from the shipped part: written for the build from its callers. An ASN.1 UTF8String.
using System.Text;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1Utf8String : Asn1Object
    {
        public Asn1Utf8String(string value)
        {
            tag = Asn1Tag.Utf8String;
            Value = value ?? string.Empty;
        }

        /// <summary>The content octets as read.</summary>
        public Asn1Utf8String(byte[] content)
            : this(Encoding.UTF8.GetString(content ?? new byte[0]))
        {
        }

        public string Value { get; }

        protected override void DerEncode()
        {
            derEncoded = Encode(0x0C, Encoding.UTF8.GetBytes(Value));
            isObjectEncoded = true;
        }
    }
}
