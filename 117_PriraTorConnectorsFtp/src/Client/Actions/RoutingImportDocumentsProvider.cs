/*
 * Provides FTP import for routing: it declares the source folder and file-count limit settings,
 * fills the folder through a browse event, and imports files from that folder into a local target
 * folder. Both the browse handler and ImportDocumentsAsync first get a session from the shared
 * connector using the connection settings, and they stop when its result is not Success. There is
 * no interactive file pick; every import goes through the name lists and the limit.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Ftp.Library;

namespace PriraTor.Connectors.Ftp.Client.Actions;

internal class RoutingImportDocumentsProvider : IRoutingImportDocuments
{
    private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";
    private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";

    private readonly Connector _connector;

    public RoutingImportDocumentsProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Adds the two settings and subscribes the folder browse handler; returns true on every path.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        import_documents_settings.SettingBrowsing += OnSettingBrowsing;

        import_documents_settings.AddBrowseSetting(
            name: IMPORT_FOLDER_PROPERTY_ID,
            label: "Folder",
            description: "Enter the folder on the FTP server to import from.");

        import_documents_settings.AddTextSetting(
            name: FILE_LIMIT_PROPERTY_ID,
            label: "File import limit",
            description: "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
            default_value: "0",
            validation: ConnectorTextBoxValidations.Number);

        return true;
    }

    /// <summary>
    /// Handles only the import folder setting, and the chosen path becomes NewValue. A failed
    /// session, a false browse result, any other setting id or an exception all end in cancelling
    /// the event. No position setting is given to the folder browser.
    /// </summary>
    private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
            {
                var (result, Session) = _connector.GetOrCreateSession(e.Context, e.ConnectionSettings);

                if (result != ActionResult.Success)
                {
                    e.Cancel = true;
                    return;
                }

                var currentPath = e.CurrentSetting.Value;

                if (FtpUtil.BrowseFolders(Session, "", e.Context, null, e.Context.OwnerWindowHandle, out currentPath))
                {
                    e.NewValue = currentPath;
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
        }

        e.Cancel = true;
    }

    /// <summary>
    /// Imports from the configured folder into target_folder, always with move_file set; exceptions
    /// are logged and returned through ImportedDocumentsResult.Error with the exception message.
    /// </summary>
    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(
        IContext context,
        ISettings connection_settings,
        ISettings import_documents_settings,
        IEnumerable<string>? files_to_import,
        IEnumerable<string>? files_to_delete,
        string target_folder,
        CancellationToken cancellation_token = default)
    {
        try
        {
            var (result, session) = _connector.GetOrCreateSession(context, connection_settings);

            if (result != ActionResult.Success)
            {
                // The session result is mapped to the provider result type, so the failure kind
                // reaches the caller.
                return new ImportedDocumentsResult { Result = ActionResultConverter.ToProviderResult(result) };
            }
            string ftpFolder = import_documents_settings[IMPORT_FOLDER_PROPERTY_ID].Value;
            // Falls back to 0, the setting's default, which its description presents as no limit.
            int max_files_to_import = import_documents_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0);
            
            // Null lists become empty strings; otherwise names are joined with '|', so ["x.txt",
            // "y.txt"] gives "x.txt|y.txt".
            string filesToImportString = files_to_import != null 
                    ? string.Join("|", files_to_import) 
                    : String.Empty;
            string filesToDeleteString = files_to_delete != null
                    ? string.Join("|", files_to_delete)
                    : String.Empty;

            var result1 = await FtpUtil.ImportFilesAsync(session,
                                                    ftpFolder,
                                                    target_folder,
                                                    move_file: true,
                                                    filesToImportString,
                                                    filesToDeleteString,
                                                    max_files_to_import,
                                                    context,
                                                    context.OwnerWindowHandle).ConfigureAwait(false);
            return new ImportedDocumentsResult { Result = result1 };
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocuments Ex: {ex.Message}");
            return ImportedDocumentsResult.Error(ex.Message);
        }
    }

}
