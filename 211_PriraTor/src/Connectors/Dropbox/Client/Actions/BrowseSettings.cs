/*
 * Reads, declares and browses the settings shared by the document and folder browse actions: a
 * start folder and the browse window settings. LoadSettings turns a settings collection into a
 * BrowseSettings record, SettingDefinitions adds both settings, and OnBrowseSetting answers a
 * settings browse event by letting the user choose the start folder in a folder-only window.
 */
using Microsoft.Xaml.Behaviors;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Dropbox.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    /// <summary>
    /// Immutable snapshot built by LoadSettings; either member may be null.
    /// </summary>
    internal record BrowseSettings
    {
        public IBrowseWindowSettings? BrowseWindowSettings { get; init; }

        public string? RootFolder { get; init; }

    }

    internal static class BrowseSettingsManager
    {
        /// <summary>
        /// The same key declares the setting, reads it back and recognises it in OnBrowseSetting.
        /// </summary>
        const string ROOT_FOLDER = "RootFolder";

        public static BrowseSettings LoadSettings(ISettings action_settings)
        {
            // Null and empty both map to a null RootFolder below, so callers only test for null.
            var root_folder = action_settings[ROOT_FOLDER].Value;

            return new BrowseSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(""),
                RootFolder = string.IsNullOrEmpty(root_folder) ? null : root_folder
            };
        }

        public static bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Start at folder", "Select the folder to start at when browsing for a document", ConnectorBrowseButtons.Browse);

            kfi_field_settings.AddBrowseWindowSettings("");

            // Always reports success.
            return true;
        }

        public static void OnBrowseSetting(IDropboxClient client, SettingBrowsingEventArgs e)
        {
            try
            {
                // Reading the stored settings lets the window open at the current start folder.
                var currentSettings = LoadSettings(e.ActionSettings);

                // Any other setting id falls through to the Cancel at the end.
                if (e.CurrentSetting.Id == ROOT_FOLDER)
                {
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    var mediator = new DropboxBrowseWindowMediator(e.Context, client,
                    [
                        BrowseTypes.FOLDER
                    ]);

                    if (DialogUtil.ShowBrowseWindow(e.Context, mediator, currentSettings.RootFolder, currentSettings.BrowseWindowSettings, out global::Dropbox.Api.Files.FolderMetadata? result) == true)
                    {
                        // The folder id, not its path, becomes the new value; returning here skips
                        // the Cancel below.
                        e.NewValue = result.Id;
                        e.Context.Logger.LogInformation($"Item returned = {result.Id}");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }

            // Reached when the setting isn't the start folder, no folder was picked, or an
            // exception was caught.
            e.Cancel = true;
        }
    }
}
