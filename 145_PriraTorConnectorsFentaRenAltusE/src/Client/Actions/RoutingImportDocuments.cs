/*
 * Implements the routing import action for Altus ECM. SettingDefinitions registers a folder browse
 * setting, a numeric file limit and browse window settings, and hooks SettingBrowsing so that
 * OnBrowseSetting can open a folder picker. The chosen folder's record ID becomes the setting
 * value. OnBrowseSetting and ImportDocumentsAsync both read the stored values through LoadSettings
 * and build a client from the connection settings via the Connector. ImportDocumentsAsync joins
 * the include and delete file patterns with "|" and asks the client to download the folder's files
 * into the target folder.
 */
using FentaRen.AltusEcm.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

/// <summary>
/// Snapshot of the saved action settings. ImportFolder is null when no folder has been chosen, and
/// the setting's description treats a FileCountLimit of 0 as unlimited.
/// </summary>
internal record RoutingImportDocumentsSettings
{
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    
    public string ImportFolder { get; init; }
    
    public int FileCountLimit { get; init; }
}

internal class RoutingImportDocuments : IRoutingImportDocuments
{
    /// <summary>
    /// These setting IDs are shared by SettingDefinitions and LoadSettings, so changing one stops
    /// previously saved values from being found.
    /// </summary>
    private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";
    private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";

    private readonly Connector _connector;

    public RoutingImportDocuments(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        // OnBrowseSetting only fires for settings objects that have gone through this method.
        import_documents_settings.SettingBrowsing += OnBrowseSetting;

        // The folder setting has no buttons and an empty default, so an unset folder loads as null
        // in LoadSettings.
        import_documents_settings.AddBrowseSetting(id: IMPORT_FOLDER_PROPERTY_ID, caption: "Folder", description: "Enter the folder on Altus ECM to import from.",
                                                   buttons: ConnectorBrowseButtons.None, mode: 0, default_value: "",
                                                   default_text: null, file_filter: null);

        // Stored as text with numeric validation, and parsed as an integer by LoadSettings with 0
        // passed as the fallback.
        import_documents_settings.AddTextSetting(id: FILE_LIMIT_PROPERTY_ID, caption: "File import limit",
                                                description:
                                                "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                                                validation: ConnectorTextBoxValidations.Numeric, default_value: "0");

        import_documents_settings.AddBrowseWindowSettings("");

        return true;
    }

    private static RoutingImportDocumentsSettings LoadSettings(ISettings action_settings)
    {
        // Empty or missing folder text becomes null, so the browse window and the download call
        // receive null rather than an empty ID.
        string get_string = action_settings[IMPORT_FOLDER_PROPERTY_ID].Value;
        
        return new RoutingImportDocumentsSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            ImportFolder = !string.IsNullOrEmpty(get_string)
                ? get_string
                : null,
            FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0)
        };
    }
    
    /// <summary>
    /// Only the folder setting opens a window. A failed client, another setting, no selection or an
    /// exception all end with e.Cancel set to true.
    /// </summary>
    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            // Settings are reloaded from the event's action settings so that the current folder is
            // passed as the preselected value and the saved browse window settings are applied.
            RoutingImportDocumentsSettings settings = LoadSettings(e.ActionSettings);

            if (_connector.CreateClient(e.Context, e.ConnectionSettings, out IAltusEcmClient client))
            {
                if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
                {
                    // Launch the folder selection window
                    var mediator = new AltusEcmBrowseWindowMediator(
                        logger: e.Context.Logger, 
                        client: client,
                        // show Folder browse types
                        new BrowseObjectDefinition[]{ BrowseTypes.FOLDER });

                    // A null result is treated as no selection.
                    Folder? item = DialogUtil.ShowBrowseWindow<Folder>(
                                                  context: e.Context,
                                                  mediator: mediator, 
                                                  current_value: settings.ImportFolder,
                                                  settings: settings.BrowseWindowSettings);

                    e.Context.Logger.LogInformation("Showing Browse Form");
                    
                    if (item != null)
                    {
                        // The folder's RecId, not its name, is stored, because DownloadFilesAsync
                        // takes the folder ID.
                        e.NewValue = item.RecId;
                        
                        e.Context.Logger.LogInformation("Item returned = " + item.RecId);

                        // Returning here is the only path that skips setting e.Cancel below.
                        return;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and shown to the user, then fall through so the browse is
            // cancelled.
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
        }

        e.Cancel = true;
    }

    /// <summary>
    /// A connection failure or an exception produces an error result instead of propagating.
    /// </summary>
    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context,
                                                                    ISettings connection_settings,
                                                                    ISettings import_documents_settings,
                                                                    IEnumerable<string> files_to_import,
                                                                    IEnumerable<string> files_to_delete,
                                                                    string target_folder,
                                                                    CancellationToken cancellation_token = default)
    {
        try
        {
            RoutingImportDocumentsSettings settings = LoadSettings(import_documents_settings);

            if (!_connector.CreateClient(context, connection_settings, out IAltusEcmClient client))
            {
                return ImportedDocumentsResult.Error("Connect error");
            }

            // Patterns are joined with "|". For example, ["*.pdf", "*.docx"] becomes
            // "*.pdf|*.docx", and null becomes an empty string.
            string download_points = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
            string delete_points = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;

            ClientResult<IList<string>> result =
                // NOTE: DownloadFilesAsync takes the folder ID, not the name
                await client.DownloadFilesAsync(settings.ImportFolder,
                                                download_points,
                                                delete_points,
                                                target_folder,
                                                settings.FileCountLimit,
                                                cancellation_token)
                            .ConfigureAwait(continueOnCapturedContext: false);

            // A cancelled download is not reported to the user as a failure, and either outcome is
            // still converted below.
            if (!result.Success && !result.Cancelled)
            {
                context.LogUserErrorMessage("Download of files from Altus ECM failed");
            }

            return result.ToImportedDocumentsResult();
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocuments Ex: {ex.Message}");
                
            return ImportedDocumentsResult.Error(ex.Message);
        }
    }
}
