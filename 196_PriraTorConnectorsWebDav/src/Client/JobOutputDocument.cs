/*
 * Output action that uploads the finished document to a WebDAV folder. OutputDocument builds a
 * client through the connector. If the job has a previous document reference, it asks whether to
 * save a new version at that reference's path; otherwise it shows the BrowseFolders dialog, opened
 * at the configured default path, so the user can pick a folder. A successful upload adds a DOCID
 * document reference. The same dialog fills the DefaultPath setting through OnBrowseSetting, which
 * SettingDefinitions subscribes to SettingBrowsing. The hidden FormPosition setting is passed to
 * the window manager each time a dialog is shown.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.WebDav.Common;
using PriraTor.Connectors.WebDav.Library;
using PriraTor.Connectors.WebDav.UI.Forms;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Windows.Forms;

namespace PriraTor.Connectors.WebDav.Client
{
    internal class JobOutputDocument : IJobOutputDocument
    {
        #region Fields

        /// <summary>
        /// FormPosition is hidden from the user and is handed to IWindowManager.ShowDialog for both
        /// browse dialogs.
        /// </summary>
        private const string FORM_POSITION = "FormPosition";
        private const string DEFAULT_PATH = "DefaultPath";

        private readonly Connector _connector;

        #endregion

        #region Constructors

        public JobOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        #endregion

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {            
            output_settings.SettingBrowsing += OnBrowseSetting;

            output_settings.AddTextSetting(FORM_POSITION, "Form Position", string.Empty);
            output_settings.AddBrowseSetting(DEFAULT_PATH, "Default Path", "Choose the default path to show in the WebDAV browse form.");

            output_settings[FORM_POSITION].Visible = false;
            
            return true;
        }

        /// <summary>
        /// FormPosition is kept as the whole setting object, because that object is what ShowDialog
        /// takes; DefaultPath is read as its string value.
        /// </summary>
        private static JobOutputDocumentSettings LoadSettings(ISettings action_settings)
        {
            return new JobOutputDocumentSettings()
            {
                FormPosition = action_settings[FORM_POSITION],
                DefaultPath = action_settings[DEFAULT_PATH].Value
            };
        }

        /// <summary>
        /// Outcomes: Failure when no client can be built, the upload fails or any exception is
        /// caught; Success after an upload and reference; Fallthrough when the user closes the
        /// browse dialog without choosing a folder.
        /// </summary>
        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                JobOutputDocumentSettings settings = LoadSettings(output_settings);

                string remote_path = null;
                bool remote_path_selected = false;
                bool save_as_new_version = false;

                // An empty string means there is nothing to version, so the Yes/No prompt is
                // skipped.
                string previous_document_reference = "";

                if (!_connector.CreateClient(context, connection_settings, out WebDavClient webdav_client))
                {
                    return ActionResult.Failure;
                }

                // Only the first previous reference is used, and its InternalValue is treated as
                // the remote path to upload to.
                if (context.PreviousDocumentReferences.Count > 0)
                {
                    previous_document_reference = context.PreviousDocumentReferences[0].InternalValue;
                }

                // Answering No, or closing the box, falls through to the browse dialog.
                if (!string.IsNullOrEmpty(previous_document_reference))
                {
                    save_as_new_version = MessageBox.Show("Do you want to save this as a new version of the document you just imported from WebDAV? (Yes, or No to save as a new document)", "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
                }

                // Choosing a new version reuses the imported document's path and uploads there.
                if (save_as_new_version)
                {
                    remote_path = previous_document_reference;
                    remote_path_selected = true;
                }
                else
                {
                    // The configured default path is turned into a full remote path by the client
                    // before the dialog opens at it.
                    string remote_browse_path = webdav_client.GetFullRemotePath(settings.DefaultPath);

                    context.Logger.LogInformation("Showing WebDAV browse form");
                    context.Logger.LogInformation("Using default remote path: " + remote_browse_path);                    
                            
                    using(BrowseFolders frmBrowse = new BrowseFolders(context.Logger, webdav_client, remote_browse_path, true, true))
                    {
                        context.Logger.LogInformation("Showing WebDAV browse form");

                        if (context.GetService<IWindowManager>().ShowDialog(frmBrowse, settings.FormPosition, context.OwnerWindowHandle, WindowStartupLocation.CenterOwner) == DialogResult.OK)
                        {
                            // The selected item is read inside the using block, before the form is
                            // disposed.
                            remote_path = frmBrowse.SelectedItem.FullPath;
                            remote_path_selected = true;
                        }
                    }                                                      
                }                

                if (remote_path_selected)
                {
                    // The remote file keeps the local file's name, for example C:\\out\\scan.pdf
                    // is uploaded as scan.pdf.
                    string remote_file_name = Path.GetFileName(document_path);

                    context.Logger.LogInformation("Attempting to save document to: " + remote_path);

                    WebDavClientResult<string> upload_result = webdav_client.UploadFile(document_path, remote_path, remote_file_name, null);

                    if (upload_result.Success)
                    {
                        // The id returned by the upload fills all three value fields of the
                        // Internal reference.
                        string documentId = upload_result.Value;

                        context.Logger.LogInformation("Successfully saved file to WebDAV Server");

                        context.Logger.LogDebug("Adding document reference: DocumentId=" + documentId);

                        document_references.Add("DOCID", "Document ID", documentId, documentId, documentId, DocumentReferenceTypes.Internal);

                        return ActionResult.Success;
                    }
                    else
                    {
                        context.LogUserErrorMessage("Unable to save document to WebDAV Server! - " + upload_result.ErrorMessage);

                        return ActionResult.Failure;
                    }                    
                }

                // Reached only when the browse dialog was not confirmed, so no upload was
                // attempted.
                return ActionResult.Fallthrough;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log; the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);

                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Handles SettingBrowsing for this action's settings. Only DEFAULT_PATH opens a dialog;
        /// for any other setting it returns without setting NewValue or Cancel, unless building the
        /// client fails.
        /// </summary>
        protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                JobOutputDocumentSettings settings = LoadSettings(e.ActionSettings);
                // The dialog for choosing the default path starts at the server URL itself, not at
                // a previously chosen default path.
                ConnectionSettings connector_settings = Connector.LoadConnectionSettings(e.ConnectionSettings);

                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out WebDavClient webdav_client))
                {
                    // If no client can be built, the browse is cancelled before any dialog is
                    // shown.
                    e.Cancel = true;

                    return;
                }

                if (e.CurrentSetting.Id == DEFAULT_PATH)
                {
                    using (BrowseFolders frmBrowse = new BrowseFolders(e.Context.Logger, webdav_client, connector_settings.Server, true, false))
                    {
                        e.Context.Logger.LogInformation("Showing WebDAV browse form");

                        if (e.Context.GetService<IWindowManager>().ShowDialog(frmBrowse, settings.FormPosition, e.Context.OwnerWindowHandle, WindowStartupLocation.CenterOwner) == DialogResult.OK)
                        {
                            e.NewValue = frmBrowse.SelectedItem.FullPath;
                        }
                        else
                        {
                            // Dismissing the dialog cancels the browse instead of leaving NewValue
                            // unset.
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);

                e.Cancel = true;
            }            
        }
    }
}
