using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core.Extensions;

namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
/// Version is the number placed between the delimiters, or 0 when the target path was used
/// unchanged.
/// </summary>
internal record UniqueFilePath(string Path, int Version);

/// <summary>
/// Class to generate unique file paths
/// </summary>
internal class UniqueFilePathGenerator
{
    private readonly ILogger _logger;

    private const string SUBVERSION_PREFIX_REGEX = @"\(";
    private const string SUBVERSION_POSTFIX_REGEX = @"\)";

    /// <summary>
    /// File path generator constructor
    /// </summary>
    /// <param name="logger">Instance of logger to be used for all logs</param>
    public UniqueFilePathGenerator(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Generate a new file path from the specified target path by appending a version number in brackets and incremented until it is unique.
    /// </summary>
    /// <param name="target_file_path">The file path to create.</param>
    /// <param name="starting_version_number">The version number to start with</param>
    public string GenerateVersionedFilePath(string target_file_path, int starting_version_number = 0)
    {
        return GenerateUniqueFilePath(target_file_path, "(", ")", starting_version_number).Path;
    }

    /// <summary>
    /// Generate new file paths from the specified target paths by appending a version number in brackets and incremented until it is unique across all paths.
    /// </summary>
    /// <param name="file_paths">The file paths to create.</param>
    public IEnumerable<string> GenerateVersionedFilePaths(IEnumerable<string> file_paths)
    {
        // Any failure is logged and yields an empty sequence, so callers cannot tell an error from
        // empty input.
        try
        {
            if (file_paths == null) return new List<string>();

            var pathParts = file_paths.ToArray();
            var pathResult = new string[pathParts.Length].ToList();

            // One version number is shared across all paths so every file in the set gets the same
            // suffix.
            int version = 0;
            bool repeat = true;
            while (repeat)
            {
                repeat = false;
                for (int i = 0; i < pathParts.Length; i++)
                {
                    var result = GenerateUniqueFilePath(pathParts[i], "(", ")", version);
                    pathResult[i] = result.Path;
                    // If a later path had to move past the shared version, the earlier paths hold
                    // an older suffix, so the whole pass is redone from the new version until all
                    // agree. The first path is exempt because nothing precedes it.
                    repeat |= (i > 0 && result.Version != version);
                    version = result.Version;
                }
            }
            return pathResult;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return Array.Empty<string>();
        }
    }

    /// <summary>
    /// Generate a new file path from the specified target path by appending a version number in brackets and incremented until it is unique.
    /// </summary>
    /// <param name="target_file_path">The file path to create.</param>
    /// <param name="leading_text">The leading text used to delimit the version number.</param>
    /// <param name="trailing_text">The trailing text used to delimit the version number.</param>
    /// <param name="starting_version_number">The version number to start with</param>
    public UniqueFilePath GenerateUniqueFilePath(
        string target_file_path,
        string leading_text, string trailing_text = "",
        int starting_version_number = 0)
    {
        var version_file_path = string.Empty;
        var esc_leading_text = Regex.Escape(leading_text);
        var esc_trailing_text = Regex.Escape(trailing_text);

        var version = starting_version_number;

        // A starting version above 0 forces a suffixed name even when the plain target does not
        // exist yet.
        if (File.Exists(target_file_path) || version > 0)
        {
            _logger.LogInformation("Generating unique file path for file '{target_file_path:l}'", target_file_path);
            // Get existing highest file sub version number for the file
            var subversion = GetFileSubVersion(target_file_path, esc_leading_text, esc_trailing_text);
            // A path already ending in a number between the delimiters is treated as a versioned
            // name, so "report(3).pdf" continues from 3 instead of becoming "report(3)(1).pdf".
            if (subversion > -1)
            {
                // Have to remove the existing file sub version first
                target_file_path = RemoveFileSubVersion(target_file_path, esc_leading_text, esc_trailing_text);

                // The larger of the requested version and the existing suffix wins; a requested 2
                // on "report(5)" starts at 5.
                if (version <= 0 || version < subversion) version = subversion;
            }

            // Version 0 means the unsuffixed name is tried first, and the loop below moves on to
            // "(1)" if it is taken.
            if (version == 0) // check for the original file first
            {
                version_file_path = target_file_path;
            }
            else
            {
                version_file_path = AppendVersionSuffixToFilename(target_file_path, leading_text, trailing_text, version);
            }

            // Each probe is a separate existence check, so another process can still create the
            // chosen path before the caller writes to it.
            while (File.Exists(version_file_path))
            {
                version++;
                version_file_path = AppendVersionSuffixToFilename(target_file_path, leading_text, trailing_text, version);
            }
        }
        else
        {
            // Root version is all ok - no need to change it
            version_file_path = target_file_path;
        }
        // The returned version is the one actually used, which lets callers carry it on to the
        // next path.
        return new UniqueFilePath(version_file_path, version);
    }

    private static string AppendVersionSuffixToFilename(string file_path, string leading_text, string trailing_text, int version_number)
    {
        return PathUtil.AppendTextToFilename(file_path, $"{leading_text}{version_number}{trailing_text}");
    }

    /// <summary>
    /// Gets the file sub-version number from a file path, -1 if there is none
    /// Sub-versions are expected to be in the format '{file_name}(0)' where any text can be specified to surround the version number that will be parsed
    /// </summary>
    private static int GetFileSubVersion(string file_path, string prefix_regex = SUBVERSION_PREFIX_REGEX, string postfix_regex = SUBVERSION_POSTFIX_REGEX)
    {
        // The suffix must sit at the very end of the name without extension; the delimiters arrive
        // already regex-escaped.
        var match_pattern = $"{prefix_regex}[0-9]+{postfix_regex}$";
        var file_name = Path.GetFileNameWithoutExtension(file_path);
        var match = Regex.Match(file_name, match_pattern);
        if (match.Success)
        {
            // Stripping every non-digit from the match leaves only the number, since the
            // delimiters are removed with it.
            var removal_regex = @"[^0-9]";
            var replaced = Regex.Replace(match.Value, removal_regex, string.Empty);
            var version = -1;
            // A digit run too long for an int fails to parse and is reported as no sub-version.
            if (int.TryParse(replaced, out version))
            {
                return version;
            }
        }
        return -1;
    }

    /// <summary>
    /// Removes files versions from a file path
    /// Sub-versions are expected to be in the format '{file_name}(0)' where any text can be specified to surround the version number that will be parsed
    /// </summary>
    private static string RemoveFileSubVersion(
        string file_path,
        string prefix_regex = SUBVERSION_PREFIX_REGEX, string postfix_regex = SUBVERSION_POSTFIX_REGEX)
    {
        var match_pattern = $"{prefix_regex}[0-9]+{postfix_regex}$";
        var file_name_no_extension = Path.GetFileNameWithoutExtension(file_path);
        var extension = Path.GetExtension(file_path);
        // Only the trailing suffix is removed; directory and extension are kept.
        var updated_file_path = PathUtil.Combine(Path.GetDirectoryName(file_path), Regex.Replace(file_name_no_extension, match_pattern, string.Empty) + extension);
        return updated_file_path;

    }
}
