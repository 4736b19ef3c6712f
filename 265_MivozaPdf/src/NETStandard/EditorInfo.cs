// Missing from the shipped part: written for the build from its callers. Name and byte helpers
// under the names that part of the library uses; the work is FormInvoker's.
using System;

namespace Mivoza.Pdf.NETStandard
{
    internal static class EditorInfo
    {
        private static readonly Random random = new Random();

        /// <summary>The name body with #xx escapes (no leading slash).</summary>
        internal static string EscapeName(string name) => FormInvoker.EscapeName(name ?? string.Empty, false).Substring(1);

        /// <summary>The name as written, with its slash.</summary>
        internal static string EscapeName(string name, bool hasSlash) => FormInvoker.EscapeName(name, hasSlash);

        /// <summary>The name body with its escapes decoded.</summary>
        internal static string UnescapeName(string name) => FormInvoker.UnescapeName(name);

        internal static string ResolveNameUse(string name) => FormInvoker.UnescapeName(name);

        internal static bool IsWhiteSpace(int c) => FormInvoker.IsWhiteSpace(c);

        internal static bool BytesEqual(byte[] a, int aStart, byte[] b, int bStart, int count) => FormInvoker.BytesEqual(a, aStart, b, bStart, count);

        internal static int IndexOf(byte[] data, int start, byte[] pattern) => FormInvoker.IndexOf(data, start, pattern);

        /// <summary>The enumeration value named by a PDF name, or the default.</summary>
        internal static T ParseEnum<T>(string name, T defaultValue) where T : struct
        {
            if (string.IsNullOrEmpty(name))
                return defaultValue;
            return Enum.TryParse(name.TrimStart('/'), true, out T value) ? value : defaultValue;
        }

        /// <summary>A random prefix of upper-case letters for resource names.</summary>
        internal static string RandomPrefix(int length)
        {
            var chars = new char[length];
            lock (random)
            {
                for (int i = 0; i < length; i++)
                    chars[i] = (char)('A' + random.Next(26));
            }
            return new string(chars);
        }
    }
}
