/*
 * Keeps older date and time placeholders working: S3 and (DATE PROCESSED) give the current date,
 * and S4 and (TIME PROCESSED) give the current time. Each comes either in a fixed compact form or,
 * with a parenthesised suffix, through PlaceholderFormatter. Every match logs a warning that
 * points to NOW, so each replacement shows in the log. GetValue returns null for text it does not
 * recognise.
 */
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Placeholders
{
    public class LegacyBackwardsCompatibilityDateTimePlaceholderHandler : IPlaceholderHandler
    {
        private readonly ILogger _logger;

        public LegacyBackwardsCompatibilityDateTimePlaceholderHandler(ILogger logger)
        {
            _logger = logger;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                // ----------------------------------------
                case "S3":
                case "(DATE PROCESSED)":
                    // The warning is written on every replacement, not once, so a template that
                    // uses the name many times writes many warnings.
                    _logger.LogWarning("Replacing placeholder '" + placeholder_text + "' with current date for backwards compatibility - use the <<NOW>> placeholder to avoid this warning");
                    // Eight digits, year then month then day, with no separators.
                    return new ReplaceResult() { Value = DateTime.Now.ToString("yyyyMMdd") };


                case "S4":
                case "(TIME PROCESSED)":
                    _logger.LogWarning("Replacing placeholder '" + placeholder_text + "' with current time for backwards compatibility - use the <<NOW>> placeholder to avoid this warning");
                    // Six digits on a 24-hour clock, hours then minutes then seconds, with no
                    // separators.
                    return new ReplaceResult() { Value = DateTime.Now.ToString("HHmmss") };
            }

            // ----------------------------------------
            if (uppercase_placeholder_text.StartsWith("S3("))
            {
                _logger.LogWarning("Replacing placeholder '" + placeholder_text + "' with current date for backwards compatibility - use the <<NOW>> placeholder to avoid this warning");
                // The formatter's result is unwrapped with ?.Value and wrapped again, so a null
                // from the formatter still becomes a non-null ReplaceResult with a null Value, and
                // the placeholder counts as handled here.
                return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(DateTime.Now, placeholder_text, "S3(", ")")?.Value };
            }

            // ----------------------------------------
            if (uppercase_placeholder_text.StartsWith("(DATE PROCESSED)("))
            {
                _logger.LogWarning("Replacing placeholder '" + placeholder_text + "' with current date for backwards compatibility - use the <<NOW>> placeholder to avoid this warning");
                return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(DateTime.Now, placeholder_text, "(DATE PROCESSED)(", ")")?.Value };
            }


            if (uppercase_placeholder_text.StartsWith("S4("))
            {
                _logger.LogWarning("Replacing placeholder '" + placeholder_text + "' with current time for backwards compatibility - use the <<NOW>> placeholder to avoid this warning");
                // The time forms use the same date formatter on the current moment, so the format
                // in the parentheses alone decides which parts appear.
                return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(DateTime.Now, placeholder_text, "S4(", ")")?.Value };
            }

            // ----------------------------------------
            if (uppercase_placeholder_text.StartsWith("(TIME PROCESSED)("))
            {
                _logger.LogWarning("Replacing placeholder '" + placeholder_text + "' with current time for backwards compatibility - use the <<NOW>> placeholder to avoid this warning");
                return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(DateTime.Now, placeholder_text, "(TIME PROCESSED)(", ")")?.Value };
            }

            return null;
        }

        // ----------------------------------------
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            // Both are defined only for the External and Internal scopes, unlike the All scope the
            // other handlers use.
            return new[]
            {
                new PlaceholderDefinition("S3", "Date Processed", scopes: PlaceholderScopes.External | PlaceholderScopes.Internal),
                new PlaceholderDefinition("S4", "Time Processed", scopes: PlaceholderScopes.External | PlaceholderScopes.Internal),
            };
        }
    }
}
