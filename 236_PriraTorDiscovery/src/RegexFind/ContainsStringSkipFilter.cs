/*
 * Adapts a TextContainsSkipString check to the regex-match filter interface: a match is skipped
 * exactly when that check returns true for the match's full text.
 */
using System.Text.RegularExpressions;
using PriraTor.Recognition.Discovery;

namespace PriraTor.Discovery.RegexFind
{
    internal sealed class ContainsStringSkipFilter : IRegexMatchFilter
    {
        private readonly TextContainsSkipString _textContainsFilter;

        public ContainsStringSkipFilter(TextContainsSkipString text_contains_filter)
        {
            _textContainsFilter = text_contains_filter;
        }

        public bool ShouldSkip(Match match)
        {
            return _textContainsFilter.Evaluate(match.Value);
        }
    }
}
