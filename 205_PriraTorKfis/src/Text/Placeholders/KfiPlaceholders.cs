using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.Kfis.Text.Placeholders
{
    /// <summary>
    /// Finds placeholders of the form &lt;&lt;...&gt;&gt; and the numbered field, group and grid
    /// column references inside them.
    /// </summary>
    public static class KfiPlaceholders
    {
        private static Regex _placeholderRegex = new Regex("<<[^>]+>>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// The patterns are case-insensitive by way of character classes because the inner match
        /// uses no IgnoreCase option.
        /// </summary>
        public static IEnumerable<int> ExtractFieldReferences(string value) => ExtractReferences(value, "[Ff]");
        public static IEnumerable<int> ExtractGroupReferences(string value) => ExtractReferences(value, "[Gg]");
        /// <summary>
        /// The \b boundary stops G from matching inside GI or GO, so grid column references are not
        /// counted as group references.
        /// </summary>
        public static IEnumerable<int> ExtractGridInputColumnReferences(string value) => ExtractReferences(value, "[Gg][Ii]");
        public static IEnumerable<int> ExtractGridOutputColumnReferences(string value) => ExtractReferences(value, "[Gg][Oo]");

        /// <summary>
        /// Extracts the zero-based field (or group) reference index from a body of text, with the option to filter by a specific type of field (or group).
        /// </summary>
        /// <param name="value">The body of text, for example a query or placeholder)</param>
        /// <param name="placeholder_key_pattern">Placeholder key prefix (F# or G#)</param>
        private static IEnumerable<int> ExtractReferences(string value, string placeholder_key_pattern)
        {
            // Null text, or text with no "<<", yields nothing.
            if (value?.Contains("<<") == true)
            {
                // Group 2 holds the digits, e.g. "<<F3>>" yields index 2 and F0 yields -1.
                string placeholder_pattern = @"\b(" + placeholder_key_pattern + @")(\d+)\b";
                var placeholder_matches = Regex.Matches(value, "<<[^>]+>>");
                foreach (Match placeholder_match in placeholder_matches)
                {
                    var references = Regex.Matches(placeholder_match.Value, placeholder_pattern);
                    foreach (Match reference_match in references)
                    {
                        // int.Parse throws on digit runs too large for an int.
                        yield return int.Parse(reference_match.Groups[2].Value) - 1; // Subtract 1 to convert 1-based numbering to 0-based indexing
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a string contains any placeholders.
        /// </summary>
        /// <param name="input_text">The text to check</param>
        /// <returns>Whether or not the input string contains a placeholder.</returns>
        public static bool StringContainsPlaceholders(string input_text)
        {
            // Null and empty text count as having no placeholders.
            if (string.IsNullOrEmpty(input_text))
            {
                return false;
            }

            return _placeholderRegex.IsMatch(input_text);
        }
    }
}
