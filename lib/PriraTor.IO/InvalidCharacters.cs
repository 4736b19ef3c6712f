// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Joined from the connectors'
// Shared/Core/IO copy (241), as the rest of this library was.
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.IO
{
    public class InvalidCharacters
    {
        private static readonly char[] _invalidFileNameChars = Path.GetInvalidFileNameChars().ToArray();
        /// <summary>
        /// Path separators and ':' are removed from the file-name set, so path cleaning leaves
        /// directory structure and drive letters in place.
        /// </summary>
        private static readonly char[] _invalidPathNameChars = Path.GetInvalidFileNameChars().Except(new[] { '\\', '/', ':' }).ToArray();

        private static readonly string _invalidFileNameCharPattern = "[" + string.Join(string.Empty, _invalidFileNameChars.Select(c => Regex.Escape(c.ToString()))) + "]";
        private static readonly string _invalidPathNameCharPattern = "[" + string.Join(string.Empty, _invalidPathNameChars.Select(c => Regex.Escape(c.ToString()))) + "]";

        private static readonly bool _hasAltDirectorySeparatorChar = Path.AltDirectorySeparatorChar != Path.DirectorySeparatorChar;
        /// <summary>
        /// Not referenced by any method in this class.
        /// </summary>
        private static readonly string _invalidPathNameCharPatternIncludingAltSep = _hasAltDirectorySeparatorChar
            ? "[" + string.Join(string.Empty, _invalidPathNameChars.Concat(new[] { Path.AltDirectorySeparatorChar }).Select(c => Regex.Escape(c.ToString()))) + "]"
            : _invalidPathNameCharPattern;

        private readonly ILogger _logger;

        public InvalidCharacters(ILogger logger)
        {
            _logger = logger;
        }

        public string RemoveFromFilename(string file_name)
        {
            if (Regex.IsMatch(file_name, _invalidFileNameCharPattern))
            {
                _logger.LogDebug("Removing invalid characters from file name '{file_name:l}'", file_name);
                // Tabs become spaces before removal, so a tab becomes a space instead of
                // vanishing. The name is returned unchanged if it has no invalid characters.
                return Regex.Replace(file_name.Replace('\t', ' '), _invalidFileNameCharPattern, string.Empty);
            }

            return file_name;
        }

        public string RemoveFromPath(string path)
        {
            if (Regex.IsMatch(path, _invalidPathNameCharPattern))
            {
                _logger.LogDebug("Removing invalid characters from item path '{path:l}'", path);
                return Regex.Replace(path.Replace('\t', ' '), _invalidPathNameCharPattern, string.Empty);
            }

            return path;
        }

        public string ReplaceInFilename(string file_name, string replace_with)
        {
            if (Regex.IsMatch(file_name, _invalidFileNameCharPattern))
            {
                _logger.LogDebug("Replacing invalid characters with '{replace_with:l}' in file name '{file_name:l}'", replace_with, file_name);
                return Regex.Replace(file_name.Replace('\t', ' '), _invalidFileNameCharPattern, replace_with);
            }

            return file_name;
        }

        public string ReplaceInPath(string path, string replace_with)
        {
            if (Regex.IsMatch(path, _invalidPathNameCharPattern))
            {
                _logger.LogDebug("Replacing invalid characters with '{replace_with:l}' in item path '{path:l}'", replace_with, path);
                return Regex.Replace(path.Replace('\t', ' '), _invalidPathNameCharPattern, replace_with);
            }

            return path;
        }

        internal static bool HasInvalidPathChars(string path)
        {
            return Regex.IsMatch(path, _invalidPathNameCharPattern);
        }

        internal static bool HasInvalidFilenameChars(string file_name)
        {
            return Regex.IsMatch(file_name, _invalidFileNameCharPattern);
        }
    }
}
