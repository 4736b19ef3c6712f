/*
 * Asks the user, through a modal two-button message box, whether to try the authority server again
 * or carry on offline, and turns the answer into a boolean for the caller. A new dialog is built
 * on each call from the injected app context and logger, and it is disposed when the method
 * returns. The returned button value is compared with the retry value, so any other result counts
 * as going offline. A warning is logged before the prompt and the decision after it.
 */
using System.Collections.Generic;
using PriraTor.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis;

/// <summary>
/// Desktop implementation of <see cref="IServerOfflineHandler"/>.
/// </summary>
/// <param name="app_context">An instance of an application context</param>
/// <param name="logger">The logger</param>
internal class AuthorityServerOfflineRetryHandler(PriraTor.Core.Common.AppContext app_context, ILogger logger) : IServerOfflineHandler
{
    /// <inheritdoc/>
    /// <remarks>Prompts the user with a custom message box. User can choose to retry or go offline.</remarks>
    public bool ShouldRetry()
    {
        logger.LogWarning("Authority Server appears to be offline. Prompting user if they would like to retry");

        // The using declaration keeps the dialog alive until ShouldRetry returns, which is after
        // the chosen value has been read.
        using var dialog = new CustomMessageBox_Dialog(app_context, logger);

        // The values 0 and 1 are what the dialog hands back for each button, so they only need to
        // differ from each other.
        var retry_button = new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Retry", 0);
        var offline_button = new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Go Offline", 1);

        // The buttons are listed in this order, Retry then Go Offline.
        var custom_msg_box_buttons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>> { retry_button, offline_button };

        // The owner falls back to SimpleNativeWindow.NoWindow() when UnsureOwner() returns null.
        // Only a result equal to retry_button.Value (0) gives true, so choosing Go Offline (1) or
        // any other returned value gives false.
        var should_retry = dialog.ShowCustomMessageBoxDialog(
                SimpleNativeWindow.UnsureOwner() ?? SimpleNativeWindow.NoWindow(),
                "Unable to contact Authority Server. Do you want to try again or go offline?\n\nWARNING: Changes in offline mode will be lost on next successful connection.",
                custom_msg_box_buttons,
                CustomMessageBox_Dialog.CustomMessageBoxIcons.Exclamation,
                retry_button.Value,
                offline_button.Value,
                "Unable to contact Authority Server") == retry_button.Value;

        // The decision is logged before it is returned, so the log records each answer.
        logger.LogInformation($"Retry = {should_retry}");

        return should_retry;
    }
}
