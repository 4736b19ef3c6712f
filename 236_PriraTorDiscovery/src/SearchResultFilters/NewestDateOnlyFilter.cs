/*
 * Keeps only the search result whose text reads as the latest date. Each result is parsed into a
 * date, and text that cannot be read is logged and dropped. The latest one is returned in a
 * one-element array, or an empty array if nothing parses.
 */
using PriraTor.Drawing.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery.SearchResultFilters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class NewestDateOnlyFilter : ISearchResultFilter
    {
        private readonly ILogger _logger;
        private readonly IDateConverter _dateConverter;

        public NewestDateOnlyFilter(ILogger logger, IDateConverter date_converter)
        {
            _logger = logger;
            _dateConverter = date_converter;
        }

        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            _logger.LogInformation("Filtering search results by newest date only");

            // Because OrderByDescending is stable, equal dates leave the earlier input result on
            // top.
            return search_results
                .Select(SearchResultToTuple)
                .Where(i => i.Item1 != null)
                .OrderByDescending(i => i.Item1)
                .Select(i => i.Item2)
                .Take(1)
                .ToArray();
        }

        private (DateTime?, DiscoverResult) SearchResultToTuple(DiscoverResult search_result)
        {
            // Standard DateTime parsing, which follows the current culture, is tried first. The
            // injected converter only sees text that parsing rejects.
            if (DateTime.TryParse(search_result.Text, out var result))
            {
                return (result, search_result);
            }

            // Fallback for text in other formats; a false return here drops the result.
            if (_dateConverter.ConvertDateUnknownFormat(search_result.Text, out var converted_date))
            {
                return (converted_date, search_result);
            }

            _logger.LogWarning($"Could not parse search result '{search_result.Text}' as date");
            return (null, search_result);
        }
    }
}
