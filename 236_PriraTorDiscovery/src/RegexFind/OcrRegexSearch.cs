/*
 * Runs a case-insensitive find regex over the OCR lines joined by newlines and returns the matches
 * as DiscoverResults. Matches can be ordered by position for Up or Down. A non-blank skip regex
 * drops find matches that overlap any of its matches, and an optional contains-skip-string check
 * can drop others. The returned enumerable does the filtering and word extraction only when
 * iterated.
 */
using System.Text.RegularExpressions;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.Discovery;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;


namespace PriraTor.Discovery.RegexFind;

public class OcrRegexSearch
{
    /// <summary>
    /// Each regex match attempt is limited to this duration and throws RegexMatchTimeoutException
    /// when it runs longer.
    /// </summary>
    private static readonly TimeSpan MatchTimeout = TimeSpan.FromSeconds(30);
    private readonly ILogger _logger;

    public OcrRegexSearch(ILogger logger)
    {
        _logger = logger;
    }

    public IEnumerable<DiscoverResult> FindMatches(
        OcrLineList search_text_lines,
        string find_regex,
        SearchDirections search_direction,
        string? skip_regex,
        IOutputTextFilter output_text_filter,
        TextContainsSkipString? contains_skip_string = null)
    {
        try
        {
            // Newline joining is what DiscoverResultExtractor relies on to map character positions
            // back to words.
            var searchText = search_text_lines.GetText("\n", false);
            _logger.LogInformation("Detecting find regex matches in search text");
            var matchesQuery = Regex
                .Matches(searchText, find_regex, RegexOptions.IgnoreCase, MatchTimeout)
                .OfType<Match>();


            // Up puts matches lower in the text first. Down and every other direction end up in
            // ascending position order, because the regex engine already yields matches left to
            // right.
            matchesQuery = search_direction switch
            {
                SearchDirections.Up => matchesQuery.OrderByDescending(match => match.Index),
                SearchDirections.Down => matchesQuery.OrderBy(match => match.Index),
                _ => matchesQuery
            };

            var filters = new List<IRegexMatchFilter>();

            if (!string.IsNullOrWhiteSpace(skip_regex))
            {
                _logger.LogInformation("Detecting skip regex matches in search text");
                var skipRegexMatches = Regex.Matches(searchText, skip_regex,
                    RegexOptions.IgnoreCase, MatchTimeout);

                filters.Add(new OverlappingRegexSkipFilter(skipRegexMatches, _logger));
            }

            if (contains_skip_string != null)
            {
                filters.Add(new ContainsStringSkipFilter(contains_skip_string));
            }

            var resultExtractor = new DiscoverResultExtractor(search_text_lines, searchText, output_text_filter);
            // Only setup runs inside this try. Errors raised while matching or extracting surface
            // when the caller iterates.
            return new DiscoverResultEnumerable(matchesQuery, filters, resultExtractor, _logger);

        }
        catch (Exception ex)
        {
            // An invalid find or skip pattern throws during setup, so the caller gets an empty
            // sequence after the error is logged.
            _logger.LogError("{ex}", ex);
            return [];
        }
    }


    /// <summary>
    /// Each match is treated as running from Index to its last character at Index + Length - 1. The
    /// three tests cover partial overlap at either end and one match containing the other.
    /// </summary>
    private static bool RegexMatchesOverlap(Match match1, Match match2)
    {
        var overlap = false;

        var start1 = match1.Index;
        var stop1 = match1.Index + match1.Length - 1;

        var start2 = match2.Index;
        var stop2 = match2.Index + match2.Length - 1;

        if (start2.IsBetween(start1, stop1))
        {
            overlap = true; // start 2 sits between start1 and stop1
        }
        else if (stop2.IsBetween(start1, stop1))
        {
            overlap = true; // stop 2 sits between start1 and stop1
        }
        else if (start1.IsBetween(start2, stop2))
        {
            overlap = true; // start1 sits between start2 and stop2
        }

        return overlap;
    }
}
