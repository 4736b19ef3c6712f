/*
 * String helpers for whitespace checks, joining, taking a string's tail, forcing a suffix, and
 * testing whether one path lies under another. IsSubPathOf relies on WithEnding, which relies on
 * Right.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PriraTor.WebApps.Util
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string input)
        {
            return string.IsNullOrWhiteSpace(input);
        }

        public static string WhitespaceToNull(this string input)
        {
            return !string.IsNullOrWhiteSpace(input) ? input : null;
        }

        public static bool IsSubPathOf(this string path, string baseDirPath)
        {
            // Slashes become backslashes and a trailing backslash is forced before GetFullPath
            // resolves relative parts. Base C:\a\b therefore compares as C:\a\b\ and does not
            // claim C:\a\bc, while the base itself counts as its own sub path. The comparison
            // ignores case.
            string normalizedPath = Path.GetFullPath(path.Replace('/', '\\').WithEnding("\\"));
            string normalizedBaseDirPath = Path.GetFullPath(baseDirPath.Replace('/', '\\').WithEnding("\\"));
            return normalizedPath.StartsWith(normalizedBaseDirPath, StringComparison.OrdinalIgnoreCase);
        }

        public static string WithEnding(this string str, string ending)
        {
            if (str == null)
                return ending;

            string result = str;

            // Right() is 1-indexed, so include these cases
            // * Append no characters
            // * Append up to N characters, where N is ending length
            for (int i = 0; i <= ending.Length; i++)
            {
                // Reuses any overlap: "abc".WithEnding("cd") fails with nothing appended, then
                // appends "d" and returns "abcd".
                string tmp = result + Right(ending, i);
                if (tmp.EndsWith(ending))
                    return tmp;
            }

            return result;
        }
        public static string Right(this string value, int length)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length), length, "Length is less than zero");
            }

            // Returns the last length characters, the whole string when length is at least its
            // length, and an empty string for zero; Right("hello", 2) is "lo".
            return (length < value.Length) ? value.Substring(value.Length - length) : value;
        }

        /// <summary>
        /// Joins each element string together
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>System.String.</returns>
        public static string Join(this IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }
    }
}
