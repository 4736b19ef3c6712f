/*
 * Lazily yields only the result at a 1-based position in the input, and stops enumerating once it
 * is reached.
 */
namespace PriraTor.Discovery.SearchResultFilters
{
    using System.Collections.Generic;
    using Microsoft.Extensions.Logging;
    using RegexFind;

    internal sealed class ResultInstanceSelector : ISearchResultFilter
    {
        private readonly int _wordInstance;
        private readonly ILogger _logger;

        public ResultInstanceSelector(int word_instance, ILogger logger)
        {
            _wordInstance = word_instance;
            _logger = logger;
        }

        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            var current_search_result = 0;

            foreach (var result in search_results)
            {
                current_search_result++;

                // Counting starts at 1, so instance 1 picks the first result; instance 3 over five
                // results returns the third. Zero, negative or out-of-range instances yield
                // nothing.
                if (current_search_result == _wordInstance)
                {
                    _logger.LogInformation("Selecting search result instance #{WordInstance}", _wordInstance);
                    yield return result;
                    break;
                }
            }
        }
    }
}
