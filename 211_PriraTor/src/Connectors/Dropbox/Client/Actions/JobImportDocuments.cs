/*
 * Imports a batch of Dropbox files. Its settings define a browsable import folder, an integer
 * per-session file limit, a delete-after-download checkbox and browse-window options.
 * ImportDocumentsAsync reads these settings and joins the host's include and exclude lists into
 * pipe-separated strings. It passes them, with the cancellation token, to the client's
 * DownloadFilesAsync and converts the outcome into an ImportedDocumentsResult. OnBrowseSetting,
 * subscribed in SettingDefinitions, fills the Import Folder setting with the Id of a folder chosen
 * in a Dropbox folder browser.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Dropbox.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;
using System.Linq;

namespace PriraTor.Connectors.Dropbox.Client.Actions;

internal class JobImportDocuments : IJobImportDocuments
{
    /// <summary>
    /// These setting ids are shared by SettingDefinitions, LoadSettings and OnBrowseSetting;
    /// ImportFolder and DeleteOnImport use the same strings as the single-document import.
    /// </summary>
    private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";

    private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";

    private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

    private readonly Connector _connector;

    public JobImportDocuments(Connector connector)
    {
        _connector = connector;
    }

    #region IJobImportDocument Members

    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        import_document_settings.SettingBrowsing += OnBrowseSetting;

        import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder", "Enter the folder on Dropbox to import from.");

        // The entry is validated as an integer with default "0", which its description presents as
        // unlimited; LoadSettings reads it with 0 as the fallback.
        import_document_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit", "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                                                  ConnectorTextBoxValidations.Integer, "0");

        import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import", "Delete the imported file from Dropbox, after download.");

        import_document_settings.AddBrowseWindowSettings();

        return true;
    }

    /// <summary>
    /// Builds a fresh settings snapshot on each call; an empty import folder becomes null instead
    /// of an empty string.
    /// </summary>
    private static JobImportDocumentsSettings LoadSettings(ISettings action_settings)
    {
        var import_folder = action_settings[IMPORT_FOLDER_PARAM_ID].Value;

        return new JobImportDocumentsSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            ImportFolder = string.IsNullOrEmpty(import_folder) ? null : import_folder,
            DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked,
            FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0)
        };
    }

    /// <summary>
    /// A missing client and any exception come back as error results rather than exceptions; other
    /// outcomes are whatever the client's result converts to.
    /// </summary>
    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
    {
        try
        {
            var settings = LoadSettings(import_documents_settings);

            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ImportedDocumentsResult.Error("Connection error");
            }

            // The lists are flattened into pipe-separated strings: ["a.pdf", "b.pdf"] becomes
            // "a.pdf|b.pdf", and a null list becomes an empty string.
            var includelist = files_to_import != null ? string.Join('|', files_to_import) : string.Empty;
            var excludelist = files_to_delete != null ? string.Join('|', files_to_delete) : string.Empty;

            // The arguments are positional, so their order must match DownloadFilesAsync: folder,
            // include list, exclude list, target, delete flag, file limit, then the token that
            // lets the caller cancel the batch.
            var toplevelresult = await client.DownloadFilesAsync(settings.ImportFolder,
                                                                 includelist,
                                                                 excludelist,
                                                                 target_folder,
                                                                 settings.DeleteOnImport,
                                                                 settings.FileCountLimit,
                                                                 cancellation_token)
                                                    .ConfigureAwait(false);

            if (toplevelresult.Success)
            {
                context.Logger.LogInformation("Download of files completed");
            }
            else
            {
                // Cancellation is not reported as a user error; the result is still converted
                // below.
                if (!toplevelresult.Cancelled)
                    context.LogUserErrorMessage("Download of files from Dropbox failed");
            }

            return toplevelresult.ToImportedDocumentsResult();
        }
        catch (Exception ex)
        {
            // The exception message is carried in the returned error result as well as being
            // logged.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");
            return ImportedDocumentsResult.Error(ex.Message);
        }
    }

    /// <summary>
    /// Only a confirmed folder pick for Import Folder returns without setting e.Cancel, and that
    /// pick stores the folder Id in e.NewValue.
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
                e.Context.Logger.LogInformation("Showing Browse Form");
                var mediator = new DropboxBrowseWindowMediator(e.Context, client, BrowseTypes.FOLDER);

                if (DialogUtil.ShowBrowseWindow(e.Context, mediator, settings.ImportFolder, settings.BrowseWindowSettings, out global::Dropbox.Api.Files.FolderMetadata result) == true)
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
        // Reached after an exception, a declined dialog or a browse on any other setting.
        e.Cancel = true;
    }
}

#endregion
