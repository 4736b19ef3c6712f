/*
 * Registers the Google Drive import action's settings, reads them back into a settings record, and
 * downloads files through a Drive client. SettingDefinitions must run first. It hooks
 * OnBrowseSetting to the settings' browsing event and adds the folder, limit and delete-on-import
 * settings that LoadSettings later reads by the same ids. ImportDocumentsAsync and OnBrowseSetting
 * each rebuild the settings and create a client from the connection settings, so they share
 * nothing beyond the connector. Failures are logged and become an error result or a cancelled
 * browse rather than a thrown exception.
 */
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Google.Apis.Drive.v3.Data;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Google.Drive.Client.Actions;

internal class JobImportDocuments : IJobImportDocuments
{
  private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
  private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
  private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

  private readonly Connector _connector;

  public JobImportDocuments(Connector connector)
  {
    _connector = connector;
  }

  public bool SettingDefinitions(IContext context, ISettings import_document_settings)
  {
    // Subscribing here sends each browse request on these settings to OnBrowseSetting; each call
    // adds the handler again.
    import_document_settings.SettingBrowsing += OnBrowseSetting;

    import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder", 
      @"Enter the folder on Google Drive to import from.");

    // The parsed limit goes to DownloadFilesAsync unchanged, and 0 is both the default text and
    // the fallback LoadSettings passes to ValueAsInt32.
    import_document_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit",
      "Specify the maximum number of files to import per session, or leave as 0 for unlimited.", validation: ConnectorTextBoxValidations.Integer, default_value: "0");
    
    import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import",
      "Delete the imported file from Google Drive, after download.", "true", "false");

    import_document_settings.AddBrowseWindowSettings();

    return true;
  }

  private static JobImportDocumentsSettings LoadSettings(ISettings action_settings)
  {
    // A null or empty folder value leaves ImportFolder null, so the download later receives a null
    // folder id.
    var importFolderValue = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

    return new JobImportDocumentsSettings
    {
      BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
      FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
      ImportFolder = string.IsNullOrEmpty(importFolderValue) ? null : ItemMoniker.Deserialise(importFolderValue),
      DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
    };
  }

  public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings,
    IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
  {
    try
    {
      var import_settings = LoadSettings(import_documents_settings);
      if (!_connector.CreateClient(context, connection_settings, out var client))
      {
        return ImportedDocumentsResult.Error("Connection error");
      }

      // Each id list is joined into one pipe-separated string, so ["a","b"] becomes "a|b"; a null
      // list becomes an empty string.
      var file_ids = files_to_import is not null ? string.Join("|", files_to_import) : string.Empty;
      var delete_ids = files_to_delete is not null ? string.Join("|", files_to_delete) : string.Empty;
      
      var result = await client.DownloadFilesAsync(
        import_settings.ImportFolder?.Id, 
        file_ids, 
        delete_ids, 
        target_folder, 
        import_settings.DeleteOnImport, 
        import_settings.FileCountLimit,
        cancellation_token).ConfigureAwait(false);

      // A cancelled download is neither logged as completed nor reported to the user, but its
      // result is still converted and returned.
      if (result.Success)
      {
        context.Logger.LogInformation("Download of files completed");
      }
      else if (!result.Cancelled)
      {
        context.LogUserErrorMessage("Download of files from Google Drive failed");
      }

      return result.ToImportedDocumentsResult();
    }
    catch (Exception ex)
    {
      // The full exception goes to the log, and only its message is shown to the user and returned
      // as the error result.
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage("ImportDocumentsAsync Ex: " + ex.Message);
      return ImportedDocumentsResult.Error(ex.Message);
    }
  }

  /// <summary>
  /// NewValue is set only when the folder dialog confirms a choice. Every other path ends with
  /// e.Cancel = true, including a failed client, a different setting id, a dismissed dialog and an
  /// exception.
  /// </summary>
  internal void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
  {
    try
    {
      var import_settings = LoadSettings(e.ActionSettings);
      if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out DriveClient? client))
      {
        e.Cancel = true;
        return;
      }

      if (e.CurrentSetting!.Id == IMPORT_FOLDER_PARAM_ID)
      {
        e.Context.Logger.LogInformation("Showing Browse Form");

        var form = new GoogleDriveBrowseWindowMediator(e.Context, client, BrowseTypes.FOLDER);
        // The dialog opens at the saved folder's id, or with null when no folder is stored yet.
        bool? result = DialogUtil.ShowBrowseWindow<GoogleDriveBrowseWindowMediator, global::Google.Apis.Drive.v3.Data.File>(e.Context, form, 
          import_settings.ImportFolder?.Id, import_settings.BrowseWindowSettings, out var browse_result);
        if (result == true)
        {
          // Only the chosen item's id and name are kept, serialised into the setting value that
          // LoadSettings deserialises on its next read.
          var moniker = new ItemMoniker { Id = browse_result.Id, Name = browse_result.Name };
          e.NewValue = moniker.Serialise();
          e.Context.Logger.LogInformation("Item returned = " + browse_result.Id);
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
  }}

internal record JobImportDocumentSettings
{
  public IBrowseWindowSettings? BrowseWindowSettings { get; init; }
  public ItemMoniker? ImportFolder { get; init; }
  public bool DeleteOnImport { get; init; }
}

/// <summary>
/// LoadSettings builds this record anew from ISettings on each call.
/// </summary>
internal record JobImportDocumentsSettings
{
  public IBrowseWindowSettings? BrowseWindowSettings { get; init; }
  public ItemMoniker? ImportFolder { get; init; }
  public int FileCountLimit { get; init; }
  public bool DeleteOnImport { get; init; }
}
