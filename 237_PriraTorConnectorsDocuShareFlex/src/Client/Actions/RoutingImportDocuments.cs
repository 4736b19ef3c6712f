using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Connectors.DocuShare.Flex.UI;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
/// Import action that downloads documents from a chosen DocuShare Flex folder into the routing
/// workflow, with an optional per-session limit and deletion after download.
/// </summary>
internal class RoutingImportDocuments : IRoutingImportDocuments
{
    #region Constants

    /// <summary>
    /// The setting definition ID for import folder
    /// </summary>
    private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";

    /// <summary>
    /// The setting definition ID for file count limit
    /// </summary>
    private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";

    /// <summary>
    /// The setting definition ID for delete on download
    /// </summary>
    private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

    #endregion

    #region Fields

    private readonly Connector _connector;

    #endregion

    #region Constructor

    public RoutingImportDocuments(Connector connector)
    {
        _connector = connector;
    }

    #endregion

    #region IRoutingImportDocuments

    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        import_documents_settings.SettingBrowsing += OnBrowseSetting;

        import_documents_settings.AddBrowseSetting(IMPORT_FOLDER_PROPERTY_ID, "Folder",
            "Enter the folder on DocuShare Flex to import from.", ConnectorBrowseButtons.CustomList);

        // A value of 0, the default, means no limit on files per session.
        import_documents_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit",
            "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
            ConnectorTextBoxValidations.Integer, "0");

        // The check box stores "true" when checked and "false" otherwise.
        import_documents_settings.AddCheckBoxSetting(DELETE_ON_DOWNLOAD_PARAM_ID, "Delete on Download",
            "Delete the downloaded file from DocuShare Flex, after download.", "true", "false");

        // Adds the browse window settings that LoadSettings reads back through
        // LoadBrowseWindowSettings.
        import_documents_settings.AddBrowseWindowSettings(string.Empty);
        return true;
    }

    /// <summary>
    /// Called when a browse setting has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            // Settings are read before the setting ID is checked, so the current folder can seed
            // the browse window.
            var settings = LoadSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            // Any other setting ID falls through to Cancel, leaving its value unchanged.
            if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
            {
                var mediator = new FlexBrowseWindowMediator(e.Context, client, BrowseTypes.FOLDER);

                e.Context.Logger.LogInformation("Showing Browse Form");
                var item = DialogUtil.ShowBrowseWindow<Folder>(e.Context, mediator, settings.ImportFolder,
                    settings.BrowseWindowSettings);

                // A null item means the window was closed without a choice, which cancels the
                // edit.
                if (item != null)
                {
                    // The folder handle is stored, not its name, and later passed to
                    // DownloadFilesAsync as the import folder.
                    e.NewValue = item.Handle;
                    e.Context.Logger.LogInformation("Item returned = {Handle}", item.Handle);
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
        }

        // Reached on every path that does not return early, including after an exception, so a
        // failed browse never changes the value.
        e.Cancel = true;
    }

    /// <summary>
    /// Convert raw settings into a defined record
    /// </summary>
    /// <param name="action_settings"></param>
    /// <returns></returns>
    private static RoutingImportDocumentsSettings LoadSettings(ISettings action_settings)
    {
        // An empty stored value becomes null so an unset folder is passed on as null instead of an
        // empty string.
        var folder = action_settings[IMPORT_FOLDER_PROPERTY_ID].Value;

        return new RoutingImportDocumentsSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            ImportFolder = string.IsNullOrEmpty(folder) ? null : folder,
            FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
            DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
        };
    }

    /// <summary>
    /// Called by Prirator to download one or more document as the user acceptes them in the document routing window.
    /// </summary>
    /// <param name="context">Allows client fuctions, such as INofications, to be reflected back to Prirator</param>
    /// <param name="connection_settings">The settings from the connection this action is defined against</param>
    /// <param name="import_documents_settings">The parameters confgured for this action</param>
    /// <param name="files_to_import">The list of documents to import with download parameters encapuslated after the file name.</param>
    /// <param name="files_to_delete">The list of documents, currently downloaded with delete parameters encapuslated after the file name.</param>
    /// <param name="target_folder">The download location to save the documents to.</param>
    /// <param name="cancellation_token">Request to cancel the download early.</param>
    /// <returns>
    /// Status of the import, if any documents where downloaded and if any failed or the action cancelled.
    /// </returns>
    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings,
        ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete,
        string target_folder, CancellationToken cancellation_token = default)
    {
        try
        {
            var settings = LoadSettings(import_documents_settings);

            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ImportedDocumentsResult.Error("Connect error");
            }

            // Entries are joined with "|" into one string, so a list of "a" and "b" becomes "a|b";
            // a null list becomes an empty string.
            var filesToImport = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
            var filesToDelete = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;

            // ConfigureAwait(false) lets the rest of the method continue off the caller's context.
            var downloadResult = await client.DownloadFilesAsync(settings.ImportFolder, filesToImport, filesToDelete,
                target_folder, settings.DeleteOnDownload, settings.FileCountLimit, cancellation_token).ConfigureAwait(false);

            // Check if the entire action failed, and not an individual return
            if (!downloadResult.Success && !downloadResult.Cancelled)
            {
                context.LogUserErrorMessage("Download of files from DocuShare Flex failed");
            }

            return downloadResult.ToImportedDocumentsResult();
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");
            // An exception becomes an error result carrying its message, so the host gets a result
            // instead of an exception.
            return ImportedDocumentsResult.Error(ex.Message);
        }
    }

    #endregion
}
