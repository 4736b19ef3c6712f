/*
 * Implements the SFTP connector's document-import action, which downloads files from the server
 * into a local target folder. SettingDefinitions declares the action's settings and hooks
 * OnBrowseSetting, so browsing for the import folder opens a server-side BrowseDialog.
 * ImportDocumentsAsync reads the settings through LoadSettings and connects through the shared
 * Connector. It then either lets the user pick one file in a BrowseDialog or downloads every file
 * matching the supplied wildcards. Each call opens its own client and disposes it before
 * returning, and errors come back as a Failed result rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sftp.Library;
using PriraTor.Connectors.Sftp.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.Client.Actions
{
    internal class JobImportDocuments : IJobImportDocuments
    {
        /// <summary>
        /// Hidden text setting whose ISetting object is passed to every ShowDialog call as the
        /// dialog position; SettingDefinitions sets Visible to false so users never edit it.
        /// </summary>
        private const string FORM_POSITION = "FormPosition";

        private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
        private const string SELECT_FILE_PARAM_ID = "SelectFile";
        private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

        /// <summary>
        /// Shared connector that opens a new client for each import or browse; no connection is
        /// kept between calls.
        /// </summary>
        private readonly Connector _connector;

        public JobImportDocuments(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the five settings and subscribes OnBrowseSetting to SettingBrowsing, so the
        /// Import Folder browse button opens a server folder dialog; always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            import_document_settings.SettingBrowsing += OnBrowseSetting;

            // The Form Position Setting
            import_document_settings.AddTextSetting(FORM_POSITION,
                                                    "Form Position",
                                                    "",
                                                    ConnectorTextBoxValidations.None,
                                                    "");

            import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID,
                                                      "Import Folder",
                                                      "Enter the folder on the FTP server to import from.",
                                                      ConnectorBrowseButtons.Folder,
                                                      ConnectorEditModes.DropDownList,
                                                      string.Empty);

            import_document_settings.AddCheckBoxSetting(SELECT_FILE_PARAM_ID, "Select File",
                                                        "Check this to prompt the user for the file to download from the specified folder.",
                                                        "true", "false", false);

            // Stored as text with numeric validation and a default of "0"; LoadSettings converts
            // it with ValueAsInt32, and only the wildcard download path passes it on.
            import_document_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID,
                                                    "File import limit",
                                                    "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                                                    ConnectorTextBoxValidations.Numeric, "0");

            import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import",
                                                        "Delete the imported file from the server, after download.", "true", "false", false);

            import_document_settings[FORM_POSITION].Visible = false;

            return true;
        }

        /// <summary>
        /// Builds an immutable snapshot of the action settings. Placeholders in the import folder
        /// are replaced through the context, 0 is the default handed to ValueAsInt32 for the limit,
        /// and FormPosition keeps the ISetting itself rather than its text so it can go straight to
        /// ShowDialog.
        /// </summary>
        private static JobImportDocumentsSettings LoadSettings(IContext context, ISettings action_settings)
        {
            return new JobImportDocumentsSettings
                   {
                       FormPosition = action_settings[FORM_POSITION],
                       FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
                       ImportFolder = context.ReplacePlaceholders(action_settings[IMPORT_FOLDER_PARAM_ID].Value),
                       SelectFile = action_settings[SELECT_FILE_PARAM_ID].Checked,
                       DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
                   };
        }

        /// <summary>
        /// Downloads into target_folder either one user-chosen file or all files matching
        /// files_to_import. Returns Imported on success, NoDocuments when the user closes the
        /// picker without OK, and Failed on a connection, download or unexpected error.
        /// </summary>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings,
                                                                        IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete,
                                                                        string target_folder, CancellationToken cancellation_token = new CancellationToken())
        {
            var result = new ImportedDocumentsResult();

            try
            {
                var action_params = LoadSettings(context, import_documents_settings);

                // ConfigureAwait(true) resumes on the captured context, so a BrowseDialog created
                // afterwards is built on the calling thread rather than on a pool thread.
                var client_result = await _connector.CreateClientAsync(context, connection_settings, cancellation_token).ConfigureAwait(true);
                if (!client_result.IsSuccess)
                {
                    context.LogUserErrorMessage("Connect failed. Error=" + client_result.ErrorMessage);
                    result.Result = ActionProviderResult.Failed;
                    result.ErrorMessage = client_result.ErrorMessage;
                    return result;
                }

                // The using block disposes the client on every return below, including the early
                // returns from the dialog branch.
                using (var client_instance = client_result.Client)
                {
                    // Interactive mode opens the dialog at ImportFolder in file-selection mode
                    // (last argument true); files_to_import, files_to_delete and FileCountLimit
                    // play no part here.
                    if (action_params.SelectFile)
                    {
                        var form_tools = context.GetService<IFormTools>();
                        using (var browse_dialog = new BrowseDialog(context.Logger, form_tools, client_instance.Instance, action_params.ImportFolder, true))
                        {
                            if (context.GetService<IWindowManager>().ShowDialog(browse_dialog, action_params.FormPosition, context.OwnerWindowHandle) == DialogResult.OK)
                            {
                                var selected_item = browse_dialog.NodePath;

                                context.Logger.LogInformation("Item returned = " + selected_item);

                                // DownloadFile is synchronous, so Task.Run moves it off the
                                // caller's thread; nothing after this await touches the UI, so
                                // resuming on a pool thread is fine.
                                var task = Task.Run(() => { return client_instance.Instance.DownloadFile(selected_item, target_folder, action_params.DeleteOnImport); }).ConfigureAwait(false);
                                var download_result = await task;

                                if (download_result.IsSuccess)
                                {
                                    context.Logger.LogInformation("Download of file completed");
                                    result.Result = ActionProviderResult.Imported;
                                    return result;
                                }

                                context.LogUserErrorMessage("Download of file from server failed - " + download_result.ErrorMessage);
                                result.Result = ActionProviderResult.Failed;
                                result.ErrorMessage = download_result.ErrorMessage;
                                return result;
                            }

                            // Any dialog result other than OK means nothing was imported.
                            result.Result = ActionProviderResult.NoDocuments;
                            return result;
                        }
                    }

                    // Wildcard lists become one pipe-separated string: ["*.pdf", "*.tif"] becomes
                    // "*.pdf|*.tif", and a null list becomes an empty string.
                    var download_matching_wildcards = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
                    var delete_matching_wildcards = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;

                    // Hands the folder, both wildcard strings, the delete flag and the file count
                    // limit to the client in one call. The call runs on the thread pool for the
                    // same reason as the single-file download.
                    var download_task = Task.Run(() => { return client_instance.Instance.DownloadFiles(action_params.ImportFolder, download_matching_wildcards, delete_matching_wildcards, target_folder, action_params.DeleteOnImport, action_params.FileCountLimit); }).ConfigureAwait(false);
                    var files_download_result = await download_task;

                    if (files_download_result.IsSuccess)
                    {
                        context.Logger.LogInformation("Download of files completed");
                        result.Result = ActionProviderResult.Imported;
                        return result;
                    }

                    context.LogUserErrorMessage("Download of files from server failed");
                    result.Result = ActionProviderResult.Failed;
                    result.ErrorMessage = files_download_result.ErrorMessage;
                    return result;
                }
            }
            catch (Exception error)
            {
                // Any exception, including one thrown while connecting or disposing the client, is
                // logged in full and briefly for the user, then turned into a fresh Failed result.
                context.Logger.LogWarning(error, error.ToString());
                context.LogUserErrorMessage("ImportDocumentsAsync Ex: " + error.Message);

                return new ImportedDocumentsResult
                       {
                           Result = ActionProviderResult.Failed,
                           ErrorMessage = error.Message
                       };
            }
        }

        /// <summary>
        /// Handles a browse request from the settings page: connects, shows a folder-only
        /// BrowseDialog (last argument false) at the current import folder, and writes the chosen
        /// path to e.NewValue. Every other outcome ends with e.Cancel set to true: a failed
        /// connection, an exception, a non-OK dialog or a browse on another setting.
        /// </summary>
        protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            IConnectionInstance scan_service_client = null;

            try
            {
                var action_params = LoadSettings(e.Context, e.ActionSettings);

                // Connects synchronously because this event handler is not async; the finally
                // block disposes the client whatever happens.
                var client_result = _connector.CreateClient(e.Context, e.ConnectionSettings);
                if (client_result.IsFailed)
                {
                    e.Cancel = true;
                    return;
                }

                scan_service_client = client_result.Client;

                if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID)
                {
                    var form_tools = e.Context.GetService<IFormTools>();
                    using (var browse_dialog = new BrowseDialog(e.Context.Logger, form_tools, scan_service_client.Instance, action_params.ImportFolder, false))
                    {
                        e.Context.Logger.LogInformation("Showing Browse Form");

                        if (e.Context.GetService<IWindowManager>().ShowDialog(browse_dialog, action_params.FormPosition, e.Context.OwnerWindowHandle) == DialogResult.OK)
                        {
                            e.NewValue = browse_dialog.NodePath;
                            e.Context.Logger.LogInformation("Item returned = " + browse_dialog.NodePath);
                            // Returning here skips the e.Cancel assignment at the end, so the new
                            // value stands.
                            return;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                e.Context.Logger.LogWarning(error, error.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + error.Message);
            }
            finally
            {
                scan_service_client?.Dispose();
            }

            e.Cancel = true;
        }
    }

    internal record JobImportDocumentSettings
    {
        public required ISetting FormPosition { get; init; }
        public required string ImportFolder { get; init; }
        public required bool SelectFile { get; init; }
        public required bool DeleteOnImport { get; init; }
    }

    /// <summary>
    /// Snapshot used by ImportDocumentsAsync and OnBrowseSetting; its required init-only members
    /// force LoadSettings to set every field.
    /// </summary>
    internal record JobImportDocumentsSettings
    {
        public required ISetting FormPosition { get; init; }
        public required string ImportFolder { get; init; }
        public required bool SelectFile { get; init; }
        public required int FileCountLimit { get; init; }
        public required bool DeleteOnImport { get; init; }
    }
}
