/*
 * Walks regex matches, passes over any match that a filter flags, and turns the next kept match
 * into a DiscoverResult through the extractor. Current is set only by MoveNext, so reading it
 * before the first MoveNext or after the end throws InvalidOperationException.
 */
using System.Collections;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;


namespace PriraTor.Discovery.RegexFind;

internal sealed class DiscoverResultEnumerator : IEnumerator<DiscoverResult>
{
    private readonly IEnumerator<Match> _matchEnumerator;
    private readonly IEnumerable<IRegexMatchFilter> _filters;
    private readonly DiscoverResultExtractor _resultExtractor;
    private readonly ILogger _logger;

    private DiscoverResult? _current;

    public DiscoverResultEnumerator
    (
        IEnumerator<Match> match_enumerator,
        IEnumerable<IRegexMatchFilter> filters,
        DiscoverResultExtractor result_extractor,
        ILogger logger
    )
    {
        _matchEnumerator = match_enumerator;
        _filters = filters;
        _resultExtractor = result_extractor;
        _logger = logger;
    }

    public DiscoverResult Current => _current ?? throw new InvalidOperationException();

    object IEnumerator.Current => _current ?? throw new InvalidOperationException();

    public bool MoveNext()
    {
        while (_matchEnumerator.MoveNext())
        {
            var match = _matchEnumerator.Current;
            // Any stops at the first filter that asks to skip. With no filters, every match is
            // kept.
            if (!_filters.Any(filter => filter.ShouldSkip(match)))
            {
                _current = _resultExtractor.ExtractFromMatch(match);
                return true;
            }
        }

        // Clearing the result here makes Current throw once the matches are exhausted.
        _current = null;
        return false;
    }

    public void Reset()
    {
        // Only the match enumerator is reset; the last result stays in Current until the next
        // MoveNext.
        _matchEnumerator.Reset();
    }

    public void Dispose()
    {
        _matchEnumerator.Dispose();
    }
}
