// Missing from the shipped part: written for the build from its callers. An ASN.1 SEQUENCE.
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1Sequence : Asn1Collection
    {
        public Asn1Sequence()
        {
            tag = Asn1Tag.Sequence;
        }

        /// <summary>The elements.</summary>
        protected virtual byte Identifier => 0x30;

        protected override void DerEncode()
        {
            var content = new MemoryStream();
            foreach (Asn1Object item in RemovePlugin)
            {
                byte[] encoded = item.GetDerEncoding();
                content.Write(encoded, 0, encoded.Length);
            }
            derEncoded = Encode(Identifier, content.ToArray());
            isObjectEncoded = true;
        }
    }
}
