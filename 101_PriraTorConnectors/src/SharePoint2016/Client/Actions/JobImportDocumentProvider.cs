/*
 * Imports one document from SharePoint into a local folder, and defines the settings that this
 * import needs. SettingDefinitions registers a browsable source-folder setting and a hidden
 * form-position setting, and wires up two edit-time handlers. OnBrowseSetting opens a short-lived
 * connection so the user can pick the folder URL. ImportDocument opens its own connection and
 * shows a file browser that starts at that folder. It then builds a unique local file name from
 * the chosen URL and downloads the file into it. It also records the source URL as an ImportUrl
 * document reference, which the output provider later looks for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.SharePoint2016.Forms;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Client.Actions
{
  /// <summary>
  /// Holds only the connector; every handler and action opens and disposes its own connection, so
  /// no connection outlives a call.
  /// </summary>
  internal class JobImportDocumentProvider : IJobImportDocument
  {
    private readonly Connector _connector;
    
    public JobImportDocumentProvider(Connector connector)
    {
      _connector = connector;
    }

    /// <summary>
    /// The setting ids are repeated as local constants in each method, so every copy must keep the
    /// same value for lookups by id to find the same setting.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
      const string IMPORT_FOLDER = "ImportFolder";
      const string BROWSE_FORM_POSITION = "BrowseFormPosition";

      import_document_settings.AddBrowseSetting(IMPORT_FOLDER, "Source Folder URL", "URL of the folder to browse for documents to import", ConnectorBrowseButtons.Browese);
      import_document_settings.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", "Stores the browse form location and size");

      import_document_settings.InitialisedForEdit += OnInitialiseSettings;
      import_document_settings.SettingBrowsing += OnBrowseSetting;

      return true;
    }

    private void OnInitialiseSettings(object sender, SettingsInitialisedEventArgs e)
    {
      const string BROWSE_FORM_POSITION = "BrowseFormPosition";

      // The position setting is hidden from the editor; ImportDocument passes it to the file
      // browse form as its PositionSetting.
      e.ActionSettings[BROWSE_FORM_POSITION].Visible = false;
    }

    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
      const string IMPORT_FOLDER = "ImportFolder";

      try
      {
        // If no connection can be made, the browse is cancelled and no new value is offered.
        if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out Library.SharePointClient connection))
        {
          e.Cancel = true;
        }
        else
        {
          try
          {
            // Only the folder setting opens a dialog; for any other setting id the connection is
            // opened and disposed without touching the event arguments.
            if (e.CurrentSetting.Id == IMPORT_FOLDER)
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
            // Runs whether the dialog succeeded, was cancelled or threw, and any exception still
            // reaches the outer catch.
            connection.Dispose();
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is logged with its full details, shown to the user by its message, and
        // cancels the browse.
        e.Context.Logger.LogWarning(ex, ex.ToString());
        e.Context.LogUserErrorMessage(ex.Message);
        e.Cancel = true;
      }
    }

    public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, Sdk.Core.IDocumentReferenceCollection document_references)
    {
      const string IMPORT_FOLDER = "ImportFolder";
      const string BROWSE_FORM_POSITION = "BrowseFormPosition";
      
      // Assigned first so the out parameter has a value on early returns; once a local name is
      // derived, it keeps that path even if a later step fails.
      returned_document_path = null;
      // Declared outside the try so the finally block can dispose it; the null check covers
      // CreateConnection throwing before assignment.
      Library.SharePointClient connection = null;

      try
      {
        // The connection made here is disposed on every path in this method.
        if (!_connector.CreateConnection(context, connection_settings, out connection))
        {
          return ActionResult.Failed;
        }

        var invalid_characters = new InvalidCharacters(context.Logger);

        var form_settings = BrowseFolders_Form.FormSettings.FileBrowseDefaults();
        // The file browser starts at the configured import folder, reuses the stored position
        // setting, and has search turned off.
        form_settings.InitialFolderUrl = import_document_settings[IMPORT_FOLDER].Value;
        form_settings.PositionSetting = import_document_settings[BROWSE_FORM_POSITION];
        form_settings.EnableSearch = false;
        using (BrowseFolders_Form form = new BrowseFolders_Form(context, connection))
        {
          if (form.ShowDialog(form_settings, context.OwnerWindowHandle) == DialogResult.OK)
          {
            string source_path = form.SelectedNode.URL;
            // Takes the last URL segment, e.g. ".../Shared Documents/report.docx" gives
            // "report.docx"; a URL with no '/' gives LastIndexOf -1, so the whole string is kept.
            string filename = source_path.Substring(source_path.LastIndexOf('/') + 1);
            filename = invalid_characters.RemoveFromFilename(filename);
            returned_document_path = Path.Combine(target_folder, filename);
            
            var generator = new UniqueFilePathGenerator(context.Logger);
            // The path is replaced by the generator's result, so the file is created at the name
            // it returns rather than at the combined path.
            returned_document_path = generator.GenerateVersionedFilePath(returned_document_path);

            // A path that is too long is shortened; if shortening throws, the import fails and the
            // user is shown the unshortened path.
            if (PathUtil.IsPathTooLong(returned_document_path))
            {
              context.Logger.LogWarning("Download path '" + returned_document_path + "' is too long, attempting to shorten path");
              try
              {
                var path_shortener = new LongFilePath(context.Logger);
                returned_document_path = path_shortener.Shorten(returned_document_path, true);
              }
              catch
              {
                context.LogUserErrorMessage("Download path '" + returned_document_path + "' is too long");
                return ActionResult.Failed;
              }
            }

            context.Logger.LogInformation("Opening file stream '" + returned_document_path + "'");
            // FileMode.CreateNew throws IOException if the file already exists; the outer catch
            // turns that into Failed.
            using (FileStream document = new FileStream(returned_document_path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.None))
            {
              if (connection.DownloadDocument(source_path, document, out string message))
              {
                // The ImportUrl type is what JobOutputDocumentProvider.OutputDocument checks to
                // choose version mode for the same document.
                document_references.Add("DOCURL", "Document URL", source_path, source_path, source_path, Sdk.Core.DocumentReferenceTypes.ImportUrl);
                return ActionResult.Success;
              }
              else
              {
                context.LogUserErrorMessage("Download document failed - " + message);
                return ActionResult.Failed;
              }
            }
          }
          else
          {
            return ActionResult.Cancelled;
          }
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage(ex.Message);
        return ActionResult.Failed;
      }
      finally
      {
        connection?.Dispose();
      }
    }
  }
}
