using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

#nullable enable

namespace PriraTor.Connectors.IxlevanAuthority.OData
{
    /// <summary>
    /// Represents an OData Uri query part.
    /// </summary>
    internal class ODataQuery
    {
        #region Public methods

        /// <summary>
        /// Create a query object from the specified query string.
        /// </summary>
        /// <param name="query_string">
        /// The uri query string.
        /// </param>
        /// <returns>
        /// An initialized instance of <see cref="ODataQuery"/>.
        /// </returns>
        public static ODataQuery FromQueryString(string? query_string)
        {
            var result = new ODataQuery();

            if (!string.IsNullOrEmpty(query_string))
            {
                // A parameter starts with $ at the start or after &, and its value runs to the
                // next "&$" or the end. So "$filter=a eq 'x&y'&$top=5" gives Filter a eq 'x&y' and
                // Top 5. A later duplicate overwrites an earlier one, and unknown $ parameters are
                // ignored.
                var matches = Regex.Matches(query_string, @"(?<=^|&)(?<param>\$[^=]+)=(?<value>.*?)(?=&\$|$)");
                foreach (Match m in matches)
                {
                    var key = m.Groups["param"].Value ?? string.Empty;
                    var value = m.Groups["value"].Value ?? string.Empty;

                    switch (key)
                    {
                        case "$filter":
                            result.Filter = value;
                            break;

                        case "$orderby":
                            result.OrderBy = value;
                            break;

                        case "$top":
                            // Int32.Parse throws on text that is not a whole number or does not
                            // fit an Int32. This includes "5&a=1", which "$top=5&a=1" yields
                            // because a parameter without $ is not split off.
                            result.Top = Int32.Parse(value);
                            break;

                        case "$skip":
                            result.Skip = Int32.Parse(value);
                            break;

                        default:
                            break;
                    }
                }
            }

            return result;
        }

        #endregion Public methods

        #region Properties

        /// <summary>
        /// Gets or sets the $skip query parameter.
        /// </summary>
        /// <value>
        /// The $skip query parameter, otherwise <c>null</c>.
        /// </value>
        public int? Skip { get; set; }

        /// <summary>
        /// Gets or sets the $top query parameter.
        /// </summary>
        /// <value>
        /// The $top query parameter, otherwise <c>null</c>.
        /// </value>
        public int? Top { get; set; }

        /// <summary>
        /// Gets or sets the $orderby query parameter.
        /// </summary>
        /// <value>
        /// The $orderby query parameter, otherwise <c>null</c>.
        /// </value>
        public string? OrderBy { get; set; }

        /// <summary>
        /// Gets or sets the $filter query parameter.
        /// </summary>
        /// <value>
        /// The $filter query parameter, otherwise <c>null</c>.
        /// </value>
        public string? Filter { get; set; }

        /// <summary>
        /// Gets the text of the OData query for the uri.
        /// </summary>
        /// <value>
        /// The query text, or an empty string if no query was supplied.
        /// </value>
        internal string Text
        {
            get
            {
                // The sorted dictionary fixes the output order as $filter, $orderby, $skip, $top,
                // whatever order was parsed. Values are not escaped.
                var parameters = new SortedDictionary<string, string?>
                {
                    { "$filter", Filter },
                    { "$orderby", OrderBy },
                    { "$top", Top?.ToString() },
                    { "$skip", Skip?.ToString() },
                };

                // Null or empty parameters are left out, so a query with none set gives an empty
                // string.
                var parameters_text = parameters
                    .Where(kvp => !string.IsNullOrEmpty(kvp.Value))
                    .Select(kvp => kvp.Key + "=" + kvp.Value);

                return string.Join("&", parameters_text);
            }
        }

        #endregion Properties
    }
}
