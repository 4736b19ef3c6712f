// Missing from the shipped part: written for the build from its callers. The base of the ASN.1
// values that signatures are built from: the tag and the DER encoding.
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public abstract class Asn1Object
    {
        internal Asn1Tag tag;
        internal byte[] derEncoded;
        internal bool isObjectEncoded;

        /// <summary>Fills derEncoded.</summary>
        protected virtual void DerEncode()
        {
        }

        /// <summary>The size of the DER encoding.</summary>
        internal virtual int GetDerLength()
        {
            return GetDerEncoding().Length;
        }

        /// <summary>The DER encoding.</summary>
        internal byte[] GetDerEncoding()
        {
            DerEncode();
            return derEncoded ?? new byte[0];
        }

        /// <summary>The DER length octets for a content length.</summary>
        internal byte[] GetLengthBytes(int length)
        {
            if (length < 0x80)
                return new[] { (byte)length };
            var bytes = new List<byte>();
            for (int v = length; v > 0; v >>= 8)
                bytes.Insert(0, (byte)(v & 0xFF));
            bytes.Insert(0, (byte)(0x80 | bytes.Count));
            return bytes.ToArray();
        }

        /// <summary>Tag, length and content.</summary>
        internal byte[] Encode(byte identifier, byte[] content)
        {
            byte[] length = GetLengthBytes(content.Length);
            var result = new byte[1 + length.Length + content.Length];
            result[0] = identifier;
            Array.Copy(length, 0, result, 1, length.Length);
            Array.Copy(content, 0, result, 1 + length.Length, content.Length);
            return result;
        }
    }
}
