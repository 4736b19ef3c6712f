/*
 * Registers an output-folder setting for the Google Drive output action and uploads one document
 * to that folder. SettingDefinitions hooks OnBrowseSetting to the browsing event and adds the
 * folder setting. LoadSettings reads the folder back and substitutes a root moniker when it is
 * empty. OutputDocument creates a client per call, blocks on the asynchronous upload and maps
 * exceptions to ActionResult.Error.
 */
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Google.Apis.Drive.v3.Data;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Google.Drive.Client.Actions;

internal class JobOutputDocument : IJobOutputDocument
{
  private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";

  private readonly Connector _connector;

  public JobOutputDocument(Connector connector)
  {
    _connector = connector;
  }

  public bool SettingDefinitions(IContext context, ISettings output_settings)
  {
    output_settings.SettingBrowsing += OnBrowseSetting;

    output_settings.AddBrowseSetting(OUTPUT_FOLDER_PARAM_ID, "Output Folder", 
      "Enter the target folder on Google Drive");

    output_settings.AddBrowseWindowSettings();

    return true;
  }

  private static JobOutputDocumentSettings LoadSettings(ISettings action_settings)
  {
    // An empty setting becomes a moniker with Constants.DEFAULT_ID named "Root", so the upload and
    // the browse dialog still receive a folder id.
    var outputFolderValue = action_settings[OUTPUT_FOLDER_PARAM_ID].Value;

    return new JobOutputDocumentSettings
    {
      BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
      OutputFolder = !string.IsNullOrEmpty(outputFolderValue)
        ? ItemMoniker.Deserialise(outputFolderValue)
        : new ItemMoniker { Id = Constants.DEFAULT_ID, Name = "Root" }
    };
  }

  public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
  {
    try
    {
      var settings = LoadSettings(output_settings);

      // A failed client creation returns Error, while an upload that reports failure returns Fail,
      // so callers can tell the two cases apart.
      if (!_connector.CreateClient(context, connection_settings, out var client))
      {
        return ActionResult.Error;
      }

      // The method is synchronous, so it blocks the calling thread until the upload task
      // completes.
      var result = client.UploadFileAsync(document_path, settings.OutputFolder?.Id).GetAwaiter().GetResult();
      return result.Success ? ActionResult.Success : ActionResult.Fail;
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);
      return ActionResult.Error;
    }
  }

  /// <summary>
  /// This handler mirrors the import action's handler. It sets NewValue only when the folder dialog
  /// confirms a choice and cancels the browse on every other path.
  /// </summary>
  protected void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
  {
    try
    {
      var settings = LoadSettings(e.ActionSettings);
      if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out DriveClient? client))
      {
        e.Cancel = true;
        return;
      }

      if (e.CurrentSetting!.Id == OUTPUT_FOLDER_PARAM_ID)
      {
        e.Context.Logger.LogInformation("Showing Browse Form");

        var form = new GoogleDriveBrowseWindowMediator(e.Context, client, BrowseTypes.FOLDER);
        // When nothing has been chosen yet, the dialog starts at the root moniker's id that
        // LoadSettings supplies.
        bool? result = DialogUtil.ShowBrowseWindow<GoogleDriveBrowseWindowMediator, global::Google.Apis.Drive.v3.Data.File>(e.Context, form, 
          settings.OutputFolder?.Id, settings.BrowseWindowSettings, out var browse_result);
        if (result == true)
        {
          var moniker = new ItemMoniker { Id = browse_result.Id, Name = browse_result.Name };
          // The serialised id and name become the setting value, which LoadSettings turns back
          // into OutputFolder.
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

/// <summary>
/// This is a per-call snapshot of the output settings, created by LoadSettings.
/// </summary>
internal record JobOutputDocumentSettings
{
  public IBrowseWindowSettings? BrowseWindowSettings { get; init; }
  public ItemMoniker? OutputFolder { get; init; }
}
