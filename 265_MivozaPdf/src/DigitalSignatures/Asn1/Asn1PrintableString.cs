// Missing from the shipped part: written for the build from its callers. An ASN.1 PrintableString.
using System.Text;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1PrintableString : Asn1Object
    {
        public Asn1PrintableString(string value)
        {
            tag = Asn1Tag.PrintableString;
            Value = value ?? string.Empty;
        }

        /// <summary>The content octets as read.</summary>
        public Asn1PrintableString(byte[] content)
            : this(Encoding.ASCII.GetString(content ?? new byte[0]))
        {
        }

        public string Value { get; }

        protected override void DerEncode()
        {
            derEncoded = Encode(0x13, Encoding.ASCII.GetBytes(Value));
            isObjectEncoded = true;
        }
    }
}
