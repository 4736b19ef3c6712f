using PriraTor.Placeholders;

namespace PriraTor.Core.Placeholders
{
    /// <summary>
    /// Converts between short placeholder ids and their bracketed descriptions, keeping any
    /// trailing format section unchanged.
    /// </summary>
    internal static class SystemPlaceholderNames
    {
        static (string short_name, string format) ExtractShortNameAndFormat(string placeholder_text)
        {
            // Example: "(Time)(h:mm tt)" should return the tuple ("(Time)", "(h:mm tt)")
            // Example: "(Time)" should return the tuple ("(Time)", null)
            // The first opening bracket is ignored as short placeholder names can start with an open bracket

            int index_of_start_of_format_section = placeholder_text.IndexOf('(', 1);
            if (index_of_start_of_format_section < 0)
                return (placeholder_text, null);

            // "(Time)(h:mm tt)" splits at index 6 into "(Time)" and "(h:mm tt)".
            return (placeholder_text[0..index_of_start_of_format_section], placeholder_text[index_of_start_of_format_section..]);
        }

        public static string GetLongName(string placeholder_text, PlaceholderDefinitions placeholder_definitions)
        {
            // Eg placeholder text of (CS1RecognisedText_Date)(g) should return (YYYYMMDD)(g)

            var (short_name, format) = ExtractShortNameAndFormat(placeholder_text);

            // The whole short name, including any leading bracket, is the lookup key; null is
            // returned when no definition matches.
            var definition = placeholder_definitions.ByIdOrDefault(short_name);
            if (definition != null)
                return "(" + definition.Description + ")" + format;

            return null;
        }

        /// <summary>
        /// Assumes the text starts with "(" and the name part ends with ")"; both are stripped from
        /// the long name.
        /// </summary>
        static (string long_name, string format) ExtractLongNameAndFormat(string placeholder_text)
        {
            // "(Time)(h:mm tt)" will return ("Time", "(h:mm tt)")
            // "(Time)" will return (Time, null)

            // The first opening bracket is ignored as long placeholder names can start with an open bracket
            int index_of_start_of_format_section = placeholder_text.IndexOf('(', 1);
            if (index_of_start_of_format_section < 0)
                return (placeholder_text[1..^1], null);

            // Dropping one extra character before the format section strips the closing bracket:
            // "(Time)(g)" gives "Time" and "(g)".
            return (placeholder_text[1..(index_of_start_of_format_section - 1)], placeholder_text[index_of_start_of_format_section..]);
        }

        /// <summary>
        /// Returns null for text that does not start with a bracket or whose description is
        /// unknown.
        /// </summary>
        public static string GetShortName(string placeholder_text, PlaceholderDefinitions placeholder_definitions)
        {
            // e.g. "(YYYYMMDD)(g)" should return "(CS1RecognisedText_Date)(g)"

            if (!placeholder_text.StartsWith("("))
                return null;

            var (long_name, format) = ExtractLongNameAndFormat(placeholder_text);

            var definition = placeholder_definitions.ByDescriptionOrDefault(long_name);
            if (definition != null)
                return definition.Id + format;

            return null;

        }
    }
}
