/*
 * Implements a non-interactive bulk import from a configured Microsoft OneDrive folder.
 * SettingDefinitions registers the folder browse setting, a non-negative file count limit, a
 * delete-on-import checkbox and browse-window settings, and hooks OnBrowseSetting to the browsing
 * event. OnBrowseSetting lets the user pick a drive or folder and stores the pick as a serialised
 * id. ImportDocumentsAsync later deserialises that id and joins the incoming file-name lists with
 * '|'. It passes them, together with the limit and delete flag, to the client's DownloadFilesAsync
 * and maps the outcome to an ImportedDocumentsResult.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions
{
    internal class JobImportDocuments : IJobImportDocuments
    {
        /// <summary>
        /// Parent connector, used only to create a OneDrive client per call.
        /// </summary>
        private readonly Connector _connector;

        public JobImportDocuments(Connector connector)
        {
            // Save the parent connector
            _connector = connector;
        }

        /// <summary>
        /// Reads the limit with 0 as the fallback argument, which matches the text setting's
        /// default of "0"; an empty ImportFolder becomes null.
        /// </summary>
        private JobImportDocumentsSettings LoadJobImportDocumentsSettings(ISettings settings)
        {
            return new JobImportDocumentsSettings()
            {
                BrowseWindowSettings = settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(settings[IMPORT_FOLDER_PARAM_ID].Value) ? null : settings[IMPORT_FOLDER_PARAM_ID].Value,
                FileCountLimit = settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
                DeleteOnImport = settings[DELETE_ON_IMPORT_PARAM_ID].Checked,
            };
        }

        #region IJobImportDocuments implementation

        /// <summary>
        /// These ids must stay in step across SettingDefinitions, the loader and the id check in
        /// OnBrowseSetting.
        /// </summary>
        private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
        private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            // Add action settings
            import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder", "Enter the folder on Microsoft OneDrive to import from.", ConnectorBrowseButtons.None, ConnectorEditModes.Default);
            // The NonNegativeInteger validation keeps negative limits out of the setting; its
            // description treats 0 as unlimited.
            import_document_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit", "Specify the maximum number of files to import per session, or leave as 0 for unlimited.", ConnectorTextBoxValidations.NonNegativeInteger, "0");
            import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import", "Delete the imported file from Microsoft OneDrive, after download.");

            // Add Browse Window Integration settings
            import_document_settings.AddBrowseWindowSettings();

            // Subscribe to the SettingBrowsing event
            import_document_settings.SettingBrowsing += OnBrowseSetting;
            return true;
        }

        /// <summary>
        /// Errors are returned as result values rather than thrown: a failed client gives
        /// Error("Connect error"), and any exception gives Error with the exception message.
        /// </summary>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
        {
            try
            {
                // Load our import settings
                var settings = LoadJobImportDocumentsSettings(import_documents_settings);

                // Create the client, pass the current context and connection settings
                if (!_connector.CreateClient(context, connection_settings, out OneDriveClient od_client))
                {
                    // Failed
                    return ImportedDocumentsResult.Error("Connect error");
                }

                // Serialise the list of file names.  We use the '|' delimiter because it is not allowed in OneDrive file names and is otherwise a very simple approach
                string serialised_to_import = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
                // A null list becomes an empty string; for example, ["a.pdf", "b.pdf"] becomes
                // "a.pdf|b.pdf".
                string serialised_to_delete = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;

                // ImportFolder holds the string written by IdHandler.Serialise in OnBrowseSetting;
                // the null-conditional accesses below pass null item, drive and user ids if
                // deserialising gives null.
                var id = IdHandler.Deserialise(settings.ImportFolder);

                // Download and return the local paths
                var result = await od_client.DownloadFilesAsync(id?.ItemId, serialised_to_import, serialised_to_delete, target_folder, settings.DeleteOnImport, settings.FileCountLimit, id?.DriveId, id?.UserId, cancellation_token).ConfigureAwait(continueOnCapturedContext: false);

                // A cancelled download logs nothing and shows no message, but its result is still
                // mapped and returned below.
                if (result.Success)
                {
                    context.Logger.LogInformation("Download of files completed");
                }
                else if (!result.Cancelled)
                {
                    context.LogUserErrorMessage("Download of files from Microsoft OneDrive failed");
                }

                // Map from the internal type to the expected Connector
                return result.ToImportedDocumentsResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocumentsAsync Ex: " + ex.Message);

                // The exception message becomes the error text of the returned result.
                return ImportedDocumentsResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Same browse flow as the single-document action. Any path other than a successful pick
        /// ends with e.Cancel = true, including a failed client, another setting id, a dismissed
        /// window or an exception.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Load our settings
                var settings = LoadJobImportDocumentsSettings(e.ActionSettings);

                // Create the client, pass the current context and connection settings
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out OneDriveClient od_client))
                {
                    e.Cancel = true;
                    return;
                }

                // Only the import-folder setting opens a browse window here.
                if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID)
                {
                    OneDriveBrowseWindowMediator mediator = new OneDriveBrowseWindowMediator(e.Context, od_client, BrowseTypes.DRIVE, BrowseTypes.FOLDER);
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    // Force a call into WPF (for auth window)
                    var (result, id) = DialogUtil.ShowBrowseWindowForId(e.Context, mediator, settings.ImportFolder, settings.BrowseWindowSettings);

                    if (result.GetValueOrDefault())
                    {
                        // This serialised id is the value ImportDocumentsAsync later passes to
                        // IdHandler.Deserialise.
                        e.NewValue = IdHandler.Serialise(id);
                        e.Context.Logger.LogInformation($"Item returned = Drive Id: {id?.DriveId}, Item Id: {id?.ItemId}");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            }

            // Reached after an exception, an unmatched setting id or a dismissed window, so the
            // setting keeps its old value.
            e.Cancel = true;
        }

        #endregion
    }

    /// <summary>
    /// Init-only snapshot of the bulk-import settings, built once per call by
    /// LoadJobImportDocumentsSettings.
    /// </summary>
    internal record JobImportDocumentsSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public string ImportFolder { get; init; }
        public int FileCountLimit { get; init; }
        public bool DeleteOnImport { get; init; }
    }
}
