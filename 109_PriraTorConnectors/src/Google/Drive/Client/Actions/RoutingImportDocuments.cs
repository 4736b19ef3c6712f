/*
 * Defines and runs an import action that downloads files from a chosen Google Drive folder into a
 * local target folder. SettingDefinitions adds the settings and hooks OnBrowseSetting to the
 * settings' browsing event. The settings are a folder browse setting, a numeric file limit, a
 * delete-after-download checkbox and browse-window settings. OnBrowseSetting and
 * ImportDocumentsAsync both start by reading those values through LoadSettings and building a
 * drive client from the connector. If no client can be built, the browse is cancelled or a
 * "Connection error" result is returned. ImportDocumentsAsync then joins the file lists into
 * pipe-separated strings and passes them with the settings to the client's DownloadFilesAsync.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Google.Drive.Extensions;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Google.Apis.Drive.v3.Data;
using Microsoft.Extensions.Logging;
using File = Google.Apis.Drive.v3.Data.File;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    /// <summary>
    /// Holds only the connector, so each browse or import builds a fresh drive client from the
    /// connection settings passed to that call.
    /// </summary>
    internal class RoutingImportDocuments : IRoutingImportDocuments, IActionProvider
    {
        private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";
        private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
        private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";
        private readonly Connector _connector;

        public RoutingImportDocuments(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
        {
            // Browse requests from any of these settings reach OnBrowseSetting, which acts only on
            // the folder setting.
            import_documents_settings.SettingBrowsing += OnBrowseSetting;

            _ = import_documents_settings.AddBrowseSetting(IMPORT_FOLDER_PROPERTY_ID, "Folder", "Enter the folder on Google Drive to import from.");
            // The limit is kept as text with a numeric check; LoadSettings reads it as an Int32
            // with 0 as the default value.
            _ = import_documents_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit", "Specify the maximum number of files to import per session, or leave as 0 for unlimited.", ConnectorTextBoxValidations.Numeric, defaultValue: "0");
            _ = import_documents_settings.AddCheckBoxSetting(DELETE_ON_DOWNLOAD_PARAM_ID, "Delete on Download", "Delete the downloaded file from Google Drive, after download.", checkedValue: "true", uncheckedValue: "false", isChecked: false);

            _ = import_documents_settings.AddBrowseWindowSettings();

            return true;
        }

        /// <summary>
        /// An empty folder value gives a null ImportFolder, so the download is later given a null
        /// folder id; any other value is deserialised into an ItemMoniker.
        /// </summary>
        private static RoutingImportDocumentsSettings LoadSettings(ISettings action_settings)
        {
            string folder = action_settings[IMPORT_FOLDER_PROPERTY_ID].Value;

            return new RoutingImportDocumentsSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(folder) ? null : ItemMoniker.Deserialise(folder),
                FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
                DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
            };
        }

        /// <summary>
        /// Every path except a confirmed pick in the folder window ends in e.Cancel = true: a
        /// client that can't be built, a different setting, a dismissed window, or a caught
        /// exception.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var settings = LoadSettings(e.ActionSettings);

                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var drive_client))
                {
                    e.Cancel = true;
                    return;
                }

                if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
                {
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    var mediator = new GoogleDriveBrowseWindowMediator(e.Context, drive_client, BrowseTypes.FOLDER);

                    // The stored folder id, or null when none is set, is passed in with the saved
                    // window settings; only a result equal to true counts as a pick.
                    if (DialogUtil.ShowBrowseWindow(e.Context, mediator, settings.ImportFolder?.Id, settings.BrowseWindowSettings, out File selected_project) == true)
                    {
                        // Only the Drive id of the selected folder becomes the setting's new
                        // value.
                        e.NewValue = selected_project.Id;
                        e.Context.Logger.LogInformation($"Item returned = {selected_project.Id}");
                        return;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The full exception goes to the logger, while the user log gets just its message.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }

            e.Cancel = true;
        }

        /// <summary>
        /// Null file lists become empty strings, and non-null lists are joined with "|": for
        /// example, ["a", "b"] becomes "a|b". The client's result is converted and returned. Any
        /// exception is logged and turned into an Error result that carries the exception message.
        /// </summary>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
        {
            try
            {
                var settings = LoadSettings(import_documents_settings);

                if (!_connector.CreateClient(context, connection_settings, out var drive_client))
                {
                    return ImportedDocumentsResult.Error("Connection error");
                }

                string files_to_import_string = string.Empty;
                string files_to_delete_string = string.Empty;

                if (files_to_import is not null)
                    files_to_import_string = string.Join("|", files_to_import);

                if (files_to_delete is not null)
                    files_to_delete_string = string.Join("|", files_to_delete);

                // The folder id, the joined lists, the target folder, the delete flag and the file
                // limit are all passed to one client call. ConfigureAwait(false) means the rest of
                // the method does not resume on the caller's context.
                var result = await drive_client.DownloadFilesAsync(settings.ImportFolder?.Id, files_to_import_string, files_to_delete_string, target_folder, settings.DeleteOnDownload, settings.FileCountLimit, cancellation_token).ConfigureAwait(false);

                //  If the download was cancelled, just return the cancelled result, 
                //  otherwise report the failure in the user log
                if(!result.Success && !result.Cancelled)
                {
                    context.LogUserErrorMessage("Download of files from Google Drive failed");
                }

                return result.ToImportedDocumentsResult();
            }
            catch (System.Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ImportDocuments Ex: {ex.Message}");
                return ImportedDocumentsResult.Error(ex.Message);
            }
        }

    }
}
