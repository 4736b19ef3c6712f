/*
 * Checks whether text contains any configured skip string. Placeholders in the skip strings are
 * replaced once, at construction. Matching is case-insensitive under the current culture and stops
 * at the first hit, which is logged.
 */
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Recognition.Discovery
{
    public class TextContainsSkipString
    {
        readonly ILogger _logger;
        readonly IReadOnlyList<string> _skipStrings;

        public TextContainsSkipString(ILogger logger, IList<string> skip_strings, PlaceholderReplacer placeholder_replacer)
        {
            _logger = logger;
            // A null list is treated as empty. Entries that become null or empty after replacement
            // are dropped, because an empty string would otherwise match any input.
            _skipStrings = (skip_strings ?? Array.Empty<string>())
                .Select(s => placeholder_replacer.Replace(s))
                .Where(s => !string.IsNullOrEmpty(s))
                .ToArray();
        }

        public bool Evaluate(string input_text)
        {
            // Null or empty input never matches, so it returns false.
            if (!string.IsNullOrEmpty(input_text))
            {
                foreach (var string_to_skip in _skipStrings)
                {
                    if (input_text.Contains(string_to_skip, StringComparison.CurrentCultureIgnoreCase))
                    {
                        _logger.LogInformation("Text contains skip string '{SkipString:l}'", string_to_skip);
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
