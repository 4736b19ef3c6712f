using System;
using System.Collections.Specialized;
using System.Linq;

namespace PriraTor.WebApps.Connectors.Authentication
{
    /// <summary>
    /// Helper class for query strings.
    /// </summary>
    public class QueryStringHelper
    {
        /// <summary>
        /// Formats query string based on parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static string FormatQueryString(System.Collections.Generic.Dictionary<string, string> parameters)
        {
            // An empty dictionary gives an empty string rather than a lone "?", so the result can
            // be appended to a URI unconditionally.
            if (parameters.Any())
            {
#pragma warning disable CA1826 
                // Keys and values are percent-escaped individually; a null value becomes "key=".
                // For example {a: "x y"} gives "?a=x%20y".
                var items = parameters.Select(i => Uri.EscapeDataString(i.Key) + "=" + Uri.EscapeDataString(i.Value ?? string.Empty));
#pragma warning restore CA1826 
                return "?" + string.Join("&", items);
            }

            return string.Empty;
        }

        /// <summary>
        /// Parses the query string to name value pairs as defined in OAuth spec.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static NameValueCollection ParseFromUriQuery(Uri uri)
        {
            return ParseQueryString(uri.GetComponents(UriComponents.Query, UriFormat.UriEscaped));
        }

        /// <summary>
        /// Parses the query string to name value pairs as defined in OAuth spec.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static NameValueCollection ParseFromUriFragment(Uri uri)
        {
            return ParseQueryString(uri.GetComponents(UriComponents.Fragment, UriFormat.UriEscaped));
        }

        /// <summary>
        /// Parses the query string and returns name value pairs. This method does not require System.Web.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public static NameValueCollection ParseQueryString(string query)
        {
            var parameters = new NameValueCollection();

            if (!string.IsNullOrEmpty(query))
            {
                // Empty segments from "&&" or a trailing "&" are dropped rather than producing
                // empty names.
                var pairs = query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var pair in pairs)
                {
                    // Only the first '=' splits the pair, so "a=b=c" gives name "a" and value
                    // "b=c".
                    var index = pair.IndexOf('=');

                    if (index > -1)
                    {
                        var name = Uri.UnescapeDataString(pair.Substring(0, index));
                        var value = Uri.UnescapeDataString(pair.Substring(index + 1));

                        // NameValueCollection.Add keeps repeated names, so "a=1&a=2" yields both
                        // values under "a". A '+' is not turned into a space.
                        parameters.Add(name, value);
                    }
                    else
                    {
                        // A segment without '=' becomes a name with an empty value.
                        var name = Uri.UnescapeDataString(pair);

                        parameters.Add(name, string.Empty);
                    }
                }
            }

            return parameters;
        }
    }
}
