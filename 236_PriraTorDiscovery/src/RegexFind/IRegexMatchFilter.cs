/*
 * Declares a predicate that decides whether a regex match is dropped from the results.
 */
using System.Text.RegularExpressions;


namespace PriraTor.Discovery.RegexFind;

internal interface IRegexMatchFilter
{
    bool ShouldSkip(Match match);
}
