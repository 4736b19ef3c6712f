// Missing from the shipped part: written for the build from its callers. PDF text string and
// date helpers: text strings are UTF-16BE with a byte order mark when they need it, else 8-bit
// (PDFDocEncoding, read here as Latin-1); dates are D:YYYYMMDDHHmmSSOHH'mm'.
using System;
using System.Globalization;
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
    internal static class BuilderAttribute
    {
        /// <summary>The bytes of a text string.</summary>
        internal static byte[] EncodeTextString(string text)
        {
            if (text == null)
                return null;
            foreach (char c in text)
            {
                if (c > 255)
                {
                    byte[] utf16 = Encoding.BigEndianUnicode.GetBytes(text);
                    var result = new byte[utf16.Length + 2];
                    result[0] = 0xFE;
                    result[1] = 0xFF;
                    Array.Copy(utf16, 0, result, 2, utf16.Length);
                    return result;
                }
            }
            return Encoding.Latin1.GetBytes(text);
        }

        /// <summary>The text of a text string's bytes.</summary>
        internal static string DecodeTextString(byte[] bytes, int offset, int count)
        {
            if (bytes == null)
                return null;
            if (count >= 2 && bytes[offset] == 0xFE && bytes[offset + 1] == 0xFF)
                return Encoding.BigEndianUnicode.GetString(bytes, offset + 2, count - 2);
            if (count >= 3 && bytes[offset] == 0xEF && bytes[offset + 1] == 0xBB && bytes[offset + 2] == 0xBF)
                return Encoding.UTF8.GetString(bytes, offset + 3, count - 3);
            return Encoding.Latin1.GetString(bytes, offset, count);
        }

        /// <summary>A number written in the bytes.</summary>
        internal static double ParseNumber(byte[] bytes, int offset, int count) => DomainDictionary.ParseNumber(bytes, offset, count);

        /// <summary>A PDF date.</summary>
        internal static string FormatDate(DateTime value)
        {
            TimeSpan offset = value.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(value);
            string sign = offset < TimeSpan.Zero ? "-" : "+";
            offset = offset.Duration();
            return "D:" + value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + sign + offset.Hours.ToString("00") + "'" + offset.Minutes.ToString("00") + "'";
        }

        /// <summary>The date as shown to a reader.</summary>
        /// <summary>Reads a PDF date string (D:YYYYMMDDHHmmSSOHH'mm').</summary>
        internal static DateTime SortGroup(string pdfDate)
        {
            if (string.IsNullOrEmpty(pdfDate)) return DateTime.MinValue;
            string s = pdfDate.StartsWith("D:") ? pdfDate.Substring(2) : pdfDate;
            int Part(int start, int len, int dflt) => s.Length >= start + len && int.TryParse(s.Substring(start, len), NumberStyles.None, CultureInfo.InvariantCulture, out int v) ? v : dflt;
            try
            {
                DateTime local = new DateTime(Part(0, 4, 1), Part(4, 2, 1), Part(6, 2, 1), Part(8, 2, 0), Part(10, 2, 0), Part(12, 2, 0), DateTimeKind.Unspecified);
                if (s.Length > 14 && (s[14] == '+' || s[14] == '-'))
                {
                    TimeSpan offset = new TimeSpan(Part(15, 2, 0), Part(18, 2, 0), 0);
                    if (s[14] == '-') offset = -offset;
                    return new DateTimeOffset(local, offset).LocalDateTime;
                }
                if (s.Length > 14 && s[14] == 'Z') return DateTime.SpecifyKind(local, DateTimeKind.Utc).ToLocalTime();
                return local;
            }
            catch (ArgumentException) { return DateTime.MinValue; }
        }

        internal static string SortGroup(DateTime value) => value.ToString("yyyy.MM.dd HH:mm:ss zzz", CultureInfo.InvariantCulture);

        /// <summary>A byte string in hexadecimal.</summary>
        internal static string ToHexString(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                sb.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }
}
