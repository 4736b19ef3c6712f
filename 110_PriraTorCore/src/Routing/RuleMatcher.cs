/*
 * Picks the first enabled rule, in configured order, whose include keywords occur in the input
 * text and whose exclude keywords do not, and returns that rule's index along with the matched
 * include keywords. The static MatchRule builds a short-lived instance holding the route settings
 * and logger, then the instance MatchRule collapses whitespace in the text and tests each rule
 * except the unmatched one. Keyword search is a case-insensitive substring search; in wildcard
 * mode a keyword ending in '*' loses its wildcards and its search starts after its leading '?'
 * count. An unsupported routing type, no match, or any exception yields the unmatched rule index.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

/// <summary>
/// This class performs the mapping from the text block to
/// a rule.
/// It will return the index of the rule it mapped to or the UnMatched index.
/// </summary>
internal sealed class RuleMatcher
{
    /// <summary>
    /// Only reachable through the static MatchRule, so each call works on its own instance.
    /// </summary>
    private RuleMatcher(RouteConfiguration route_settings, ILogger logger)
    {
        _routeSettings = route_settings;
        _logger = logger;
    }

    /// <summary>
    /// Holds the keyword as configured, wildcards included, and the absolute position where it was
    /// found; only KeywordText is read here.
    /// </summary>
    private class KeywordMatch
    {
        public required string KeywordText { get; init; }
        public required int FountAt { get; init; }
    }

    internal static int MatchRule(RouteConfiguration route_settings, string input_text, out string matched_words, ILogger logger)
    {
        return new RuleMatcher(route_settings, logger).MatchRule(input_text, out matched_words);
    }

    /// <summary>
    /// Every run of tabs, CR, LF or other whitespace becomes one space and the ends are trimmed,
    /// with null read as empty; "a\r\n  b " becomes "a b", so the keyword "a b" still matches
    /// across a line break.
    /// </summary>
    private string CleanInputText(string input_text) => Regex.Replace(input_text ?? string.Empty, "[\\t\\r\\n\\s]+", " ", RegexOptions.IgnoreCase).Trim();

    /// <summary>
    /// Any other routing type makes MatchRule return the unmatched index without looking at any
    /// rule.
    /// </summary>
    private bool IsRouteTypeSupported =>
        _routeSettings.RoutingType switch
        {
            RoutingModes.ContentMatching or RoutingModes.WildcardMatching or RoutingModes.KfiDataMatching => true,
            _ => false
        };

    public int MatchRule(string input_text, out string matched_words)
    {
        matched_words = string.Empty;

        try
        {
            if (IsRouteTypeSupported)
            {
                input_text = CleanInputText(input_text);
                // The unmatched rule is the fallback destination, so it is skipped in the loop and
                // never wins by keywords.
                var default_rule_index = RuleQueries.GetUnmatchedRuleIndex(_routeSettings);

                // Rule order is priority: the first rule that passes is returned and later rules
                // are not checked.
                for (var rule_index = 0; rule_index < _routeSettings.RoutingRules.Count; rule_index++)
                {
                    if (rule_index != default_rule_index)
                    {
                        var rule_settings = _routeSettings.RoutingRules[rule_index];

                        // Disabled rules are skipped first, and include keywords are only searched
                        // when the exclude check did not hit, so matches is only read after a
                        // successful include match.
                        if (!rule_settings.DisableRule &&
                            !MatchExcludeKeywords(rule_settings, input_text) &&
                            MatchIncludeKeywords(rule_settings, input_text, out var matches))
                        {
                            // Lists exactly the include keywords counted up to the minimum, e.g.
                            // "invoice,total".
                            matched_words = string.Join(",", matches.Select(i => i.KeywordText));
                            return rule_index;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The error is logged and control falls through to the unmatched index, with
            // matched_words left empty.
            _logger.LogError("{ex}",ex);
        }

        // No match found, return the unmatch path
        return RuleQueries.GetUnmatchedRuleIndex(_routeSettings);
    }

    /// <summary>
    /// True when at least ExcludeMinMatch exclude keywords occur; an empty exclude list or a
    /// minimum of zero or less never excludes.
    /// </summary>
    private bool MatchExcludeKeywords(RouteRuleConfiguration rule_settings, string input_text)
    {
        var keywords = (rule_settings.ExcludeKeyWords ?? []).ToArray();
        var minimum_match_count = rule_settings.ExcludeMinMatch;

        if (keywords.Any() && minimum_match_count > 0)
        {
            List<KeywordMatch>? unexpected_result = null;

            if (MatchKeywords(input_text, keywords, minimum_match_count, out unexpected_result))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An empty include list never matches, and neither does a minimum of zero or less, because
    /// MatchKeywords needs a positive minimum to return true.
    /// </summary>
    private bool MatchIncludeKeywords(RouteRuleConfiguration rule_settings, string input_text, out List<KeywordMatch> include_matches)
    {
        include_matches = [];

        var keywords = (rule_settings.IncludeKeyWords ?? []).ToArray();
        var minimum_match_count = rule_settings.IncludeMinMatch;

        if (keywords.Any() &&
            MatchKeywords(input_text, keywords, minimum_match_count, out include_matches))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans keywords in order and stops as soon as the found count reaches the minimum, so on
    /// success matches holds exactly that many entries. Example: keywords [a, b, c], minimum 2,
    /// text containing a and c: a gives 1, b is missing, c gives 2, returning true with [a, c].
    /// </summary>
    private bool MatchKeywords(string input_text, IEnumerable<string> keywords, int minimum_match_count, out List<KeywordMatch> matches)
    {
        matches = [];

        for (var keyword_index = 0; keyword_index < keywords.Count(); keyword_index++)
        {
            var keyword = keywords.ElementAt(keyword_index);
            var keyword_match_result = FindKeywordMatch(input_text, keyword);

            if (keyword_match_result is not null)
            {
                matches.Add(keyword_match_result);
            }

            if (minimum_match_count > 0 && matches.Count() >= minimum_match_count)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Outside WildcardMatching mode, '*' and '?' are searched as literal characters.
    /// </summary>
    private bool AllowWildcards => _routeSettings.RoutingType == RoutingModes.WildcardMatching;
    /// <summary>
    /// Only a trailing '*' turns on wildcard handling; a keyword with leading '?' but no trailing
    /// '*' is searched literally.
    /// </summary>
    private bool HasWildcard(string keyword) => keyword.EndsWith("*", StringComparison.CurrentCultureIgnoreCase);

    /// <summary>
    /// Strips every '?' and '*' wherever it stands, not just at the ends.
    /// </summary>
    private string RemoveWildcards(string keyword) => keyword.Replace("?", string.Empty).Replace("*", string.Empty);

    private KeywordMatch? FindKeywordMatch(string input_text, string keyword)
    {
        if (AllowWildcards && HasWildcard(keyword))
        {
            // Example: "??AB*" has 2 leading '?' and strips to "AB"; the text must be at least 4
            // characters long, and "AB" is searched from index 2 onward, so it may occur anywhere
            // after the first two characters.
            var count_of_leading_question_marks = keyword.TakeWhile(c => c.Equals('?')).Count();
            var keyword_without_wildcards = RemoveWildcards(keyword);

            // Check for a keyword match starting at the point where the leading "?"s end
            if (count_of_leading_question_marks + keyword_without_wildcards.Length <= input_text.Length)
            {
                // found_at is the position in the whole text, not an offset from the start index.
                var found_at = input_text.IndexOf(keyword_without_wildcards, count_of_leading_question_marks, StringComparison.CurrentCultureIgnoreCase);

                if (found_at > -1)
                {
                    return new KeywordMatch
                    {
                        KeywordText = keyword,
                        FountAt = found_at
                    };
                }
            }
        }
        else
        {
            // A plain substring search, so "cat" matches inside "concatenate".
            var found_at = input_text.IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase);

            if (found_at > -1)
            {
                return new KeywordMatch
                {
                    KeywordText = keyword,
                    FountAt = found_at
                };
            }
        }

        // Null means not found; MatchKeywords then leaves the count unchanged.
        return null;
    }
    readonly RouteConfiguration _routeSettings;
    readonly ILogger _logger;
}
