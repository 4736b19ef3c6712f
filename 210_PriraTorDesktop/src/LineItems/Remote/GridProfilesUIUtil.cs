/*
 * Fetches a grid profile from the authority server by uid, asks the user to confirm a deletion or
 * supply a new name, then sends the delete or update. Both methods follow the same path. They open
 * a client from the app context, run the fetch on the thread pool, and stop with a warning shown
 * to the user on any failed result. The fetched profile is reused for the prompt and the follow-up
 * call. Every failure or cancel path returns a false result and is logged or shown, not thrown.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.AuthorityServer.Client;
using PriraTor.Core.Common;
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
#pragma warning disable IDE0130


namespace PriraTor.Desktop.LineItems.Remote;

internal static class GridProfilesUIUtil
{
    /// <summary>
    /// Returns true only when the fetch succeeds, the user answers OK, and the delete succeeds.
    /// Every other path returns false.
    /// </summary>
    public static async Task<bool> DeleteGridProfileAsync(AppContext app_context,
                                                          Guid        uid,
                                                          IWin32Window owner,
                                                          Microsoft.Extensions.Logging.ILogger logger)
    {
        // One client serves both the fetch and the delete, and it is disposed when the using block
        // ends, after the second call.
        using (var client = GridProfilesUtil.CreateClient(app_context, 30))
        {
            logger.LogInformation($"Fetching grid profile by uid '{uid}'");
            // Task.Run unwraps the task returned by the lambda, so result holds the fetch result
            // itself. The delete call later assigns to the same variable, so it must return the
            // same result type.
            var result = await Task.Run (()
                                             => client.GetGridProfileAsync(uid));

            if (!result.Success)
            {
                LoggingNotification.LogWarningAndShowUser($"{result.ErrorMessage}", "Fetch Profile Error");
                return false;
            }

            var grid_profile = result.Value;

            // Only OK continues. Cancel or closing the box returns false without any second server
            // call.
            if (MessageBox.Show($"Profile '{grid_profile.Name}' will be permanently deleted from Authority Server. Do you want to continue?", 
                                "Delete Profile", 
                                MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                logger.LogInformation("User cancelled profile deletion");
                return false;
            }

            logger.LogInformation($"Deleting grid profile '{grid_profile.Name}' Uid='{uid}'");
            // The fetched profile object is sent along with the uid.
            result = await Task.Run (()
                                         => client.DeleteGridProfileAsync(uid, grid_profile));

            if (!result.Success)
            {
                LoggingNotification.LogWarningAndShowUser($"{result.ErrorMessage}", "Delete Profile Error");
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// On success returns true with the name that was sent to the server. Every failure or cancel
    /// returns false with an empty string.
    /// </summary>
    public static async Task<(bool success, string new_name)> RenameGridProfileAsync(AppContext app_context,
                                                                     Guid        uid,
                                                                     IWin32Window owner,
                                                                     Microsoft.Extensions.Logging.ILogger logger)
    {
        using (var client = GridProfilesUtil.CreateClient(app_context, 30))
        {
            logger.LogInformation($"Fetching grid profile by uid '{uid}'");
            var result = await Task.Run (()
                                             => client.GetGridProfileAsync(uid));

            if (!result.Success)
            {
                LoggingNotification.LogWarningAndShowUser($"{result.ErrorMessage}", "Fetch Profile Error");
                return (false, String.Empty);
            }

            var grid_profile = result.Value;
            // Seeds the input box with the current name, so the user edits it rather than typing
            // from scratch.
            var new_name = grid_profile.Name;

            // Confirming with an empty name reopens the box. Only a non-empty name or a cancel
            // leaves the loop.
            while (true)
            {
                // The dialog writes the edited text back through ref, so new_name holds whatever
                // was last entered.
                if (InputBox_Dialog.InputBox("Enter a new profile name", "Rename Profile", ref new_name, owner) != DialogResult.OK)
                {
                    logger.LogInformation("User cancelled profile rename");
                    return (false, String.Empty);
                }
                if (!string.IsNullOrEmpty(new_name))
                    break;
            }
            // Logged before the assignment below, so the message still shows the old name next to
            // the new one.
            logger.LogInformation($"Renaming grid profile '{grid_profile.Name}' to '{new_name}'");

            grid_profile.Name = new_name;

            // The whole fetched profile is sent with only Name changed.
            result = await Task.Run (()
                                         => client.UpdateGridProfileAsync(uid, grid_profile));

            if (!result.Success)
            {
                LoggingNotification.LogWarningAndShowUser($"{result.ErrorMessage}", "Rename Profile Error");
                return (false, "");
            }
            return (true, new_name);
        }
    }
}
