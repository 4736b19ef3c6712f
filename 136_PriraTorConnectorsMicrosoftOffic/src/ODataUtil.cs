/*
 * Helpers for building OData filter strings.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    internal static class ODataUtil
    {
        public static string EscapeSingleQuotes(string input)
        {
            // Doubles single quotes, which is how OData escapes them inside a string literal; null
            // passes through as null.
            return input?.Replace("'", "''");
        }

        public static string WithParentheses(string input)
        {
            return "(" + input + ")";
        }

        public static string CombineFilters(string delimiter, IEnumerable<string> filters)
        {
            // Blank filters are dropped. None gives an empty string, one is returned bare, and two
            // or more are each wrapped in parentheses and joined: "a" and "b" with " and " give
            // "(a) and (b)".
            return filters.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray() switch
            {
                [] => string.Empty,
                [var single_filter] => single_filter,
                var non_empty_filters => string.Join(delimiter, non_empty_filters.Select(WithParentheses)),
            };
        }
    }
}
