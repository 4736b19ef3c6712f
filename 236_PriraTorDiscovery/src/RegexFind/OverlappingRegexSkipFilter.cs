/*
 * Drops a find match when it overlaps any match of the skip regex, and logs the skipped text. Each
 * check scans the skip matches in order and stops at the first overlap.
 */
using System.Text.RegularExpressions;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;


namespace PriraTor.Discovery.RegexFind;

internal sealed class OverlappingRegexSkipFilter : IRegexMatchFilter
{
    private static readonly TimeSpan MatchTimeout = TimeSpan.FromSeconds(30);
    private readonly MatchCollection _skipRegexMatches;
    private readonly ILogger _logger;

    public OverlappingRegexSkipFilter(MatchCollection skip_regex_matches, ILogger logger)
    {
        _skipRegexMatches = skip_regex_matches;
        _logger = logger;
    }

    public bool ShouldSkip(Match find_match)
    {
        foreach (var skipRegexMatch in _skipRegexMatches)
        {
            if (MatchesOverlap((Match)skipRegexMatch, find_match))
            {
                _logger.LogInformation("Skipping regex match: {MatchText}", find_match.Value);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Take skip 5..8 (Index 5, Length 4) and find 7..11: start2 = 7 lies inside 5..8. Take find
    /// 2..10 containing skip 5..8: start1 = 5 lies inside 2..10, which the third test catches.
    /// </summary>
    private static bool MatchesOverlap(Match match1, Match match2)
    {
        var start1 = match1.Index;
        var stop1 = match1.Index + match1.Length - 1;

        var start2 = match2.Index;
        var stop2 = match2.Index + match2.Length - 1;

        if (start2.IsBetween(start1, stop1))
        {
            return true;
        }

        if (stop2.IsBetween(start1, stop1))
        {
            return true;
        }

        if (start1.IsBetween(start2, stop2))
        {
            return true;
        }

        return false;
    }
}
