// Missing from the shipped part: written for the build from its callers. A context-specific tagged value
// [n]: explicit (constructed, wrapping its elements) or implicit.
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1ContextSpecificSequence : Asn1Collection
    {
        private readonly int number;
        private readonly bool constructed;

        public Asn1ContextSpecificSequence(int number, bool constructed)
        {
            this.number = number;
            this.constructed = constructed;
            tag = Asn1Tag.Sequence;
        }

        internal int Number => number;

        protected override void DerEncode()
        {
            var content = new MemoryStream();
            foreach (Asn1Object item in RemovePlugin)
            {
                byte[] encoded = item.GetDerEncoding();
                content.Write(encoded, 0, encoded.Length);
            }
            // An implicit tag over a constructed type (SET OF certificates and the like) is still
            // constructed.
            derEncoded = Encode((byte)(0xA0 | (number & 0x1F)), content.ToArray());
            isObjectEncoded = true;
        }
    }
}
