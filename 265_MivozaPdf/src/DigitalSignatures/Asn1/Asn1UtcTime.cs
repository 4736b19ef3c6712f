// Missing from the shipped part: written for the build from its callers. An ASN.1 UTCTime (YYMMDDhhmmssZ).
using System;
using System.Globalization;
using System.Text;

namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1UtcTime : Asn1Object
    {
        public Asn1UtcTime(DateTime value)
        {
            tag = Asn1Tag.UtcTime;
            // Stored in UTC so that DerEncode writes UTC digits under the Z suffix.
            Value = value.ToUniversalTime();
        }

        /// <summary>The content octets as read.</summary>
        public Asn1UtcTime(byte[] content)
        {
            tag = Asn1Tag.UtcTime;
            // Dropping the trailing Z lets the digits match the zone-free formats below; a
            // ten-digit value without seconds matches the second format.
            string text = Encoding.ASCII.GetString(content ?? new byte[0]).TrimEnd('Z');
            // If neither format matches, value stays default(DateTime), so Value becomes
            // DateTime.MinValue.
            DateTime.TryParseExact(text, new[] { "yyMMddHHmmss", "yyMMddHHmm" }, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime value);
            Value = value;
        }

        public DateTime Value { get; }

        protected override void DerEncode()
        {
            // Seconds are always written, even when the decoded value had none.
            derEncoded = Encode(0x17, Encoding.ASCII.GetBytes(Value.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture) + "Z"));
            isObjectEncoded = true;
        }
    }
}
