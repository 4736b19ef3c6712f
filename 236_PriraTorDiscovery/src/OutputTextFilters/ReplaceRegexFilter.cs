/*
 * Rewrites output text with regex find-and-replace through RegexUtil, always ignoring case.
 */
using System.Text.RegularExpressions;


namespace PriraTor.Discovery.OutputTextFilters;

public class ReplaceRegexFilter : IOutputTextFilter
{
    private readonly RegexUtil _regexUtil;
    private readonly IReadOnlyList<string> _regexReplacePairs;

    /// <summary>
    /// The single-pair constructor passes the pattern and then the replacement, so this flat list
    /// alternates find patterns and replacements.
    /// </summary>
    public ReplaceRegexFilter(RegexUtil regex_util, IReadOnlyList<string> regex_replace_pairs)
    {
        _regexUtil = regex_util;
        _regexReplacePairs = regex_replace_pairs;
    }

    /// <summary>
    /// One pattern and its replacement.
    /// </summary>
    public ReplaceRegexFilter(RegexUtil regex_util, string find_pattern, string replacement)
        : this(regex_util, new[] { find_pattern, replacement })
    {
    }

    public string Filter(string input)
    {
        return _regexUtil.ReplacePairs(input, _regexReplacePairs, RegexOptions.IgnoreCase);
    }
}
