/*
 * Lets a job pull one document out of SharePoint into a local folder. SettingDefinitions registers
 * a source-folder browse setting and a hidden form-position setting, and subscribes two handlers
 * to the settings events. While the settings are being edited, OnBrowseSetting fills the folder
 * setting from a folder-browse dialog. At run time ImportDocument opens a connection and shows a
 * file-browse dialog that starts at the configured folder. It then builds a sanitised, unique
 * local path under target_folder, downloads the file into it and records the SharePoint URL as an
 * Internal document reference. Exceptions are logged, shown to the user and turned into an
 * ActionResult or a cancelled browse rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.SharePointOnline.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Client.Actions
{
    internal class JobImportDocumentProvider : IJobImportDocument
    {
        /// <summary>
        /// Setting ids; the same strings are used to register the settings and to index them in the
        /// handlers and ImportDocument, so they must stay in step.
        /// </summary>
        private const string IMPORT_FOLDER = "ImportFolder";
        private const string BROWSE_FORM_POSITION = "BrowseFormPosition";

        /// <summary>
        /// Connection factory shared by the browse handler and ImportDocument; each call creates
        /// its own SharePointClient from it.
        /// </summary>
        private readonly Connector _connector;

        public JobImportDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {

            import_document_settings.AddBrowseSetting(IMPORT_FOLDER, "Source Folder URL", "URL of the folder to browse for documents to import", ConnectorBrowseButtons.Both, ConnectorEditModes.Default, "");

            import_document_settings.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", "Stores the browse form location and size");

            // Subscribing here ties both handlers to this settings instance for the edit session.
            import_document_settings.InitialisedForEdit += OnInitialiseSettings;
            import_document_settings.SettingBrowsing += OnBrowseSetting;

            return true;

        }

        private void OnInitialiseSettings(object sender, SettingsInitialisedEventArgs e)
        {
            // The position is still stored as a setting because ImportDocument hands it to the
            // file dialog as PositionSetting, but it is hidden from the edit view.
            e.ActionSettings[BROWSE_FORM_POSITION].Visible = false;
        }

        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {

            try
            {

                SharePointClient connection;
                // A false return means no usable connection, so the browse is cancelled instead of
                // a value being written.
                if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out connection))
                {
                    e.Cancel = true;
                    return;
                }

                // The inner try/finally disposes the connection whether the dialog returns OK, is
                // cancelled or throws; the outer catch still receives any exception.
                try
                {

                    // Only IMPORT_FOLDER has a case; a browse on any other setting just closes the
                    // connection without setting NewValue or Cancel.
                    switch (e.CurrentSetting.Id)
                    {

                        case IMPORT_FOLDER:

                            {

                                var formSettings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();

                                using (var browse_form = new BrowseFolders_Form(e.Context, connection))
                                {

                                    var form_result = browse_form.ShowDialog(formSettings, e.Context.OwnerWindowHandle);

                                    if (form_result == DialogResult.OK)
                                        e.NewValue = browse_form.ChosenUrl;
                                    else
                                        e.Cancel = true;

                                }

                            }
                            break;

                    }

                }
                finally
                {

                    connection.Dispose();

                }

            }
            catch (Exception ex)
            {

                // The full exception goes to the log, only its message to the user, and the browse
                // is cancelled.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);

                e.Cancel = true;

            }

        }

        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
        {

            // The out value must be assigned on every path; it stays null on connection failure,
            // on cancel and on any exception thrown before the name is built.
            returned_document_path = null;

            // Check Connection
            try
            {

                SharePointClient connection;

                if (!_connector.CreateConnection(context, connection_settings, out connection))
                    return ActionResult.Failure;

                // Show File Selection Form
                var formSettings = BrowseFolders_Form.FormSettings.FileBrowseDefaults();
                // The dialog opens at the configured source folder; search is switched off, so the
                // user picks a file by browsing only.
                formSettings.InitialFolderUrl = import_document_settings[IMPORT_FOLDER].Value;
                formSettings.PositionSetting = import_document_settings[BROWSE_FORM_POSITION];
                formSettings.EnableSearch = false;

                using (var browse_form = new BrowseFolders_Form(context, connection))
                {

                    var dialogResult = browse_form.ShowDialog(formSettings, context.OwnerWindowHandle);

                    if (dialogResult == DialogResult.OK)
                    {
                        // Get Document URL
                        var selected_url = browse_form.SelectedNode.URL;

                        // Get Document File Name
                        string fileName = selected_url.Substring(selected_url.LastIndexOf('/') + 1);
                        // Takes the text after the last '/', e.g. ".../Shared
                        // Documents/report.docx" gives "report.docx"; with no '/' LastIndexOf
                        // returns -1, so the whole string is kept.
                        fileName = new InvalidCharacters(context.Logger).RemoveFromFilename(fileName);

                        // The combined path is passed through UniqueFilePathGenerator, and then
                        // through LongFilePath if it is too long, before the file is opened with
                        // FileMode.CreateNew, which throws if the file already exists; that
                        // exception ends in the outer catch.
                        returned_document_path = Path.Combine(target_folder, fileName);

                        // Deal with existing files
                        returned_document_path = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(returned_document_path, 0);

                        // Make sure folder path can actually handle the file name we've chosen.
                        if (PathUtil.IsPathTooLong(returned_document_path))
                        {

                            context.Logger.LogWarning($"Download path '{returned_document_path}' is too long, attempting to shorten path");

                            // If Shorten throws, the import fails with a user message instead of
                            // trying to open an over-long path.
                            try
                            {

                                returned_document_path = new LongFilePath(context.Logger).Shorten(returned_document_path, true);

                            }
                            catch
                            {

                                context.LogUserErrorMessage($"Download path '{returned_document_path}' is too long");
                                return ActionResult.Failure;

                            }

                        }

                        context.Logger.LogInformation($"Opening file stream '{returned_document_path}'");

                        //Download the file.
                        using (var fileStream = new FileStream(returned_document_path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
                        {

                            // The download writes straight into the open, unshared stream;
                            // error_message is only used when the call returns false.
                            if (connection.DownloadDocument(selected_url, fileStream, out string error_message))
                            {

                                // OutputDocument in JobOutputDocumentProvider checks
                                // PreviousDocumentReferences for an Internal reference and, when
                                // it finds one, switches to uploading a new version of that URL.
                                document_references.Add("DOCURL", "Document URL", selected_url, selected_url, selected_url, DocumentReferenceTypes.Internal);
                                return ActionResult.Success;

                            }
                            else
                            {

                                context.LogUserErrorMessage($"Download document failed - {error_message}");
                                return ActionResult.Failure;

                            }

                        }
                    }
                    else
                    {

                        // Closing the file dialog without OK yields Cancelled rather than Failure.
                        return ActionResult.Cancelled;

                    }

                }

            }
            catch (Exception ex)
            {

                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);

                return ActionResult.Failure;

            }

        }

    }
}
