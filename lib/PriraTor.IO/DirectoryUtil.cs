// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.IO;

public static class DirectoryUtil
{
    /// <summary>
    /// Creates a directory with the specified path.
    /// </summary>
    /// <param name="folder_path">The path of the directory to create.</param>
    /// <param name="logger">The logger to log messages.</param>
    public static FileSystemResult Create(string folder_path, ILogger logger)
    {
        try
        {
            // An existing directory counts as Success, so the call can be repeated.
            if (Directory.Exists(folder_path))
            {
                logger.LogDebug($"Directory already exists '{folder_path}'");
            }
            else
            {
                logger.LogInformation($"Creating directory '{folder_path}'");
                Directory.CreateDirectory(folder_path);
            }

            return FileSystemResult.Success;
        }
        catch (UnauthorizedAccessException ex)
        {
            logger.LogWarning(ex, $"Cannot create directory '{folder_path}' because of an I/O error or security error. {ex.Message}");
            return FileSystemResult.Unauthorised;
        }
        catch (DirectoryNotFoundException ex)
        {
            logger.LogWarning(ex, $"Cannot create directory because part of path '{folder_path}' cannot be found. {ex.Message}");
            return FileSystemResult.DirectoryNotFound;
        }
        catch (PathTooLongException ex)
        {
            logger.LogWarning(ex, $"Cannot create directory because the path '{folder_path}' is too long. {ex.Message}");
            return FileSystemResult.PathTooLong;
        }
        catch (ArgumentException ex)
        {
            logger.LogWarning(ex, $"Cannot create directory '{folder_path}' because the name contains illegal characters. {ex.Message}");
            return FileSystemResult.IllegalCharacters;
        }
        catch (Exception ex)
        {
            // The exception is passed as a template argument, not as the exception parameter.
            logger.LogError("{ex}", ex);
            return FileSystemResult.UnknownError;
        }
    }

    /// <summary>
    /// Deletes every file in 'folder_path' that matches 'search_pattern' (e.g. "*.txt") through
    /// 'deleter', which swallows and reports the failures. A missing folder deletes nothing.
    /// </summary>
    public static void SafeDeleteFiles(string folder_path, string search_pattern, SafeFileDeleter deleter)
    {
        if (!Directory.Exists(folder_path)) return;

        foreach (var file_path in Directory.EnumerateFiles(folder_path, search_pattern))
        {
            deleter.Delete(file_path);
        }
    }

    /// <summary>
    /// The folders below 'base_folder' down to 'max_depth' levels (0 = none, a negative value =
    /// every level), each folder's subfolders before the folder itself, so a caller deleting empty
    /// folders meets the children first. A missing base folder gives none.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<DirectoryInfo> EnumerateDirectories(string base_folder, int max_depth)
    {
        if (max_depth == 0 || !Directory.Exists(base_folder)) yield break;

        foreach (var child in new DirectoryInfo(base_folder).EnumerateDirectories())
        {
            foreach (var descendant in EnumerateDirectories(child.FullName, max_depth > 0 ? max_depth - 1 : max_depth))
            {
                yield return descendant;
            }

            yield return child;
        }
    }

    /// <summary>
    /// Deletes 'folder_path' (with its contents when 'recursive'); a missing folder is nothing to
    /// do, and a failure is logged, not thrown.
    /// </summary>
    public static void SafeDelete(string folder_path, bool recursive, ILogger logger)
    {
        try
        {
            if (Directory.Exists(folder_path))
            {
                Directory.Delete(folder_path, recursive);
            }
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            logger.LogWarning(ex, $"Cannot delete directory '{folder_path}'. {ex.Message}");
        }
    }
}
