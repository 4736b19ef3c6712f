/*
 * Builds and parses URL query strings, percent-encoding both keys and values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace PriraTor.Integrations.Authentication;

public class QueryStringHelper
{
    /// <summary>
    /// Each key and value is escaped, and a null value counts as empty. For example, a→'b c' and
    /// d→null give '?a=b%20c&amp;d='. An empty dictionary gives an empty string with no '?'.
    /// </summary>
    public static string FormatQueryString(Dictionary<string, string> parameters)
    {
        if (parameters.Any())
        {
            var query_string_items = parameters.Select(
                i => $"{Uri.EscapeDataString(i.Key)}={Uri.EscapeDataString(i.Value ?? string.Empty)}"
            );

            return "?" + string.Join("&", query_string_items);
        }

        return string.Empty;
    }

    public static NameValueCollection ParseFromUriQuery(Uri uri)
    {
        // GetComponents returns the query without its leading '?', and the fragment without its
        // '#'.
        return ParseQueryString(uri.GetComponents(UriComponents.Query, UriFormat.UriEscaped));
    }

    public static NameValueCollection ParseFromUriFragment(Uri uri)
    {
        return ParseQueryString(uri.GetComponents(UriComponents.Fragment, UriFormat.UriEscaped));
    }

    public static NameValueCollection ParseQueryString(string query)
    {
        var parameter_collection = new NameValueCollection();

        if (!string.IsNullOrEmpty(query))
        {
            // Empty segments from '&&' are dropped. Each segment splits at its first '=' only, so
            // 'a=1&b&c=x%3D1' gives a='1', b='' and c='x=1'. Repeated keys add to the same entry,
            // and '+' is not turned into a space.
            var param_list = query.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var item in param_list)
            {
                var separator_index = item.IndexOf('=');

                if (separator_index > -1)
                {
                    var key = Uri.UnescapeDataString(item.Substring(0, separator_index));
                    var value = Uri.UnescapeDataString(item.Substring(separator_index + 1));

                    parameter_collection.Add(key, value);
                }
                else
                {
                    var key = Uri.UnescapeDataString(item);
                    parameter_collection.Add(key, string.Empty);
                }
            }
        }

        return parameter_collection;
    }
}
