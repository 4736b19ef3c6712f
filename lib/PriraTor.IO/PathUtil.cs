// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.IO;

public static class PathUtil
{
    // ReSharper disable once MemberHidesStaticFromOuterClass
    internal const int MaxPathLength = 260;

    private static readonly bool _hasAltDirectorySeparatorChar = (Path.AltDirectorySeparatorChar != Path.DirectorySeparatorChar);
    private static readonly bool _hasVolumeSeparatorChar = (Path.VolumeSeparatorChar != Path.DirectorySeparatorChar);

    private static readonly char[] _pathStartTrimChars = new[] { ' ', '\t' };

    private static readonly char[] _pathTrimChars = _hasAltDirectorySeparatorChar
        ? new[] { ' ', '\t', Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }
        : new[] { ' ', '\t', Path.DirectorySeparatorChar };


    public static string Combine(params string[] paths)
    {
        // Null, empty and all-empty inputs give an empty string rather than throwing.
        if (paths == null || paths.Length == 0) return string.Empty;
        paths = paths.Where(p => !string.IsNullOrEmpty(p)).ToArray();
        if (paths.Length == 0) return string.Empty;

        var directorySeparator = Path.DirectorySeparatorChar;
        if (_hasAltDirectorySeparatorChar)
        {
            var altDirectorySeparator = Path.AltDirectorySeparatorChar;
            // The separator used most often across the parts wins. A tie keeps the primary
            // separator.
            if (paths.Sum(path => path.Count(c => c == directorySeparator)) < paths.Sum(path => path.Count(c => c == altDirectorySeparator)))
            {
                directorySeparator = altDirectorySeparator;
            }
        }

        // Only the first part keeps leading separators, so roots like "/" or "\\\\server" survive.
        // For example, Combine("/", "x") gives "/x".
        paths[0] = paths[0].TrimStart(_pathStartTrimChars);
        paths[0] = paths[0].TrimEnd(_pathTrimChars);
        // Later parts lose surrounding separators, spaces and tabs, so exactly one separator joins
        // each pair.
        for (var i = 1; i < paths.Length; i++) paths[i] = paths[i].Trim(_pathTrimChars);

        return string.Join(directorySeparator.ToString(), paths);
    }


    public static string GetFullPath(string path, string current_directory)
    {
        if (!IsPathRooted(path))
        {
            path = Combine(current_directory, path);
        }

        return Path.GetFullPath(path);
    }
    
    public static bool IsPathRooted(string path)
    {
        if (Path.DirectorySeparatorChar == '\\')
        {
            // On Windows, a path counts as rooted only with a drive letter or a leading double
            // slash. "\\foo" alone is treated as relative.
            return Regex.IsMatch(path, @"^([a-zA-Z]:|\\\\|//)");
        }

        return Path.IsPathRooted(path);
    }

    public static string GetDirectoryNameAllowingInvalidCharacters(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            // No character validation is done, unlike Path.GetDirectoryName. Without any separator
            // the result is empty.
            var last_index = path.LastIndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
            if (last_index > -1)
            {
                return path[..last_index];
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Appends the 'text_to_append' directory to 'file_path'.
    /// </summary>
    /// <example>
    /// AppendTextToFilename("C:\Temp\report.txt", "AT-1.3-M")
    /// 
    /// Will become: "C:\Temp\reportAT-1.3-M.txt"
    /// </example>
    public static string AppendTextToFilename(this string file_path, string text_to_append)
    {
        return Path.Combine(GetDirectoryNameAllowingInvalidCharacters(file_path),
                                  Path.GetFileNameWithoutExtension(file_path) + text_to_append + Path.GetExtension(file_path));
    }

    /// <summary>
    /// True when the path is on a drive letter that maps a network share (a UNC path is not a mapped drive).
    /// </summary>
    public static bool IsOnMappedDrive(string path)
    {
        if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':' || !char.IsLetter(path[0]))
        {
            return false;
        }
        return new DriveInfo(path.Substring(0, 1)).DriveType == DriveType.Network;
    }

    public static bool IsPathTooLong(string path)
    {
        // Counts one extra for the terminator: 259 characters pass, 260 are too long.
        return path.Length + 1 > MaxPathLength;
    }

    /// <summary>
    /// Checks if the filename has a specified extension.
    /// </summary>
    /// <param name="file_path">The complete path of the file including file name and extension.</param>
    /// <param name="extension">The extension to match.</param>
    public static bool FileHasExtension(this string file_path, string extension)
    {
        return FileHasExtension(file_path, new[] { extension });
    }

    /// <summary>
    /// Checks if the filename has one of the specified extensions.
    /// </summary>
    /// <param name="file_path">The complete path of the file including file name and extension.</param>
    /// <param name="extensions">The extensions to match.</param>
    public static bool FileHasExtension(this string file_path, IEnumerable<string> extensions)
    {
        //Extension includes .
        string file_extension = Path.GetExtension(file_path);
        return extensions.Any(extension => string.Equals(StandardiseFileExtension(extension), file_extension,
            StringComparison.CurrentCultureIgnoreCase));
    }

    private static string StandardiseFileExtension(string extension)
    {
        // "csv", ".csv" and "..csv" all become ".csv". Null becomes ".".
        return "." + (extension ?? string.Empty).TrimStart(new[] { '.' });
    }

    /// <summary>
    /// A path in 'directory' with a random file name and the given extension, at which neither
    /// a file nor a folder exists yet. Throws IOException after 100 collisions.
    /// </summary>
    public static string GenerateTempFilePath(string directory, string extension)
    {
        string folder_path = directory;
        string file_path;
        int attempts = 0;
        do
        {
            file_path = Path.Combine(folder_path, Path.ChangeExtension(Path.GetRandomFileName(), extension));
            if (++attempts > 100)
            {
                throw new IOException($"Unable to create a unique temporary file name under path '{folder_path}'.");
            }
        }
        while (Directory.Exists(file_path) || File.Exists(file_path));
        return file_path;
    }

    /// <summary>
    /// A path in 'directory' with a random folder name at which neither a file nor a folder exists
    /// yet; the folder is not created. Throws IOException after 100 collisions.
    /// </summary>
    public static string GenerateTempFolderPath(string directory)
    {
        string folder_path;
        int attempts = 0;
        do
        {
            folder_path = Path.Combine(directory, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
            if (++attempts > 100)
            {
                throw new IOException($"Unable to create a unique temporary folder name under path '{directory}'.");
            }
        }
        while (Directory.Exists(folder_path) || File.Exists(folder_path));
        return folder_path;
    }

    /// <summary>
    /// True when both paths lead to the same full path under 'comparison'.
    /// </summary>
    public static bool AreEqual(string path_a, string path_b, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
    {
        if (path_a == null || path_b == null) return path_a == path_b;
        return string.Equals(Path.GetFullPath(path_a).TrimEnd(_pathTrimChars), Path.GetFullPath(path_b).TrimEnd(_pathTrimChars), comparison);
    }

    /// <summary>
    /// As GenerateTempFilePath, in the user's temp folder.
    /// </summary>
    public static string GenerateTempFilePathInTempFolder(string extension) => GenerateTempFilePath(Path.GetTempPath(), extension);

    // Added for the build from Core's callers.

    /// <summary>
    /// True for a rooted path whose folder and file name hold no invalid characters.
    /// </summary>
    public static bool IsValidAbsoluteFilePath(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || !Path.IsPathRooted(path))
        {
            return false;
        }

        string file_name = Path.GetFileName(path);
        if (string.IsNullOrEmpty(file_name) || file_name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            return false;
        }

        string? folder = Path.GetDirectoryName(path);
        return folder == null || folder.IndexOfAny(Path.GetInvalidPathChars()) < 0;
    }

    private static readonly System.Text.RegularExpressions.Regex _trailingTimestamp = new(@"_\d{8}_?\d{6,9}$");

    /// <summary>
    /// Puts "_yyyyMMdd_HHmmss" at the end of the file name (before the extension), replacing a timestamp a
    /// previous call put there: "err.tif" at 31 Jan 2024 10:15:00 gives "err_20240131_101500.tif".
    /// </summary>
    public static string AppendOrReplaceTimestampInFilename(string file_path, System.DateTime timestamp)
    {
        string folder = Path.GetDirectoryName(file_path) ?? string.Empty;
        string name = _trailingTimestamp.Replace(Path.GetFileNameWithoutExtension(file_path), string.Empty);
        return Path.Combine(folder, name + "_" + timestamp.ToString("yyyyMMdd_HHmmss") + Path.GetExtension(file_path));
    }
}
