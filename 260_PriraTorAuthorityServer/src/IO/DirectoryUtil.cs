using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.IO;
using PriraTor.AuthorityServer;

namespace PriraTor.AuthorityServer.IO;

public static class DirectoryUtil
{
    private static readonly ILogger _logger = LogManager.CreateLogger(typeof(DirectoryUtil));

    /// <summary>
    /// Calculates the total size of the files matching the search pattern.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="search_pattern">The search pattern. * to consider all files. Otherwise "word*" is any file name that starts with 'word'.</param>
    /// <param name="include_sub_directories">if set to <c>true</c> [include sub folders].</param>
    public static long CalculateSize(string path, string search_pattern = "*", bool include_sub_directories = true)
    {
        var option = include_sub_directories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

        // Adds file lengths in bytes; an empty folder gives 0, and a missing folder throws rather
        // than returning 0.
        return new DirectoryInfo(path)
            .EnumerateFiles(search_pattern, option)
            .Sum(f => f.Length);
    }


    /// <summary>
    /// Removes a folder tree; a missing folder is skipped and failures are logged, not thrown.
    /// </summary>
    public static void SafeDelete(string path)
    {
        SafeDelete(new DirectoryInfo(path));
    }

    public static void SafeDelete(DirectoryInfo directory)
    {
        try
        {
            if (directory.Exists == true)
            {
                _logger.LogDebug("Deleting folder '{0}'", directory.FullName);

                // Clearing attributes first, so read-only files do not make the recursive delete
                // fail.
                SetAttributesNormal(directory);

                directory.Delete(true);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Delete folder failed: " + directory.FullName);
        }
    }


    private static void SetAttributesNormal(DirectoryInfo directory)
    {
        // Depth-first: children are reset before their parent folder's attributes are changed.
        foreach (DirectoryInfo subfolder in directory.GetDirectories())
        {
            SetAttributesNormal(subfolder);
            subfolder.Attributes = FileAttributes.Normal;
        }

        foreach (FileInfo file in directory.GetFiles())
        {
            file.Attributes = FileAttributes.Normal;
        }
    }
}
