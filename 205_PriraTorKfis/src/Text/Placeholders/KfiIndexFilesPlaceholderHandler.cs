using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Text.Placeholders
{
    /// <summary>
    /// Resolves INDEXFILE and (OUTPUT INDEX FILE PATH) placeholders against the output index file
    /// paths, with an optional 1-based number and an optional format in parentheses.
    /// </summary>
    public class KfiIndexFilesPlaceholderHandler : IPlaceholderHandler
    {
        private readonly string[] _indexFilePaths;

        public KfiIndexFilesPlaceholderHandler(string[] index_file_paths)
        {
            _indexFilePaths = index_file_paths;
        }

        /// <inheritdoc />
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Null or empty path arrays leave the placeholder unhandled, so a later handler may
            // still claim it.
            if (uppercase_placeholder_text.StartsWith("INDEXFILE") && _indexFilePaths?.Any() == true)
            {
                return GetIndexFileValue("INDEXFILE", placeholder_text, uppercase_placeholder_text);
            }

            if (uppercase_placeholder_text.StartsWith("(OUTPUT INDEX FILE PATH)") && _indexFilePaths?.Any() == true)
            {
                return GetIndexFileValue("(OUTPUT INDEX FILE PATH)", placeholder_text, uppercase_placeholder_text);
            }

            return null;
        }

        private ReplaceResult GetIndexFileValue(string placeholder_name, string placeholder_text, string uppercase_placeholder_text)
        {
            // Extract the optional numeric data separately
            // e.g. <<INDEXFILE123>>
            var number_match = Regex.Match(placeholder_text, "^" + Regex.Escape(placeholder_name) + "(?<number>[0-9]*)", RegexOptions.IgnoreCase);
            // Only the name plus any digits count as the placeholder; whatever follows is treated
            // as the format part.
            string placeholder = number_match.Value;
            int index_file_number = 0; // By default refer to the first index file (offset zero) if no number is specified
            // An empty digit run keeps the default of the first file; digits too large for an int
            // fail to parse and also fall back to the first file.
            if (number_match.Groups["number"].Length > 0 && int.TryParse(number_match.Groups["number"].Value, out int parsed_placeholder_number))
            {
                // INDEXFILE0 gives -1, which the range check below rejects.
                index_file_number = parsed_placeholder_number - 1; // Subtract 1 to convert the user specified 1-based value into a 0-based index
            }

            // If the index file refers to an index file that doesn't exist, return null
            if (index_file_number >= 0 && index_file_number < _indexFilePaths.Length && !String.IsNullOrEmpty(_indexFilePaths[index_file_number]))
            {
                // No text after the name and number means the raw path is returned unchanged.
                if (placeholder_text.Length == placeholder.Length) // No format specified
                {
                    return new ReplaceResult { Value = _indexFilePaths[index_file_number] };
                }

                // Extract the required format from the uppercase_placeholder_text

                int format_text_length = placeholder_text.Length - (placeholder.Length + 2);
                // The opening character is not checked, so any single character after the number
                // is skipped as if it were "(".
                if (format_text_length >= 0 && uppercase_placeholder_text.EndsWith(")"))
                {
                    var required_format = uppercase_placeholder_text.Substring(placeholder.Length + 1, format_text_length);
                    return new ReplaceResult { Value = FilePlaceholderFormatter.Format(_indexFilePaths[index_file_number], required_format) };
                }

                // Text follows the number but does not form a "(format)" suffix.
                throw new PlaceholderSyntaxException($"Syntax error extracting the format of placeholder value '{placeholder_text}'");
            }

            // Out-of-range numbers and empty paths leave the placeholder unhandled.
            return null;
        }

        /// <summary>
        /// Returns the placeholder definitions handled by this class
        /// </summary>
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            return new[] {
                new PlaceholderDefinition(
                    "INDEXFILE",
                    "Output Index File Path",
                    PlaceholderScopes.Global
                )
            };
        }
    }
}
