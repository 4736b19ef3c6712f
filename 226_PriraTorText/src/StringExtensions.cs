/*
 * Adds string helpers that take an explicit StringComparison. There is a null-tolerant Contains,
 * an any-of check built on it, and a Replace that can limit the number of replacements and where
 * the search starts. Replace first collects the non-overlapping match positions, then rebuilds the
 * string in one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace PriraTor.Text
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Returns true when the given text contains the value string, using the
        /// given string comparison method.
        /// CurrentCulture comparison is often the wrong choice when comparing strings
        /// such as keywords, which should use Ordinal or InvariantCulture
        /// http://msdn.microsoft.com/en-us/library/system.string.ordinal.aspx
        /// http://msdn.microsoft.com/en-us/library/system.stringcomparison.aspx
        /// </summary>
        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            // A null text gives -1 from the null-coalescing step, so the result is false rather
            // than an exception.
            return (text?.IndexOf(value, comparison) ?? -1) > -1;
        }

        public static bool ContainsAny(this string text, IEnumerable<string> values, StringComparison comparison)
        {
            // An empty values sequence yields false.
            return values.Any(value => text.Contains(value, comparison));
        }

        /// <summary>
        /// Like string.Replace except that it allows the user to specify the string
        /// comparison method.
        /// </summary>
        public static string Replace(this string value, string find, string replace_with, StringComparison comparison, int count = -1, int start_index = 0)
        {
            if (value == null || string.IsNullOrEmpty(find) || replace_with == null)
            {
                return value;
            }

            // A count of 0 asks for no replacements, so the input comes back unchanged.
            if (count == 0 || start_index >= value.Length)
            {
                return value;
            }

            // This value only sets the starting capacity of the index list, capped by count when
            // one is given.
            int count_estimate = value.Length % find.Length;
            if (count > -1 && count_estimate > count)
            {
                count_estimate = count;
            }

            var indexList = new List<int>(count_estimate + 1);

            int index = 0;
            // A count of -1 means no limit. Each search resumes after the end of the last match,
            // so matches never overlap: "aaaa" with find "aa" gives indices 0 and 2.
            while (index > -1 && ((count == -1) || indexList.Count < count))
            {
                index = value.IndexOf(find, start_index, comparison);
                if (index > -1)
                {
                    indexList.Add(index);
                    start_index = index + find.Length;
                }
            }

            var count_of_instances = indexList.Count;
            if (count_of_instances == 0)
            {
                return value;
            }

            // Each match changes the length by the difference between the two strings. For
            // example, "abcabc" with "b" replaced by "XY" has 2 matches, so 6 + 2*1 = 8.
            int length = value.Length + count_of_instances * (replace_with.Length - find.Length);
            if (length == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder(length);
            // Copying restarts from 0, so any text before the original start_index is kept as it
            // was.
            start_index = 0;
            foreach (var item in indexList)
            {
                if (item > start_index)
                {
                    sb.Append(value, start_index, item - start_index);
                }
                sb.Append(replace_with);
                start_index = item + find.Length;
            }
            sb.Append(value, start_index, value.Length - start_index);
            return sb.ToString();
        }
    }
}
