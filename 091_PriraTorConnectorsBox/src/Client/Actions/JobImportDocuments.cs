/*
 * Lets a job download a batch of files from a configured Box folder. SettingDefinitions registers
 * the import folder, a per-session file count limit, delete-on-import and browse window settings.
 * It also hooks OnBrowseSetting, so the folder can be picked in a browse window and saved as a
 * serialised ItemMoniker. LoadSettings turns the saved values into a JobImportDocumentsSettings
 * record, which the import and the browse handler both read. ImportDocumentsAsync creates a Box
 * client and flattens the import and delete file lists into pipe-separated strings. It passes
 * everything to the client's DownloadFilesAsync and maps the outcome to an
 * ImportedDocumentsResult.
 */
using Microsoft.Extensions.Logging;
using Box.V2.Models;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Box.Library.Extensions;
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Client.Extensions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Box.Client.Actions
{
    /// <summary>
    /// Import Documents for the Box Connector
    /// </summary>
    internal class JobImportDocuments : IJobImportDocuments
    {
        /// <summary>
        /// This text setting holds the per-session file limit. LoadSettings reads it as an integer
        /// with 0 as the fallback, and 0 is also the default text.
        /// </summary>
        private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
        private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

        /// <summary>
        /// Used to create a fresh Box client on each import and each browse request.
        /// </summary>
        private readonly Connector _connector;

        public JobImportDocuments(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Set the ImportDocuments setting definitions.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="import_document_settings">Job action setting definitions.</param>
        /// <returns></returns>
        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            // Browse requests for the import folder setting on this settings object are routed to
            // OnBrowseSetting.
            import_document_settings.SettingBrowsing += OnBrowseSetting;
            import_document_settings.AddBrowseSetting(
				IMPORT_FOLDER_PARAM_ID,
                "Import Folder",
                tooltip: "Enter the folder on Box to import from.");
            // Numeric validation and the default "0" match the integer read in LoadSettings. The
            // help text presents 0 as no limit.
            import_document_settings.AddTextSetting(
                FILE_LIMIT_PROPERTY_ID,
                "File import limit",
                "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                ConnectorTextBoxValidations.Numeric,
                "0");
            import_document_settings.AddCheckBoxSetting(
                DELETE_ON_IMPORT_PARAM_ID,
                "Delete on Import",
                tooltip: "Delete the imported file from Box, after download.");

            import_document_settings.AddBrowseWindowSettings();

            return true;
        }

        /// <summary>
        /// Converts raw setting values into the typed record. The file limit falls back to 0 when
        /// ValueAsInt32 gets no usable number. An empty or missing folder value gives a null
        /// ImportFolder; a non-empty value must be a string written by ItemMoniker.Serialise.
        /// </summary>
        private static JobImportDocumentsSettings LoadSettings(ISettings action_settings)
        {
            string? new_folder = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

            var client_settings = new JobImportDocumentsSettings()
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
                ImportFolder = string.IsNullOrEmpty(new_folder) ? null : ItemMoniker.Deserialise(new_folder),
                DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
            };

            return client_settings;
        }

        /// <summary>
        /// Import Documents.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="connection_settings">Connection settings.</param>
        /// <param name="import_documents_settings">Action settings.</param>
        /// <param name="files_to_import">Files to import.</param>        
        /// <param name="files_to_delete">Files to delete.</param>        
        /// <param name="target_folder">Target folder.</param>        
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns></returns>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(
            IContext context,
            ISettings connection_settings,
            ISettings import_documents_settings,
            IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete,
            string target_folder,
            CancellationToken cancellation_token = default)
        {
            try
            {
                var documents_settings = LoadSettings(import_documents_settings);
                
                // A failed client creation returns an error result before anything is sent to Box.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ImportedDocumentsResult.Error($"Connection error");
                }

                // The lists are joined with "|" for DownloadFilesAsync. For example, ["a.pdf",
                // "b.pdf"] becomes "a.pdf|b.pdf", and a null list becomes an empty string.
                string files_to_import_string = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
                string files_to_delete_string = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;

                // When no folder is saved, the folder id passed is null. The delete flag, file
                // limit and cancellation token pass straight through. ConfigureAwait(false) means
                // the rest of the method need not resume on the caller's synchronisation context.
                var download_files = await client.DownloadFilesAsync(
                    documents_settings.ImportFolder?.Id,                   
                    files_to_import_string,
                    files_to_delete_string,
                    target_folder,
                    documents_settings.DeleteOnImport,
                    documents_settings.FileCountLimit,
                    cancellation_token).ConfigureAwait(false);

                if (download_files.Success)
                {
                    context.Logger.LogInformation($"Download of files completed");
                }
                else if (!download_files.Cancelled)
                {
                    // A cancellation is neither logged nor shown. A failure is logged and shown to
                    // the user without the client's error detail.
                    context.Logger.LogInformation($"Download of files from Box failed");
                    context.LogUserErrorMessage($"Download of files from Box failed");
                }

                // ToImportedDocumentsResult maps success, failure and cancellation alike into the
                // result returned to the job.
                return download_files.ToImportedDocumentsResult();
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the awaited download, is logged in full,
                // shown briefly to the user and returned as an error result carrying its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");
                return ImportedDocumentsResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Called when the browse window need to be used
        /// </summary>
        protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            // Any path that does not return after storing a new value falls through to the cancel
            // at the end. That includes a failed client creation, an unknown setting id, a closed
            // window or non-folder pick, and any exception.
            try
            {
                // The saved folder and browse window settings let the window open where the user
                // last left it.
                var import_documents_settings = LoadSettings(e.ActionSettings);

                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }

                // Show browse window and retrieve details
                switch (e.CurrentSetting.Id)
                {
                    // Only the import folder setting is browsable. Other ids, such as the file
                    // limit text setting, break out and are cancelled.
                    case IMPORT_FOLDER_PARAM_ID:
                        e.Context.Logger.LogInformation("Showing Browse Form");

                        // The window is restricted to folders and given the context's owner window
                        // handle.
                        var window_result = e.Context.GetService<IBrowseWindowService>()
                            .ShowBrowseWindow(
                                new BoxBrowseWindowMediator(e.Context, client, [BrowseTypes.FOLDER]),
                                default_folder_id: import_documents_settings.ImportFolder?.Id,
                                parent_window_handle: e.Context.OwnerWindowHandle,
                                current_browse_window_settings: import_documents_settings.BrowseWindowSettings);
                        if (window_result.Result == ActionResult.Success && (window_result.ViewerItem?.BaseObject is BoxFolder box_folder))
                        {
                            // Both id and name are kept in the stored moniker, and LoadSettings
                            // reads the id back as the import folder.
                            var folder = new ItemMoniker
                            {
                                Id = box_folder.Id,
                                Name = box_folder.Name
                            };

                            // Storing the serialised moniker updates the setting. Returning here
                            // avoids the final cancel.
                            e.NewValue = folder.Serialise();
                            e.Context.Logger.LogInformation($"Item returned = {box_folder.Id}");

                            return;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }

            // Cancels the request whenever no folder value was stored above.
            e.Cancel = true;
        }
    }
}
