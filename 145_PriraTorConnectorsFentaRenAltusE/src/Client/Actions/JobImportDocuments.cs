/*
 * Implements the bulk import action. It registers an "Import Folder" browse setting, an integer
 * file count limit and the browse window options, and it hooks a folder-picking handler for the
 * folder setting. At import time it loads the settings and creates a client. It packs the names of
 * files to import and to delete into delimited strings and hands everything to the client's bulk
 * download. The outcome is converted into the SDK's ImportedDocumentsResult, and exceptions are
 * turned into an error result instead of being thrown.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Extensions;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Base;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions {
    internal class JobImportDocuments : IJobImportDocuments {
        /// <summary>
        /// This id links the text setting registered below with its read in LoadSettings.
        /// </summary>
        private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";

        private readonly Connector _connector;

        public JobImportDocuments(
            Connector connector
        ) {
            _connector = connector;
        }

        public bool SettingDefinitions(
            IContext context,
            ISettings import_document_settings
        ) {
            import_document_settings.SettingBrowsing += OnBrowseSetting;

            import_document_settings.AddBrowseSetting(
                proeprtyId: IMPORT_FOLDER_PARAM_ID,
                displayName: "Import Folder",
                description: "Enter the folder on Altus ECM to import from.",
                buttons: ConnectorBrowseButtons.All
            );

            // The value is entered as text, validated as an integer and starts at "0", which the
            // setting's description treats as unlimited.
            import_document_settings.AddTextSetting(
                propertyId: FILE_LIMIT_PROPERTY_ID,
                displayName: "File import limit",
                description: "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                textBoxValidation: ConnectorTextBoxValidations.Integer,
                initialValue: "0"
            );

            import_document_settings.AddBrowseWindowSettings();

            return true;
        }

        private static JobImportDocumentsSettings LoadSettings(
            ISettings action_settings
        ) {
            var importFolderText = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

            return new JobImportDocumentsSettings {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(importFolderText) ? null : importFolderText,
                FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
            };
        }

        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(
            IContext context,
            ISettings connection_settings,
            ISettings import_documents_settings,
            IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete,
            string target_folder,
            CancellationToken cancellation_token = default
        ) {
            try {
                var settings = LoadSettings(import_documents_settings);

                if (!_connector.CreateClient(context, connection_settings, out var client)) {
                    // Unlike the single-document action, a failed connection returns an error
                    // result that carries a message.
                    return ImportedDocumentsResult.Error("Connection error");
                }
                // Null collections become empty strings, and other collections are joined with
                // "|". For example, ["a.pdf", "b.pdf"] becomes "a.pdf|b.pdf".
                var filesToImportStr = files_to_import == null ? string.Empty : string.Join("|", files_to_import);
                var filesToDeleteStr = files_to_delete == null ? string.Empty : string.Join("|", files_to_delete);

                // The folder, the limit and the cancellation token go straight to the client.
                // ConfigureAwait(false) means the rest of the method does not need to resume on
                // the caller's context.
                var result = await client.DownloadFilesAsync(settings.ImportFolder, filesToImportStr, filesToDeleteStr, target_folder, settings.FileCountLimit, cancellation_token).ConfigureAwait(false);

                if (result.Success) {
                    context.Logger.LogInformation("Download of files completed");
                }
                else {
                    // The user message gives no failure detail. The result itself is still
                    // converted at the end, so its outcome reaches the caller.
                    context.LogUserErrorMessage("Download of files from Altus ECM failed");
                }

                return result.ToImportedDocumentsResult();
            }
            catch (Exception ex) {
                // Every exception, including one raised through the cancellation token, is logged,
                // shown to the user and returned as an error result carrying its message.
                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");

                return ImportedDocumentsResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Click handler which shows the browse wizard that the user can use to browse the folder tree.
        /// </summary>
        protected void OnBrowseSetting(
            object sender,
            SettingBrowsingEventArgs e
        ) {
            // As in the single-document action, the only path that avoids the final cancel is a
            // selected folder. Any other outcome falls through to e.Cancel = true.
            try {
                var settings = LoadSettings(e.ActionSettings);

                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client)) {
                    e.Cancel = true;
                    return;
                }

                if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID) {
                    var browseMediator = new AltusEcmBrowseWindowMediator(e.Context.Logger, client, [BrowseTypes.FOLDER]);

                    // The browser shows folders only and opens at the currently saved ImportFolder
                    // value.
                    var folder = DialogUtil.ShowBrowseWindow<Folder>(e.Context, browseMediator, settings.ImportFolder, settings.BrowseWindowSettings);

                    e.Context.Logger.LogInformation("Showing Browse Form");

                    if (folder != null) {
                        // The folder's RecId becomes the setting's new value, and that is what
                        // DownloadFilesAsync later receives as the import folder.
                        e.NewValue = folder.RecId;

                        e.Context.Logger.LogInformation("Item returned = " + folder.RecId);
                        return;
                    }
                }
            }
            catch (Exception ex) {
                e.Context.Logger.LogWarning(ex, ex.ToString());

                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }

            e.Cancel = true;
        }
    }
}
