/*
 * Fills {name} placeholders in a text with values read from a record object and formatted as text.
 */
using System;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ZenviNix
{
    internal static class RecordPlaceholderReplacer
    {
        /// <summary>
        /// Matches a brace pair that holds one or more characters other than '}', so "{}" and an
        /// unclosed "{id" are left as written.
        /// </summary>
        private static readonly Regex _regex = new Regex("\\{(?<name>[^\\}]+)\\}");

        public static string Replace(string input_text, object record)
        {
            if (string.IsNullOrEmpty(input_text))
            {
                return input_text;
            }

            return _regex.Replace(input_text, (match) => GetPlaceholderValue(match, record));
        }

        private static string GetPlaceholderValue(Match match, object record)
        {
            var propertyReader = new PriraTor.WebApps.Connectors.Common.InstancePropertyReader(match.Groups["name"].Value);
            var value = propertyReader.ReadValue(record);

            // Booleans become True or False, and DateTime values take a 24-hour year-month-day
            // hour:minute:second form; any other value uses ToString.
            return value switch
            {
                bool boolValue => boolValue ? "True" : "False",
                DateTime dateTime => dateTime.ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss"),
                _ => value?.ToString()
            };
        }
    }
}
