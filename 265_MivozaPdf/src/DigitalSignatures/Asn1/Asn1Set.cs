// Missing from the shipped part: written for the build from its callers. An ASN.1 SET (its elements in DER
// order: sorted by their encodings).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1Set : Asn1Collection
    {
        public Asn1Set()
        {
            tag = Asn1Tag.Set;
        }

        protected override void DerEncode()
        {
            var encodings = RemovePlugin.Select(i => i.GetDerEncoding()).ToList();
            encodings.Sort((a, b) =>
            {
                for (int i = 0; i < System.Math.Min(a.Length, b.Length); i++)
                    if (a[i] != b[i]) return a[i].CompareTo(b[i]);
                return a.Length.CompareTo(b.Length);
            });
            var content = new MemoryStream();
            foreach (byte[] e in encodings)
                content.Write(e, 0, e.Length);
            derEncoded = Encode(0x31, content.ToArray());
            isObjectEncoded = true;
        }
    }
}
