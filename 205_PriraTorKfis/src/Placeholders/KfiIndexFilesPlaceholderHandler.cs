/*
 * Resolves INDEXFILE and (OUTPUT INDEX FILE PATH) placeholders to the paths of written index
 * files. An optional 1-based number selects the file, and an optional parenthesised suffix formats
 * the path. GetValue dispatches only when at least one path exists; GetIndexFileValue parses the
 * number, checks its range and applies the format.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Placeholders
{
    public class KfiIndexFilesPlaceholderHandler : IPlaceholderHandler
    {
        private readonly string[] _indexFilePaths;

        public KfiIndexFilesPlaceholderHandler(string[] index_file_paths)
        {
            _indexFilePaths = index_file_paths;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Both names are tested on the uppercase text. The Any check means an empty or null
            // path array resolves nothing.
            if (uppercase_placeholder_text.StartsWith("INDEXFILE") && _indexFilePaths?.Any() == true)
                return GetIndexFileValue("INDEXFILE", placeholder_text, uppercase_placeholder_text);
            if (uppercase_placeholder_text.StartsWith("(OUTPUT INDEX FILE PATH)") && _indexFilePaths?.Any() == true)
                return GetIndexFileValue("(OUTPUT INDEX FILE PATH)", placeholder_text, uppercase_placeholder_text);

            return null;
        }

        private ReplaceResult GetIndexFileValue(string placeholder_name, string placeholder_text,
            string uppercase_placeholder_text)
        {
            // Match against patterns like...
            // <<INDEXFILE>>
            // <<INDEXFILE2(dd-MM-yyyy)>>
            // <<(Output Index File Path)>>
            // <<(Output Index File Path)2(dd-MM-yyyy)>>

            var filenameMatch = Regex.Match(placeholder_text, $@"^{Regex.Escape(placeholder_name)}(?<number>[0-9]*)",
                RegexOptions.IgnoreCase);
            var match = filenameMatch.Value;
            // Without a number the first path is used, so 'INDEXFILE' and 'INDEXFILE1' both select
            // index 0.
            var indexFileNumber = 0;
            if (filenameMatch.Groups["number"].Length > 0 &&
                int.TryParse(filenameMatch.Groups["number"].Value, out var indexFileNumberParsedFromPlaceholder))
            {
                // INDEXFILE0 parses to index -1, which the bounds check below rejects.
                indexFileNumber = indexFileNumberParsedFromPlaceholder - 1;
            }

            // A number past the array, or an empty path at that slot, falls through to null
            // instead of throwing.
            if (indexFileNumber >= 0 && indexFileNumber < _indexFilePaths.Length && !string.IsNullOrEmpty(_indexFilePaths[indexFileNumber]))
            {
                // With nothing after the name and number, the plain path is returned.
                if (placeholder_text.Length == match.Length)
                {
                    return new ReplaceResult
                    {
                        Value = _indexFilePaths[indexFileNumber]
                    };
                }

                // Skips the opening and closing brackets. For 'INDEXFILE2(dd-MM-yyyy)', the match
                // length is 10 and the text length is 22, so length is 10. The format is read from
                // the uppercase text and reaches the formatter as 'DD-MM-YYYY'.
                var length = placeholder_text.Length - (match.Length + 2);
                if (length >= 0 && uppercase_placeholder_text.EndsWith(")"))
                {
                    var format = uppercase_placeholder_text.Substring(match.Length + 1, length);
                    return new ReplaceResult
                    {
                        Value = FilePlaceholderFormatter.Format(_indexFilePaths[indexFileNumber], format)
                    };
                }

                // Trailing text that is not a parenthesised suffix, such as 'INDEXFILEX', is a
                // syntax error.
                throw new PlaceholderSyntaxException($"Syntax error extracting the format of placeholder value '{placeholder_text}'");
            }

            return null;
        }

        /// <summary>
        /// Publishes only the INDEXFILE form, for KFI post-processing and post-processing
        /// conditions.
        /// </summary>
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            yield return new PlaceholderDefinition("INDEXFILE", "Output Index File Path",
                PlaceholderScopes.KfiPostProcessing | PlaceholderScopes.KfiPostProcessingConditions);
        }
    }
}
