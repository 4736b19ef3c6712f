using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.IO;

internal class InvalidCharacters
{
    private static readonly char[] _invalidFileNameChars = Path.GetInvalidFileNameChars().ToArray();

    /// <summary>
    /// Separators and the colon are excluded so that drive and folder structure survive path
    /// cleaning.
    /// </summary>
    private static readonly char[] _invalidPathNameChars =
        Path.GetInvalidFileNameChars().Except(new[] { '\\', '/', ':' }).ToArray();

    private static readonly string _invalidFileNameCharPattern =
        "[" + string.Join(string.Empty, _invalidFileNameChars.Select(c => Regex.Escape(c.ToString()))) + "]";

    private static readonly string _invalidPathNameCharPattern =
        "[" + string.Join(string.Empty, _invalidPathNameChars.Select(c => Regex.Escape(c.ToString()))) + "]";

    private static readonly bool _hasAltDirectorySeparatorChar = Path.AltDirectorySeparatorChar != Path.DirectorySeparatorChar;

    private static readonly string _invalidPathNameCharPatternIncludingAltSep = _hasAltDirectorySeparatorChar
        ? "[" + string.Join(string.Empty, _invalidPathNameChars.Concat(new[] { Path.AltDirectorySeparatorChar }).Select(c => Regex.Escape(c.ToString()))) + "]"
        : _invalidPathNameCharPattern;

    private readonly ILogger _logger;

    public InvalidCharacters(ILogger logger)
    {
        _logger = logger;
    }

    
    /// <summary>
    /// Removes any invalid characters from a filename (not path).
    /// Doesn't check path length. Doesn't check for file existence.
    /// Replaces invalid characters.
    /// Replaces tab with a space character.
    /// </summary>
    public string RemoveFromFilename(string file_name)
    {
        // Returns the input untouched when nothing is invalid. A tab becomes a space only when
        // some invalid character is present.
        if (!Regex.IsMatch(file_name, _invalidFileNameCharPattern))
            return file_name;
        
        _logger.LogDebug("Removing invalid characters from file name '{file_name:l}'", file_name);
        // Tabs are swapped for spaces before the regex runs, so a tab is kept as a space rather
        // than removed.
        return Regex.Replace(file_name.Replace('\t', ' '), _invalidFileNameCharPattern, string.Empty);
    }

    /// <summary>
    /// Removes any invalid characters from the complete path (not filename).
    /// Replaces tab with a space character.
    /// </summary>
    public string RemoveFromPath(string path)
    {
        // Unlike the file-name pattern, this keeps '\\', '/' and ':'.
        if (!Regex.IsMatch(path, _invalidPathNameCharPattern))
            return path;
        
        _logger.LogDebug("Removing invalid characters from item path '{path:l}'", path);
        return Regex.Replace(path.Replace('\t', ' '), _invalidPathNameCharPattern, string.Empty);
    }
    
    /// <summary>
    /// Replaces any invalid characters in a filename (not path) with the given string.
    /// Doesn't check path length. Doesn't check for file existence.
    /// Replaces invalid characters.
    /// Replaces tab with a space character.
    /// </summary>
    /// <param name="file_name">The file name.</param>
    /// <param name="replace_with">The string to replace invalid characters with.</param>
    public string ReplaceInFilename(string file_name, string replace_with)
    {
        if (!Regex.IsMatch(file_name, _invalidFileNameCharPattern))
            return file_name;
        
        _logger.LogDebug("Replacing invalid characters with '{replace_with:l}' in file name '{file_name:l}'", replace_with, file_name);
        // replace_with is inserted literally per invalid character, but '$' sequences in it are
        // read as regex substitutions.
        return Regex.Replace(file_name.Replace('\t', ' '), _invalidFileNameCharPattern, replace_with);
    }

    /// <summary>
    /// Replaces any invalid characters in the complete path (not filename) with the given string.
    /// Replaces tab with a space character.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="replace_with">The string to replace invalid characters with.</param>
    public string ReplaceInPath(string path, string replace_with)
    {
        if (!Regex.IsMatch(path, _invalidPathNameCharPattern))
            return path;
        
        _logger.LogDebug("Replacing invalid characters with '{replace_with:l}' in item path '{path:l}'", replace_with, path);
        return Regex.Replace(path.Replace('\t', ' '), _invalidPathNameCharPattern, replace_with);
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
