/*
 * Static helpers for moving, copying, deleting and comparing files and folders, turning wildcard
 * masks into regexes, building relative paths, expanding folders into file lists and ordering
 * files for combining. Most methods catch exceptions, log them through the given ILogger and
 * report failure as false, an empty or sentinel value, or a FileSystemResult code, so callers
 * check results rather than catching. SplitPath underlies both GetRelativePath and
 * FolderIsChildOf, and CopyFileOver is the shared step under the timestamp and versioning copies.
 * Moves are a copy followed by a retried delete of the source.
 */
using PriraTor.IO;
using System.IO;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using PriraTor.Pdf;

namespace PriraTor.Core.IO;

public static class FileSystemUtil
{
    /// <summary>
    /// Regex character class of characters rejected in file names.
    /// </summary>
    public const string INVALID_FILENAME_CHARS = @"[<>\\/\*\""\|\?:]";
    /// <summary>
    /// Same class minus '&lt;' and '&gt;', so names that still hold angle-bracket placeholders pass
    /// the check.
    /// </summary>
    public const string INVALID_FILENAME_CHARS_ALLOWING_PLACEHOLDERS = @"[\\/\*\""\|\?:]";
    /// <summary>
    /// Folder variant keeps '&lt;' and '&gt;' rejected but allows '\' and ':', so a drive and
    /// nested folders can appear in the value.
    /// </summary>
    public const string INVALID_FOLDER_CHARS = @"[<>/\*\""\|\?]";

    /// <summary>
    /// Moves by copy then delete; returns true if the paths are equal, and otherwise, once the copy
    /// is seen, returns whether the source could be removed. Exceptions are logged and give false.
    /// </summary>
    public static bool MoveFileOver(string source_path, string target_path, ILogger logger)
    {
        try
        {
            // A target naming an existing folder means "into this folder": C:\out plus source
            // C:\in\a.pdf becomes C:\out\a.pdf.
            if (Directory.Exists(Path.GetFullPath(target_path)))
            {
                target_path = Path.Combine(Path.GetFullPath(target_path), Path.GetFileName(source_path));
            }

            // Moving a file onto itself does nothing and counts as success, which also keeps the
            // delete below from destroying the only copy.
            if (!PathUtil.AreEqual(source_path, target_path, StringComparison.InvariantCultureIgnoreCase))
            {
                if (File.Exists(target_path))
                {
                    File.Delete(target_path);
                }

                // If the delete did not remove the old target, the copy would throw, so this
                // reports failure instead.
                if (File.Exists(target_path))
                {
                    return false;
                }

                File.Copy(source_path, target_path);

                FileUtil.ClearAttributes(target_path, logger);

                var start = DateTime.Now;
                var time_limit = start.AddSeconds(5);

                // Polls every 100 ms for up to 5 seconds for the copied file to become visible
                // before the source is removed.
                while (!File.Exists(target_path) && time_limit > DateTime.Now)
                {
                    Task.Delay(100).Wait();
                }

                if (File.Exists(target_path))
                {
                    return DeleteUntilGone(source_path, logger);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }

    }

    /// <summary>
    /// Retries File.Delete up to max_attempts times, sleeping sleep_delay ms after a failed try;
    /// with the defaults that is 20 tries over about 2 seconds. A file already absent gives true at
    /// once.
    /// </summary>
    private static bool DeleteUntilGone(string file_to_delete, ILogger logger, int max_attempts = 20, int sleep_delay = 100)
    {
        if (!File.Exists(file_to_delete))
        {
            return true;
        }

        var delete_attempts = 0;
        LogLevel log_level = LogLevel.Debug;

        do
        {
            try
            {
                delete_attempts++;
                logger.Log(log_level, "Forcing Delete of '{file_to_delete:l}'", file_to_delete);
                File.Delete(file_to_delete);
                if (File.Exists(file_to_delete))
                {
                    logger.LogWarning("Trying to Delete again '{file_to_delete:l}' {delete_attempts}", file_to_delete, delete_attempts);
                    Task.Delay(sleep_delay).Wait();
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                // After the first exception, the per-attempt log message is raised from Debug to
                // Information so repeated failures show up in normal logs.
                log_level = LogLevel.Information;
                Task.Delay(sleep_delay).Wait();
            }

        } while (File.Exists(file_to_delete) && delete_attempts < max_attempts);

        if (File.Exists(file_to_delete))
        {
            logger.LogWarning("Failed to delete file '{file_to_delete:l}' after {delete_attempts} attempts.", file_to_delete, delete_attempts);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Turns a wildcard mask, optionally several joined by '|', into an anchored regex; null or
    /// empty becomes "*", which matches any name.
    /// </summary>
    public static Regex WildcardToRegex(string wildcard_pattern, bool ignore_case = true)
    {
        if (string.IsNullOrEmpty(wildcard_pattern))
        {
            wildcard_pattern = @"*";
        }

        // Dots are escaped before '?' becomes '.', so the regex dots added next are not escaped
        // themselves.
        wildcard_pattern = wildcard_pattern.Replace(@".", @"\.");
        wildcard_pattern = wildcard_pattern.Replace('?', '.');
        wildcard_pattern = wildcard_pattern.Replace(@"*", @".*");
        // Each alternative gets its own anchors: "*.pdf|*.txt" becomes "^.*\.pdf$|^.*\.txt$" after
        // the wrap below.
        wildcard_pattern = wildcard_pattern.Replace(@"|", @"$|^");
        wildcard_pattern = "^" + wildcard_pattern + "$";

        // Special case for including all files (which have File.Split of null)
        wildcard_pattern = wildcard_pattern.Replace(@"^.*\..*$", @"^.+$");

        var regex_options = RegexOptions.Compiled;

        if (ignore_case)
        {
            regex_options |= RegexOptions.IgnoreCase;
        }

        return new Regex(wildcard_pattern, regex_options);
    }

    /// <summary>
    /// Builds a path to source_path relative to relative_to_folder from their shared leading parts;
    /// empty input or a different root returns source_path unchanged.
    /// </summary>
    public static string GetRelativePath(string source_path, string relative_to_folder)
    {
        if (string.IsNullOrEmpty(source_path) || string.IsNullOrEmpty(relative_to_folder))
        {
            return source_path;
        }

        // We cannot make relative paths to a different root e.g. C and D
        if (!Path.GetPathRoot(source_path).Equals(Path.GetPathRoot(relative_to_folder), StringComparison.CurrentCultureIgnoreCase))
        {
            return source_path;
        }

        // Each list starts with the root, then one entry per folder or file name.
        var file_path_parts = SplitPath(source_path);
        var folder_parts = SplitPath(relative_to_folder);

        // We find the shared path parts
        int length = Math.Min(file_path_parts.Count, folder_parts.Count);
        bool diff_found = false;
        int index = 0;

        while (!diff_found && index < length)
        {
            if (file_path_parts[index].Equals(folder_parts[index], StringComparison.CurrentCultureIgnoreCase))
            {
                index++;
            }
            else
            {
                diff_found = true;
            }
        }

        // We add ".." to the unshared folder parts
        // and add the file parts that are not shared

        var relative_path = file_path_parts.Skip(index).ToList();

        // Example: C:\a\b\c.txt against C:\a shares two parts and gives ".\b\c.txt"; against
        // C:\a\d it shares two of three folder parts and gives "..\b\c.txt".
        if (index >= folder_parts.Count)
        {
            // A source equal to the folder leaves nothing to add, so no "." is inserted.
            if (relative_path.Count > 0)
            {
                relative_path.Insert(0, ".");
            }
        }
        else
        {
            relative_path.InsertRange(0, Enumerable.Repeat("..", folder_parts.Count - index));
        }

        // And we combine them to make the relative path
        return PathUtil.Combine(relative_path.ToArray());
    }

    /// <summary>
    /// Splits a path into root and names in order, e.g. "C:\a\b\" gives ["C:\", "a", "b"]; a
    /// relative "a\b" gives ["a", "b"] with no root entry.
    /// </summary>
    private static List<string> SplitPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return new List<string>();
        }

#pragma warning disable CS8602 // Dereference of a possibly null reference. // null is handled above so no need to more checks
        // Read before trimming so the root keeps its separator for the comparison inside the loop.
        string path_root = Path.GetPathRoot(path);

        // trim the end separator (it can be '/' or '\')
        path = path.TrimEnd('\\', '/');

        var parts = new List<string>();
        string file_name;

        // Peels the last name off per pass, so parts are gathered from the end and reversed at the
        // end.
        for (file_name = Path.GetFileName(path);
            !string.IsNullOrEmpty(file_name);
            file_name = Path.GetFileName(path))
        {
            parts.Add(file_name);

            path = Path.GetDirectoryName(path);

            // Prevent infinite loop when root path is not provided in `path`
            if (path == path_root)
            {
                path = string.Empty;
                break;
            }
        }
#pragma warning restore CS8602 // Dereference of a possibly null reference.

        if (!string.IsNullOrEmpty(path_root))
        {
            // GetFileName doesn't give a root path, so we add it
            // separately
            parts.Add(path_root);
        }

        parts.Reverse();

        return parts;
    }

    /// <summary>
    /// Treats a file as in use when it cannot be opened for exclusive reading; a missing file
    /// counts as not in use.
    /// </summary>
    internal static bool FileIsInUse(string file_path)
    {
        if (!File.Exists(file_path))
        {
            return false;
        }

        try
        {
            // FileShare.None fails if any other handle is open, and the stream is closed at once
            // on success.
            using (var stream = new FileStream(file_path, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                return false; // so close enough, i will say, its not in use
            }
        }
        catch (IOException)
        {
            // do nothing
        }
        catch (Exception)
        {
            // do nothing
        }

        // Any exception from the open ends up here, so errors other than sharing also report "in
        // use".
        return true;
    }

    /// <summary>
    /// Case-insensitive prefix test against the 32-bit system folder; the folder path itself is not
    /// strictly longer, so it returns false.
    /// </summary>
    public static bool IsInSYSWOW64Path(string file_path)
    {
        string sys_wow64_path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.SystemX86); ;
        return file_path.Length > sys_wow64_path.Length && file_path.Substring(0, sys_wow64_path.Length).Equals(sys_wow64_path, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Compares only the low 16 bits of the exception HResult with the two named error codes, so
    /// the facility bits wrapped around a Win32 code are ignored.
    /// </summary>
    internal static bool IsDiskFullException(Exception ex) 
    {
        int HR_DISK_FULL = 0x00000027 & 0x0000FFFF;
        int HR_HANDLE_DISK_FULL = 0x00000070 & 0x0000FFFF;

        int error_code = ex.HResult & 0xFFFF;

        return error_code == HR_DISK_FULL || error_code == HR_HANDLE_DISK_FULL;
    }

    /// <summary>
    /// Returns the path if it is an existing file, otherwise the nearest existing ancestor folder:
    /// C:\x\y\z.pdf with only C:\x present gives C:\x. If no ancestor exists, GetParent reaches
    /// null and null is returned.
    /// </summary>
    public static string FindExistingPartialPath(string path)
    {
        if (File.Exists(path))
        {
            return path;
        }

        while (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
        {
            path = Directory.GetParent(path)?.FullName;
        }
        
        return path;
    }

    /// <summary>
    /// Returns the root name of the first ready removable or optical drive in DriveInfo order, or
    /// an empty string when none is ready.
    /// </summary>
    public static string GetFirstRemovableDrive()
    {
        var removable_drive = DriveInfo.GetDrives().FirstOrDefault(drive => (drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.CDRom) && drive.IsReady);

        if (removable_drive != null)
        {
            return removable_drive.Name;
        }

        return string.Empty;
    }

    /// <summary>
    /// Sentinel returned by GetFileCreationDateTime when the file is missing or unreadable.
    /// </summary>
    private static readonly DateTime UnsetFileTime = new DateTime(1900, 1, 1);

    /// <summary>
    /// Errors are logged rather than thrown, so callers get UnsetFileTime instead of an exception.
    /// </summary>
    internal static DateTime GetFileCreationDateTime(string file_path, ILogger logger)
    {
        try
        {
            var file_info = new FileInfo(file_path);

            if (file_info.Exists)
            {
                return file_info.CreationTime;
            }
            else
            {
                logger.LogError("GetFileCreationDateTime: File does not exist '" + file_path + '\'');
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return UnsetFileTime;
    }

    /// <summary>
    /// Returns true only when the file exists and the new creation time was applied.
    /// </summary>
    public static bool SetFileCreationDateTime(string file_path, DateTime creation_time, ILogger logger)
    {
        try
        {
            var file_info = new FileInfo(file_path);

            if (file_info.Exists)
            {
                file_info.CreationTime = creation_time;
                return true;
            }
            else
            {
                logger.LogError("SetFileCreationDateTime: File does not exist '" + file_path + '\'');
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Copies over the source file path to the target path, removing any write protection
    /// </summary>
    /// <param name="source_path"></param>
    /// <param name="target_path"></param>
    /// <param name="logger"></param>
    /// <returns></returns>
    public static FileSystemResult CopyFileOver(string source_path, string target_path, ILogger logger)
    {
        try
        {
            // Copying a file onto itself returns success without touching it, since deleting the
            // target first would delete the source.
            if (PathUtil.AreEqual(source_path, target_path, StringComparison.CurrentCultureIgnoreCase))
            {
                return FileSystemResult.Success;
            }
            else if (File.Exists(source_path))
            {
                // The target is removed first and Copy is also told to overwrite, so an existing
                // target does not block the copy.
                FileDeleter.Instance.Delete(target_path);
                File.Copy(source_path, target_path, true);

                FileUtil.ClearAttributes(target_path, logger);
                return FileSystemResult.Success;
            }
            else
            {
                return FileSystemResult.FileDoesNotExist;
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"File copy of '{source_path}' to '{target_path}' failed - {ex}");

            // Exceptions are mapped in order: path too long, then disk full, then the generic copy
            // error.
            if (ex is PathTooLongException)
            {
                return FileSystemResult.PathTooLong;
            }
            else if (IsDiskFullException(ex))
            {
                return FileSystemResult.DriveFull;
            }

            return FileSystemResult.UnknownFileCopyError;
        }
    }

    /// <summary>
    /// Copies, then on success gives the target the source's creation time; if that time cannot be
    /// read, the target is stamped with UnsetFileTime.
    /// </summary>
    public static FileSystemResult CopyFileOverWithTimestamp(string source_path, string target_path, ILogger logger)
    {
        try
        {
            var result = CopyFileOver(source_path, target_path, logger);

            if (result == FileSystemResult.Success)
            {
                SetFileCreationDateTime(target_path, GetFileCreationDateTime(source_path, logger), logger);
            }

            return result;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return FileSystemResult.UnknownFileCopyError;
        }
    }

    /// <summary>
    /// Checks to see if a file exists and generates a unique version string if it does exist
    /// </summary>
    /// <param name="source_path"></param>
    /// <param name="target_path"></param>
    /// <param name="logger"></param>
    /// <returns></returns>
    public static string CopyFileUsingVersioning(string source_path, string target_path, ILogger logger, int version_starting_index = 0)
    {
        // Returns the versioned path actually written, or an empty string if the copy did not
        // succeed.
        var file_path_generator = new UniqueFilePathGenerator(logger);

        target_path = file_path_generator.GenerateVersionedFilePath(target_path, version_starting_index);

        if (CopyFileOver(source_path, target_path, logger) == FileSystemResult.Success)
        {
            return target_path;
        }

        return string.Empty;
    }

    /// <summary>
    /// On a failed copy the empty path does not exist, so the source is kept and the empty string
    /// is returned.
    /// </summary>
    public static string MoveFileUsingVersioning(string source_path, string target_path, ILogger logger)
    {
        target_path = CopyFileUsingVersioning(source_path, target_path, logger);

        if (File.Exists(target_path))
        {
            FileDeleter.Instance.Delete(source_path);
        }

        return target_path;
    }

    private static string RemoveTrailingPathSlashes(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            // Strips trailing slashes unless they follow a colon, so "C:\a\\" becomes "C:\a" while
            // "C:\" keeps its separator.
            return Regex.Replace(path, @"(?<!:)[/\\]+$", string.Empty);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Both paths are made absolute and lose trailing slashes first, so "C:\a\" and "C:\a" compare
    /// Equal. Errors are logged and give Different.
    /// </summary>
    public static PathComparisonResults FolderIsChildOf(string parent_folder, string possible_child, ILogger logger, StringComparison comparison = StringComparison.CurrentCultureIgnoreCase)
    {
        try
        {
            parent_folder = RemoveTrailingPathSlashes(System.IO.Path.GetFullPath(parent_folder));
            possible_child = RemoveTrailingPathSlashes(System.IO.Path.GetFullPath(possible_child));

            if (string.Equals(parent_folder, possible_child, comparison))
            {
                return PathComparisonResults.Equal;
            }

            if (parent_folder.Length > 0)
            {
                var parent_parts = SplitPath(parent_folder);
                var possible_child_parts = SplitPath(possible_child);

                // Element 0 is the root from SplitPath, so paths on different drives skip the walk
                // and end as Different.
                if (string.Equals(parent_parts[0], possible_child_parts[0], comparison)) // They're on the same Drive
                {
                    string candidate = possible_child;

                    // Walks the child up to the parent's length or less, so C:\a\b\c against C:\a
                    // stops at C:\a (Child), while C:\ab\c stops at C:\ and is not taken for a
                    // child of C:\a.
                    while (candidate.Length > parent_folder.Length)
                    {
                        candidate = System.IO.Path.GetDirectoryName(candidate);
                    }

                    if (string.Equals(parent_folder, candidate, comparison))
                    {
                        return PathComparisonResults.Child;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return PathComparisonResults.Different;
    }

    /// <summary>
    /// Copies only the folder's top-level files and overwrites existing targets. The first
    /// exception stops the loop and returns false, leaving files copied so far in place.
    /// </summary>
    internal static bool CopyFolderFiles(string source_folder, string target_folder, ILogger logger)
    {
        try
        {
            var file_info = Directory.EnumerateFiles(source_folder)
                .Select(path => new FileInfo(path));

            foreach (var f in file_info)
            {
                // Holds only when neither the Hidden nor the System bit is set on the file.
                if (f.Attributes == (f.Attributes & ~(FileAttributes.Hidden | FileAttributes.System))) // ignore hidden and system files
                {
                    var target_path = PathUtil.Combine(target_folder, f.Name);
                    f.CopyTo(target_path, true);

                    FileInfo target_file_info = new FileInfo(target_path);

                    // Read-only copies have their attributes cleared so later overwrites and
                    // deletes of the target can succeed.
                    if ((target_file_info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        FileUtil.ClearAttributes(target_path, logger);
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    public static FileSystemResult CopyFolder(string source, string target, ILogger logger)
    {
        return CopyFolder(new DirectoryInfo(source), new DirectoryInfo(target), logger);
    }

    /// <summary>
    /// Recursively copies every file, hidden ones included, and every subfolder, overwriting
    /// existing files. An exception at one level gives UnknownFileCopyError for that level only.
    /// </summary>
    internal static FileSystemResult CopyFolder(DirectoryInfo source, DirectoryInfo target, ILogger logger)
    {
        try
        {
            if (!Directory.Exists(source.FullName))
            {
                return FileSystemResult.FolderDoesNotExist;
            }

            // Check if the target directory exists, if not, create it.
            Directory.CreateDirectory(target.FullName);

            // Copy each file into it's new directory.
            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(target.FullName, file.Name), true);
            }

            // Copy each sub dir recursively
            var result = FileSystemResult.Success;
            foreach (DirectoryInfo subdir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(subdir.Name);

                // A failure in a subfolder is returned once the other subfolders are copied.
                var sub_result = CopyFolder(subdir, nextTargetSubDir, logger);
                // Only the last failing subfolder's code survives when several fail.
                if (sub_result != FileSystemResult.Success)
                {
                    result = sub_result;
                }
            }

            return result;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return FileSystemResult.UnknownFileCopyError;
    }

    /// <summary>
    /// Returns the length in bytes, or -1 when it cannot be read; a missing file is not logged,
    /// other errors are.
    /// </summary>
    public static long SafeGetFileSize(string file_path, ILogger logger)
    {
        try
        {
            var file_info = new FileInfo(file_path);

            return file_info.Length;
        }
        catch (FileNotFoundException)
        {
            return -1;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return -1;
    }

    /// <summary>
    /// Expands files and folders into file paths; one nonexistent entry empties the list and
    /// returns false.
    /// </summary>
    public static bool TryExpandPathsToFiles(IEnumerable<string> paths, string pattern, bool include_sub_folders, out List<string> file_paths, ILogger logger)
    {
        file_paths = new List<string>();

        foreach (var path in paths)
        {
            if (File.Exists(path))
            {
                file_paths.Add(path);
            }
            else if (Directory.Exists(path)) // is Folder
            {
                var folder = new DirectoryInfo(path);

                // We add the current folder first
                
                file_paths.AddRange(
                    folder.GetFiles(pattern)
                        .OrderBy(file => PriraTor.DateAndTime.DateUtil.GetFileCreationDate(file, logger))
                        .Select(file => file.FullName)
                );

                if (include_sub_folders)
                {
                    file_paths.AddRange(
                        folder.EnumerateDirectories("*", SearchOption.AllDirectories)
                            .SelectMany(d => d.GetFiles(pattern)
                                .OrderBy(file => PriraTor.DateAndTime.DateUtil.GetFileCreationDate(file, logger))
                                .Select(file => file.FullName))
                    );
                }
            }
            else // Path does not exist
            {
                file_paths = new List<string>();
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Generate a new temp file path in temporary directory that will be created if it does not exist
    /// </summary>
    /// <param name="logger"></param>
    /// <returns></returns>
    public static string GenerateTempFilePathInApplicationTempFolder(string extension, ILogger logger)
    {
        var temp_folder = ApplicationInstance.TempFolder;
        // The folder is created first so the returned path can be written to straight away.
        DirectoryUtil.Create(temp_folder, logger);

        return PathUtil.GenerateTempFilePath(temp_folder, extension);
    }

    /// <summary>
    /// Orders lazily by name or creation time; any other order value returns the input sequence as
    /// given.
    /// </summary>
    public static IEnumerable<string> SortSelectedFilesForCombining(IEnumerable<string> file_paths, CombineFileOrders combine_order, ILogger logger)
    {

        return combine_order switch
        {
            CombineFileOrders.Name => SortFilesByName(file_paths),
            CombineFileOrders.Time => SortFilesByTime(file_paths, logger),
            _ => file_paths,
        };
    }

    private static IEnumerable<string> SortFilesByTime(IEnumerable<string> file_paths, ILogger logger)
    {
        // OrderBy is stable, so files with equal dates keep their input order; results are full
        // paths even for relative input.
        return file_paths.Select(path => new FileInfo(path))
            .OrderBy(file => PriraTor.DateAndTime.DateUtil.GetFileCreationDate(file, logger))
            .Select(file => file.FullName);
    }

    private static IEnumerable<string> SortFilesByName(IEnumerable<string> file_paths)
    {
        // Compares names without their extensions using NaturalComparer; equal keys keep their
        // input order.
        return file_paths.Select(path => new FileInfo(path))
            .OrderBy(file => Path.GetFileNameWithoutExtension(file.Name), new PriraTor.Collections.NaturalComparer())
            .Select(file => file.FullName);
    }
}
