/*
 * Imports documents from a Box folder chosen by the user, with an optional per-session file limit
 * and deletion after download. SettingDefinitions registers a folder browse setting, a numeric
 * limit, a delete checkbox and the browse window settings, and subscribes OnBrowseSetting.
 * LoadSettings reads those same keys back into a RoutingImportDocumentsSettings record. The browse
 * handler and ImportDocumentsAsync use that record and each build a new client from the connection
 * settings. ImportDocumentsAsync turns the file lists into pipe-joined strings and hands all of it
 * to the client's download call.
 */
namespace PriraTor.Connectors.Box.Client.Actions;

using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using Extensions;
using Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

/// <summary>
/// Provides implementation for the Routing Import Documents action
/// </summary>
internal class RoutingImportDocuments : IRoutingImportDocuments
{
    /// <summary>
    /// These keys tie each registered setting to the value LoadSettings reads, so renaming one must
    /// be done in both places.
    /// </summary>
    private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";

    private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";

    private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

    private readonly Connector _connector;

    public RoutingImportDocuments(Connector connector)
    {
        _connector = connector;
    }

    #region IActionProvider

    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        import_documents_settings.SettingBrowsing += OnBrowseSetting;

        import_documents_settings.AddBrowseSetting(IMPORT_FOLDER_PROPERTY_ID, "Folder",
                                                   "Enter the folder on Box to import from.");

        // Numeric validation with a default of "0". The help text tells users that 0 means
        // unlimited; this class passes the number through unchanged to the download call.
        import_documents_settings.AddTextSetting(
                                                 FILE_LIMIT_PROPERTY_ID, "File import limit",
                                                 "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
                                                 ConnectorTextBoxValidations.Numeric, "0");

        // The checkbox stores "true" or "false" and starts unchecked, so files are kept on Box
        // unless the user opts in.
        import_documents_settings.AddCheckBoxSetting(
                                                     DELETE_ON_DOWNLOAD_PARAM_ID, "Delete on Download",
                                                     "Delete the downloaded file from Box, after download.", "true", "false", false);

        import_documents_settings.AddBrowseWindowSettings();

        return true;
    }

    #endregion

    private static RoutingImportDocumentsSettings LoadSettings(ISettings action_settings)
    {
        var import_folder = action_settings[IMPORT_FOLDER_PROPERTY_ID].Value;

        // FileCountLimit is read with 0 as the fallback argument. ImportFolder stays null when no
        // folder was browsed or the value is empty.
        var settings = new RoutingImportDocumentsSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            ImportFolder = string.IsNullOrEmpty(import_folder)
                ? null
                : ItemMoniker.Deserialise(import_folder),
            FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
            DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
        };

        return settings;
    }

    /// <summary>
    /// Mirrors the output action's handler. It writes e.NewValue only when a BoxFolder is picked
    /// for the import folder setting; every other outcome, including an exception, sets e.Cancel.
    /// </summary>
    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        // Example of how to invoke browse window
        try
        {
            var settings = LoadSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
            {
                e.Context.Logger.LogInformation("Showing Browse Form");

                // Show the Browse window
                var (action_result, browse_result) = e.Context.GetService<IBrowseWindowService>().ShowBrowseWindow(
                 new BoxBrowseWindowMediator(
                                             e.Context, client, BrowseTypes.FOLDER),
                 settings.ImportFolder?.Id,
                 e.Context.OwnerWindowHandle,
                 settings.BrowseWindowSettings);

                // Process the result
                if (action_result == ActionResult.Ok)
                {
                    if (browse_result?.BaseObject is global::Box.V2.Models.BoxFolder box_folder)
                    {
                        // Return the selected item
                        var select = new ItemMoniker
                                         {
                                             Id = box_folder.Id, Name = box_folder.Name
                                         };

                        // Id and Name are stored together as one string, which LoadSettings
                        // deserialises on the next read.
                        e.NewValue = select.Serialise();

                        e.Context.Logger.LogInformation($"Item returned = {box_folder.Id}");

                        return;
                    }
                }
            }

            // Specify that the Cancel button has been pressed
            e.Cancel = true;
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");

            e.Cancel = true;
        }
    }

    #region ImportDocuments

    /// <inheritdoc/>
    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context,
                                                                    ISettings connection_settings,
                                                                    ISettings import_documents_settings,
                                                                    IEnumerable<string> files_to_import,
                                                                    IEnumerable<string>? files_to_delete,
                                                                    string target_folder,
                                                                    CancellationToken cancellation_token = default)
    {
        try
        {
            var settings = LoadSettings(import_documents_settings);

            // Create the client
            if (!_connector.CreateClient(context, connection_settings, out var client))
                return ImportedDocumentsResult.Error("Connect error");

            // Both lists become single strings joined with "|", so ["a.pdf","b.pdf"] becomes
            // "a.pdf|b.pdf". A null list becomes an empty string.
            var filesToImport = files_to_import != null ? string.Join("|", files_to_import) : string.Empty;
            var filesToDelete = files_to_delete != null ? string.Join("|", files_to_delete) : string.Empty;
            // The cancellation token is passed on, so a cancel request stops a download in
            // progress here.
            var result = await client.DownloadFilesAsync(
                                                         settings.ImportFolder?.Id,
                                                         filesToImport,
                                                         filesToDelete,
                                                         target_folder,
                                                         settings.DeleteOnDownload,
                                                         settings.FileCountLimit,
                                                         cancellation_token).ConfigureAwait(false);

            // A cancelled download is not reported as a failure; only an unsuccessful, uncancelled
            // result warns the user.
            if (!result.Success && !result.Cancelled)
            {
                context.Logger.LogWarning("Download of files from Box failed");
                context.LogUserErrorMessage("Download of files from Box failed");
            }

            // Success, failure and cancellation all go through this conversion, so its mapping
            // decides what the routing caller sees.
            return result.ToImportedDocumentsResult();
        }
        catch (Exception ex)
        {
            // Exceptions from loading settings, creating the client or downloading end here and
            // become an Error result carrying the exception message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocuments Ex: {ex.Message}");

            return ImportedDocumentsResult.Error(ex.Message);
        }
    }

    #endregion
}

/// <summary>
/// Settings for the Routing Import Documents action
/// </summary>
internal record RoutingImportDocumentsSettings
{
    /// <summary>
    /// Always assigned by LoadSettings, so the null-forgiving default is not seen on records it
    /// builds.
    /// </summary>
    public IBrowseWindowSettings BrowseWindowSettings { get; init; } = null!;

    public ItemMoniker? ImportFolder { get; init; }

    public int FileCountLimit { get; init; }

    public bool DeleteOnDownload { get; init; }
}
