/*
 * Fills text templates such as "{Name}" or "{Size(0.0)}" with property values read from an object.
 * Replace finds each brace pair, splits an optional trailing bracketed format off the property
 * path, and hands both to GetFormattedObjectPropertyValue, which reads the value with
 * InstancePropertyReader. Drive values become a combined IdHandler id, and decimal or double
 * values use the given format or "0.00". ExtractFormatProperties runs the same brace scan but
 * returns only the property paths.
 */
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common
{
    public class ObjectPlaceholderReplacer
    {
        public static string Replace(ILogger context, string value_format, object query_object)
        {
            MatchEvaluator me = (match) =>
            {
                string expr = match.Groups[1].Value;
                string user_format = "";

                if (expr.Contains("("))
                {
                    // Example: "Size(0.0)" gives user_format "0.0" and expr "Size". If the
                    // expression does not end in a bracketed part, neither pattern matches and
                    // both variables keep the whole text.
                    user_format = Regex.Replace(expr, @"^.*?\(([^\)]+)\)$", @"$1");
                    expr = Regex.Replace(expr, @"^(.*?)\([^\)]+\)$", @"$1");
                }

                return GetFormattedObjectPropertyValue(context, query_object, expr, user_format);
            };

            // A null template is treated as empty, and each placeholder runs from "{" to the next
            // "}".
            return Regex.Replace(value_format ?? string.Empty, @"\{([^\}]+)\}", me, RegexOptions.IgnoreCase);
        }

        public static List<string> ExtractFormatProperties(ILogger context, string value_format)
        {
            var results = new List<string>();

            var me = Regex.Matches(value_format ?? string.Empty, @"\{([^\}]+)\}", RegexOptions.IgnoreCase);

            for (int i = 0; i < me.Count; i++)
            {
                var match = me[i];
                string expr = match.Groups[1].Value;

                if (expr.Contains("("))
                {
                    expr = Regex.Replace(expr, @"^(.*?)\([^\)]+\)$", @"$1");
                }

                results.Add(expr);
            }

            return results;
        }

        public static string GetPropertyName(string property_name)
        {
            var rx = new Regex(@"^[^\(]+");

            // Returns the text before the first "(", so "Size(0.0)" gives "Size". A name that
            // starts with "(" gives an empty string.
            return rx.Match(property_name).Value;
        }

        public static string GetUserFormat(string property_name)
        {
            // Returns the bracket content only when ")" ends the name, so "Size(0.0)" gives "0.0".
            // Otherwise it returns an empty string.
            var rx = new Regex(@"(?<=\()[^\)]+(?=\)$)");

            return rx.Match(property_name).Value;
        }

        public static string? GetFormattedObjectPropertyValue(ILogger logger, object input_object, string property_name, string user_format)
        {
            object? value = null;

            try
            {
                value = new InstancePropertyReader(property_name).ReadValue(input_object);
                if (value != null)
                {
                    if (value is Drive drv)
                    {
                        // Passes the owner user id, drive id and root item id to
                        // IdHandler.Serialise, so a missing piece gives a shorter id or null.
                        value = IdHandler.Serialise(drv?.Owner?.User?.Id, drv?.Id, drv?.Root?.Id);
                    }
                    else if (value is decimal dec_value)
                    {
                        if (string.IsNullOrEmpty(user_format))
                            user_format = "0.00";

                        // Formats with the current culture, so 3.14159m with "0.00" gives "3.14"
                        // where "." is the decimal separator.
                        value = dec_value.ToString(user_format);
                    }
                    else if (value is double dbl_value)
                    {
                        if (string.IsNullOrEmpty(user_format))
                            user_format = "0.00";

                        value = dbl_value.ToString(user_format);
                    }
                }
            }
            catch (Exception ex)
            {
                // value keeps whatever it held when the exception was thrown, so a failed format
                // still returns the raw number's text.
                logger.LogWarning(ex, ex.ToString());
            }

            return value?.ToString();
        }
    }
}
