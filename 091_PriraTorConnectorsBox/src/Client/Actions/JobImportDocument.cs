/*
 * Lets a job import one Box file that the user picks in a browse window. SettingDefinitions
 * registers the import folder, delete-on-import and browse window settings, and hooks
 * OnBrowseSetting. That handler lets the user pick a folder and stores it as a serialised
 * ItemMoniker. LoadSettings turns the saved values back into a JobImportDocumentSettings record,
 * which ImportDocument and OnBrowseSetting both read first. ImportDocument builds a Box client
 * through the connector, opens a document browser at the saved folder, downloads the chosen file
 * into the target folder and records its Box id as a document reference.
 */
using Microsoft.Extensions.Logging;
using Box.V2.Models;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Box.Library.Extensions;
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Extensions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Box.Client.Actions
{
    /// <summary>
    /// Import Document for the Box Connector
    /// </summary>
    internal class JobImportDocument : IJobImportDocument
    {
        /// <summary>
        /// This setting id ties the definition, LoadSettings and the switch in OnBrowseSetting
        /// together. Its stored value is a serialised ItemMoniker, not a bare folder id.
        /// </summary>
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
        private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

        /// <summary>
        /// Builds a Box client from the connection settings on each call; no client is kept between
        /// calls.
        /// </summary>
        private readonly Connector _connector;

        public JobImportDocument(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Set the ImportDocument setting definitions.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="import_document_settings">Job action setting definitions.</param>
        /// <returns></returns>
        public bool SettingDefinitions(Sdk.Client.IContext context, Sdk.Client.ISettings import_document_settings)
        {
            // Attaching the handler to this settings object routes browse requests for the import
            // folder setting to OnBrowseSetting.
            import_document_settings.SettingBrowsing += OnBrowseSetting;
            import_document_settings.AddBrowseSetting(
				IMPORT_FOLDER_PARAM_ID,
                "Import Folder",
                tooltip: "Enter the folder on Box to import from.");
            import_document_settings.AddCheckBoxSetting(
                DELETE_ON_IMPORT_PARAM_ID,
                "Delete on Import",
                tooltip: "Delete the imported file from Box, after download.");

            // Adds the browse window options that LoadSettings reads back through
            // LoadBrowseWindowSettings.
            import_document_settings.AddBrowseWindowSettings();

            return true;
        }

        /// <summary>
        /// Builds the typed settings from the raw values. A null or empty folder value gives a null
        /// ImportFolder, so null is passed on as the default folder id. A non-empty value must have
        /// the form that ItemMoniker.Serialise writes in OnBrowseSetting.
        /// </summary>
        private static JobImportDocumentSettings LoadSettings(ISettings action_settings)
        {
            string? new_folder = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

            var client_settings = new JobImportDocumentSettings()
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(new_folder) ? null : ItemMoniker.Deserialise(new_folder),
                DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
            };

            return client_settings;
        }

        /// <summary>
        /// Import Document.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="connection_settings">Connection settings.</param>
        /// <param name="import_document_settings">Import settings.</param>
        /// <param name="files_to_import">Files to import.</param>        
        /// <param name="files_to_delete">Files to delete.</param>        
        /// <param name="target_folder">Target folder.</param>        
        /// <param name="returned_document_path">Document Path Returned.</param>
        /// <param name="document_references">Document Refernences</param>
        /// <returns></returns>
        public ActionResult ImportDocument(
            IContext context,
            ISettings connection_settings,
            ISettings import_document_settings,
            IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete,
            string target_folder,
            out string returned_document_path,
            IDocumentReferenceCollection document_references)
        {
            // An out parameter must be assigned before any return, including the error, cancel and
            // exception paths. It therefore starts as null and is set only after a successful
            // download.
            returned_document_path = null;

            try
            {
                var document_settings = LoadSettings(import_document_settings);

                // If the connector cannot create a client, this returns Error before any window is
                // shown.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Error;
                }

                // Only documents can be picked. The window starts in the saved import folder when
                // one is set.
                var window_result = context.GetService<IBrowseWindowService>()
                    .ShowBrowseWindow(
                        new BoxBrowseWindowMediator(
                            context,
                            client,
                            new BrowseObjectDefinition[] { BrowseTypes.DOCUMENT }),
                        default_folder_id: document_settings.ImportFolder?.Id);

                // Anything other than a successful pick of a BoxFile skips the download and falls
                // through to return Cancelled. That covers a cancelled window and a pick of
                // another item type.
                if (window_result.Result == ActionResult.Success && (window_result.ViewerItem?.BaseObject is BoxFile box_file))
                {
                    context.Logger.LogInformation($"Item returned = {box_file.Id}");

                    // The method is synchronous, so it blocks until the async download finishes.
                    // GetAwaiter().GetResult() rethrows the original exception rather than an
                    // AggregateException, and the catch below logs it. DeleteOnImport is passed
                    // straight to the client.
                    var document_result = client.DownloadFileAsync(box_file.Id, target_folder, document_settings.DeleteOnImport).GetAwaiter().GetResult();

                    if (document_result.Success)
                    {
                        // The download result's value becomes the path handed back to the caller.
                        returned_document_path = document_result.Value;

                        context.Logger.LogInformation("Download of file completed");

                        // Records the Box file id as an initial reference under the DOCID key.
                        document_references.Add("DOCID", "Document ID", box_file.Id, box_file.Id, box_file.Id, DocumentReferenceTypes.Initial);
                    }
                    else if (!document_result.Cancelled)
                    {
                        // A cancelled download is not reported. Only a real failure is shown to
                        // the user, with the client's error message.
                        context.LogUserErrorMessage($"Download of file from Box failed - {document_result.ErrorMessage}");
                    }

                    // ToActionResult maps success, failure and cancellation alike, so once a file
                    // was picked, this is where the method returns.
                    return document_result.ToActionResult();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown by the blocking wait, is logged in full,
                // shown briefly to the user and returned as Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ImportDocument Ex: {ex.Message}");
                return ActionResult.Error;
            }

            // Reached only when the browse window did not yield a file.
            return ActionResult.Cancelled;
        }

        /// <summary>
        /// Called when the browse window need to be used
        /// </summary>
        protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            // Every path that does not return after setting e.NewValue ends at the cancel below.
            // That covers a failed client creation, an unhandled setting id, a window closed
            // without a folder, and any exception.
            try
            {
                // Reads the current values so the window can open at the previously chosen folder
                // with the saved browse window settings.
                var document_settings = LoadSettings(e.ActionSettings);

                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }

                // Show browse window and retrieve details
                switch (e.CurrentSetting.Id)
                {
                    // Only the import folder setting is handled here. Any other id breaks out of
                    // the switch, and the request is cancelled.
                    case IMPORT_FOLDER_PARAM_ID:
                        e.Context.Logger.LogInformation("Showing Browse Form");

                        // Only folders can be picked. The window is given the context's owner
                        // window handle and the saved browse window settings.
                        var window_result = e.Context.GetService<IBrowseWindowService>()
                            .ShowBrowseWindow(
                                new BoxBrowseWindowMediator(e.Context, client, [BrowseTypes.FOLDER]),
                                default_folder_id: document_settings.ImportFolder?.Id,
                                parent_window_handle: e.Context.OwnerWindowHandle,
                                current_browse_window_settings: document_settings.BrowseWindowSettings);
                        if (window_result.Result == ActionResult.Success && (window_result.ViewerItem?.BaseObject is BoxFolder box_folder))
                        {
                            // The moniker keeps both the id and the name; LoadSettings later reads
                            // the id back as the default folder.
                            var folder = new ItemMoniker
                            {
                                Id = box_folder.Id,
                                Name = box_folder.Name
                            };

                            // The serialised moniker becomes the setting's new value. Returning
                            // here skips the cancel at the end.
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

            // Cancels the browse request on every path that did not return after storing a value.
            e.Cancel = true;
        }
    }
}
