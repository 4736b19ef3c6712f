/*
 * Renders each item of a collection as a labelled block in a two-column HTML table. Each block
 * starts with a heading row "Entry #n" spanning both columns, followed by one row per field with
 * the label in a th and the value in a td. Numbering starts at 1 and goes up by one per item, and
 * no arguments are read. Labels and values are HTML-encoded, and a nested collection in a field
 * becomes its encoded items separated by <br>.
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
    public class GridAsVerticalHtmlFilterMethod : IFilterMethod
    {
        public string Name => "gridAsVerticalHtml";

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            // Input that is empty or not a collection throws before any markup is written.
            if (input is not IFilterCollectionData ic || ic.Any() == false)
                throw new FilterHelperException("Collection doesn't exist or is empty.");

            var output = new StringBuilder();
            output.Append("<table>");

            // Example: two items with fields A and B produce the rows Entry #1, A:, B:, Entry #2,
            // A:, B:, which is six tr elements in all.
            int prefix = 1;
            foreach (var item in ic)
            {
                output.Append("<tr>")
                    .Append("<th colspan='2'>")
                    .Append("Entry #")
                    .Append(prefix)
                    .Append("</th>")
                    .Append("</tr>");
                foreach (var data in item as FilterObjectData)
                {
                    output.Append("<tr>");
                    // The label uses DisplayName, falling back to Name when it is empty, and is
                    // HTML-encoded before the colon is appended.
                    output.Append("<th>").Append(WebUtility.HtmlEncode(string.IsNullOrEmpty(data.DisplayName) ? data.Name : data.DisplayName)).Append(":").Append("</th>");
                    var parsed = parseAndNormalise(data);
                    output.Append("<td>").Append(parsed).Append("</td>");
                    output.Append("</tr>");
                }
                prefix++;
            }

            output.Append("</table>");
            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", output.ToString(), null, null));
        }

        #region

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
                // Each nested item is encoded on its own before the join, so the "<br>" separators
                // stay as real markup and deeper nesting is flattened into one cell.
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

        private readonly ILog _logger = LogProvider.For<GridAsVerticalHtmlFilterMethod>();

        #endregion
    }
}
