/*
 * Writes a finished job document to SharePoint, either as a new file in a folder or as a new
 * version of an existing file. SettingDefinitions registers the visible options (profile form,
 * title source, destination folder) together with hidden settings for the remembered folder and
 * the dialog positions. OutputDocument opens a connection and starts in version mode if an earlier
 * action left an Internal document reference; otherwise it starts in document mode. It works out
 * the folder and title, and shows OutputProfile_Form when asked to, when versioning, or when no
 * folder is known. It then dispatches to UploadDocumentToFolder or UploadDocumentVersion, both of
 * which add an Internal "DOCID" reference on success. The connection is disposed in a finally
 * block once the upload returns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.SharePointOnline.Forms;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.SharePointOnline.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Client.Actions
{
    internal class JobOutputDocumentProvider : IJobOutputDocument
    {

        /// <summary>
        /// DOCUMENT uploads a new file into a folder; VERSION uploads the output as a new version
        /// of an existing SharePoint file URL.
        /// </summary>
        private enum OutputMode
        {

            DOCUMENT,
            VERSION

        }

        #region Settings

        /// <summary>
        /// Setting ids; they key both the registrations in SettingDefinitions and every lookup in
        /// OutputDocument.
        /// </summary>
        private const string OUTPUT_FOLDER = "Folder";
        private const string TITLE_SOURCE = "TitleSource";
        private const string SHOW_PROFILE_FORM = "Show Profile Form";

        /// <summary>
        /// Hidden settings that OutputDocument writes back after the profile form: whether to reuse
        /// the folder, and the folder URL to reuse.
        /// </summary>
        private const string REUSE_FOLDER = "ReuseFolder";
        private const string PREVIOUS_FOLDER = "PreviousFolder";

        /// <summary>
        /// Hidden settings holding the placement of the browse, search and profile dialogs; they
        /// are passed into OutputProfile_Form.FormSettings.
        /// </summary>
        private const string BROWSE_FORM_POSITION = "BrowseFormPosition";
        private const string SEARCH_FORM_POSITION = "SearchFormPosition";
        private const string PROFILE_FORM_POSITION = "ProfileFormPosition";

        // SPOL-67 - Only two values for now
        private const string TITLE_SOURCE_FILENAME = "Use output filename";
        /// <summary>
        /// These two strings are both the list choices in TITLE_SOURCES and the values compared in
        /// OutputDocument; anything other than TITLE_SOURCE_FILENAME is treated as the no-extension
        /// option.
        /// </summary>
        private const string TITLE_SOURCE_NO_FILETYPE = "Use output filename (no file extension)";

        #endregion

        private readonly Connector _connector;

        // SPOL-67 - Only two values for now
        private readonly string[] TITLE_SOURCES = { TITLE_SOURCE_FILENAME, TITLE_SOURCE_NO_FILETYPE };
  
        public JobOutputDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            
            output_settings.AddCheckBoxSetting(SHOW_PROFILE_FORM, "Show Document Profile Form", "Show a profile form for each document", "Yes", "No", true);
            // The title-source list defaults to the full file name, extension included.
            output_settings.AddListSetting(TITLE_SOURCE, "Document Title", "How to fill in the Title field", ConnectorEditModes.Visible, TITLE_SOURCE_FILENAME, TITLE_SOURCES);
            // A blank folder is allowed; OutputDocument then forces the profile form so the user
            // picks the destination.
            output_settings.AddBrowseSetting(OUTPUT_FOLDER, "Destination Folder URL", "URL of the destination SharePoint folder, or leave blank to be prompted",
                ConnectorBrowseButtons.Both, ConnectorEditModes.Default, "");
            // Defaults to false, so the configured OUTPUT_FOLDER is used until the profile form
            // turns reuse on.
            output_settings.AddCheckBoxSetting(REUSE_FOLDER, "Reuse Previous Folder", "", "true", "false", false);
            output_settings.AddTextSetting(PREVIOUS_FOLDER, "Previous Folder Url", "");
            output_settings.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", "Stores the browse form location and size");
            output_settings.AddTextSetting(SEARCH_FORM_POSITION, "Search Form Position", "Stores the search form location and size");
            output_settings.AddTextSetting(PROFILE_FORM_POSITION, "Profile Form Position", "Stores the profile form location and size");

            output_settings.InitialisedForEdit += OnInitialiseSettings;
            output_settings.SettingBrowsing += OnBrowseSetting;

            return false;
        }

        private void OnInitialiseSettings(object sender, SettingsInitialisedEventArgs e)
        {

            // Hides every setting that OutputDocument manages itself, leaving only the
            // profile-form, title and folder settings editable.
            e.ActionSettings[REUSE_FOLDER].Visible = false;
            e.ActionSettings[PREVIOUS_FOLDER].Visible = false;

            e.ActionSettings[BROWSE_FORM_POSITION].Visible = false;
            e.ActionSettings[SEARCH_FORM_POSITION].Visible = false;
            e.ActionSettings[PROFILE_FORM_POSITION].Visible = false;

        }

        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {

            try
            {

                SharePointClient connection;
                // Same browse flow as the import provider: a connection failure or a non-OK dialog
                // cancels the browse, and the finally block always disposes the connection.
                if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out connection))
                {
                    e.Cancel = true;
                    return;
                }

                try
                {

                    // Only OUTPUT_FOLDER has a case; any other browsed setting gets neither a
                    // value nor a cancel.
                    switch (e.CurrentSetting.Id)
                    {

                        case OUTPUT_FOLDER:

                            {

                                var form_settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();

                                using (var browse_form = new BrowseFolders_Form(e.Context, connection))
                                {

                                    var form_result = browse_form.ShowDialog(form_settings, e.Context.OwnerWindowHandle);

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

                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);

                e.Cancel = true;

            }

        }

        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {

            try
            {

                SharePointClient connection;
                if (!_connector.CreateConnection(context, connection_settings, out connection))
                    return ActionResult.Failure;

                try
                {

                    OutputMode output_mode;
                    string imported_document_url;

                    // An Internal reference left by an earlier action, such as the "DOCURL" one
                    // added by JobImportDocumentProvider, selects version mode; its InternalValue
                    // is the URL to version.
                    if (context.PreviousDocumentReferences.ContainsType(DocumentReferenceTypes.Internal))
                    {

                        output_mode = OutputMode.VERSION;
                        imported_document_url = context.PreviousDocumentReferences.FirstItemByType(DocumentReferenceTypes.Internal).InternalValue;

                    }
                    else
                    {

                        output_mode = OutputMode.DOCUMENT;
                        imported_document_url = null;

                    }

                    // When reuse is on, the folder remembered from the last profile form overrides
                    // the configured destination.
                    var reuse_folder = output_settings[REUSE_FOLDER].Checked;

                    string output_folder;
                    if (reuse_folder)
                        output_folder = output_settings[PREVIOUS_FOLDER].Value;
                    else
                        output_folder = output_settings[OUTPUT_FOLDER].Value;

                    // SPOL-67 - File Name Handling
                    string title;
                    // Example: for "C:\out\Report.pdf" the full-name option gives "Report.pdf" and
                    // the other option gives "Report".
                    if (output_settings[TITLE_SOURCE].Value == TITLE_SOURCE_FILENAME)
                    {
                        title = Path.GetFileName(document_path);
                    }
                    else
                    {
                        title = Path.GetFileNameWithoutExtension(document_path);
                    }

                    var show_profile_form = output_settings[SHOW_PROFILE_FORM].Checked;

                    // Version mode always needs the form, which supplies the target URL and
                    // comments, and document mode with no folder needs it to choose one, so the
                    // checkbox setting is overridden in both cases.
                    if (output_mode == OutputMode.VERSION || (output_mode == OutputMode.DOCUMENT && string.IsNullOrEmpty(output_folder)))
                        show_profile_form = true;

                    // These values are filled only by the profile form in version mode; because
                    // that mode always shows the form, they are set before UploadDocumentVersion
                    // uses them.
                    string output_document_url = "";
                    string output_comments = "";

                    if (show_profile_form)
                    {

                        var form_settings = new OutputProfile_Form.FormSettings();
                        form_settings.Title = title;
                        // The form opens with the configured or remembered folder URL, if any.
                        form_settings.InitialFolderUrl = output_folder;
                        form_settings.ReuseFolder = reuse_folder;
                        // The form receives the imported document URL, which is null in document
                        // mode.
                        form_settings.ImportedDocumentUrl = imported_document_url;
                        form_settings.PositionSetting = output_settings[PROFILE_FORM_POSITION];
                        form_settings.BrowseFormPositionSetting = output_settings[BROWSE_FORM_POSITION];
                        form_settings.SearchFormPositionSetting = output_settings[SEARCH_FORM_POSITION];

                        using (var profile_form = new OutputProfile_Form(context, connection))
                        {

                            var result = profile_form.ShowDialog(form_settings, context.OwnerWindowHandle);

                            switch (result)
                            {

                                case DialogResult.OK:

                                    // The form decides the final mode, so an imported document can
                                    // still be saved as a new file and vice versa.
                                    if (profile_form.DocumentMode)
                                    {

                                        output_mode = OutputMode.DOCUMENT;
                                        output_folder = profile_form.Folder;
                                        title = profile_form.Title;

                                        //SPOL-25 - Saves last used folder to document output options for later reuse
                                        output_settings[REUSE_FOLDER].Checked = profile_form.ReuseFolder;
                                        // The choice is written back into the output settings;
                                        // turning reuse off clears the remembered folder to null.
                                        output_settings[PREVIOUS_FOLDER].Value = (profile_form.ReuseFolder) ? output_folder : null;

                                    }
                                    else
                                    {

                                        output_mode = OutputMode.VERSION;
                                        output_document_url = profile_form.DocumentURL;
                                        output_comments = profile_form.Comments;

                                    }

                                    break;

                                // Cancel ends the action as Cancelled; any other dialog result is
                                // treated as an error and reported as Failure.
                                case DialogResult.Cancel:

                                    context.Logger.LogInformation("User cancelled document profile dialog, cancelling document output.");
                                    return ActionResult.Cancelled;

                                default:

                                    context.Logger.LogWarning("Unexpected result from document profile dialog, cancelling document output.");
                                    context.LogUserErrorMessage("Document output could not be completed because of an unexpected error in the Document Details form.");
                                    return ActionResult.Failure;

                            }

                        }

                    }

                    if (output_mode == OutputMode.DOCUMENT)
                    {

                        // The extension always comes from the output file, e.g. title "Report"
                        // with "C:\out\Report.pdf" gives "Report.pdf"; a title containing a dot,
                        // such as "v1.2 notes", becomes "v1.pdf", because the text after its last
                        // dot counts as an extension.
                        string document_name = Path.ChangeExtension(title, Path.GetExtension(document_path));
                        document_name = new InvalidCharacters(context.Logger).RemoveFromFilename(document_name);

                        // The unsanitised title is passed separately and becomes the SharePoint
                        // Title field, while document_name is only used in the URL.
                        return UploadDocumentToFolder(context, connection, document_path, document_name, title, output_folder, document_references);

                    }
                    else
                    {

                        return UploadDocumentVersion(context, connection, document_path, output_comments, output_document_url, document_references);

                    }

                }
                finally
                {

                    // Runs after either upload method has returned, so the connection stays open
                    // for the whole upload.
                    connection.Dispose();

                }


            }
            catch (Exception ex)
            {

                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);

                return ActionResult.Failure;

            }

        }

        private ActionResult UploadDocumentVersion(IContext context, SharePointClient connection, string document_path, string comments, string document_url, IDocumentReferenceCollection document_references)
        {

            try
            {

                // Uri parsing turns the URL into its escaped absolute form; a relative or
                // malformed URL throws here and is reported as Failure by the catch below.
                document_url = new Uri(document_url).AbsoluteUri;

                var options = new Shared.UploadDocumentOptions
                {
                    Comments = comments
                };

                // Comments are the only upload option passed for a new version.
                if (connection.UploadNewVersion(document_url, document_path, options, out var file, out string error_message))
                {

                    context.Logger.LogInformation($"SharePoint output successful: {file.Url}");
                    // file.Url from the upload result is recorded, not the requested URL, so later
                    // actions see the URL the server reported.
                    document_references.Add("DOCID", "Document URL", file.Url, file.Url, file.Url, DocumentReferenceTypes.Internal);
                    return ActionResult.Success;

                }
                else
                {

                    context.LogUserErrorMessage($"Upload version failed - {error_message}");
                    return ActionResult.Failure;

                }

            }
            catch (Exception ex)
            {

                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"UploadDocumentVersion Ex: {ex.Message}");

                return ActionResult.Failure;

            }

        }

        private ActionResult UploadDocumentToFolder(IContext context, SharePointClient connection, string document_path, string document_name, string document_title, string folder_url, IDocumentReferenceCollection document_references)
        {

            try
            {

                string output_url = "";

                if (Regex.IsMatch(folder_url.ToLower(), "^https?://"))
                {

                    //This is an absolute path
                    output_url = SPHelper.UrlJoin(folder_url, document_name);

                }
                else
                {
                    //This is a relative path to be relative to SiteURL.
                    folder_url = SPHelper.UrlJoin(connection.SiteUrl, folder_url);
                    // folder_url is replaced by its absolute form, so DocumentFolderExists and
                    // CreateFolders below receive a full URL in both branches.
                    output_url = SPHelper.UrlJoin(folder_url, document_name);

                }

                //Encode URL using .Net Uri to AbsoluteUri for Sharepoint
                var uri = new Uri(output_url);
                // Only output_url is escaped through Uri; folder_url is passed on as it was
                // joined.
                output_url = uri.AbsoluteUri;

                // A missing destination folder is created before the upload; if that fails the
                // action stops with Failure and no upload is attempted.
                if (!connection.DocumentFolderExists(folder_url))
                {

                    if (!connection.CreateFolders(folder_url))
                    {

                        context.Logger.LogWarning($"Could not create/verify the destination folder: '{folder_url}'");
                        context.LogUserErrorMessage($"Could not create/verify the destination folder: '{folder_url}'");
                        return ActionResult.Failure;

                    }


                }

                // The Title metadata field carries the document title chosen from the settings or
                // the profile form.
                var fields = new List<MetadataField> {

                    new MetadataField("Title", document_title)
                };

                var options = new Shared.UploadDocumentOptions
                {
                    Fields = fields
                };

                // Uses the Write upload method; on success the reference records file.Url returned
                // by the call, and on failure error_message is shown to the user.
                if (connection.UploadDocument(document_path, output_url, options, Sdk.DocumentUploadMethods.Write, out var file, out var file_exists, out string error_message))
                {

                    context.Logger.LogInformation($"SharePoint output successful: {output_url}");

                    document_references.Add("DOCID", "Document URL", file.Url, file.Url, file.Url, DocumentReferenceTypes.Internal);
                    return ActionResult.Success;

                }
                else
                {

                    context.LogUserErrorMessage($"Upload document failed - {error_message}");
                    return ActionResult.Failure;

                }

            }
            catch (Exception ex)
            {

                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"UploadDocumentToFolder Ex: {ex.Message}");

                return ActionResult.Failure;

            }

        }

    }

}
