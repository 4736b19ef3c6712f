/*
 * Keeps only the search result whose text parses as the largest currency amount. Each result is
 * paired with its parsed value, and text that does not parse is logged and dropped. The remaining
 * results are sorted descending, and the top one is returned in a one-element array, or an empty
 * array if nothing parses.
 */
using PriraTor.Drawing.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery.SearchResultFilters
{
    using System.Collections.Generic;
    using System.Linq;

    public class LargestCurrencyOnlyFilter : ISearchResultFilter
    {
        private readonly ILogger _logger;

        public LargestCurrencyOnlyFilter(ILogger logger)
        {
            _logger = logger;
        }

        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            _logger.LogInformation("Filtering search results by largest currency only");

            // ToArray forces evaluation here, so parse warnings are logged while Apply runs rather
            // than later.
            return search_results
                .Select(SearchResultToTuple)
                .Where(i => i.Item1 != null)
                .OrderByDescending(i => i.Item1)
                .Select(i => i.Item2)
                .Take(1)
                .ToArray();
        }

        private (decimal?, DiscoverResult) SearchResultToTuple(DiscoverResult search_result)
        {
            if (CurrencyStringConverter.TryConvertToDecimal(search_result.Text, out var result))
            {
                return (result, search_result);
            }

            _logger.LogWarning($"Could not parse search result '{search_result.Text}' as currency");
            return (null, search_result);
        }
    }
}
