/*
 * Renders a collection of object rows as CSV text. Each item becomes one line of comma-separated
 * cells, and an optional header line built from the first item's field labels can come first. Each
 * field is turned into text by parseAndNormalise and quoted by StringToCSVCell where needed. Lines
 * end with Environment.NewLine, and the text is returned as a string primitive named "result".
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class GridAsCsvFilterMethod : IFilterMethod
    {
        public string Name => "gridAsCsv";

        private const string delimiter = ",";

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            // Input that is empty or not a collection throws, so the header always has a first
            // item to take labels from.
            if (input is not IFilterCollectionData ic || ic.Any() == false)
                throw new FilterHelperException("Collection doesn't exist or is empty.");

            // At least one argument is required even though it only decides the header; extra
            // arguments are ignored.
            if (args.Length < 1)
                throw new FilterHelperException("Incorrect number of arguments");

            var renderHeader = false;

            if (args.Length >= 1)
            {
                // The header is turned on only when the first argument is an object primitive
                // holding a boolean true; any other value leaves it off.
                renderHeader = (args[0] as IFilterPrimitive<object>)?.Value as bool? ?? false;
            }

            var output = new StringBuilder();
            // The flag is set after the first item, so the header block runs once, before the
            // first data line.
            var isFirstCollectionItem = false;
            foreach (var item in ic)
            {
                if (!isFirstCollectionItem)
                {
                    isFirstCollectionItem = true;
                    if (renderHeader)
                    {
                        {
                            var firstInLine = true;

                            // Labels use DisplayName and fall back to Name when DisplayName is
                            // null or empty; they go through the same quoting as cells.
                            foreach (var filterData in (item as FilterObjectData).Select(x => string.IsNullOrEmpty(x.DisplayName) ? x.Name : x.DisplayName))
                            {
                                if (!firstInLine)
                                    output.Append(delimiter);
                                firstInLine = false;

                                StringToCSVCell(filterData, output);
                            }

                            output.Append(Environment.NewLine);
                        }
                    }
                }

                // Delimiters go only between cells, so a row of three fields yields "a,b,c" with
                // no trailing comma.
                var firstEntryInLine = true;
                foreach (var data in item as FilterObjectData)
                {
                    if (!firstEntryInLine)
                        output.Append(delimiter);
                    firstEntryInLine = false;

                    // Each field is normalised to a string primitive and turned into text through
                    // IFilterStringable before it is quoted.
                    StringToCSVCell(((IFilterStringable)parseAndNormalise(data)).ToString(), output);
                }

                output.Append(Environment.NewLine);
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", output.ToString(), null, null));
        }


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
                // A null field is logged at debug level and becomes an empty cell.
                case null:
                    _logger.Debug("Collection includes null/empty value. Assuming empty string");
                    return new FilterPrimitive<string>("string", string.Empty, null, null);
            }
            throw new System.InvalidOperationException("Can only normalise primitive");
        }

        /// <summary>
        /// A value holding a comma, double quote, carriage return or line feed is wrapped in
        /// quotes, and each inner quote is doubled: say "hi" becomes "say ""hi""" and a,b becomes
        /// "a,b". Any other value is appended unchanged.
        /// </summary>
        public static void StringToCSVCell(string str, StringBuilder sb)
        {
            if (str.Contains(",") || str.Contains("\"") || str.Contains("\r") || str.Contains("\n"))
            {
                sb.Append("\"");

                foreach (char nextChar in str)
                {
                    sb.Append(nextChar);
                    if (nextChar == '"')
                        sb.Append("\"");
                }

                sb.Append("\"");
            }
            else
            {
                sb.Append(str);
            }
        }

        private readonly ILog _logger = LogProvider.For<GridAsCsvFilterMethod>();
    }
}
