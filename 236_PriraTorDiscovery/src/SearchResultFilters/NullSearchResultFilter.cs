/*
 * Returns the input sequence as it is, without enumerating, filtering or copying it.
 */
namespace PriraTor.Discovery.SearchResultFilters
{
    using System.Collections.Generic;

    public class NullSearchResultFilter : ISearchResultFilter
    {
        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            return search_results;
        }
    }
}
