/*
 * Detects and extracts double-brace placeholders in text.
 */
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Util
{
    public static class PlaceholderHelpers
    {
        /// <summary>
        /// Lazily matches "{{" to the nearest "}}" with one or more characters between, so
        /// "{{a}}{{b}}" gives two matches.
        /// </summary>
        private const string PlaceholderRegex = "{{.+?}}";

        public static bool ContainsPlaceholders(string input)
        {
            return Regex.IsMatch(input, PlaceholderRegex);
        }

        public static MatchCollection GetPlaceholders(string input)
        {
            return Regex.Matches(input, PlaceholderRegex);
        }
    }
}
