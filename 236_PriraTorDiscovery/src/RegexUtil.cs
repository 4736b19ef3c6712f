/*
 * Wraps regex replace and match calls so that exceptions are logged and turned into a fallback
 * result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery
{
    public class RegexUtil
    {
        private readonly ILogger _logger;

        public RegexUtil(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Entries are read in pairs as find, replace, find, replace. For example, ["\s+", " ",
        /// "O", "0"] first collapses whitespace, then replaces each O. An empty find pattern skips
        /// its pair. A null list, or an exception at any step, returns the original input with no
        /// pair applied. An odd count with a non-empty last pattern fails in that way.
        /// </summary>
        public string ReplacePairs(string input, IReadOnlyList<string> regex_replace_pairs, RegexOptions options)
        {
            if (regex_replace_pairs == null)
            {
                return input;
            }

            try
            {
                var replaced = input;
                for (int i = 0; i < regex_replace_pairs.Count; i += 2)
                {
                    string findPattern = regex_replace_pairs[i];
                    if (!string.IsNullOrEmpty(findPattern))
                    {
                        var replacementPattern = regex_replace_pairs[i + 1] ?? string.Empty;
                        replaced = Regex.Replace(replaced, findPattern, replacementPattern, options);
                    }
                }

                return replaced;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return input;
            }
        }

        /// <summary>
        /// An invalid pattern or any other exception is logged and reported as no match.
        /// </summary>
        public bool IsMatchNoThrow(string input, string pattern, RegexOptions options)
        {
            try
            {
                return Regex.IsMatch(input, pattern, options);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
    }
}
