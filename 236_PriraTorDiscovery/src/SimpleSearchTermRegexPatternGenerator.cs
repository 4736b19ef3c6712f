/*
 * Turns a simple search term into a regex pattern according to the profile's settings. The term is
 * either used as-is, escaped and optionally split into alternatives, or escaped and padded so that
 * it matches the whole surrounding token.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;

namespace PriraTor.Discovery
{
    public class SimpleSearchTermRegexPatternGenerator
    {
        private readonly DiscoveryProfileConfiguration _profile;

        public SimpleSearchTermRegexPatternGenerator(DiscoveryProfileConfiguration profile)
        {
            _profile = profile;
        }

        public string Generate(string search_term)
        {
            // The raw-regex setting is checked first, so it takes precedence over the ODBC
            // population setting.
            if (_profile.UseDiscoveryOdbcSearchStringsAsRegex)
            {
                return search_term;
            }

            if (_profile.PopulateDiscoverySearchStringsUsingODBC)
            {
                return EscapeAndGroupSearchTermParts(search_term);
            }
            else
            {
                var searchTermRegexPattern = EscapeAndGroupSearchTermParts(search_term);
                // The \S* on both sides extends the match to the whole token without whitespace,
                // so "voice" matches all of "Invoice#12".
                return  @"\S*" + searchTermRegexPattern + @"\S*";
            }
        }

        private string EscapeAndGroupSearchTermParts(string search_term)
        {
            if (string.IsNullOrEmpty(_profile.SimpleSearchStringDelimiters))
            {
                return Regex.Escape(search_term);
            }

            // Each delimiter character splits the term and empty parts are dropped. With delimiter
            // ",", "a.b,c" becomes the escaped alternatives (a\.b|c).
            var searchTermParts = search_term
                .Split(_profile.SimpleSearchStringDelimiters.ToArray(), System.StringSplitOptions.RemoveEmptyEntries)
                .Select(Regex.Escape)
                .ToArray();

            return GroupPatternsOrSingle(searchTermParts);
        }

        private static string GroupPatternsOrSingle(System.Collections.Generic.IList<string> patterns)
        {
            if (patterns.Count > 1)
            {
                return $"({string.Join("|", patterns)})";
            }
            else
            {
                // A single part is returned ungrouped. A term made only of delimiters leaves no
                // parts and yields null.
                return patterns.FirstOrDefault();
            }
        }
    }
}
