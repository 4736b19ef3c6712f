/*
 * Runs one page's content search results through validation and picks the match to report: either
 * a requested word instance or the page's first valid result. The caller's ProfileMatchCount is
 * read before validation and raised during it, so it holds the valid matches seen on earlier pages
 * and lets an instance number span pages. On failure the primary match is null, and valid_matches
 * also stays null when a specific instance was requested.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery;

public class MatchFromContentSearchResults
{
    private readonly ILogger _logger;
    private readonly DiscoveryValidationUtil _validationUtil;

    public MatchFromContentSearchResults(ILogger logger, DiscoveryValidationUtil validation_util)
    {
        _logger = logger;
        _validationUtil = validation_util;
    }

    public bool FindMatch(IReadOnlyList<DiscoverResult> search_results, ValidationOptions validation_options,
        int word_instance, bool word_instance_search_spans_pages,
        ProfileMatchCount profile_match_count, out DiscoverResult primary_match, out IEnumerable<DiscoverResult> valid_matches)
    {
        // Taken before this page's increments, so it counts only valid matches from earlier pages.
        var totalContentSearchMatches = profile_match_count.Value;

        // List of valid matches
        var validMatches = new List<DiscoverResult>();

        //Validate search results: get list of valid ones
        if (search_results is {Count: > 0})
        {
            foreach (var result in search_results)
            {
                _logger.LogInformation("Validating search result found at word index {WordIndex}, search result text = {Text}",
                    result.FoundAtWord, result.Text);
                if (_validationUtil.ValidateSearchResult(result, validation_options))
                {
                    _logger.LogInformation("Keeping validated search result");
                    validMatches.Add(result);

                    // Increment the number of validated matches found on the current file
                    profile_match_count.Value++;
                }
            }
        }

        //Find the best match based on word instance and search settings
        primary_match = null;
        valid_matches = null;

        if (word_instance > 0)
        {
            //Searching for a specific instance: find it if possible
            if (word_instance_search_spans_pages)
            {
                if (word_instance > totalContentSearchMatches)
                {
                    // Converts the cross-page instance to a 1-based position on this page:
                    // instance 5 with 3 earlier matches selects the second valid result here,
                    // element 1, while instance 3 or less lay on an earlier page and falls through
                    // to false.
                    var thisWordInstance = word_instance - totalContentSearchMatches;
                    if (thisWordInstance <= validMatches.Count)
                    {
                        _logger.LogInformation("Selecting search result #{ThisWordInstance} (word instance #{WordInstance} across search pages)",
                            thisWordInstance, word_instance);
                        primary_match = validMatches.ElementAt(thisWordInstance-1);
                        valid_matches = new[]{primary_match};
                        return true;
                    }
                }
            }
            else if (word_instance <= validMatches.Count)
            {
                _logger.LogInformation("Selecting search result instance #{WordInstance}", word_instance);
                primary_match = validMatches.ElementAt(word_instance-1);
                valid_matches = new[]{primary_match};
                return true;
            }
        }
        else
        {
            //Not searching for a specific word instance: just use this page's validated search results
            valid_matches = validMatches;
            // valid_matches was already set to the list, so an empty page still yields an empty
            // sequence rather than null.
            if (validMatches.Any())
            {
                primary_match = validMatches.First();
                return true;
            }
        }

        return false;
    }
}
