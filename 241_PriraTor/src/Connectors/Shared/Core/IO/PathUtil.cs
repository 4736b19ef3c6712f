/*
 * String-level path helpers: joining segments with a separator inferred from the input, rooting
 * checks, resolving against a given directory, a length limit, directory extraction and extension
 * matching. GetFullPath builds on Combine and IsPathRooted, and LongFilePath relies on
 * IsPathTooLong, MaxPathLength and GetDirectoryNameAllowingInvalidCharacters.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal static class PathUtil
    {
        private static readonly bool _hasAltDirectorySeparatorChar = Path.AltDirectorySeparatorChar != Path.DirectorySeparatorChar;
        private static readonly bool _hasVolumeSeparatorChar = Path.VolumeSeparatorChar != Path.DirectorySeparatorChar;
        private static readonly char[] _pathStartTrimChars = new[] { ' ', '\t' };
        private static readonly char[] _pathTrimChars = _hasAltDirectorySeparatorChar
            ? new[] { ' ', '\t', Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }
            : new[] { ' ', '\t', Path.DirectorySeparatorChar };

        /// <summary>
        /// Replacement for Path.Combine as .NET fails if the last (non-empty) value does not contain a pre-fixed separator: https://github.com/dotnet/corefx/issues/11781
        /// </summary>
        public static string Combine(params string[] paths)
        {
            if (paths == null || paths.Length == 0)
                return string.Empty;

            // leading empty strings will throw exception
            paths = paths.Where(p => !string.IsNullOrEmpty(p)).ToArray();
            if (paths.Length == 0)
                return string.Empty;

            var directory_separator = Path.DirectorySeparatorChar;

            if (_hasAltDirectorySeparatorChar)
            {
                char alt_directory_separator = Path.AltDirectorySeparatorChar;
                // The alternate separator is used only when it strictly outnumbers the primary one
                // across all segments; a tie keeps the primary.
                if (paths.Sum(path => path.Count(c => c == directory_separator)) < paths.Sum(path => path.Count(c => c == alt_directory_separator)))
                    directory_separator = alt_directory_separator;
            }

            // The first segment keeps its leading separators, so a root such as / or \\server
            // survives, while later segments lose separators and spaces at both ends. On Windows,
            // C:\data\ with /sub/ and file.txt ties two to two and joins as C:\data\sub\file.txt.
            paths[0] = paths[0].TrimStart(_pathStartTrimChars);
            paths[0] = paths[0].TrimEnd(_pathTrimChars);

            for (int i = 1; i < paths.Length; i++)
            {
                paths[i] = paths[i].Trim(_pathTrimChars);
            }

            return string.Join(directory_separator.ToString(), paths);
        }

        public static string GetFullPath(string path, string current_directory)
        {
            // A relative path is joined onto current_directory first, so Path.GetFullPath resolves
            // it against that directory instead of the process's current one.
            if (!IsPathRooted(path))
                path = Combine(current_directory, path);

            return Path.GetFullPath(path);
        }

        public static bool IsPathRooted(string path)
        {
            if (Path.DirectorySeparatorChar == '\\')
            {
                // Only a drive letter with a colon or a double leading separator counts as rooted
                // here. On Windows, \temp is therefore relative, and GetFullPath(\temp, C:\work)
                // yields C:\work\temp.
                return Regex.IsMatch(path, @"^([a-zA-Z]:|\\\\|//)");
            }

            return Path.IsPathRooted(path);
        }

        internal const int MaxPathLength = 260;

        public static string GetDirectoryNameAllowingInvalidCharacters(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // Either separator counts and nothing is validated; on Windows a/b\c.txt gives
                // a/b, and a bare file.txt gives an empty string.
                var last_directory_seperator = path.LastIndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                if (last_directory_seperator > -1)
                    return path.Substring(0, last_directory_seperator);
            }
            return string.Empty;
        }

        public static string AppendTextToFilename(string file_path, string text_to_append)
        {
            return Path.Combine(
                GetDirectoryNameAllowingInvalidCharacters(file_path),
                Path.GetFileNameWithoutExtension(file_path) + text_to_append + Path.GetExtension(file_path));
        }

        public static bool IsPathTooLong(string path)
        {
            // A path of 259 characters passes; 260 is reported as too long.
            return (path.Length + 1 > MaxPathLength);
        }

        public static bool FileHasExtension(string file_path, string @extension)
        {
            return FileHasExtension(file_path, new[] { @extension });
        }

        public static bool FileHasExtension(string file_path, System.Collections.Generic.IEnumerable<string> extensions)
        {
            var file_extension = Path.GetExtension(file_path);
            return extensions.Any(@extension => string.Equals(StandardiseFileExtension(@extension), file_extension, StringComparison.CurrentCultureIgnoreCase));
        }

        private static string StandardiseFileExtension(string @extension)
        {
            // All leading dots are dropped and one is added back, so csv, .csv and ..csv all
            // become .csv; null becomes a lone dot.
            return "." + (@extension ?? string.Empty).TrimStart('.');
        }
    }
}
