/*
 * Imports one document from Dropbox. Its settings define an import folder with its own browse
 * button, a delete-after-download checkbox and browse-window options. ImportDocument shows a
 * Dropbox document browser that starts at the import folder, downloads the chosen file into
 * target_folder and records its Id as a document reference. SettingDefinitions subscribes
 * OnBrowseSetting to the settings' browse event, so the Import Folder button opens a Dropbox
 * folder browser and stores the chosen folder's Id. Both paths re-read settings through
 * LoadSettings and get a client from the shared Connector before any Dropbox call.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Dropbox.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Dropbox.Client.Actions;

internal class JobImportDocument : IJobImportDocument
{
    /// <summary>
    /// These ids tie together the definitions in SettingDefinitions, the reads in LoadSettings and
    /// the check in OnBrowseSetting; changing one in only one place breaks that link.
    /// </summary>
    private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
    private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

    private readonly Connector _connector;

    public JobImportDocument(Connector connector)
    {
        _connector = connector;
    }

    #region IJobImportDocument Members

    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        // Without this subscription the Import Folder browse button would have no handler; the
        // handler cancels browsing for every other setting.
        import_document_settings.SettingBrowsing += OnBrowseSetting;

        import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder", "Enter the folder on Dropbox to import from.");

        import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import", "Delete the imported file from Dropbox, after download.");

        import_document_settings.AddBrowseWindowSettings();

        return true;
    }

    /// <summary>
    /// An empty import folder becomes null, so the browser is given null rather than an empty
    /// string as its starting item.
    /// </summary>
    private static JobImportDocumentSettings LoadSettings(ISettings action_settings)
    {
        var import_folder = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

        return new JobImportDocumentSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            ImportFolder = string.IsNullOrEmpty(import_folder) ? null : import_folder,
            DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
        };
    }

    public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
    {
        // This is set first so the out value is null on every failure, cancel and exception path;
        // it holds a local path only after a successful download.
        returned_document_path = null;

        try
        {
            var settings = LoadSettings(import_document_settings);

            if (!_connector.CreateClient(context, connection_settings, out var client))
                return ActionResult.Error;

            var mediator = new DropboxBrowseWindowMediator(context, client, BrowseTypes.DOCUMENT);

            if (DialogUtil.ShowBrowseWindow(context, mediator, settings.ImportFolder, settings.BrowseWindowSettings, out global::Dropbox.Api.Files.FileMetadata result) == true)
            {
                context.Logger.LogInformation($"Item returned = {result.Id}");

                // The interface method is synchronous, so it blocks on the download task;
                // GetAwaiter().GetResult() rethrows a failure unwrapped into the catch below
                // rather than as an AggregateException.
                var toplevelresult = client.DownloadFileAsync(result.Id, target_folder, settings.DeleteOnImport)
                                                .GetAwaiter().GetResult();

                if (toplevelresult.Success)
                {
                    returned_document_path = toplevelresult.Value;
                    context.Logger.LogInformation("Download of file completed");

                    // The reference records the Id of the Dropbox file chosen in the browser, in
                    // all three value arguments.
                    document_references.Add("DOCID",
                                            "Document ID",
                                            result.Id,
                                            result.Id,
                                            result.Id,
                                            DocumentReferenceTypes.DocumentId);
                }
                else
                {
                    // A cancelled download is returned without a user error message.
                    if (!toplevelresult.Cancelled)
                        context.LogUserErrorMessage($"Download of file from Dropbox failed - {toplevelresult.ErrorMessage}");
                }

                return toplevelresult.ToActionResult();
            }

            // The document browser closed without a confirmed pick, so nothing is downloaded.
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocument Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Every path sets e.Cancel to true except a confirmed folder pick for Import Folder, which
    /// stores the folder's Id in e.NewValue. Browsing another setting, failing to create a client,
    /// declining the dialog and exceptions all cancel.
    /// </summary>
    protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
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
                global::Dropbox.Api.Files.FolderMetadata result = null;
                e.Context.Logger.LogInformation("Showing Browse Form");
                var mediator = new DropboxBrowseWindowMediator(e.Context, client, BrowseTypes.FOLDER);

                if (DialogUtil.ShowBrowseWindow(e.Context, mediator, settings.ImportFolder, settings.BrowseWindowSettings, out result) == true)
                {
                    e.NewValue = result.Id;
                    e.Context.Logger.LogInformation($"Item returned = {result.Id}");
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
        }
        e.Cancel = true;
    }
}

/// <summary>
/// A snapshot of the import settings built by LoadSettings; init-only properties keep it fixed
/// after construction.
/// </summary>
internal record JobImportDocumentSettings
{
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }

    public string ImportFolder { get; init; }

    public bool DeleteOnImport { get; init; }
}
#endregion
