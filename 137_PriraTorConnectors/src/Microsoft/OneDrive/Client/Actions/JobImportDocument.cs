/*
 * Implements an interactive single-document import from Microsoft OneDrive. SettingDefinitions
 * registers an import-folder browse setting, a delete-on-import checkbox and browse-window
 * settings, and hooks OnBrowseSetting to the settings' browsing event so the folder can be picked
 * while configuring. At import time, ImportDocument loads those settings and asks the parent
 * connector for a client. It then shows a document browse window starting from the saved folder,
 * downloads the chosen item into target_folder and adds its item id as a document reference. Both
 * paths build a fresh client per call and read settings through LoadJobImportDocumentSettings.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions
{
    internal class JobImportDocument : IJobImportDocument
    {
        /// <summary>
        /// Parent connector, used only to create a OneDrive client on each call; no client is kept
        /// between calls.
        /// </summary>
        private readonly Connector _connector;

        public JobImportDocument(Connector connector)
        {
            // Save the parent connector
            _connector = connector;
        }

        /// <summary>
        /// Copies the stored action settings into an immutable record; an empty ImportFolder
        /// becomes null, so later code only has to handle null for an unset folder.
        /// </summary>
        private JobImportDocumentSettings LoadJobImportDocumentSettings(ISettings action_settings)
        {
            return new JobImportDocumentSettings()
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(action_settings[IMPORT_FOLDER_PARAM_ID].Value) ? null : action_settings[IMPORT_FOLDER_PARAM_ID].Value,
                DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked,
            };
        }

        #region IJobImportDocument implementation

        /// <summary>
        /// These ids link the registered settings, the loader's lookups and the id check in
        /// OnBrowseSetting, so a rename must be made in all three places.
        /// </summary>
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
        private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            // Add action settings
            import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder", "Enter the folder on Microsoft OneDrive to import from.", ConnectorBrowseButtons.None, ConnectorEditModes.Default);
            import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import", "Delete the imported file from Microsoft OneDrive, after download.");

            // Add Browse Window Integration settings
            import_document_settings.AddBrowseWindowSettings();

            // Subscribe to the SettingBrowsing event
            import_document_settings.SettingBrowsing += OnBrowseSetting;

            return true;
        }

        /// <summary>
        /// Every outcome is returned as an ActionResult: a failed client or any exception gives
        /// FailedRetryImmediately, a dismissed browse window gives Cancelled, and a download maps
        /// through ToActionResult.
        /// </summary>
        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            // The out parameter must be assigned on every path, including early returns and the
            // catch, so it starts as null and is only replaced after a successful download.
            returned_document_path = null;

            try
            {
                // Load our import settings
                var settings = LoadJobImportDocumentSettings(import_document_settings);

                // Create the client, pass the current context and connection settings
                if (!_connector.CreateClient(context, connection_settings, out OneDriveClient od_client))
                {
                    // Failed
                    return ActionResult.FailedRetryImmediately;
                }

                // Only documents can be chosen here, unlike OnBrowseSetting, which offers drives
                // and folders for the import-folder setting.
                OneDriveBrowseWindowMediator mediator = new OneDriveBrowseWindowMediator(context, od_client, BrowseTypes.DOCUMENT);
                var (result, id) = DialogUtil.ShowBrowseWindowForId(context, mediator, settings.ImportFolder, settings.BrowseWindowSettings);

                // The browse result is a nullable bool; GetValueOrDefault treats null the same as
                // false, so both end in Cancelled.
                if (result.GetValueOrDefault())
                {
                    context.Logger.LogInformation($"Item returned = {id?.ItemId}");

                    // Download the file from the selected location
                    // NOTE: We are *not* deleting downloaded files here.  We expect the ExecutionEngine to import the files_to_delete
                    // This is done so that the downloaded files can be subsequently mixed to build up a list of references 
                    var download_result = od_client.DownloadFileAsync(id?.ItemId, target_folder, settings.DeleteOnImport, id?.DriveId, id?.UserId).GetAwaiter().GetResult();

                    // On failure returned_document_path stays null and no reference is added.
                    if (download_result.Success)
                    {
                        // Return the downloaded file for the ExecutionEngine
                        returned_document_path = download_result.Value;

                        context.Logger.LogInformation("Download of file completed");

                        // Embed the Document ID out-of-the-box
                        document_references.Add("DOCID", "Document ID", id?.ItemId, id?.ItemId, id?.ItemId);
                    }
                    else if (!download_result.Cancelled)
                    {
                        // A cancelled download is not reported to the user; only a real failure
                        // shows its error message.
                        context.LogUserErrorMessage("Download of file from Microsoft OneDrive failed - " + download_result.ErrorMessage);
                    }

                    // Success, cancellation and failure all leave through this mapping, so the
                    // caller sees the download's own outcome.
                    return download_result.ToActionResult();
                }
                else
                {
                    // User cancelled
                    return ActionResult.Cancelled;
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocument Ex: " + ex.Message);
                return ActionResult.FailedRetryImmediately;
            }
        }

        /// <summary>
        /// Handles browse requests while the action is being configured. Every path that does not
        /// reach the early return after a successful pick falls through to e.Cancel = true: a
        /// failed client, any other setting id, a dismissed window or an exception.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Load our settings
                var settings = LoadJobImportDocumentSettings(e.ActionSettings);

                // Create the client, pass the current context and connection settings
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out OneDriveClient od_client))
                {
                    e.Cancel = true;
                    return;
                }

                // Only the import-folder setting has a browse window; a browse for any other
                // setting is cancelled.
                if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID)
                {
                    OneDriveBrowseWindowMediator mediator = new OneDriveBrowseWindowMediator(e.Context, od_client, BrowseTypes.DRIVE, BrowseTypes.FOLDER);
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    // Force a call into WPF (for auth window)
                    var (result, id) = DialogUtil.ShowBrowseWindowForId(e.Context, mediator, settings.ImportFolder, settings.BrowseWindowSettings);

                    if (result.GetValueOrDefault())
                    {
                        // The chosen drive and item ids are stored as one serialised string, and
                        // that string is what LoadJobImportDocumentSettings later reads back as
                        // ImportFolder.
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

            e.Cancel = true;
        }

        #endregion

    }

    /// <summary>
    /// Init-only settings snapshot, built once per call by the loader and never changed afterwards.
    /// </summary>
    internal record JobImportDocumentSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public string ImportFolder { get; init; }
        public bool DeleteOnImport { get; init; }
    }
}
