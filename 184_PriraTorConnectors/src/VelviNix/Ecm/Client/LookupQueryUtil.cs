/*
 * Prepares a lookup query string. It splits the string on '/' and fills each "<<...>>" placeholder
 * through the context. Each filled value is escaped with QueryBuilder.EscapeString unless the
 * placeholder is prefixed with '~'. The parts are then joined back with '/'. Because the split
 * happens before replacement, a '/' inside a filled value is not treated as a separator.
 */
using System;
using System.Text.RegularExpressions;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Library;

namespace PriraTor.Connectors.VelviNix.Ecm.Client
{
    public static class LookupQueryUtil
    {
        public static string EscapeAndReplacePlaceholders (IContext context, string lookup_query_string)
        {
            // Split into 2 or 3 groups representing the query parts of the lookup
            string[] query_strings = lookup_query_string.Split ('/');
            for (int outer_group = 0; outer_group < query_strings.Length; outer_group++)
            {
                string query = query_strings[outer_group];
                context.Logger.LogDebug("Query part before escaping = " + query);

                // Find the index of the placeholders with in the string.
                MatchCollection matches = Regex.Matches(query, @"~?<<[^>]+>>");

                // Replacements run from the last match to the first. A replacement changes the
                // string's length, and going backwards keeps the Index of each earlier match
                // valid.
                for (int i = matches.Count - 1; i >= 0; i--)
                {
                    var node = matches[i];

                    // Replace the value in the placeholder
                    string val = node.Value;
                    // The match includes the leading '~', so it is passed into ReplacePlaceholders
                    // with the placeholder. The first character of the result is dropped
                    // afterwards.
                    bool is_raw = val.StartsWith("~");
                    val = context.ReplacePlaceholders(val, null, null);

                    if (is_raw)
                    {
                        val = val.Remove(0, 1);
                    }
                    else
                    {
                        // Values without '~' are escaped before being spliced back in. Raw values
                        // are inserted as returned.
                        val = QueryBuilder.EscapeString(val);
                    }

                    query = query.Remove(node.Index, node.Length);
                    query = query.Insert(node.Index, val);
                }
                query_strings[outer_group] = query;
                context.Logger.LogDebug("Query after before escaping = " + query);
            }
            return string.Join("/", query_strings);
        }
    }
}
