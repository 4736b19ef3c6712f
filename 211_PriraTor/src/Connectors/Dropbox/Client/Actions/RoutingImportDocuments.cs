/*
 * Imports files from a Dropbox folder in a routing step, with settings for the source folder, a
 * per-session file limit, deletion after download and the browse window. SettingDefinitions
 * registers those settings and attaches OnBrowseSetting, which builds a client and lets the user
 * pick the source folder. LoadSettings turns the stored values into a
 * RoutingImportDocumentsSettings used by both the browse handler and ImportDocumentsAsync.
 * ImportDocumentsAsync builds a client, flattens the requested and to-be-deleted file lists into
 * pipe-separated strings, passes them with the loaded settings to the client's download call and
 * maps its outcome to an import result.
 */
using PriraTor.Connectors.Dropbox.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal class RoutingImportDocuments : IRoutingImportDocuments
    {
        // Folder setting
        private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";

        // File count limit setting
        private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";

        // Delete after import setting
        private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

        /// <summary>
        /// Connector used to create a new Dropbox client for each browse and each import.
        /// </summary>
        private readonly Connector _connector;

        public RoutingImportDocuments(Connector connector)
        {
            _connector = connector;
        }

        #region IRoutingImportDocuments Members

        /// <summary>
        /// Attaches the browse handler first, then adds the folder, limit, delete and browse window
        /// settings in that order.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
        {
            // handle BrowseSetting event
            import_documents_settings.SettingBrowsing += OnBrowseSetting;

            // folder to import from
            import_documents_settings.AddBrowseSetting(
                setting_id: IMPORT_FOLDER_PROPERTY_ID,
                text: "Folder",
                tooltip: "Enter the folder on Dropbox to import from.",
                button_type: ConnectorBrowseButtons.Normal,
                edit_mode: ConnectorEditModes.AllowKeyboardInput,
                default_value: ""
                );

            // file count limit setting
            import_documents_settings.AddTextSetting(
                setting_id: FILE_LIMIT_PROPERTY_ID,
                text: "File import limit",
                tooltip: "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                validate: ConnectorTextBoxValidations.PositiveIntegerTextBox,
                default_value: "0"
            );

            // delete on download setting
            import_documents_settings.AddCheckBoxSetting(
                setting_id: DELETE_ON_DOWNLOAD_PARAM_ID,
                text: "Delete on Download",
                tooltip: "Delete the downloaded file from Dropbox, after download.",
                checkbox_true_text: "true",
                checkbox_false_text: "false",
                default_value: false
            );

            // browse window settings
            import_documents_settings.AddBrowseWindowSettings();

            return true;
        }

        /// <summary>
        /// An empty folder becomes null; the limit is read with 0 passed as the fallback to
        /// ValueAsInt32, matching the field's default of "0", which the tooltip describes as
        /// unlimited; the delete flag is the check box's Checked state.
        /// </summary>
        private static RoutingImportDocumentsSettings LoadSettings(ISettings action_settings)
        {
            var import_folder = action_settings[IMPORT_FOLDER_PROPERTY_ID].Value;

            return new RoutingImportDocumentsSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(import_folder) ? null : import_folder,
                FileCountLimit =  action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
                DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
            };
        }


        /// <summary>
        /// Settings are loaded and a client is created before the setting Id is checked, so a
        /// failed connection cancels browsing of any setting on this form.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
          try
          {
            var settings = LoadSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
              e.Cancel = true;
              return;
            }

            // Only the import folder opens a folder-only window; any other setting falls through
            // to the cancel below.
            if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
            {
              e.Context.Logger.LogInformation("Showing Browse Form");
              var mediator = new DropboxBrowseWindowMediator(e.Context, client, [
                      BrowseTypes.FOLDER
                  ]);

              var result = UI.DialogUtil.ShowBrowseWindow(e.Context, mediator,
                  settings.ImportFolder, settings.BrowseWindowSettings, out global::Dropbox.Api.Files.FolderMetadata item);

              if (result == true)
              {
                // The folder's Id, not its path, is stored as the setting's value.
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
          // exception was caught.
          e.Cancel = true;
        }

        /// <summary>
        /// Returns Accept on success, a converted result on failure or cancellation, and an Error
        /// result for a failed connection or any exception.
        /// </summary>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
        {
          try
          {
            var settings = LoadSettings(import_documents_settings);

            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ImportedDocumentsResult.Error("Connect error");
            }

            // Each list becomes one string joined by "|", e.g. ["a.pdf", "b.pdf"] becomes
            // "a.pdf|b.pdf"; a null or empty list gives an empty string.
            var pathToImport = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
            var filesToDelete = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty; 
            // ConfigureAwait(false) lets the rest of the method run without returning to the
            // caller's synchronization context.
            var result = await client
                .DownloadFilesAsync(settings.ImportFolder, pathToImport, filesToDelete, target_folder, settings.DeleteOnDownload, settings.FileCountLimit, cancellation_token)
                .ConfigureAwait(false);

            if (result.Success)
              return ImportedDocumentsResult.Accept();
            
            // A cancelled download skips the user error message but is still converted into a
            // result below.
            if (!result.Cancelled)
              context.LogUserErrorMessage("Download of files from Dropbox failed");

            return result.ToImportedDocumentsResult();
          }
          catch (Exception ex)
          {
            // Any exception, an OperationCanceledException included, is caught here, logged, and
            // returned as an Error result carrying its message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ImportDocuments Ex: " + ex.Message);
            return ImportedDocumentsResult.Error(ex.Message);
          }
        }

        #endregion IRoutingImportDocuments Members
    }
}
