/*
 * Provides stateless helpers: a byte-pattern search and comparison, the PDF whitespace and
 * delimiter classes that the FileInfo tokenizer relies on, escaping and unescaping of names with
 * #XX sequences, buffer filling, random bytes and strings, and enum lookup by name. The private
 * constructor keeps it from being instantiated.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    using System;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;

    internal class RegistryDictionary
    {
        private RegistryDictionary()
        {
        }

        /// <summary>
        /// 62 letters and digits; RandomString indexes it with Next(62), which yields exactly 0 to
        /// 61.
        /// </summary>
        private static string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// Returns the first occurrence of pattern in data at or after start, or -1. Each window is
        /// compared right to left; after a mismatch the window moves by the mismatched data byte's
        /// skip value, adjusted by how far the comparison got, and never by less than 1. An empty
        /// pattern matches at start.
        /// </summary>
        internal static int IndexOf(byte[] data, int start, byte[] pattern)
        {
            int position = 0;
            byte[] skipTable = new byte[256];
            for (position = 0; position < pattern.Length; ++position)
            {
                // Later occurrences overwrite earlier ones, so each byte maps to its distance from
                // the pattern's last position; bytes not in the pattern keep 0.
                skipTable[(int)pattern[position]] = (byte)(pattern.Length - position - 1);
            }

            position = start;
            while (position <= data.Length - pattern.Length)
            {
                int index = pattern.Length - 1;
                while (index >= 0 && pattern[index] == data[position + index])
                {
                    --index;
                }

                if (index < 0)
                {
                    return position;
                }

                position += Math.Max(skipTable[data[position + index]] - pattern.Length + 1 + index, 1);
            }

            return -1;
        }

        /// <summary>
        /// Stops at the first differing byte; a count of 0 returns true.
        /// </summary>
        internal static bool BytesEqual(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
        {
            bool equal = true;
            for (int index = 0; index < count; ++index)
            {
                if (first[firstOffset + index] != second[secondOffset + index])
                {
                    equal = false;
                    break;
                }
            }

            return equal;
        }

        /// <summary>
        /// The six PDF whitespace bytes: NUL, tab, LF, form feed, CR and space.
        /// </summary>
        internal static bool IsWhiteSpace(int value)
        {
            return value == 0 || (value == 9 || value == 10 || (value == 12 || value == 13)) || value == 32;
        }

        /// <summary>
        /// Parentheses, angle and square brackets, braces and '/'; '%' is not included, so callers
        /// test it separately.
        /// </summary>
        internal static bool IsDelimiter(int value)
        {
            return value == 40 || value == 41 || (value == 60 || value == 62 || value == 91) || (value == 93 || value == 123 || value == 125) || value == 47;
        }

        internal static string EscapeName(string name)
        {
            return RegistryDictionary.EscapeName(name, false);
        }

        /// <summary>
        /// Rewrites each delimiter, whitespace, '#', '%' or non-ASCII character as '#' plus two
        /// uppercase hex digits of its byte value, so "A B" becomes "A#20B". With keepLeadingSlash
        /// the output starts with '/' and name[0] is skipped unexamined, whatever it holds.
        /// </summary>
        internal static string EscapeName(string name, bool keepLeadingSlash)
        {
            StringBuilder stringBuilder = new StringBuilder(keepLeadingSlash ? "/" : "");
            for (int index = keepLeadingSlash ? 1 : 0; index < name.Length; ++index)
            {
                if (RegistryDictionary.IsDelimiter(name[index]) || RegistryDictionary.IsWhiteSpace(name[index]) || (name[index] > 127 || name[index] == '#') || name[index] == '%')
                {
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "#{0:X2}", (byte)name[index]);
                }
                else
                {
                    stringBuilder.Append(name[index]);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reverses #XX escapes, e.g. "A#20B" gives "A B". The test index + 2 &lt; Length lets an
        /// escape end exactly at the string's end, while a '#' with fewer than two characters after
        /// it is copied as is. Two characters after '#' that are not hex make int.Parse throw a
        /// FormatException.
        /// </summary>
        internal static string UnescapeName(string name)
        {
            if (name == null)
            {
                return "";
            }

            StringBuilder stringBuilder = new StringBuilder();
            int index = 0;
            while (index < name.Length)
            {
                if (name[index] == '#' && index + 2 < name.Length)
                {
                    int code = int.Parse(name.Substring(index + 1, 2), NumberStyles.HexNumber);
                    stringBuilder.Append((char)code);
                    index += 2;
                }
                else
                {
                    stringBuilder.Append(name[index]);
                }

                ++index;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes the first 32 bytes directly, then copies the filled prefix over the rest in
        /// blocks of 32, 64, 128 and so on. For 100 bytes: 0-31 by the loop, 32 bytes copied to
        /// 32-63, then the last 36 to 64-99.
        /// </summary>
        internal static void Fill(byte[] buffer, byte value)
        {
            int blockSize = 32;
            int position = 0;
            int end = Math.Min(blockSize, buffer.Length);
            while (position < end)
            {
                buffer[position++] = value;
            }

            end = buffer.Length;
            while (position < end)
            {
                Buffer.BlockCopy(buffer, 0, buffer, position, Math.Min(blockSize, end - position));
                position += blockSize;
                blockSize *= 2;
            }
        }

        /// <summary>
        /// Uses the platform's cryptographic generator; a count of 0 gives an empty array.
        /// </summary>
        internal static byte[] RandomBytes(int count)
        {
            byte[] array = new byte[count];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(array);
            }

            return array;
        }

        internal static string RandomString(int length)
        {
            // The seed sums current memory use, clock ticks and the tick count; unchecked lets the
            // sum wrap when cast to int.
            Random random = new Random(unchecked((int)((long)GC.GetTotalMemory(false) + DateTime.Now.Ticks + (long)Environment.TickCount)));
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < length; ++index)
            {
                stringBuilder.Append(RegistryDictionary.alphabet[random.Next(62)]);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Drops the first character of name and returns the matching member of T; a name of length
        /// 0 or 1, or one not defined in T, returns defaultValue. IsDefined is case-sensitive, so
        /// the ignoreCase flag on Parse never changes the outcome.
        /// </summary>
        internal static T ParseEnum<T>(string name, T defaultValue)
        {
            T result = defaultValue;
            if (name.Length > 1)
            {
                name = name.Substring(1);
                if (Enum.IsDefined(typeof(T), name))
                {
                    result = (T)Enum.Parse(typeof(T), name, true);
                }
            }

            return result;
        }
    }
}
