/*
 * Pulls documents from a chosen OneDrive folder into a local target folder for routing.
 * SettingDefinitions declares three settings: the source folder, a per-session file limit and
 * delete-after-download. It also adds the browse-window settings and hooks OnBrowseSetting, which
 * lets the user pick a drive or folder and stores it as a serialised IdHandler string.
 * ImportDocumentsAsync reloads these settings and creates a client. It flattens the caller's
 * import and delete lists into pipe-joined strings and hands everything to DownloadFilesAsync.
 * Failures come back as error results carrying a message rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions
{
    internal class RoutingImportDocuments : IRoutingImportDocuments
    {
        /// <summary>
        /// Setting keys shared by the definitions, the settings loader and the browse handler's id
        /// check.
        /// </summary>
        const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";
        const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
        const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

        private readonly Connector _connector;

        public RoutingImportDocuments(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
        {
            import_documents_settings.AddBrowseSetting(IMPORT_FOLDER_PROPERTY_ID,
                "Folder",
                "Enter the folder on Microsoft OneDrive to import from.",
                ConnectorBrowseButtons.Browse);

            // The limit is validated as an integer with default "0"; the loader passes it
            // unchanged to DownloadFilesAsync, which is where 0 takes on its meaning.
            import_documents_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit",
                "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                ConnectorTextBoxValidations.Integer, "0");

            // The checkbox stores the strings "true" and "false"; the loader reads it through
            // Checked rather than parsing those strings.
            import_documents_settings.AddCheckBoxSetting(DELETE_ON_DOWNLOAD_PARAM_ID,
                "Delete on Download",
                "Delete the downloaded file from Microsoft OneDrive, after download.",
                is_checked_on_int_value: "true",
                is_checked_off_int_value: "false");

            import_documents_settings.AddBrowseWindowSettings();
            // Every browse button on these settings is routed to OnBrowseSetting, which decides by
            // setting id.
            import_documents_settings.SettingBrowsing += OnBrowseSetting;
            return true;
        }

        record RoutingImportDocumentsSettings
        {
            public IBrowseWindowSettings BrowseWindowSettings { get; init; }
            public string ImportFolder { get; init; }
            public int FileCountLimit { get; init; }
            public bool DeleteOnDownload { get; init; }
        }

        /// <summary>
        /// Turns raw setting values into a typed record. An empty folder becomes null, the limit is
        /// read as an Int32 and the checkbox as a bool.
        /// </summary>
        private RoutingImportDocumentsSettings LoadRoutingImportDocumentsSettings(ISettings action_settings)
        {
            var settings = new RoutingImportDocumentsSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(action_settings[IMPORT_FOLDER_PROPERTY_ID].Value) 
                    ? null 
                    : action_settings[IMPORT_FOLDER_PROPERTY_ID].Value,
                FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0), // Set 0 if not set
                DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
            };
            return settings;
        }

        /// <summary>
        /// The Cancel and NewValue logic matches the output action's handler. A value is set only
        /// when the import folder setting is browsed and the dialog returns true. Every other path,
        /// including exceptions, ends at e.Cancel = true.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                RoutingImportDocumentsSettings routingImportDocumentsSettings =
                    LoadRoutingImportDocumentsSettings(e.ActionSettings);
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out OneDriveClient onedriveclient))
                {
                    e.Cancel = true;
                    return;
                }
                // Browse requests for any other setting id skip the picker and are cancelled at
                // the end.
                if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
                {
                    var mediator = new OneDriveBrowseWindowMediator(e.Context, onedriveclient, 
                        new[] { BrowseTypes.DRIVE, BrowseTypes.FOLDER });
                    e.Context.Logger.LogInformation("Showing Browse Form");
                    var (result, id) = DialogUtil.ShowBrowseWindowForId(e.Context, mediator, routingImportDocumentsSettings.ImportFolder,
                       routingImportDocumentsSettings.BrowseWindowSettings);
                    // A null dialog result counts as false, so closing without choosing leaves the
                    // stored folder unchanged.
                    if (result ?? false)
                    {
                        e.NewValue = IdHandler.Serialise(id);
                        e.Context.Logger.LogInformation($"Item returned = Drive Id: {id?.DriveId}, Item Id: {id?.ItemId}");
                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }
            // Reached by every path that did not return after a successful selection.
            e.Cancel = true;
        }

        //  Imports documents from the folder specified in the settings into the target folder.
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context,
            ISettings connection_settings, ISettings import_documents_settings,
            IEnumerable<string> files_to_import, 
            IEnumerable<string> files_to_delete, string target_folder,
            CancellationToken cancellation_token = default(CancellationToken))
        {
            try
            {
                RoutingImportDocumentsSettings routingImportDocumentsSettings =
                    LoadRoutingImportDocumentsSettings(import_documents_settings);

                // A connection failure returns an error result with a fixed "Connect error"
                // message and nothing is logged here.
                if (!_connector.CreateClient(context, connection_settings,
                out OneDriveClient client))
                {
                    return ImportedDocumentsResult.Error("Connect error");
                }

                // Convert IEnumerable<string> to a single string
                var joinedFilesToImport = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
                // A null list becomes an empty string; for example, files_to_import of ["a.pdf",
                // "b.pdf"] becomes "a.pdf|b.pdf".
                var joinedFilesToDelete = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;

                // The ids are read below through ?., so a null IdHandler sends null item, drive
                // and user ids to the download rather than failing at this point.
                IdHandler id = IdHandler.Deserialise(routingImportDocumentsSettings.ImportFolder);

                // ConfigureAwait(false) lets the rest of this method continue off the caller's
                // synchronisation context. The cancellation token is passed straight through to
                // the download.
                var result = await client.DownloadFilesAsync(id?.ItemId, joinedFilesToImport, joinedFilesToDelete,
                    target_folder, routingImportDocumentsSettings.DeleteOnDownload, routingImportDocumentsSettings.FileCountLimit,
                    id?.DriveId, id?.UserId, cancellation_token).ConfigureAwait(false);
                // A cancelled run is not reported to the user as a failure. Either way, the result
                // is converted and returned.
                if (!result.Success && !result.Cancelled)
                {
                    context.LogUserErrorMessage("Download of files from Microsoft OneDrive failed");
                }
                return result.ToImportedDocumentsResult();

            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ImportDocuments Ex: {ex.Message}");
                // The exception message is returned in the error result as well as being logged
                // and shown to the user.
                return ImportedDocumentsResult.Error(ex.Message);
            }
        }
    }
}
