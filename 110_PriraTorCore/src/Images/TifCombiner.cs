/*
 * Combines multi-page TIFs by copying the target to a temp file, inserting the other file's pages
 * into that copy, and then moving the copy over the target, so the target is only touched at the
 * final step. AppendToTifStrict refuses a missing target, while AppendToTif handles a missing
 * target by moving the source into its place. CombineTifFiles seeds the target from the first file
 * and appends each of the rest in turn. Failures are reported as warnings through the event
 * notifier and as a false return, not as exceptions.
 */
using System.Diagnostics.CodeAnalysis;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.IO;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Images;

public class TifCombiner
{
    public static bool AppendToTifStrict(string source_tif_path, string target_tif_path, bool prepend_tif, IEventNotifier event_notifier, ILogger logger)
    {
        // Unlike AppendToTif, a missing destination is a failure here rather than a case where the
        // source is moved into place.
        if (!File.Exists(target_tif_path))
        {
            string operation = prepend_tif ? "Prepend" : "Append";
            var notification = new NotificationEvent($"{operation} to TIF failed, the destination file does not exist.", $"{operation} to TIF failed");
            event_notifier.NotifyWarning(notification);
            return false;
        }

        return AppendToTif(source_tif_path, target_tif_path, prepend_tif, event_notifier, logger);
    }

    /// <summary>
    /// Returns true only when the result replaced the target. Every failure path sends exactly one
    /// warning notification.
    /// </summary>
    internal static bool AppendToTif(string source_tif_path, string target_tif_path, bool prepend_tif, IEventNotifier event_notifier, ILogger logger)
    {
        bool success = false;
        string error_message = string.Empty;

        // Stays empty until a temp path is chosen. The finally block compares it with the source
        // to decide whether to delete it.
        string temp_tif_path = string.Empty;

        try
        {
            logger.LogInformation("Appending pages to existing TIF");

            if (File.Exists(target_tif_path))
            {
                temp_tif_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", logger);

                // For prepend the roles swap: the original source is copied to temp and the
                // original target's pages are added after it, so the source's pages come first.
                if (prepend_tif)
                {
                    (source_tif_path, target_tif_path) = (target_tif_path, source_tif_path);
                }

                logger.LogInformation($"Copying target TIF '{target_tif_path}' to '{temp_tif_path}'");
                File.Copy(target_tif_path, temp_tif_path, overwrite: true);

                AppendPagesToTif(source_tif_path, temp_tif_path, logger);

                // Swaps back so that the move and the cleanup check below use the original paths.
                if (prepend_tif)
                {
                    (target_tif_path, source_tif_path) = (source_tif_path, target_tif_path);
                }
            }
            else
            {
                // With no existing target, the source file itself is passed to MoveFileOver, and
                // cleanup skips it because temp equals source.
                temp_tif_path = source_tif_path;
            }

            if (FileSystemUtil.MoveFileOver(temp_tif_path, target_tif_path, logger))
            {
                success = true;
            }
            else
            {
                // The in-use check only chooses the wording of the error message; the result is a
                // failure either way.
                error_message = FileSystemUtil.FileIsInUse(target_tif_path)
                                    ? $"Failed to replace the TIF '{target_tif_path}' as it is already open in another application. Please close the document before trying again"
                                    : $"Failed to replace the TIF '{target_tif_path}'. Please check that the file is not open in another application and that you have permissions to edit this file.";
                success = false;
            }
        }
        catch (Exception ex)
        {
            // The exception is passed to the application's error handler and logged, then turned
            // into a warning instead of being rethrown.
            ApplicationInstance.Errors.ProcessException(ex);

            logger.LogError("{ex}", ex);
            error_message = ex.Message;
            success = false;
        }
        finally
        {
            // Deletes the temp copy, but never the caller's source file, which is what temp holds
            // in the missing-target case.
            if (!PathUtil.AreEqual(temp_tif_path, source_tif_path))
            {
                FileDeleter.Instance.Delete(temp_tif_path);
            }
        }

        if (!success)
        {
            if (!string.IsNullOrEmpty(error_message))
            {
                // The blank lines separate the detail from the fixed heading sentence.
                error_message = "\n\n" + error_message;
            }


            string operation = prepend_tif ? "Prepend" : "Append";
            var notification = new NotificationEvent($"{operation} to TIF failed, the destination file has not been altered.{error_message}", $"{operation} to TIF failed");
            event_notifier.NotifyWarning(notification);
        }

        return success;
    }

    private static void AppendPagesToTif(string source_tif_path, string target_tif_path, ILogger logger)
    {
        using ImagXpress imagxpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();

        int number_of_pages = ImageX.NumPages(imagxpress, source_tif_path);

        logger.LogInformation($"Appending pages from '{source_tif_path}' to '{target_tif_path}'");

        // Passes pages 1 through the source's page count, with int.MaxValue as the insertion
        // position, so every source page is added after the target's own.
        ImageX.InsertPages(imagxpress, source_tif_path, 1, number_of_pages, target_tif_path, int.MaxValue);
    }

    public static bool CombineTifFiles(IEnumerable<string> source_files, string target_file, IEventNotifier event_notifier, ILogger logger)
    {
        try
        {
            // Materialised once so the count and the indexed loop read a single snapshot.
            string[] source_files_array = source_files.ToArray();

            if (source_files_array.Length == 0)
            {
                logger.LogWarning("No TIF paths provided - so nothing to combine");
                return false;
            }

            // Creates the output folder if needed before the first copy.
            DirectoryUtil.Create(Path.GetDirectoryName(target_file), logger);

            // Removes any existing target so that the result holds only the listed files.
            FileDeleter.Instance.Delete(target_file);

            FileSystemUtil.CopyFileOver(source_files.First(), target_file, logger);

            // Starts at index 1 because the first file is already the target. On the first failed
            // append it stops and returns false, leaving the target with the pages appended so
            // far.
            for (int n = 1; n < source_files_array.Length; ++n)
            {
                if (! AppendToTif(source_files_array[n], target_file, false, event_notifier, logger))
                {
                    return false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            // Exceptions here are only logged, with no user notification, unlike failures inside
            // AppendToTif.
            logger.LogError("{ex}", ex);
            return false;
        }
    }
}
