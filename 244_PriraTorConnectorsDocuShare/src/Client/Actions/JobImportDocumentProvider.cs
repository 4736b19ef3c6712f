/*
 * Lets the user pick one image or PDF file in a DocuShare collection browser, downloads it into
 * the target folder and records its document ID as a reference. SettingDefinitions must run first
 * so the hidden form-position setting exists, because ImportDocument looks it up under the same
 * key and hands it to the window manager when showing the dialog. The web client from the
 * connector is used for both browsing and downloading. The result is OK for a downloaded file with
 * an ID and NONE when the dialog is cancelled. It is FAILED when connecting or downloading fails,
 * when the ID is missing, or when any exception is thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.UI.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Client.Actions
{
    class JobImportDocumentProvider : IJobImportDocument
    {
        /// <summary>
        /// Passed to the browse dialog as its allowed file types, limiting which files the user can
        /// select.
        /// </summary>
        static readonly string[] IMPORT_FILE_TYPES = { "bmp", "gif", "jpg", "jp2", "tif", "tiff", "pdf", "png" };
        readonly Connector _connector;

        public JobImportDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Shared key between SettingDefinitions and ImportDocument; changing it in only one place
        /// would make ImportDocument look up a different setting.
        /// </summary>
        const string FORM_POSITION = "FormPosition";

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            import_document_settings.AddTextSetting(FORM_POSITION, "Form Position", "", ConnectorTextBoxValidations.None);

            // Hidden from the user; its only use here is being passed to ShowDialog as the form
            // position.
            import_document_settings[FORM_POSITION].Visible = false;

            return true;
        }

        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            // Assigned first because an out parameter must be set on every return path, including
            // the cancel, failure and exception paths.
            returned_document_path = null;

            try
            {
                // check client is connected (if not, attempt to connect).
                if (!_connector.CreateClient(context, connection_settings, out WebClient client))
                    return ActionResult.FAILED;

                // The selection is copied out of the dialog before the dialog is disposed, and
                // dialogOK records whether a choice was made, so the download can run after the
                // using block ends.
                DSItemInfo selectedItem = null;
                bool dialogOK = false;

                string documentId = "";
                ISetting form_position = import_document_settings[FORM_POSITION];

                // Only files can be picked, and collections can neither be created nor selected,
                // so the chosen item is the one whose handle is downloaded.
                var browse = new BrowseCollectionsParams
                {
                    FormCaption = "Select DocuShare File to Import",
                    CanCreateCollections = false,
                    CanSelectCollections = false,
                    CanSelectFiles = true,
                    AllowedFileTypes = IMPORT_FILE_TYPES,
                    SearchFormReturnType = SearchFormReturnType.SelectedObjectOnly,
                };

                using (var dialog = new BrowseCollections_Form(context.Logger, client, browse))
                {
                    context.Logger.LogDebug("Showing BrowseCollections_Form");

                    // Any result other than OK, such as a cancel, leaves dialogOK false and leads
                    // to ActionResult.NONE.
                    if (context.GetService<IWindowManager>().ShowDialog(dialog, form_position, context.OwnerWindowHandle) == DialogResult.OK)
                    {
                        selectedItem = dialog.SelectedItem;
                        dialogOK = true;
                    }
                }


                if (dialogOK)
                {
                    context.Logger.LogInformation("Downloaded file from DocuShare: " + selectedItem.Handle);
                    var file_result = client.DownloadFile(selectedItem.Handle, target_folder);

                    if (file_result.Success)
                    {
                        // The returned file name is joined to the target folder. For example, a
                        // Value of "scan.pdf" with target folder "C:\Temp" gives
                        // "C:\Temp\scan.pdf".
                        returned_document_path = Path.Combine(target_folder, file_result.Value);
                        context.Logger.LogInformation("File download okay");

                        // Retrieve the document id
                        documentId = selectedItem.GetHandleString("-rf");
                        // When the ID is empty, the file has already been downloaded and
                        // returned_document_path set, yet the action still returns FAILED.
                        if (string.IsNullOrEmpty(documentId))
                        {
                            context.Logger.LogWarning("Document ID is missing");
                            context.LogUserErrorMessage($"Document ID is missing");
                            return ActionResult.FAILED;
                        }
                        context.Logger.LogDebug("Adding document reference: DocumentId=" + documentId);
                        // The same ID is given for all three value arguments of a string reference
                        // keyed "DOCID".
                        document_references.Add("DOCID", "Document ID", documentId, documentId, documentId, DocumentReferenceTypes.String);

                        return ActionResult.OK;
                    }
                    else
                    {
                        context.LogUserErrorMessage($"Download file from DocuShare server failed");
                        return ActionResult.FAILED;
                    }
                }
                else
                    return ActionResult.NONE;

            }
            catch (Exception ex)
            {
                // Any exception, whether from connecting, the dialog or the download, is logged in
                // full, but the user sees only its message, and the action returns FAILED.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocument Ex: " + ex.Message);
                return ActionResult.FAILED;
            }
        }
    }
}
