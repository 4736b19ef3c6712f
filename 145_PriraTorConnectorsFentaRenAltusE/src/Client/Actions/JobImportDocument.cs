/*
 * Implements the single-document import action. When settings are defined, it registers an "Import
 * Folder" browse setting and the browse window options, and it hooks a handler that lets the user
 * pick that folder from Altus ECM. At import time it loads those settings and connects. It then
 * opens an attachment browser at the configured folder and downloads the chosen attachment into
 * the target folder. Finally it records the attachment's record and attachment ids as document
 * references.
 */
using System.Windows;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Extensions;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Base;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions {
    internal class JobImportDocument : IJobImportDocument {
        /// <summary>
        /// The same id is used to register the setting, read it back in LoadSettings and recognise
        /// it in the browse handler, so all three must agree.
        /// </summary>
        private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";

        private readonly Connector _connector;

        public JobImportDocument(
            Connector connector
        ) {
            _connector = connector;
        }

        public bool SettingDefinitions(
            IContext context,
            ISettings import_document_settings
        ) {
            // Browse button clicks for these settings are routed to OnBrowseSetting through this
            // event.
            import_document_settings.SettingBrowsing += OnBrowseSetting;

            import_document_settings.AddBrowseSetting(
                proeprtyId: IMPORT_FOLDER_PARAM_ID,
                displayName: "Import Folder",
                description: "Enter the folder on Altus ECM to import from.",
                buttons: ConnectorBrowseButtons.All
            );

            import_document_settings.AddBrowseWindowSettings();

            return true;
        }

        private static JobImportDocumentSettings LoadSettings(
            ISettings action_settings
        ) {
            // An empty folder value is turned into null, so code downstream sees a single "not
            // set" value.
            var importFolderText = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

            return new JobImportDocumentSettings {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                ImportFolder = string.IsNullOrEmpty(importFolderText) ? null : importFolderText,
            };
        }

        public ActionResult ImportDocument(
            IContext context,
            ISettings connection_settings,
            ISettings import_document_settings,
            IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete,
            string target_folder,
            out string returned_document_path,
            IDocumentReferenceCollection document_references
        ) {
            // An out parameter must be assigned on every path, including error and cancel, so it
            // starts as null and is only set after a successful download.
            returned_document_path = null;

            try {
                var settings = LoadSettings(import_document_settings);

                // If the client cannot be created, the method reports an error without adding a
                // user message of its own here.
                if (!_connector.CreateClient(context, connection_settings, out var client)) {
                    return ActionResult.Error;
                }

                // The browser is limited to attachments, so only an Attachment can come back from
                // the dialog.
                var browseMediator = new AltusEcmBrowseWindowMediator(context.Logger, client, [ BrowseTypes.ATTACHMENT ]);

                var attachment = DialogUtil.ShowBrowseWindow<Attachment>(context, browseMediator, settings.ImportFolder, settings.BrowseWindowSettings);

                if (attachment != null) {
                    context.Logger.LogInformation("Item returned = " + attachment.ParentRecId + " | " + attachment.RecId);

                    // The download blocks on the async call. GetAwaiter().GetResult() rethrows the
                    // task's own exception, which the catch below then reports.
                    var result = client.DownloadFileAsync(attachment, target_folder).GetAwaiter().GetResult();

                    if (result.Success) {
                        returned_document_path = result.Value;

                        context.Logger.LogInformation("Download of file completed");

                        // Both ids are passed as the value for all three value arguments. The
                        // parent record id is marked non-searchable and the attachment id
                        // searchable.
                        document_references.Add("RecordId", "Record ID", attachment.ParentRecId, attachment.ParentRecId, attachment.ParentRecId, type: DocumentReferenceTypes.NonSearchable);
                        document_references.Add("AttachmentId", "Attachment ID", attachment.RecId, attachment.RecId, attachment.RecId, type: DocumentReferenceTypes.Searchable);
                    }
                    else if (!result.Cancelled) {
                        // A cancelled download adds no user error message, but it still passes
                        // through ToActionResult below.
                        context.LogUserErrorMessage($"Download of file from Altus ECM failed - {result.ErrorMessage}");
                    }

                    return result.ToActionResult();
                }

                // A null attachment means the dialog closed with no selection, which is reported
                // as Cancel.
                return ActionResult.Cancel;
            }
            catch (Exception ex) {
                // Any exception is logged in full as a warning and shown to the user with its
                // message, and then the method returns Error.
                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage($"ImportDocument Ex: {ex.Message}");

                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Click handler which shows the browse wizard that the user can use to browse the folder tree.
        /// </summary>
        private void OnBrowseSetting(
            object sender,
            SettingBrowsingEventArgs e
        ) {
            // The only path that skips the final e.Cancel = true is a selected folder. Connection
            // failure, a different setting id, a closed dialog and any exception all end
            // cancelled.
            try {
                var settings = LoadSettings(e.ActionSettings);

                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client)) {
                    e.Cancel = true;
                    return;
                }

                if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID) {
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    var browseMediator = new AltusEcmBrowseWindowMediator(e.Context.Logger, client, [BrowseTypes.FOLDER]);

                    // The dialog opens at the folder currently saved in the setting, or null if it
                    // is unset.
                    var folder = DialogUtil.ShowBrowseWindow<Folder>(e.Context, browseMediator, settings.ImportFolder, settings.BrowseWindowSettings);

                    if (folder != null) {
                        // The folder's RecId is stored, not a display path, and LoadSettings later
                        // reads that value back as ImportFolder.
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
