/*
 * Collapses several "$filter" query options for a Microsoft Graph request into one, joined with "
 * and ", and leaves all other options in place.
 */
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Extensions;

internal static class QueryOptionExtensions
{
    private const string Filter = "$filter";

    public static bool IsFilter(this QueryOption option) => option.Name == Filter;

    public static IList<QueryOption> MergeFilterOptions(this IList<QueryOption> options)
    {
        var filters = options.Where(x => x.IsFilter()).ToList();
        // With zero or one filter nothing needs merging, so the same list instance is returned
        // rather than a copy.
        if (filters.Count <= 1)
        {
            return options;
        }

        var value = ODataUtil.CombineFilters(" and ", filters.Select(x => x.Value));

        // combined filter
        var filter = new QueryOption(Filter, value);

        // remove all filters and add the combined one
        var list = new List<QueryOption>();
        list.AddRange(options.Except(filters));
        // The other options keep their order, and the single combined filter is added last.
        list.Add(filter);
        return list;
    }
}
