/*
 * Imports a batch of documents from a DocuShare Flex folder into the job. SettingDefinitions
 * registers the Import Folder, file limit, Delete on Import and browse window settings, and hooks
 * OnBrowseSetting, which fills Import Folder from a folder picker. ImportDocumentsAsync loads
 * those settings through LoadSettings and creates a client from the connection settings. It then
 * hands the folder, file lists, limit and delete flag to a single DownloadFilesAsync call and
 * converts that result for the caller. Unlike the single-document import, no picker is shown
 * during the import itself.
 */
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal class JobImportDocuments : IJobImportDocuments
{
    /// <summary>
    /// Setting IDs shared by definition, loading and browsing; ImportFolder and DeleteOnImport use
    /// the same IDs as the single-document import.
    /// </summary>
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
        import_document_settings.SettingBrowsing += OnBrowseSetting;

        // Setting definitions
        import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder",
                                          "Enter the folder on DocuShare Flex to import from.",
                                          default(ConnectorBrowseButtons), ConnectorEditModes.Editable, "");

        // Validated as a positive integer with default 0; the help text presents 0 as unlimited,
        // and the number is passed unchanged to DownloadFilesAsync.
        import_document_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit",
                                          "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                                          ConnectorTextBoxValidations.PositiveInteger,
                                          "0");

        import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import",
                                          "Delete the imported file from DocuShare Flex, after download.", "true", "false", false, null, null);

        import_document_settings.AddBrowseWindowSettings();

        return true;
    }

    private static JobImportDocumentsSettings LoadSettings(ISettings action_settings)
    {
        var import_folder = action_settings[IMPORT_FOLDER_PARAM_ID].Value;
        // The limit is read as an integer with 0 passed as the fallback, and an empty Import
        // Folder becomes null.
        var settings = new JobImportDocumentsSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
            ImportFolder = string.IsNullOrEmpty(import_folder) ? null : import_folder,
            DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
        };
        return settings;
    }

    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, 
        IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
    {
        try
        {
            JobImportDocumentsSettings settings = LoadSettings(import_documents_settings);
            if (!_connector.CreateClient(context, connection_settings, out var flex_client))
                return ImportedDocumentsResult.Error("Connection error");

            // The file lists are flattened into pipe-separated strings, so a.pdf and b.pdf become
            // a.pdf|b.pdf; a null or empty list gives an empty string.
            var importFiles = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
            var deleteFiles = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;
            // ConfigureAwait(false) lets the continuation run on any thread, and the cancellation
            // token is passed straight to the download.
            var result = await flex_client.DownloadFilesAsync(settings.ImportFolder, importFiles, deleteFiles, 
                                                       target_folder, settings.DeleteOnImport, settings.FileCountLimit, cancellation_token)
                                                       .ConfigureAwait(false);
            if (result.Success)
            {
                context.Logger.LogInformation($"Download of files completed");
            }
            else
            {
                // Cancellation is not shown as an error, and on either outcome the same result is
                // converted and returned.
                if (!result.Cancelled)
                {
                    context.LogUserErrorMessage($"Download of files from DocuShare Flex failed");
                }
            }

            return result.ToImportedDocumentsResult();
        }
        catch (Exception ex)
        {
            // Exceptions are logged in full, then become an Error result carrying the exception
            // message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");
            return ImportedDocumentsResult.Error(ex.Message);
        }
    }

    /// <summary>
    /// Works as in the single-document import: a chosen folder's handle becomes NewValue. A client
    /// failure, another setting, a closed picker or an exception sets Cancel.
    /// </summary>
    protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            JobImportDocumentsSettings settings = LoadSettings(e.ActionSettings);
            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var flex_client))
            {
                e.Cancel = true;
                return;
            }

            if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID)
            {
                var dialog_mediator = new FlexBrowseWindowMediator(e.Context, flex_client, BrowseTypes.FOLDER);
                var browse_result = DialogUtil.ShowBrowseWindow<PriraTor.Connectors.DocuShare.Flex.Library.Models.Folder>(e.Context, dialog_mediator, settings.ImportFolder, settings.BrowseWindowSettings);

                e.Context.Logger.LogInformation($"Showing Browse Form");

                if (browse_result != null)
                {
                    e.NewValue = browse_result.Handle;
                    e.Context.Logger.LogInformation($"Item returned = {browse_result.Handle}");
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
