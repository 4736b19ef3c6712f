/*
 * Defines, reads and browses the Dropbox output folder setting for both the job and routing output
 * actions. SettingDefinitions adds the folder field and the browse window options, and
 * LoadSettings reads them back into an OutputDocumentSettings. OnBrowseSetting takes a client from
 * its caller, opens a folder-only browse window and writes the chosen folder into the setting.
 */
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Dropbox.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal static class OutputDocumentSettingsManager
    {
        private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";

        public static OutputDocumentSettings LoadSettings(ISettings action_settings)
        {
            var output_folder = action_settings[OUTPUT_FOLDER_PARAM_ID].Value;

            // An empty folder value becomes null, so callers see an unset folder as null, never as
            // an empty string.
            return new OutputDocumentSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                OutputFolder = string.IsNullOrEmpty(output_folder) ? null : output_folder
            };
        }

        public static bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.AddBrowseSetting(
                setting_id: OUTPUT_FOLDER_PARAM_ID,
                text: "Output Folder",
                tooltip: "Enter the target folder on Dropbox",
                button_type: ConnectorBrowseButtons.Normal,
                edit_mode: ConnectorEditModes.AllowKeyboardInput,
                default_value: ""
                );

            // browse window settings
            output_settings.AddBrowseWindowSettings();

            return true;
        }

        public static void OnBrowseSetting(IDropboxClient client, SettingBrowsingEventArgs e)
        {
          try
          {
            var settings = LoadSettings(e.ActionSettings);

            // Only the output folder setting opens a window; browsing any other setting falls
            // through to the cancel at the end.
            if (e.CurrentSetting.Id == OUTPUT_FOLDER_PARAM_ID)
            {
              e.Context.Logger.LogInformation("Showing Browse Form");
              var mediator = new DropboxBrowseWindowMediator(e.Context, client, [
                      BrowseTypes.FOLDER
                  ]);

              // The current folder value and the saved window options are passed to the window;
              // true means the user confirmed a folder.
              var result = UI.DialogUtil.ShowBrowseWindow(e.Context, mediator,
                  settings.OutputFolder, settings.BrowseWindowSettings, out global::Dropbox.Api.Files.FolderMetadata item);

              if (result == true)
              {
                // The folder's Id, not its path, becomes the setting's new value.
                e.NewValue = item.Id;
                e.Context.Logger.LogInformation("Item returned = " + item.Id);
                return;
              }
            }
          }
          catch (Exception ex)
          {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
          }

          // Reached when the setting didn't match, the dialog returned false or null, or an
          // exception was caught; cancelling tells the caller no new value was chosen.
          e.Cancel = true;
        }
    }
}
