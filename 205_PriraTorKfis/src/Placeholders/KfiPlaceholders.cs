/*
 * Static helpers that scan text for <<...>> placeholders and return the zero-based numbers
 * referenced by the F, G, GI and GO keys. They also test whether a string contains any
 * placeholder.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.Kfis.Placeholders
{
    public static class KfiPlaceholders
    {
        /// <summary>
        /// Each match runs from '&lt;&lt;' to the first '&gt;&gt;' and contains no '&gt;' inside.
        /// </summary>
        private static Regex _placeholderRegex = new Regex(@"<<[^>]+>>",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public static IEnumerable<int> ExtractFieldReferences(string value)
        {
            return ExtractReferences(value, "[Ff]");
        }

        public static IEnumerable<int> ExtractGroupReferences(string value)
        {
            return ExtractReferences(value, "[Gg]");
        }

        public static IEnumerable<int> ExtractGridInputColumnReferences(string value)
        {
            return ExtractReferences(value, "[Gg][Ii]");
        }

        public static IEnumerable<int> ExtractGridOutputColumnReferences(string value)
        {
            return ExtractReferences(value, "[Gg][Oo]");
        }

        private static IEnumerable<int> ExtractReferences(string value, string placeholder_key_pattern)
        {
            // Null text, or text without '<<', yields nothing. As an iterator, the scan runs only
            // when the result is enumerated.
            if (value?.Contains("<<") ?? false)
            {
                var placeholder_pattern = "\\b(" + placeholder_key_pattern + ")(\\d+)\\b";
                var fields_placeholders = _placeholderRegex.Matches(value);
                foreach (Match field_placeholder in fields_placeholders)
                {
                    var placeholders = Regex.Matches(field_placeholder.Value, placeholder_pattern);
                    foreach (Match placeholder in placeholders)
                    {
                        // Converts to zero-based, so F12 yields 11 and F0 yields -1.
                        yield return int.Parse(placeholder.Groups[2].Value) - 1;
                    }
                }
            }
        }

        public static bool StringContainsPlaceholders(string input_text)
        {
            // True only for non-empty text containing at least one '<<' ... '>>' pair.
            return !string.IsNullOrEmpty(input_text) && _placeholderRegex.IsMatch(input_text);
        }
    }
}
