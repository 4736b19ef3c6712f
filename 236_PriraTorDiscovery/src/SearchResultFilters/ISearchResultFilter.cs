/*
 * Declares a stage that takes a sequence of discover results and returns a filtered sequence.
 */
namespace PriraTor.Discovery.SearchResultFilters;

public interface ISearchResultFilter
{
    IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results);
}
