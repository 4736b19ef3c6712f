/*
 * Uploads a routed document to OneDrive and supplies the browse dialogs for the action's three
 * settings. SettingDefinitions registers the Output Folder, Upload Mode and Parent Document
 * settings plus the browse-window settings, and hooks OnBrowseSetting to the settings' browse
 * event. OutputDocument and OnBrowseSetting both read the stored values through
 * LoadRoutingOutputDocumentSettings into a typed record, then build a client from the connection
 * settings. Folder and document choices are stored as serialised IdHandler strings, which
 * OutputDocument deserialises into item, drive and user ids.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;
using PriraTor.Connectors.Microsoft.OneDrive.Utils.Extensions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Graph;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

internal class RoutingOutputDocument : IRoutingOutputDocument
{
    /// <summary>
    /// These ids are the keys OnBrowseSetting compares against the setting being browsed; the
    /// upload-mode and parent-document ids also serve as their displayed labels.
    /// </summary>
    private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";
    private const string FIELD_NAME_PARENT_DOCUMENT = "Parent Document";
    private const string FIELD_NAME_UPLOAD_MODE = "Upload Mode";

    private readonly Connector _connector;

    public RoutingOutputDocument(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings output_settings)
    {
        output_settings.AddBrowseSetting(OUTPUT_FOLDER_PARAM_ID, "Output Folder", "Enter the target folder on Microsoft OneDrive");
        // The default is CreateNew's display name, which LoadRoutingOutputDocumentSettings later
        // reads back with Enum.TryParse.
        var uploadMode = UploadMode.CreateNew.GetDisplayName();
        output_settings.AddBrowseSetting(FIELD_NAME_UPLOAD_MODE, FIELD_NAME_UPLOAD_MODE, "Enter the Upload Mode", defaultValue: uploadMode);
        output_settings.AddBrowseSetting(FIELD_NAME_PARENT_DOCUMENT, FIELD_NAME_PARENT_DOCUMENT, "Enter the Parent Document for the Replace Upload Mode");
        output_settings.AddBrowseWindowSettings();
        // Every browse button on these settings raises this one event, so OnBrowseSetting must
        // dispatch on the setting id.
        output_settings.SettingBrowsing += OnBrowseSetting;
        return true;
    }

    /// <summary>
    /// Empty folder and parent-document values become null; upload-mode text that Enum.TryParse
    /// cannot parse falls back to the enum value 0.
    /// </summary>
    private RoutingOutputDocumentSettings LoadRoutingOutputDocumentSettings(ISettings action_settings) => new()
    {
        BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
        OutputFolder = string.IsNullOrEmpty(action_settings[OUTPUT_FOLDER_PARAM_ID].Value) ? null : action_settings[OUTPUT_FOLDER_PARAM_ID].Value,
        UploadMode = Enum.TryParse<UploadMode>(action_settings[FIELD_NAME_UPLOAD_MODE].Value, out var uploadMode) ? uploadMode : 0,
        ParentDocument = string.IsNullOrEmpty(action_settings[FIELD_NAME_PARENT_DOCUMENT].Value) ? null : action_settings[FIELD_NAME_PARENT_DOCUMENT].Value
    };

    public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        try
        {
            RoutingOutputDocumentSettings settings = LoadRoutingOutputDocumentSettings(output_settings);

            // Without a client no upload is attempted and the action reports Error.
            if (!_connector.CreateClient(context, connection_settings, out OneDriveClient client))
            {
                return ActionResult.Error;
            }

            // Stays null if the upload mode is neither CreateNew nor Replace, and that null is
            // what reaches ToActionResult.
            ClientResult<DriveItem>? result = null;
            switch (settings.UploadMode)
            {
                case UploadMode.CreateNew:
                    // A null handler turns into null item, drive and user ids through the
                    // null-conditional accesses.
                    IdHandler idHandler = IdHandler.Deserialise(settings.OutputFolder);
                    // Blocks on the async upload because OutputDocument returns its ActionResult
                    // synchronously.
                    result = client.UploadFileAsync(document_path, idHandler?.ItemId, idHandler?.DriveId, idHandler?.UserId, CancellationToken.None).GetAwaiter().GetResult();
                    break;
                case UploadMode.Replace:
                    // Replace targets the existing parent document's ids rather than the output
                    // folder.
                    IdHandler parentHandler = IdHandler.Deserialise(settings.ParentDocument);
                    result = client.ReplaceFileAsync(document_path, parentHandler?.ItemId, driveId: parentHandler?.DriveId, userId: parentHandler?.UserId).GetAwaiter().GetResult();
                    break;
            }
            return result.ToActionResult();
        }
        catch (Exception ex)
        {
            // The full exception goes to the log while the user sees only its message; control
            // then falls through to the Error return.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"OutputDocument Ex: {ex.Message}");
        }
        return ActionResult.Error;
    }

    /// <summary>
    /// This will show a form for the user to select an item
    /// </summary>
    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        try
        {
            RoutingOutputDocumentSettings settings = LoadRoutingOutputDocumentSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out OneDriveClient client))
            {
                // Cancel tells the settings host that no new value was chosen.
                e.Cancel = true;
                return;
            }

            string id = e.CurrentSetting.Id;
            if (id == OUTPUT_FOLDER_PARAM_ID)
            {
                // The DRIVE and FOLDER browse types let the user pick a drive or folder as the
                // output location.
                OneDriveBrowseWindowMediator mediator = new(e.Context, client, BrowseTypes.DRIVE, BrowseTypes.FOLDER);
                e.Context.Logger.LogInformation("Showing Browse Form");
                (bool? success, IdHandler? selected) = DialogUtil.ShowBrowseWindowForId(e.Context, mediator, settings.OutputFolder, settings.BrowseWindowSettings);
                if (success == true)
                {
                    // Stored in serialised form so OutputDocument can deserialise it back into
                    // ids.
                    e.NewValue = IdHandler.Serialise(selected);
                    e.Context.Logger.LogInformation($"Item returned = Drive Id: {selected?.DriveId}, Item Id: {selected?.ItemId}");
                    return;
                }
            }
            else if (id == FIELD_NAME_UPLOAD_MODE)
            {
                // A null mode means nothing was picked, so control falls through to Cancel.
                var mode = UploadModeExtensions.PickUploadModeName(e.Context);
                if (mode is not null)
                {
                    e.NewValue = mode;
                    e.Context.Logger.LogInformation($"Item returned = {mode}");
                    return;
                }
            }
            else if (id == FIELD_NAME_PARENT_DOCUMENT)
            {
                // Looks up the currently saved parent document so browsing can start from its
                // parent reference; with no item or no parent reference, the output folder is used
                // instead.
                var item = client.GetFileAsync(settings.ParentDocument).GetAwaiter().GetResult();
                var driveId = item is not null ? item.Value?.ParentReference?.Id : null;
                driveId ??= settings.OutputFolder;

                // Only the DOCUMENT browse type is passed, so this dialog offers documents rather
                // than folders.
                OneDriveBrowseWindowMediator mediator = new(e.Context, client, BrowseTypes.DOCUMENT);
                e.Context.Logger.LogInformation("Showing Browse Form");
                (bool? success, IdHandler? selected) = DialogUtil.ShowBrowseWindowForId(e.Context, mediator, driveId, settings.BrowseWindowSettings);
                if (success == true)
                {
                    e.NewValue = IdHandler.Serialise(selected);
                    e.Context.Logger.LogInformation($"Item returned = Drive Id: {selected?.DriveId}, Item Id: {selected?.ItemId}");
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
        }
        // Reached after an exception or a dismissed dialog, because every successful branch
        // returns before this line.
        e.Cancel = true;
    }
}
