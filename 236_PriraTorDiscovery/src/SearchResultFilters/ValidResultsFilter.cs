using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery.SearchResultFilters
{
    /// <summary>
    /// Lazily passes on only the results that the validation utility accepts under the given
    /// options, keeping their input order. Each result's word index and text are logged before it
    /// is checked, and rejected results are dropped without a further log line.
    /// </summary>
    internal sealed class ValidResultsFilter : ISearchResultFilter
    {
        private readonly DiscoveryValidationUtil _validator;
        private readonly ValidationOptions _options;
        private readonly ILogger _logger;

        public ValidResultsFilter(DiscoveryValidationUtil validator, ValidationOptions options, ILogger logger)
        {
            _validator = validator;
            _options = options;
            _logger = logger;
        }

        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            foreach (var discoverResult in search_results)
            {
                _logger.LogInformation("Validating search result found at word index {WordIndex}, search result text = {Text}", discoverResult.FoundAtWord, discoverResult.Text);

                // Validation runs one result at a time as the sequence is pulled, so the checks
                // and logs happen only when a later filter or caller enumerates it.
                if (_validator.ValidateSearchResult(discoverResult, _options))
                {
                    _logger.LogInformation("Keeping validated search result");

                    yield return discoverResult;
                }
            }
        }
    }
}
