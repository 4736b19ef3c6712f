/*
 * Chains filters so that each one receives the previous one's output, in list order. An empty list
 * returns the input unchanged. Lazy filters run only when the final sequence is enumerated.
 */
namespace PriraTor.Discovery.SearchResultFilters
{
    using System.Collections.Generic;

    internal sealed class ComopositeResultFilter : ISearchResultFilter
    {
        private readonly IReadOnlyList<ISearchResultFilter> _filters;

        public ComopositeResultFilter(IReadOnlyList<ISearchResultFilter> filters)
        {
            _filters = filters;
        }

        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            var current_results = search_results;
            foreach (var filter in _filters)
            {
                current_results = filter.Apply(current_results);
            }
            return current_results;
        }
    }
}
