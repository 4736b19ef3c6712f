/*
 * Picks a result by its position across several calls, using a shared counter that each enumerated
 * result increments. If earlier calls left the counter at 2 and the instance is 4, the second
 * result of this call is chosen.
 */
namespace PriraTor.Discovery.SearchResultFilters
{
    using System.Collections.Generic;
    using Microsoft.Extensions.Logging;
    using RegexFind;

    internal sealed class ResultInstanceSpanningPagesSelector : ISearchResultFilter
    {
        private readonly ProfileMatchCount _profileMatchCount;
        private readonly int _wordInstance;
        private readonly ILogger _logger;

        public ResultInstanceSpanningPagesSelector(ProfileMatchCount profile_match_count, int word_instance, ILogger logger)
        {
            _profileMatchCount = profile_match_count;
            _wordInstance = word_instance;
            _logger = logger;
        }

        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            var current_search_result = 0;

            foreach (var result in search_results)
            {
                // The counter is raised before the comparison and only for results actually
                // enumerated. Enumeration stops at the match, so later results are never counted,
                // and nothing is counted until the returned sequence is enumerated.
                _profileMatchCount.Value++;
                current_search_result++;

                if (_profileMatchCount.Value == _wordInstance)
                {
                    // current_search_result is the position within this call alone, logged next to
                    // the overall instance number.
                    _logger.LogInformation("Selecting search result #{ThisWordInstance} (word instance #{WordInstance} across search pages)", current_search_result, _wordInstance);
                    yield return result;
                    break;
                }
            }
        }
    }
}
