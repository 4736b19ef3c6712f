/*
 * Wraps a lazy sequence of regex matches. Every enumeration builds a new DiscoverResultEnumerator
 * over a new match enumerator, sharing the same filters, extractor and logger. Nothing is matched,
 * filtered or extracted until a caller iterates, so errors from those steps surface during
 * iteration.
 */
using System.Collections;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;


namespace PriraTor.Discovery.RegexFind;

internal sealed class DiscoverResultEnumerable : IEnumerable<DiscoverResult>
{
    private readonly IEnumerable<Match> _matches;
    private readonly IEnumerable<IRegexMatchFilter> _filters;
    private readonly DiscoverResultExtractor _resultExtractor;
    private readonly ILogger _logger;

    public DiscoverResultEnumerable
    (
        IEnumerable<Match> matches,
        IEnumerable<IRegexMatchFilter> filters,
        DiscoverResultExtractor result_extractor,
        ILogger logger
    )
    {
        _matches = matches;
        _filters = filters;
        _resultExtractor = result_extractor;
        _logger = logger;
    }

    private DiscoverResultEnumerator CreateEnumerator()
    {
        return new DiscoverResultEnumerator(_matches.GetEnumerator(), _filters, _resultExtractor, _logger);
    }

    public IEnumerator<DiscoverResult> GetEnumerator()
    {
        return CreateEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return CreateEnumerator();
    }
}
