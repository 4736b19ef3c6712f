// Missing from the shipped part: written for the build from its callers. An ASN.1 OBJECT IDENTIFIER.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1ObjectIdentifier : Asn1Object
    {
        /// <summary>
        /// The dotted string is stored as given. It is not checked until DerEncode parses it.
        /// </summary>
        public Asn1ObjectIdentifier(string oid)
        {
            tag = Asn1Tag.ObjectIdentifier;
            Value = oid ?? throw new ArgumentNullException(nameof(oid));
        }

        /// <summary>The content octets as read.</summary>
        public Asn1ObjectIdentifier(byte[] content)
        {
            tag = Asn1Tag.ObjectIdentifier;
            // Each byte adds its low 7 bits, and a byte with the high bit clear ends one
            // subidentifier. The first subidentifier holds two arcs, min(v/40, 2) and the
            // remainder. For example 2A 86 48 gives 42 → 1 and 2, then (6 << 7) | 0x48 = 840, so
            // "1.2.840". A trailing byte with its high bit set adds nothing, and null content
            // gives an empty Value.
            var parts = new List<ulong>();
            ulong v = 0;
            foreach (byte b in content ?? new byte[0])
            {
                v = (v << 7) | (uint)(b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    if (parts.Count == 0)
                    {
                        ulong first = Math.Min(v / 40, 2);
                        parts.Add(first);
                        parts.Add(v - first * 40);
                    }
                    else
                        parts.Add(v);
                    v = 0;
                }
            }
            Value = string.Join(".", parts.Select(p => p.ToString(CultureInfo.InvariantCulture)));
        }

        public string Value { get; }

        protected override void DerEncode()
        {
            // ulong.Parse throws on any non-numeric arc. The first two arcs are merged as first *
            // 40 + second, or first * 40 when there is only one arc.
            ulong[] parts = Value.Split('.').Select(p => ulong.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            var content = new List<byte>();
            var values = new List<ulong> { parts[0] * 40 + (parts.Length > 1 ? parts[1] : 0) };
            values.AddRange(parts.Skip(2));
            foreach (ulong value in values)
            {
                // Each value is written as big-endian 7-bit groups, with the high bit set on every
                // group but the last. For example 840 becomes 0x86 0x48.
                var chunk = new List<byte> { (byte)(value & 0x7F) };
                for (ulong x = value >> 7; x > 0; x >>= 7)
                    chunk.Insert(0, (byte)(0x80 | (x & 0x7F)));
                content.AddRange(chunk);
            }
            // The content is wrapped with tag 0x06 and the object is marked as encoded, so the
            // encoding is cached in derEncoded.
            derEncoded = Encode(0x06, content.ToArray());
            isObjectEncoded = true;
        }
    }
}
