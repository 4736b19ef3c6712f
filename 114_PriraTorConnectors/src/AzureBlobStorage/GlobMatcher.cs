/*
 * Matches names against glob patterns by turning each one into an anchored, case-insensitive
 * regex. A name matches if any pattern does, so an empty pattern list matches nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.AzureBlobStorage
{
    internal class GlobMatcher
    {
        readonly string[] _regexPatterns;

        public GlobMatcher(IEnumerable<string> patterns)
        {
            _regexPatterns = patterns
                .Select(ConvertToGlobToRegexPattern)
                .ToArray();
        }

        /// <summary>
        /// Only * and ? are wildcards. For example, "*.pdf" becomes ^.*\.pdf$, where .* also spans
        /// '/', and brackets stay literal.
        /// </summary>
        static string ConvertToGlobToRegexPattern(string glob)
        {
            // Glob - https://en.wikipedia.org/wiki/Glob_(programming)

            var escapedGlob = Regex.Escape(glob)
                .Replace("\\*", ".*")
                .Replace("\\?", ".");
            return "^" + escapedGlob + "$";
        }

        public bool IsMatch(string name)
        {
            return _regexPatterns.Any(pattern => Regex.IsMatch(name, pattern, RegexOptions.IgnoreCase));
        }
    }
}
