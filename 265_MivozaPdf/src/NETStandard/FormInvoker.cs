// Missing from the shipped part: written for the build from its callers. Byte and name helpers
// of the PDF reader and writers: white-space test, byte pattern search and compare, and the
// #xx escapes of PDF names.
using System.Globalization;
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
    internal static class FormInvoker
    {
        /// <summary>PDF white space: NUL, TAB, LF, FF, CR and SPACE.</summary>
        internal static bool IsWhiteSpace(int c) => c == 0 || c == 9 || c == 10 || c == 12 || c == 13 || c == 32;

        /// <summary>Compares count bytes of a at aStart with b at bStart.</summary>
        internal static bool BytesEqual(byte[] a, int aStart, byte[] b, int bStart, int count)
        {
            if (aStart < 0 || bStart < 0 || aStart + count > a.Length || bStart + count > b.Length)
                return false;
            for (int i = 0; i < count; i++)
            {
                if (a[aStart + i] != b[bStart + i])
                    return false;
            }
            return true;
        }

        /// <summary>The index of the first occurrence of pattern in data at or after start, or -1.</summary>
        internal static int IndexOf(byte[] data, int start, byte[] pattern)
        {
            for (int i = start; i + pattern.Length <= data.Length; i++)
            {
                if (BytesEqual(data, i, pattern, 0, pattern.Length))
                    return i;
            }
            return -1;
        }

        /// <summary>Decodes the #xx escapes of a name (without its slash).</summary>
        internal static string UnescapeName(string name)
        {
            if (name == null || name.IndexOf('#') < 0)
                return name;
            var bytes = new System.Collections.Generic.List<byte>();
            for (int i = 0; i < name.Length; i++)
            {
                if (name[i] == '#' && i + 2 < name.Length + 0 && i + 2 <= name.Length - 1 + 0 &&
                    byte.TryParse(name.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b))
                {
                    bytes.Add(b);
                    i += 2;
                }
                else
                {
                    bytes.Add((byte)name[i]);
                }
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        /// <summary>
        /// Encodes a name for writing: the slash is added when the text has none, and bytes outside
        /// the regular characters are written as #xx.
        /// </summary>
        internal static string EscapeName(string name, bool hasSlash)
        {
            string body = hasSlash ? name.Substring(1) : name;
            var sb = new StringBuilder("/");
            foreach (byte b in Encoding.UTF8.GetBytes(body))
            {
                if (b < 0x21 || b > 0x7E || b == '#' || "()<>[]{}/%".IndexOf((char)b) >= 0)
                    sb.Append('#').Append(b.ToString("X2", CultureInfo.InvariantCulture));
                else
                    sb.Append((char)b);
            }
            return sb.ToString();
        }

        /// <summary>Checks that the text can be written as a name.</summary>
        internal static string EscapeName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new System.ArgumentException("A name cannot be empty.");
            return EscapeName(name, name.StartsWith("/"));
        }
    }
}
