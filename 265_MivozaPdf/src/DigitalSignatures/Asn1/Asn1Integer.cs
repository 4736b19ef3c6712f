// Missing from the shipped part: written for the build from its callers. An ASN.1 INTEGER (two's complement,
// big-endian, shortest form).
using System;
using System.Globalization;
using System.Numerics;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1Integer : Asn1Object
    {
        public Asn1Integer(long value)
            : this(new BigInteger(value))
        {
        }

        /// <summary>A hexadecimal number, as certificates give their serial number.</summary>
        public Asn1Integer(string hexValue)
            : this(BigInteger.Parse("0" + hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture))
        {
        }

        /// <summary>The content octets as read.</summary>
        public Asn1Integer(byte[] content)
            : this(new BigInteger(content ?? new byte[] { 0 }, false, true))
        {
        }

        public Asn1Integer(BigInteger value)
        {
            tag = Asn1Tag.Integer;
            Value = value;
        }

        public BigInteger Value { get; }

        protected override void DerEncode()
        {
            derEncoded = Encode(0x02, Value.ToByteArray(false, true));
            isObjectEncoded = true;
        }
    }
}
