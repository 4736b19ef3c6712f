/*
 * Resolves line-break placeholders in two passes. GetValue maps BR straight to the platform
 * newline but returns CBR unchanged as <<CBR>> and records that it saw one;
 * ReplaceLineEndingPlaceholders then turns those markers into newlines. The flag lives on the
 * instance, so both calls for one string must go to the same handler.
 */
using PriraTor.Primitives.Extensions;

namespace PriraTor.Placeholders
{
    using System;
    using System.Text.RegularExpressions;

    public class LineEndingPlaceholderHandler : IPlaceholderHandler
    {
        private bool _seenConditionalLineBreak;

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                case "BR":
                    return new ReplaceResult { Value = System.Environment.NewLine };
                case "CBR":
                    _seenConditionalLineBreak = true;
                    // Returning the marker itself defers the break to
                    // ReplaceLineEndingPlaceholders.
                    return new ReplaceResult { Value = $"<<{uppercase_placeholder_text}>>" };
                default:
                    // Null tells the caller this handler does not know the placeholder.
                    return null;
            }
        }

        public string ReplaceLineEndingPlaceholders(string value)
        {
            try
            {
                // Without the flag, markers are left as they are; with it, a trailing run is
                // dropped and each other run, e.g. "<<CBR>><<cbr>>", becomes one newline.
                if (!string.IsNullOrEmpty(value) && _seenConditionalLineBreak)
                {
                    // remove conditional line breaks from the end of the string as it doesn't matter.
                    value = Regex.Replace(value, "(<<cbr>>)+$", string.Empty, RegexOptions.IgnoreCase);
                    // replace all remaining cbr placeholders with the line break.
                    value = Regex.Replace(value, "(<<cbr>>)+", System.Environment.NewLine, RegexOptions.IgnoreCase);
                }
            }
            finally
            {
                // Clearing in finally resets the flag even if a regex call throws, so the next
                // string starts fresh.
                _seenConditionalLineBreak = false;
            }

            return value;
        }

        private static readonly string[] PLACEHOLDERS = new[] { "<<BR>>", "<<CBR>>" };

        /// <summary>
        /// Null returns false before the case-insensitive search for either marker.
        /// </summary>
        public static bool ContainsAny(string value)
        {
            if (value == null)
            {
                return false;
            }

            return value.ContainsAny(PLACEHOLDERS, StringComparison.OrdinalIgnoreCase);
        }
    }
}
