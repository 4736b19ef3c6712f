/*
 * Copies single files or whole directory trees and deletes files, logging each per-file or
 * per-folder failure instead of throwing it. The copy methods return the failure texts joined into
 * one string, so an empty result means every copy in that call succeeded. CopyAll recurses into
 * subfolders, creating each target subfolder before copying into it, and merges the errors of the
 * whole tree.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;

namespace PriraTor.AuthorityServer.Utils;

public class FileAndFolderHelper
{
    private static readonly ILogger _logger = LogManager.CreateLogger<FileAndFolderHelper>();


    /// <summary>
    /// Copies the file to target, overwriting an existing file.
    /// </summary>
    public static string CopyFile(FileInfo file_info,
        DirectoryInfo target)
    {
        // Stays empty unless the copy throws, so callers can test the result for an empty string.
        string errors = "";


        try
        {
            // The file keeps its name inside the target directory.
            file_info.CopyTo(Path.Combine(target.FullName, file_info.Name), true);
        }
        catch (Exception exception)
        {
            // This message has no trailing " | " separator, unlike CopyAll's, since it is the only
            // text this method can return.
            var error = $"Could not copy file '{file_info.Name}'. Full path: {file_info.FullName}. Exception: {exception.Message}";
            _logger.LogError(error);
            errors += error;
        }


        return errors;
    }


    /// <summary>
    /// Copies all files/folders from source to target, overwriting existing files.
    /// </summary>
    public static string CopyAll(DirectoryInfo source,
        DirectoryInfo target)
    {
        // Creating the target first lets file copies land even when it didn't exist; this call and
        // GetFiles sit outside any try, so their errors reach the caller.
        Directory.CreateDirectory(target.FullName);
        _logger.LogDebug($"CopyAll files and folders from '{source.FullName}' to '{target.FullName}'");
        string errors = "";


        // Copy each individual file.
        foreach (FileInfo file in source.GetFiles())
        {
            string target_file = Path.Combine(target.FullName, file.Name);


            try
            {
                file.CopyTo(target_file, true);
            }
            catch (Exception exception)
            {
                // The trailing " | " keeps appended errors apart, e.g. two failures read
                // "...Exception: A | Could not copy file ...".
                var error = string.Format("Could not copy file '{0}'. Full path: {1}. Exception: {2} | ", file.Name, file.FullName, exception.Message);
                _logger.LogError(error);
                errors += error;
            }
        }


        // Copy sub dirs also using by recursion.
        foreach (DirectoryInfo sub_dir in source.GetDirectories())
        {
            try
            {
                DirectoryInfo nested_dir = target.CreateSubdirectory(sub_dir.Name);
                // A subfolder's returned errors are appended here; a throw from CreateSubdirectory
                // or the recursion skips only that subfolder.
                errors += CopyAll(sub_dir, nested_dir);
            }
            catch (Exception exception)
            {
                var error = string.Format("Could not copy directory '{0}'. Full path: {1}. Exception: {2} | ", sub_dir.Name, sub_dir.FullName, exception.Message);
                _logger.LogError(error);
                errors += error;
            }
        }


        return errors;
    }


    public static void DeleteFile(FileInfo fileInfo)
    {
        _logger.LogDebug("Deleting file: " + fileInfo.FullName);


        try
        {
            // A missing file is skipped without logging an error; any delete failure is logged,
            // not thrown.
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DeleteFile failed: " + fileInfo.FullName);
        }
    }
}
