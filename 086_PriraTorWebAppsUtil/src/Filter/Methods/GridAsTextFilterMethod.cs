/*
 * Renders a collection of object rows as delimited plain text, one line per item, using a
 * delimiter the caller supplies. An optional header line of field labels, taken from the first
 * item, can come first. Cells are turned into text by parseAndNormalise and written as they are,
 * with no quoting or escaping. The text is returned as a string primitive named "result".
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class GridAsTextFilterMethod : IFilterMethod
    {
        public string Name => "gridAsText";

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            if (input is not IFilterCollectionData ic || ic.Any() == false)
                throw new FilterHelperException("Collection doesn't exist or is empty.");

            // The first argument is required and must be an object primitive whose value is a
            // string, or the method throws.
            if (args.Length < 1)
                throw new FilterHelperException("Incorrect number of arguments");

            var delimiter = (args[0] as IFilterPrimitive<object>)?.Value as string;
            if (delimiter == null)
                throw new FilterHelperException("Invalid delimiter character, can only join using string types.");

            var renderHeader = false;
            // The header flag comes from the optional second argument and is on only when that
            // argument holds a boolean true.
            if (args.Length > 1)
            {
                renderHeader = (args[1] as IFilterPrimitive<object>).Value as bool? ?? false;
            }

            var output = new StringBuilder();

            var isFirstCollectionItem = false;
            foreach (var item in ic)
            {
                if (!isFirstCollectionItem)
                {
                    isFirstCollectionItem = true;
                    if (renderHeader)
                    {
                        // Header labels are joined in one step with string.Join, using DisplayName
                        // or, when it is empty, Name.
                        output.Append(string.Join(delimiter, (item as FilterObjectData).Select(x => string.IsNullOrEmpty(x.DisplayName) ? x.Name : x.DisplayName)));
                        output.Append(Environment.NewLine);
                    }
                }

                // Example: with delimiter "|" and an item whose fields are "x", 3 and null, the
                // line is "x|3|" followed by Environment.NewLine.
                var firstEntryInLine = true;
                foreach (var data in item as FilterObjectData)
                {
                    if (!firstEntryInLine)
                        output.Append(delimiter);
                    firstEntryInLine = false;

                    var parsed = parseAndNormalise(data);
                    output.Append(parsed.Value);
                }

                output.Append(Environment.NewLine);
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", output.ToString(), null, null));
        }


        #region

        private IFilterPrimitive<string> parseAndNormalise(IFilterData arg)
        {
            switch (arg)
            {
                case IFilterPrimitive<string> s:
                    return new FilterPrimitive<string>("string", s.Value, null, null);
                case IFilterPrimitive<int> i:
                    return new FilterPrimitive<string>("string", i.Value.ToString(), null, null);
                case IFilterPrimitive<double> d:
                    return new FilterPrimitive<string>("string", d.Value.ToString(), null, null);
                // A null field is logged at debug level and becomes an empty string, which leaves
                // an empty cell between delimiters.
                case null:
                    _logger.Debug("Collection includes null/empty value. Assuming empty string");
                    return new FilterPrimitive<string>("string", string.Empty, null, null);
            }
            // Other types, nested collections among them, throw InvalidOperationException.
            throw new System.InvalidOperationException("Can only normalise primitive");
        }

        private readonly ILog _logger = LogProvider.For<GridAsTextFilterMethod>();

        #endregion
    }
}
