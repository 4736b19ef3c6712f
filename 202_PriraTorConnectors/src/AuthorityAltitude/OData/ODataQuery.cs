/*
 * Holds the four OData query options handled here: $filter, $orderby, $top and $skip.
 * FromQueryString picks recognised $-prefixed parameters out of a query string. Text rebuilds a
 * query string from the values that are set, in a fixed key order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.AuthorityAltitude.OData
{
    internal class ODataQuery
    {
        public static ODataQuery FromQueryString(string query_string)
        {
            ODataQuery parsed_query = new ODataQuery();
            if (!string.IsNullOrEmpty(query_string))
            {
                // Each match starts at the beginning or just after "&", and its value runs lazily
                // up to the next "&$" or the end. So in "$filter=a&b&$top=5" the filter is "a&b"
                // and $top is 5.
                MatchCollection matches = Regex.Matches(
                    query_string,
                    @"(?<=^|&)(?<param>\$[^=]+)=(?<value>.*?)(?=&\$|$)");

                foreach (Match match in matches)
                {
                    string param = match.Groups["param"].Value ?? string.Empty;
                    string value = match.Groups["value"].Value ?? string.Empty;

                    // Unknown parameters such as $expand are dropped, and a repeated parameter
                    // keeps its last value.
                    switch (param)
                    {
                        case "$filter":
                            parsed_query.Filter = value;
                            break;

                        case "$orderby":
                            parsed_query.OrderBy = value;
                            break;

                        case "$top":
                            // int.Parse throws on a non-numeric value such as "ten" and on a
                            // number too large for int; $skip behaves the same way.
                            parsed_query.Top = int.Parse(value);
                            break;

                        case "$skip":
                            parsed_query.Skip = int.Parse(value);
                            break;
                    }
                }
            }
            return parsed_query;
        }

        public int? Skip { get; set; }

        public int? Top { get; set; }

        public string OrderBy { get; set; }

        public string Filter { get; set; }

        internal string Text
        {
            get
            {
                // The sorted keys fix the output order as $filter, $orderby, $skip, $top; for
                // example, Top=10 and Skip=20 give "$skip=20&$top=10".
                var parameters = new SortedDictionary<string, string> {
                    {"$filter", Filter},
                    {"$orderby", OrderBy},
                    {"$top", Top?.ToString()},
                    {"$skip", Skip?.ToString()}
                };

                // Null or empty values are left out, so a query with nothing set gives an empty
                // string.
                IEnumerable<string> q = parameters
                    .Where(kvp => !string.IsNullOrEmpty(kvp.Value))
                    .Select(kvp => $"{kvp.Key}={kvp.Value}");

                return string.Join("&", q);
            }
        }
    }
}
