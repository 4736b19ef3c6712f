/*
 * Sends a finished local document to SharePoint, either as a new file in a folder or as a new
 * version of the document that was imported earlier. SettingDefinitions registers the visible
 * settings: the profile-form toggle, the title source and the destination folder. It also
 * registers hidden settings that keep folder-reuse state and form positions; OnInitialiseSettings
 * hides these, and OnBrowseSetting lets the folder be picked from a dialog. OutputDocument chooses
 * version mode when the previous document references contain an ImportUrl, and document mode
 * otherwise. It may then show a profile form that can change the mode, folder, title and comments
 * and write the reuse state back into the settings. It then hands off to UploadDocumentToFolder or
 * UploadDocumentVersion, and each of these records the resulting file URL as an ImportUrl
 * reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Forms;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Client.Actions
{
  internal class JobOutputDocumentProvider : IJobOutputDocument
  {
    /// <summary>
    /// DOCUMENT uploads a new file into a folder; VERSION uploads a new version over an existing
    /// document URL.
    /// </summary>
    private enum OutputMode { DOCUMENT, VERSION }

    /// <summary>
    /// These strings are both the list choices and the values compared in OutputDocument; any value
    /// other than TITLE_SOURCE_FILENAME gives a title without the extension.
    /// </summary>
    private const string TITLE_SOURCE_FILENAME = "Use output filename";
    private const string TITLE_SOURCE_NO_FILETYPE = "Use output filename (no file extension)";

    private readonly Connector _connector;

    // Constants used for the ListSetting:  They're also used to check the setting values later.
    private readonly string[] TITLE_SOURCES = new string[] { TITLE_SOURCE_FILENAME, TITLE_SOURCE_NO_FILETYPE };

    public JobOutputDocumentProvider(Connector connector)
    {
      _connector = connector;
    }

    /// <summary>
    /// Setting ids are repeated as local constants here, in OnInitialiseSettings and in
    /// OutputDocument; each copy must keep the same value for lookups by id to match.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings output_settings)
    {
      const string OUTPUT_FOLDER = "Folder";
      const string TITLE_SOURCE = "TitleSource";
      const string SHOW_PROFILE_FORM = "Show Profile Form";
      const string REUSE_FOLDER = "ReuseFolder";
      const string PREVIOUS_FOLDER = "PreviousFolder";
      const string BROWSE_FORM_POSITION = "BrowseFormPosition";
      const string SEARCH_FORM_POSITION = "SearchFormPosition";
      const string DOCUMENT_FORM_POSITION = "ProfileFormPosition";


      output_settings.AddCheckBoxSetting(SHOW_PROFILE_FORM, "Show Document Profile Form", "Show a profile form for each document", "Yes", "No", true);
      
      // The title source is a locked list that defaults to the full output file name.
      output_settings.AddListSetting(TITLE_SOURCE, "Document Title", "How to fill in the Title field", ConnectorEditModes.Locked, TITLE_SOURCE_FILENAME, TITLE_SOURCES);
      
      output_settings.AddBrowseSetting(OUTPUT_FOLDER, "Destination Folder URL", "URL of the destination SharePoint folder, or leave blank to be prompted", ConnectorBrowseButtons.Browese);
      // ReuseFolder and PreviousFolder are written back by OutputDocument after the profile form,
      // so the next document can start in the same folder.
      output_settings.AddCheckBoxSetting(REUSE_FOLDER, "Reuse Previous Folder", "", "true", "false", false);
      output_settings.AddTextSetting(PREVIOUS_FOLDER, "Previous Folder Url");

      // The three position settings are passed to the profile, browse and search forms, which use
      // them to keep their location and size.
      output_settings.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", "Stores the browse form location and size");
      output_settings.AddTextSetting(SEARCH_FORM_POSITION, "Search Form Position", "Stores the search form location and size");
      output_settings.AddTextSetting(DOCUMENT_FORM_POSITION, "Profile Form Position", "Stores the profile form location and size");

      output_settings.InitialisedForEdit += OnInitialiseSettings;
      output_settings.SettingBrowsing += OnBrowseSetting;

      return false;
    }

    private void OnInitialiseSettings(object sender, SettingsInitialisedEventArgs e)
    {
      const string REUSE_FOLDER = "ReuseFolder";
      const string PREVIOUS_FOLDER = "PreviousFolder";
      const string BROWSE_FORM_POSITION = "BrowseFormPosition";
      const string SEARCH_FORM_POSITION = "SearchFormPosition";
      const string DOCUMENT_FORM_POSITION = "ProfileFormPosition";

      // Hides the reuse state and all three form positions, so the editor shows only the settings
      // a user is meant to change.
      e.ActionSettings[REUSE_FOLDER].Visible = false;
      e.ActionSettings[PREVIOUS_FOLDER].Visible = false;
      e.ActionSettings[BROWSE_FORM_POSITION].Visible = false;
      e.ActionSettings[SEARCH_FORM_POSITION].Visible = false;
      e.ActionSettings[DOCUMENT_FORM_POSITION].Visible = false;
    }

    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
      const string OUTPUT_FOLDER = "Folder";

      try
      {
        // If no connection can be made, the browse is cancelled; otherwise the connection is
        // disposed in the finally block below, whatever the dialog does.
        if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out SharePointClient connection))
        {
          e.Cancel = true;
        }
        else
        {
          try
          {
            // Only the destination folder setting opens a dialog; other setting ids leave the
            // event arguments unchanged.
            if (e.CurrentSetting.Id == OUTPUT_FOLDER)
            {
              var form_settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
              using (BrowseFolders_Form form = new BrowseFolders_Form(e.Context, connection))
              {
                if (form.ShowDialog(form_settings, e.Context.OwnerWindowHandle) == DialogResult.OK)
                {
                  e.NewValue = form.ChosenUrl;
                }
                else
                {
                  e.Cancel = true;
                }
              }
            }
          }
          finally
          {
            connection.Dispose();
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is logged, shown to the user by its message, and cancels the browse.
        e.Context.Logger.LogWarning(ex, ex.ToString());
        e.Context.LogUserErrorMessage(ex.Message);
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Returns Success, Failed or Cancelled; a single connection serves the profile form and the
    /// upload, and is disposed before the method returns.
    /// </summary>
    public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
      const string OUTPUT_FOLDER = "Folder";
      const string TITLE_SOURCE = "TitleSource";
      const string SHOW_PROFILE_FORM = "Show Profile Form";
      const string REUSE_FOLDER = "ReuseFolder";
      const string PREVIOUS_FOLDER = "PreviousFolder";
      const string BROWSE_FORM_POSITION = "BrowseFormPosition";
      const string SEARCH_FORM_POSITION = "SearchFormPosition";
      const string DOCUMENT_FORM_POSITION = "ProfileFormPosition";

      try
      {
        if (!_connector.CreateConnection(context, connection_settings, out SharePointClient connection))
        {
          return ActionResult.Failed;
        }

        try
        {
          // Get the output document format, based upon what was imported.
          OutputMode mode;
          string imported_document_url;
          // When an earlier import recorded an ImportUrl reference, its InternalValue is the
          // SharePoint URL of the source document, and output defaults to a new version of it.
          if (context.PreviousDocumentReferences.ContainsType(DocumentReferenceTypes.ImportUrl))
          {
            mode = OutputMode.VERSION;
            imported_document_url = context.PreviousDocumentReferences.FirstItemByType(DocumentReferenceTypes.ImportUrl).InternalValue;
          }
          else
          {
            mode = OutputMode.DOCUMENT;
            imported_document_url = null;
          }

          // Use the output settings to determine the reuse flag and initial folder.
          bool reuse_folder = output_settings[REUSE_FOLDER].Checked;
          string initial_folder;
          // With reuse on, the folder from the previous document takes the place of the configured
          // destination folder.
          if (reuse_folder)
          {
            initial_folder = output_settings[PREVIOUS_FOLDER].Value;
          }
          else
          {
            initial_folder = output_settings[OUTPUT_FOLDER].Value;
          }

          // Get the title
          string title;
          // For a document_path of "C:\out\Report.pdf" the title is "Report.pdf" with the filename
          // source, and "Report" otherwise.
          if (output_settings[TITLE_SOURCE].Value == TITLE_SOURCE_FILENAME)
          {
            title = Path.GetFileName(document_path);
          }
          else
          {
            title = Path.GetFileNameWithoutExtension(document_path);
          }

          // Determine if the profile form should be shown
          bool show_profile = output_settings[SHOW_PROFILE_FORM].Checked;
          // The profile form is forced in version mode, and in document mode when there is no
          // folder to upload to.
          if (mode == OutputMode.VERSION || (mode == OutputMode.DOCUMENT && string.IsNullOrEmpty(initial_folder)))
          {
            // Always show the profile form in version mode as we need to determine the folder & title
            // If the document folder is empty, then we need to ask the user to choose a folder
            show_profile = true;
          }

          // Initialise the output variables because the profile form will not set them if it's not opened
          string output_url = "";
          // result_url is only filled by the form; version mode always shows the form, so the
          // upload gets the URL the user confirmed.
          string result_url = "";
          string version_comments = "";

          if (show_profile)
          {
            // Display the profile form
            var settings = new OutputProfile_Form.FormSettings();
            settings.Title = title;
            settings.InitialFolderUrl = initial_folder;  // Initialise the folder
            settings.ReuseFolder = reuse_folder;
            settings.ImportedDocumentUrl = imported_document_url;
            settings.PositionSetting = output_settings[DOCUMENT_FORM_POSITION];
            settings.BrowseFormPositionSetting = output_settings[BROWSE_FORM_POSITION];
            settings.SearchFormPositionSetting = output_settings[SEARCH_FORM_POSITION];

            using (OutputProfile_Form form = new OutputProfile_Form(context, connection))
            {
              switch (form.ShowDialog(settings, context.OwnerWindowHandle))
              {
                case DialogResult.OK:
                  // DocumentMode means the user chose a new file, so the folder and title come
                  // from the form instead of the settings.
                  if (form.DocumentMode)
                  {
                    mode = OutputMode.DOCUMENT;
                    initial_folder = form.Folder;
                    title = form.Title;

                    // Update the reuse fields, these should be used to initialise the profile & browse forms for the next document
                    output_settings[REUSE_FOLDER].Checked = form.ReuseFolder;
                    // PreviousFolder is cleared when reuse is switched off, so a later document
                    // will not pick up a stale folder.
                    output_settings[PREVIOUS_FOLDER].Value = (form.ReuseFolder) ? initial_folder : null;
                  }
                  else
                  {
                    // Otherwise the form has chosen the document to version, and its URL and
                    // comments drive UploadDocumentVersion.
                    mode = OutputMode.VERSION;
                    result_url = form.DocumentURL;
                    version_comments = form.Comments;
                  }
                  break;

                // User cancelled, cancel document output
                case DialogResult.Cancel:
                  context.Logger.LogInformation("User cancelled document profile dialog, cancelling document output.");
                  // Cancel stops the output without an error message.
                  return ActionResult.Cancelled; 

                // Unexepected return, cancel document output
                default:
                  context.Logger.LogWarning("Unexpected result from document profile dialog, cancelling document output.");
                  context.LogUserErrorMessage("Document output could not be completed because of an unexpected error in the Document Details form.");
                  // Any other dialog result fails the output and shows the user a message.
                  return ActionResult.Failed;
              }
            } // End of using(...
          } // End of if

          switch (mode)
          {
            case OutputMode.DOCUMENT:
              string output_extension = Path.GetExtension(document_path);
              // The extension is added only if the title lacks it, compared without case: "Report"
              // becomes "Report.pdf", while "Report.PDF" is kept as it is.
              string updated_title = title.EndsWith(output_extension, StringComparison.OrdinalIgnoreCase) ? title : title + output_extension;
              updated_title = new InvalidCharacters(context.Logger).RemoveFromFilename(updated_title);
              // The cleaned name becomes the file name, while the uncleaned title goes into the
              // Title field.
              return UploadDocumentToFolder(context, connection, document_path, updated_title, title, initial_folder, document_references);
            case OutputMode.VERSION:
              return UploadDocumentVersion(context, connection, document_path, version_comments, result_url, document_references);
            default:
              break;
          }
        }
        finally
        {
          // Disposed only after the chosen upload has returned, because both upload methods use
          // this connection.
          connection.Dispose();
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);
        return ActionResult.Failed;
      }

      // Shouldn't be possible to reach here because all execution paths in the above try {} catch statement 
      // should have executed a return statement to return a value or throw an exception
      return ActionResult.Failed;
    }

    /// <summary>
    /// Upload a new version of a document
    /// </summary>
    private ActionResult UploadDocumentVersion(IContext context, SharePointClient connection, string document_path, string comments, string document_url, IDocumentReferenceCollection document_references)
    {
      try
      {
        // Normalising through Uri escapes the URL; a null or malformed URL throws, and the catch
        // below turns that into Failed.
        document_url = new Uri(document_url).AbsoluteUri;

        var options = new UploadDocumentOptions() { Comments = comments };
        if (connection.UploadNewVersion(document_url, document_path, options, out SPFile file, out string message))
        {
          context.Logger.LogInformation("SharePoint output successful: " + file.Url);

          // Records the uploaded file's URL with the ImportUrl type, the same type OutputDocument
          // checks when choosing version mode.
          document_references.Add("DOCID", "Document URL", file.Url, file.Url, file.Url, DocumentReferenceTypes.ImportUrl);

          return ActionResult.Success;
        }
        else
        {
          context.LogUserErrorMessage("Upload version failed - " + message);
          return ActionResult.Failed;
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("UploadDocumentVersion Ex: " + ex.Message);
        return ActionResult.Failed;
      }
    }

    /// <summary>
    /// Upload document to folder
    /// </summary>
    private ActionResult UploadDocumentToFolder(IContext context, SharePointClient connection, string document_path, string document_name, string document_title, string folder_url, IDocumentReferenceCollection document_references)
    {
      try
      {
        string file_url = "";
        bool absolute_path = System.Text.RegularExpressions.Regex.IsMatch(folder_url.ToLower(),"^https?://");


        if (absolute_path)
        {
          file_url = SPHelper.UrlJoin(folder_url,document_name);
        }
        else
        {
          folder_url = SPHelper.UrlJoin(connection.SiteUrl, folder_url);
          file_url = SPHelper.UrlJoin(folder_url, document_name);
        }

        
        Uri uri = new Uri(file_url);
        // AbsoluteUri percent-encodes characters such as spaces, e.g. "My File.pdf" becomes
        // "My%20File.pdf".
        file_url = uri.AbsoluteUri;  //Need to encode the escaped characters

        // A missing folder is created first; if that fails, the upload is not attempted.
        if (!connection.DocumentFolderExists(folder_url))
        {
          if (!connection.CreateFolders(folder_url))
          {
            context.Logger.LogWarning("Could not create/verify the destination folder: '" + folder_url + "'");
            context.LogUserErrorMessage("Could not create/verify the destination folder: '" + folder_url + "'");
            return ActionResult.Failed;
          }
        }

        var fields = new List<MetadataField>();
        // The only metadata sent is the Title field, filled from the unsanitised title.
        fields.Add(new MetadataField("Title", document_title));

        var options = new UploadDocumentOptions() { Fields = fields };
        // Upload uses the Overwrite method, so the file's URL is decided by the folder and name
        // alone.
        if (connection.UploadDocument(document_path, file_url, options, DocumentUploadMethods.Overwrite, out SPFile file, out bool existing, out string message))
        {
          context.Logger.LogInformation("SharePoint output successful: " + file_url);

          // The URL recorded is file.Url as returned by SharePoint, not the locally built
          // file_url.
          document_references.Add("DOCID", "Document URL", file.Url, file.Url, file.Url, DocumentReferenceTypes.ImportUrl);

          return ActionResult.Success;
        }
        else
        {
          context.LogUserErrorMessage("Upload document failed - " + message);
          return ActionResult.Failed;
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("UploadDocumentToFolder Ex: " + ex.Message);
        return ActionResult.Failed;
      }
    }
  } // End of class
} // End of namespace
