/*
 * Expands one named file placeholder, written <<NAME>> or <<NAME(ARG)>>, into the whole given path
 * or a part of it. FormatWithAngleBrackets builds a case-insensitive regex for the name, and
 * MatchEvaluator returns the full path for a bare match or passes the argument to Format, which
 * PlaceholderFormatter also calls directly.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace PriraTor.Placeholders
{
    public static class FilePlaceholderFormatter
    {
        /// <summary>
        /// {0} takes the escaped name; the optional "arg" group accepts only letters and hyphens in
        /// parentheses, e.g. "(-EXT)".
        /// </summary>
        const string PLACEHOLDER_REGEX = @"<<{0}(?<arg>\([A-Z-]+\))?>>";

        public static string FormatWithAngleBrackets(string input_string, string placeholder_name, string file_path)
        {
            // With no path, the whole input is replaced by an empty string, not only its
            // placeholders.
            if (string.IsNullOrEmpty(file_path))
            {
                return string.Empty;
            }

            var ps = string.Format(PLACEHOLDER_REGEX, Regex.Escape(placeholder_name));
            return Regex.Replace(input_string, ps, match => MatchEvaluator(file_path, match),
                RegexOptions.IgnoreCase);
        }


        static string MatchEvaluator(string file_path, Match match)
        {
            if (match.Groups["arg"].Success)
            {
                // Trimming the parentheses turns "(-EXT)" into "-EXT".
                var arg = match.Groups["arg"].Value?.Trim('(', ')') ?? string.Empty;
                return Format(file_path, arg);
            }

            return file_path;
        }

        public static string Format(string file_path, string format)
        {
            // A null or unknown argument falls through to the exception.
            switch (format?.ToUpperInvariant())
            {
                case "FULL":
                    return file_path;
                case "PATH":
                    return Path.GetDirectoryName(file_path);
                case "NAME":
                    return Path.GetFileName(file_path);
                case "BASE":
                    return Path.GetFileNameWithoutExtension(file_path);
                case "EXT":
                    return Path.GetExtension(file_path);
                case "-EXT":
                    return GetFullPathNoExtension(file_path);
            }

            throw new Exception($"File placeholder argument not supported: {format}");
        }

        static string GetFullPathNoExtension(string file_path)
        {
            if (!Path.HasExtension(file_path))
            {
                return file_path;
            }
            var ext = Path.GetExtension(file_path);
            // Example: "C:\a\b.txt" is 10 characters and ".txt" is 4, so the cut at 6 leaves
            // "C:\a\b".
            var ext_index = file_path.Length - ext.Length;

            return file_path.Substring(0, ext_index);
        }
    }
}
