/*
 * Wraps FTP session work (browsing folders, picking and downloading one file, bulk download, and
 * upload) in a dialog or a progress item, and turns the outcome into a return value instead of an
 * exception. Each method catches every exception, logs the full exception as a warning, and shows
 * a shorter message to the user through the context. Downloads run on a thread-pool task through
 * Task.Run, so the caller is not blocked while the session transfers files. Uploads get progress
 * by subscribing to the session's UploadProgress event, which carries ProgressEventArgs, and only
 * for the length of one upload.
 */
using PriraTor.Connectors.Ftp.Forms;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Ftp.Library;

internal static class FtpUtil
{
    /// <summary>
    /// Returns true only when the dialog closes with OK. folder_path then holds whatever the dialog
    /// wrote out; it passes false where SelectAndImportFileAsync passes true to the same dialog.
    /// </summary>
    internal static bool BrowseFolders(FtpSession session, string initial_folder, IContext context,
        ISetting position_setting, nint owner_handle, out string folder_path)
    {
        // The out parameter is assigned before the try, so the catch path can return with
        // folder_path still set to an empty string.
        folder_path = "";

        try
        {
            using (var browse_dialog = new FolderBrowse_Form())
            {
                var result = browse_dialog.ShowForm(session, initial_folder, false, context, position_setting,
                    owner_handle, out folder_path);

                return result == System.Windows.Forms.DialogResult.OK;
            }
        }
        catch (Exception ex)
        {
            // The logger gets the whole exception with its stack trace, while the user message
            // below carries only ex.Message, prefixed with the method name.
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage("BrowseFolders Ex: " + ex.Message);

            return false;
        }
    }

    /// <summary>
    /// Returns Ok with the first downloaded path, Error with a null path when the download fails or
    /// anything throws, and Fail with a null path when the dialog is not confirmed.
    /// </summary>
    internal static async Task<(ActionProviderResult result, string file_path)> SelectAndImportFileAsync(
        FtpSession session, string ftp_folder, string save_to_folder, bool move_file, IContext context,
        ISetting position_setting, nint owner_handle)
    {
        string selected_file_name;

        try
        {
            using (var browse_dialog = new FolderBrowse_Form())
            {
                var result = browse_dialog.ShowForm(session, ftp_folder, true, context, position_setting, owner_handle,
                    out string selected_name_path);

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Splits the chosen path at its last '/'. For example, "/in/data/a.csv" gives
                    // the file "a.csv" and the folder "/in/data". A path with no '/' makes the
                    // next Substring throw, which ends in the catch with Error.
                    selected_file_name = selected_name_path.Substring(selected_name_path.LastIndexOf('/') + 1);
                    ftp_folder = selected_name_path.Substring(0, selected_name_path.LastIndexOf('/'));

                    using (var progress = context.ProgressItems.CreateItem(
                        "Importing file from FTP Server ... Please wait", "", 2))
                    {
                        // The selected file name goes where ImportFilesAsync passes its download
                        // wildcards, with an empty delete pattern and a limit of 1.
                        // ConfigureAwait(false) means the code after the await may resume off the
                        // UI thread.
                        var download_result = await Task.Run(() => session.DownloadFiles(ftp_folder, selected_file_name,
                            "", save_to_folder, move_file, progress, 1))
                                                       .ConfigureAwait(false);

                        if (download_result.Success)
                        {
                            progress.Complete("Import file from FTP server completed");

                            // First() throws if a successful result lists no paths, and that case
                            // is reported as Error by the catch below.
                            return (ActionProviderResult.Ok, download_result.FilePaths.First());
                        }
                        else
                        {
                            context.Logger.LogWarning("Import file from FTP Server failed - {Error}",
                                download_result.ErrorMessage);

                            context.LogUserErrorMessage("Import file from FTP Server failed - " +
                                                        download_result.ErrorMessage);

                            return (ActionProviderResult.Error, null);
                        }
                    }
                }
                else return (ActionProviderResult.Fail, null);
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage("SelectAndImportFileAsync Ex: " + ex.Message);

            return (ActionProviderResult.Error, null);
        }
    }

    /// <summary>
    /// Unlike SelectAndImportFileAsync, no dialog is shown here. The download runs directly on the
    /// given folder, and the method returns only Ok or Error.
    /// </summary>
    internal static async Task<ActionProviderResult> ImportFilesAsync(
        FtpSession session, string ftp_folder, string save_to_folder, bool move_file,
        string download_matching_wildcards, string delete_matching_wildcards, int import_file_limit, IContext context,
        nint owner_handle)
    {
        try
        {
            using (var progress = context.ProgressItems.CreateItem(
                "Importing files from FTP Server ... Please wait", "", 2))
            {
                // The caller's wildcards and import_file_limit are passed through unchanged, and
                // deleting server files is controlled by move_file.
                var result = await Task.Run(() => session.DownloadFiles(ftp_folder, download_matching_wildcards,
                    delete_matching_wildcards, save_to_folder, move_file, progress, import_file_limit))
                                       .ConfigureAwait(false);

                // On failure the progress item is disposed without Complete being called, so the
                // user sees the logged error instead.
                if (result.Success)
                {
                    progress.Complete("Import files from FTP Server completed");

                    return ActionProviderResult.Ok;
                }
                else
                {
                    context.Logger.LogWarning("Import files from FTP Server failed - {Error}", result.ErrorMessage);

                    context.LogUserErrorMessage("Import files from FTP Server failed - " + result.ErrorMessage);

                    return ActionProviderResult.Error;
                }
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage("ImportFilesAsync Ex: " + ex.Message);

            return ActionProviderResult.Error;
        }
    }

    internal static ActionResult OutputFile(FtpSession session, string source_file, string target_folder,
        bool tempExtension, string tempExtensionString, IContext context, nint owner_handle)
    {
        try
        {
            using (var progress = context.ProgressItems.CreateItem("Uploading file to FTP Server ... Please wait", "",
                100))
            {
                // The lambda is kept in a variable so that the same delegate instance can be
                // removed in the finally block. A second inline lambda would not match and would
                // leave the handler attached.
                EventHandler<ProgressEventArgs> progress_handler = (sender, e) => progress.Update(e.Message, e.Value);

                session.UploadProgress += progress_handler;

                try
                {
                    // UploadFile reports failure through its return value and puts the reason in
                    // message. Exceptions still reach the outer catch.
                    if (session.UploadFile(source_file, target_folder, tempExtension, tempExtensionString,
                        out string message))
                    {
                        progress.Complete("Upload file to FTP Server completed");

                        return ActionResult.Success;
                    }
                    else
                    {
                        context.Logger.LogWarning("Upload file to FTP Server failed - {Error}", message);

                        context.LogUserErrorMessage("Upload file to FTP Server failed - " + message);

                        return ActionResult.Error;
                    }
                }
                finally
                {
                    // Unsubscribing in finally runs on success, on failure and when an exception
                    // is thrown, and it happens before the using block disposes the progress item.
                    // This keeps the session from updating a disposed item.
                    session.UploadProgress -= progress_handler;
                }
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage("OutputFile Ex: " + ex.Message);

            return ActionResult.Error;
        }
    }
}

/// <summary>
/// Immutable payload for UploadProgress. OutputFile forwards Message and Value unchanged to the
/// progress item's Update.
/// </summary>
public class ProgressEventArgs
{
    public ProgressEventArgs(int value, string message)
    {
        this.Value = value;
        this.Message = message;
    }

    public int Value { get; }

    public string Message { get; }
}
