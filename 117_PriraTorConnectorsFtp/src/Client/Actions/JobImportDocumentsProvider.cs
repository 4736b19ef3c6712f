/*
 * Supplies the FTP import action for jobs: it declares the import settings, fills the source
 * folder through a browse event, and pulls files into a local target folder. Both the import call
 * and the browse handler first ask the shared connector for a session from the connection
 * settings, and they stop early when that result is not Success. When the select-file box is
 * checked, the import goes through an interactive file pick; otherwise it imports by name lists
 * and a count limit. A hidden setting carries the browse window position into the FtpUtil dialogs.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.Ftp.Client.Actions;

internal class JobImportDocumentsProvider : IJobImportDocuments
{
    private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";
    private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
    private const string SELECT_FILE_PROPERT_ID = "SelectFileToImport";
    private const string BROWSE_FORM_POSITION_ID = "FolderBrowseFormPosition";
    private readonly Connector _connector;

    public JobImportDocumentsProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Declares the folder, limit, select-file and hidden position settings and subscribes the
    /// browse handler that fills the folder value; returns true on every path.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        import_documents_settings.SettingBrowsing += OnImportDocumentsSettingBrowsing;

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

        // Checked by default, so unless the user clears it, imports go through the interactive
        // file pick in ImportDocumentsAsync rather than the name-list path.
        import_documents_settings.AddCheckBoxSetting(
            name: SELECT_FILE_PROPERT_ID,
            label: "Select file to download",
            description: "Check this to prompt the user for the file to download from the specified folder",
            defaultValue: "true",
            unCheckedValue: "false");

        // A hidden setting for saving the popup window position 
        import_documents_settings.AddTextSetting(BROWSE_FORM_POSITION_ID, "Browse Form - Position");
        import_documents_settings[BROWSE_FORM_POSITION_ID].Visible = false;
        return true;
    }

    /// <summary>
    /// Imports files from the configured FTP folder into target_folder and wraps the outcome in an
    /// ImportedDocumentsResult; every exception is caught, logged and returned as an Error result
    /// with its message rather than thrown.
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

            // A non-Success session result is converted to the provider result type and returned
            // without touching the FTP folder.
            if (result != ActionResult.Success)
            {
                return new ImportedDocumentsResult { Result = ActionResultConverter.ToProviderResult(result) };
            }

            string foldername = import_documents_settings[IMPORT_FOLDER_PROPERTY_ID].Value;
            // 0 is passed as the fallback and is also the setting's default, which its description
            // offers as unlimited.
            int max_files_to_import = import_documents_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0);

            // The name lists travel to FtpUtil as single pipe-joined strings: ["a.pdf", "b.pdf"]
            // becomes "a.pdf|b.pdf", and a null or empty list becomes an empty string.
            string filesToImportString = files_to_import != null
                                             ? string.Join("|", files_to_import)
                                             : String.Empty;
            string filesToDeleteString = files_to_delete != null
                                             ? string.Join("|", files_to_delete)
                                             : String.Empty;

            // In select mode only the folder, target, position setting and window handle are
            // passed on; the name lists and the file limit computed above play no part.
            if (import_documents_settings[SELECT_FILE_PROPERT_ID].Checked)
            {
                var in_browseFormPosition = import_documents_settings[BROWSE_FORM_POSITION_ID];

                var res = await FtpUtil.SelectAndImportFileAsync(session,
                                                                 foldername,
                                                                 target_folder,
                                                                 move_file: true,
                                                                 context,
                                                                 in_browseFormPosition,
                                                                 context.OwnerWindowHandle).ConfigureAwait(false);
                // Only the first item of the returned tuple becomes the result.
                return new ImportedDocumentsResult { Result = res.Item1 };
            }

            else
            {
                var result1 = await FtpUtil.ImportFilesAsync(session,
                                                            foldername,
                                                            target_folder,
                                                            move_file: true,
                                                            filesToImportString,
                                                            filesToDeleteString,
                                                            max_files_to_import,
                                                            context,
                                                            context.OwnerWindowHandle).ConfigureAwait(false);
                return new ImportedDocumentsResult { Result = result1 };
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");
            return new ImportedDocumentsResult { Result = ActionProviderResult.Error, ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// Runs whenever any browse setting is browsed, but only the import folder is handled. Every
    /// path that does not set NewValue ends by cancelling the event, including other setting ids, a
    /// failed session, a browse returning false and any exception.
    /// </summary>
    private void OnImportDocumentsSettingBrowsing(object sender, SettingBrowsingEventArgs e)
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

                var in_browseFormPosition = e.ActionSettings[BROWSE_FORM_POSITION_ID];
                var currentPath = e.CurrentSetting.Value;

                // A true return means the user chose a folder, which is written back as the
                // setting's new value; the same hidden position setting used by the file-pick
                // dialog is passed here too.
                if (FtpUtil.BrowseFolders(Session, "", e.Context, in_browseFormPosition, e.Context.OwnerWindowHandle, out currentPath))
                {
                    e.NewValue = currentPath;
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnImportDocumentsSettingBrowsing Ex: {ex.Message}");
        }

        e.Cancel = true;
    }

}
