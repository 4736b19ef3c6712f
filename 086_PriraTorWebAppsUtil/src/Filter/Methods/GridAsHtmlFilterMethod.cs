/*
 * Renders a collection of object rows as an HTML table, with one tr per item and one td per field.
 * An optional header row of th labels, taken from the first item, can come first. Field values are
 * HTML-encoded during normalisation, and a nested collection inside a field is rendered as its
 * encoded items separated by <br>. The markup is returned as a string primitive named "result".
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class GridAsHtmlFilterMethod : IFilterMethod
    {
        public string Name => "gridAsHtml";

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            // Input that is empty or not a collection throws, so the header row always has a first
            // item to take labels from.
            if (input is not IFilterCollectionData ic || ic.Any() == false)
                throw new FilterHelperException("Collection doesn't exist or is empty.");

            var renderHeader = false;

            // The header flag is read only when exactly one argument is given, and it is on only
            // when that argument holds a boolean true.
            if (args.Length == 1)
            {
                renderHeader = (args[0] as IFilterPrimitive<object>).Value as bool? ?? false;
            }

            var output = new StringBuilder();
            output.Append("<table>");

            // The flag is set after the first item, so the header row is written once, before the
            // first data row.
            var isFirstCollectionItem = false;
            foreach (var item in ic)
            {
                if (!isFirstCollectionItem)
                {
                    isFirstCollectionItem = true;
                    if (renderHeader)
                    {
                        output.Append("<tr>");
                        foreach (var filterData in (item as FilterObjectData).Select(x => string.IsNullOrEmpty(x.DisplayName) ? x.Name : x.DisplayName))
                        {
                            // Labels use DisplayName and fall back to Name when it is empty; each
                            // label is HTML-encoded.
                            output.Append("<th>").Append(WebUtility.HtmlEncode(filterData)).Append("</th>");
                        }
                        output.Append("</tr>");
                    }
                }
                output.Append("<tr>");

                foreach (var data in item as FilterObjectData)
                {
                    // Values are already HTML-encoded inside parseAndNormalise, so no encoding is
                    // added here.
                    var parsed = parseAndNormalise(data);
                    output.Append("<td>").Append(parsed).Append("</td>");
                }
                output.Append("</tr>");
            }

            output.Append("</table>");
            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", output.ToString(), null, null));
        }

        private IFilterPrimitive<string> parseAndNormalise(IFilterData arg)
        {
            switch (arg)
            {
                case IFilterPrimitive<string> s:
                    return new FilterPrimitive<string>("string", WebUtility.HtmlEncode(s.Value), null, null);
                case IFilterPrimitive<int> i:
                    return new FilterPrimitive<string>("string", WebUtility.HtmlEncode(i.Value.ToString()), null, null);
                case IFilterPrimitive<double> d:
                    return new FilterPrimitive<string>("string", WebUtility.HtmlEncode(d.Value.ToString()), null, null);
                // Nested collections recurse, so deeper nesting is flattened into one cell. Each
                // item is encoded before the join, so the "<br>" separators stay as real markup.
                // Example: items "a<b" and 2 give a&lt;b<br>2.
                case IFilterCollectionData coll:
                    List<string> strings = new List<string>();
                    foreach (var itm in coll)
                    {
                        var parsedItem = parseAndNormalise(itm);
                        strings.Add(parsedItem.Value);
                    }

                    return new FilterPrimitive<string>("string", strings.Join("<br>"), null, null);
                // A null field is logged at debug level and becomes an empty cell.
                case null:
                    _logger.Debug("Collection includes null/empty value. Assuming empty string");
                    return new FilterPrimitive<string>("string", string.Empty, null, null);
            }
            // Any other type throws InvalidOperationException.
            throw new System.InvalidOperationException("Can only normalise primitive");
        }
        private readonly ILog _logger = LogProvider.For<GridAsHtmlFilterMethod>();
    }
}
