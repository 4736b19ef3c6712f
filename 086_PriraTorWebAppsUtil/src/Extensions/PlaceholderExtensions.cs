/*
 * Finds placeholder names inside a query string with regular expressions. The name inside every
 * fields["…"] occurrence is collected, while metadata["…"] occurrences are only detected and not
 * extracted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Util.Extensions
{
    public static class PlaceholderExtensions
    {
        public static List<string> GetPlaceholdersInString(this string query)
        {
            var fields = new List<string>();
            var regex = @"fields\[""(.*?)\""\]";
            // Is there a metadata or field name
            if (query != null && Regex.IsMatch(query, regex))
            {
                fields.AddRange(from Match match in Regex.Matches(query, regex) select match.Groups[1].Value);
            }
            // Empty names are dropped and repeats collapse, so fields["a"] fields[""] fields["a"]
            // yields just ["a"]. Null input yields an empty list.
            return fields.Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
        }

        public static bool HasMetadataPlaceholders(this string query)
        {
            var regex = @"metadata\[""(.*?)\""\]";

            return !string.IsNullOrEmpty(query) && Regex.IsMatch(query, regex);
        }
    }
}
