/*
 * Defines and reads the field settings shared by the folder and document browse actions.
 * SettingDefinitions registers a start-folder browse setting and the browse-window settings, and
 * OnBrowseSetting answers that setting's browse button by opening a folder-only Drive picker and
 * storing the pick as a serialised moniker. LoadSettings turns the stored text back into a
 * BrowseSettings record, which both this handler and the actions' own dialogs use, so all three
 * rely on the same ROOT_FOLDER key.
 */
using System;
using System.Text.Json.Serialization;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    internal record BrowseSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        /// <summary>
        /// Null when no start folder has been saved.
        /// </summary>
        public ItemMoniker RootFolder { get; init; }
    }

    internal static class BrowseSettingsManager
    {
        private const string ROOT_FOLDER = "RootFolder";

        #region Settings

        public static bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Start at folder", "Select the folder to start at when browsing for a document", ConnectorBrowseButtons.None);
            kfi_field_settings.AddBrowseWindowSettings();
            return true;
        }

        public static void OnBrowseSetting(DriveClient client, SettingBrowsingEventArgs e)
        {
            try
            {
                var settings = LoadSettings(e.ActionSettings);
                // Settings other than the start folder fall through to the cancel at the end.
                if (e.CurrentSetting.Id == ROOT_FOLDER)
                {
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    GoogleDriveBrowseWindowMediator mediator = new GoogleDriveBrowseWindowMediator(e.Context, client, [BrowseTypes.FOLDER]);
                    // The picker opens at the saved start folder, or with a null id if none is
                    // saved.
                    var result = DialogUtil.ShowBrowseWindow(e.Context, mediator, settings.RootFolder?.Id, settings.BrowseWindowSettings, out global::Google.Apis.Drive.v3.Data.File selected_item);
                    if (result == true)
                    {
                        // Get the browse result.
                        var item = new ItemMoniker() { Id = selected_item.Id, Name = selected_item.Name };

                        // Return new value.
                        e.NewValue = item.Serialise();
                        e.Context.Logger.LogInformation("Item returned = " + selected_item.Id);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            }
            // Reached when the setting is not handled, the dialog is not confirmed, or an
            // exception occurred, so no new value is returned.
            e.Cancel = true;
        }

        public static BrowseSettings LoadSettings(ISettings action_settings)
        {
            var root_folder_txt = action_settings[ROOT_FOLDER].Value;

            // Empty text becomes null instead of being deserialised, which is why callers read
            // RootFolder?.Id.
            return new BrowseSettings()
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                RootFolder = string.IsNullOrEmpty(root_folder_txt) ? null : ItemMoniker.Deserialise(root_folder_txt)
            };
        }
        #endregion
    }
}
