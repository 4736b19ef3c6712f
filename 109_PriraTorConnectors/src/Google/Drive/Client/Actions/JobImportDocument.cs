/*
 * Imports one document from Google Drive when a job runs. The settings hold an optional import
 * folder, stored as a serialised ItemMoniker chosen through OnBrowseSetting, and a
 * delete-on-import checkbox. ImportDocument opens a document browse window that starts at that
 * folder, downloads the chosen file into the target folder and records its Drive ID as a document
 * reference. The settings are reloaded on each call, so the browse handler and the import always
 * see the current values.
 */
using Google.Apis.Drive.v3.Data;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    internal class JobImportDocument : IJobImportDocument
    {
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
        private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

        private readonly Connector _connector;

        public JobImportDocument(Connector connector) => _connector = connector;

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            // Hooks the browse button of the Import Folder setting to OnBrowseSetting; it must be
            // in place before the browse setting is used.
            import_document_settings.SettingBrowsing += OnBrowseSetting;

            import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder", "Enter the folder on Google Drive to import from.", ConnectorBrowseButtons.Default, ConnectorEditModes.Default);
            import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import", "Delete the imported file from Google Drive, after download.", "true", "false", false);

            import_document_settings.AddBrowseWindowSettings();
            return true;
        }

        /// <summary>
        /// An empty Import Folder value gives a null ImportFolder, so the browse windows then start
        /// without a folder ID.
        /// </summary>
        private static JobImportDocumentSettings LoadSettings(ISettings action_settings)
        {
            var import_folder_string = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

            return new JobImportDocumentSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(import_folder_string) ? null : ItemMoniker.Deserialise(import_folder_string),
                DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked,
            };
        }

        /// <summary>
        /// Only the document picked in the browse window is downloaded; returned_document_path
        /// stays null unless the download succeeds.
        /// </summary>
        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            returned_document_path = null;

            try
            {
                var settings = LoadSettings(import_document_settings);

                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                var mediator = new GoogleDriveBrowseWindowMediator(context, client, BrowseTypes.DOCUMENT);
                if (context.ShowBrowseWindow(mediator, settings.ImportFolder?.Id, settings.BrowseWindowSettings, out File selected_document) == true)
                {
                    context.Logger.LogInformation("Item returned = " + selected_document.Id);

                    // The interface is synchronous, so the download is awaited by blocking;
                    // GetResult rethrows a failure unwrapped into the catch below. Deleting the
                    // file after download is left to the client through the DeleteOnImport flag.
                    var result = client
                        .DownloadFileAsync(selected_document.Id, target_folder, settings.DeleteOnImport)
                        .GetAwaiter()
                        .GetResult();

                    if (result.Success)
                    {
                        // The value of a successful download is the local path handed back to the
                        // caller.
                        returned_document_path = result.Value;
                        context.Logger.LogInformation("Download of file completed");

                        document_references.Add("DOCID", "Document ID", selected_document.Id, selected_document.Id, selected_document.Id, DocumentReferenceTypes.Id);
                    }
                    else if (!result.Cancelled)
                    {
                        // A cancelled download returns its cancel result without a message; other
                        // failures tell the user why.
                        context.LogUserErrorMessage("Download of file from Google Drive failed - " + result.ErrorMessage);
                    }

                    return result.ToActionResult();
                }
                else // Browse window cancelled
                {
                    return ActionResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocument Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Fills the Import Folder setting from a folder browse window. Every path that does not
        /// set NewValue, such as a failed client, another setting ID, a closed window or an
        /// exception, ends by setting Cancel so the old value is kept.
        /// </summary>
        internal void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var settings = LoadSettings(e.ActionSettings);

                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }

                if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID)
                {
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    var mediator = new GoogleDriveBrowseWindowMediator(e.Context, client, BrowseTypes.FOLDER);
                    // The window starts at the folder already stored in the setting, and the
                    // choice is stored with both Id and Name for LoadSettings to deserialise.
                    if (e.Context.ShowBrowseWindow(mediator, settings.ImportFolder?.Id, settings.BrowseWindowSettings, out File selected_folder) == true)
                    {
                        var return_object = new ItemMoniker()
                        {
                            Id = selected_folder.Id,
                            Name = selected_folder.Name,
                        };
                        e.NewValue = return_object.Serialise();
                        e.Context.Logger.LogInformation("Item returned = " + selected_folder.Id);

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
    }
}
