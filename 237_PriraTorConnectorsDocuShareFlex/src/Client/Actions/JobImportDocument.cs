/*
 * Imports a single document that the user picks from DocuShare Flex. SettingDefinitions registers
 * the Import Folder, Delete on Import and browse window settings, and hooks OnBrowseSetting, which
 * fills Import Folder from a folder picker. ImportDocument loads the settings through
 * LoadSettings, creates a client, and opens a document picker at the import folder. It then
 * downloads the chosen item to the target folder. The setting ID constants tie definition, loading
 * and browsing together.
 */
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal class JobImportDocument : IJobImportDocument
{
    /// <summary>
    /// Setting IDs shared by SettingDefinitions, LoadSettings and OnBrowseSetting; changing one
    /// breaks the lookup of stored values.
    /// </summary>
    private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
    private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";
    private readonly Connector _connector;

    public JobImportDocument(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        // Attaches the handler that runs when the user presses browse on a setting;
        // OnBrowseSetting acts only for Import Folder.
        import_document_settings.SettingBrowsing += OnBrowseSetting;

        // Setting definitions
        import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID, "Import Folder",
                                          "Enter the folder on DocuShare Flex to import from.",
                                          default(ConnectorBrowseButtons), ConnectorEditModes.Editable, "");

        import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import",
                                          "Delete the imported file from DocuShare Flex, after download.", "true", "false", false, null, null);

        // Adds the browse window's own settings, which LoadBrowseWindowSettings reads back in
        // LoadSettings.
        import_document_settings.AddBrowseWindowSettings();

        return true;
    }

    private static JobImportDocumentSettings LoadSettings(ISettings action_settings)
    {
        var import_folder = action_settings[IMPORT_FOLDER_PARAM_ID].Value;
        // An empty Import Folder, which is the definition's default, becomes null, so callers get
        // null rather than an empty string as the starting folder.
        var settings = new JobImportDocumentSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            ImportFolder = string.IsNullOrEmpty(import_folder) ? null : import_folder,
            DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
        };
        return settings;
    }

    public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, 
        IEnumerable<String> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
    {
        // The out parameter is assigned first so it stays null on every failure, cancel or
        // exception path.
        returned_document_path = null;
        try
        {
            JobImportDocumentSettings settings = LoadSettings(import_document_settings);
            if (!_connector.CreateClient(context, connection_settings, out var flex_client))
                return ActionResult.Error;

            // The picker opens in document mode at the configured folder; a null result means
            // nothing was chosen and leads to Cancel.
            var dialog_mediator = new FlexBrowseWindowMediator(context, flex_client, BrowseTypes.DOCUMENT);
            var browse_result = DialogUtil.ShowBrowseWindow<PriraTor.Connectors.DocuShare.Flex.Library.Models.Document>(context, dialog_mediator, settings.ImportFolder, settings.BrowseWindowSettings);

            if (browse_result != null)
            {
                context.Logger.LogInformation($"Item returned = {browse_result.Handle}");

                // Blocks on the asynchronous download because this action method is synchronous;
                // the chosen item's handle selects what to fetch, and DeleteOnImport is passed
                // through.
                var result = flex_client.DownloadFileAsync(browse_result.Handle, target_folder, settings.DeleteOnImport).GetAwaiter().GetResult();
                 
                if (result.Success)
                {
                    returned_document_path = result.Value;
                    context.Logger.LogInformation($"Download of file completed");

                    // Records the handle as a Document ID reference, passing the handle for all
                    // three value arguments.
                    document_references.Add($"DOCID", $"Document ID", browse_result.Handle, browse_result.Handle, browse_result.Handle, DocumentReferenceTypes.Reference);
                    return ActionResult.Success;
                }
                else
                {
                    // A cancelled download is not reported to the user as an error, but its result
                    // still goes through ToActionResult.
                    if (!result.Cancelled)
                    {
                        context.LogUserErrorMessage($"Download of file from DocuShare Flex failed - {result.ErrorMessage}");
                    }
                    return result.ToActionResult();
                }
            }

            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            // Any exception is logged in full, shown briefly to the user, and the action reports
            // Error.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocument Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// On success NewValue receives the chosen folder's handle and the method returns without
    /// cancelling. Every other path sets Cancel: a failed client creation, a different setting, a
    /// closed picker or an exception.
    /// </summary>
    protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            // Settings come from the event's action settings, so the picker opens at the currently
            // stored folder.
            JobImportDocumentSettings settings = LoadSettings(e.ActionSettings);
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
