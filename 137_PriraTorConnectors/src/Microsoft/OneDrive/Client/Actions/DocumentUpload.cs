/*
 * Implements a Microsoft OneDrive document upload action: it declares one setting and five string
 * fields, lets the user browse for field values, and uploads a local file either as a new item or
 * as a replacement for an existing one. Settings are declared in SettingDefinitions and fields in
 * GetBuiltinUploadFields. BrowseStaticFieldValue and UploadDocumentAsync read both back through
 * LoadDocumentUploadSettings and LoadUploadFields, matched by the private name constants at the
 * bottom. Each browse or upload call builds its own OneDriveClient from the connection settings
 * through the Connector. In create-new mode the upload first finds or creates each sub folder
 * under the chosen folder, then sends the file and records the new item's id as the primary
 * document reference.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Graph;

using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Microsoft.OneDrive.Utils.Extensions;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

internal class DocumentUpload : IAsyncUploadDocument
{
    /// <summary>
    /// The connector is kept only to create a OneDriveClient on each browse or upload call.
    /// </summary>
    public DocumentUpload(Connector connector)
    {
        this._connector = connector;
    }

    /// <summary>
    /// Declares the upload settings. The CREATE_MISSING_FOLDERS key must match the one
    /// LoadDocumentUploadSettings reads back through Checked.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddCheckBoxSetting(
            CREATE_MISSING_FOLDERS,
            "Create Missing Folders",
            "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing",
            "true",
            "false",
            false);

        // Adds the browse window settings that LoadBrowseWindowSettings later reads and passes to
        // every browse dialog.
        upload_settings.AddBrowseWindowSettings();

        return true;
    }

    private DocumentUploadSettings LoadDocumentUploadSettings(ISettings action_settings)
    {
        return new()
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked
        };
    }

    /// <summary>
    /// Declares the five built-in fields, all of type String. Their names are the same constants
    /// that LoadUploadFields uses to index the field set, so renaming one here without the other
    /// breaks loading.
    /// </summary>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        // Lets names outside the built-in list be typed in, alongside the fields declared below.
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        // Builtin fields
        string uploadModeName = UploadMode.CreateNew.GetDisplayName();

        upload_field_set.AddField(FIELD_NAME_UPLOAD_MODE,
                               uploadModeName, true, FIELD_TYPES,
                               FIELD_TYPE_STRING, 0, 0,
                               ValueRequiredTypes.MetadataOnly, true);

        upload_field_set.AddField(FIELD_NAME_PARENT_DOCUMENT,
                               "", true, FIELD_TYPES,
                               FIELD_TYPE_STRING, 0, 0,
                               ValueRequiredTypes.MetadataOnly, true);

        upload_field_set.AddField(FIELD_NAME_FOLDER,
                               "", true, FIELD_TYPES,
                               FIELD_TYPE_STRING, 0, 0,
                               ValueRequiredTypes.MetadataOnly, true);

        upload_field_set.AddField(FIELD_NAME_SUB_FOLDER_NAME,
                               null, true, FIELD_TYPES,
                               FIELD_TYPE_STRING, 0, 0,
                               ValueRequiredTypes.MetadataOnly, false);

        upload_field_set.AddField(FIELD_NAME_NAME,
                               "", true, FIELD_TYPES,
                               FIELD_TYPE_STRING, 0, 0,
                               ValueRequiredTypes.MetadataOnly, false);

        return ActionResult.Success;
    }

    /// <summary>
    /// Returns Canceled without adding anything to custom_fields.
    /// </summary>
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.Canceled);
    }

    /// <summary>
    /// Opens a picker for the named field and writes the serialised choice into field_value. It
    /// returns SelectedItems on a pick, Canceled on dismissal or an unknown field name, and Failure
    /// if anything throws.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        try
        {
            DocumentUploadSettings uploadSettings = this.LoadDocumentUploadSettings(upload_settings);
            DocumentUploadFields uploadFields = this.LoadUploadFields(current_field_set);

            // The client is created before any dialog, so a bad connection returns
            // ConnectionFailed without showing a window.
            if (!this._connector.CreateClient(context, connection_settings, out OneDriveClient oneDriveClient)) return ActionResult.ConnectionFailed;

            switch (field_name)
            {
                case FIELD_NAME_PARENT_DOCUMENT:
                    {
                        string? rootItemId = null;
                        if (uploadFields.ParentDocument != null)
                        {
                            rootItemId = uploadFields.ParentDocument?.ItemId;
                        }

                        // Checks whether the stored parent document can still be fetched, blocking
                        // on the async call. With no parent document, all three ids passed are
                        // null.
                        var result = oneDriveClient.GetFileAsync(rootItemId, uploadFields.ParentDocument?.DriveId , uploadFields.ParentDocument?.UserId).GetAwaiter().GetResult();

                        // The dialog opens on the parent document if it was found, and otherwise
                        // falls back to the selected folder.
                        string initial_id = IdHandler.Serialise(result.Success ? uploadFields.ParentDocument : uploadFields.Folder);
                        OneDriveBrowseWindowMediator mediator = new(context, oneDriveClient, BrowseTypes.DOCUMENT);
                        var selected_result = DialogUtil.ShowBrowseWindowForId(context, mediator, initial_id, uploadSettings.BrowseWindowSettings);
                        // Any outcome other than is_ok being true falls through to the break and
                        // ends as Canceled, leaving field_value unchanged.
                        if (selected_result.is_ok == true)
                        {
                            field_value = IdHandler.Serialise(selected_result.result);
                            context.Logger.LogInformation("Item returned = Drive Id: " + selected_result.result?.DriveId
                                                                         + ", Item Id: " + selected_result.result?.ItemId);
                            return ActionResult.SelectedItems;
                        }
                    }
                    break;
                case FIELD_NAME_FOLDER:
                    {
                        string initial_id = IdHandler.Serialise(uploadFields.Folder);
                        // This picker is built with the drive and folder browse types, unlike the
                        // document picker above.
                        OneDriveBrowseWindowMediator mediator = new(context, oneDriveClient, BrowseTypes.DRIVE, BrowseTypes.FOLDER);
                        var selected_result = DialogUtil.ShowBrowseWindowForId(context, mediator, initial_id, uploadSettings.BrowseWindowSettings);
                        if (selected_result.is_ok == true)
                        {
                            field_value = IdHandler.Serialise(selected_result.result);
                            context.Logger.LogInformation("Item returned = Drive Id: " + selected_result.result?.DriveId + ", Item Id: " + selected_result.result?.ItemId);
                            return ActionResult.SelectedItems;
                        }
                    }
                    break;
                case FIELD_NAME_UPLOAD_MODE:
                    {
                        // A null return means no mode was picked, which also ends as Canceled.
                        string? value = UploadModeExtensions.PickUploadModeName(context);
                        if (value != null)
                        {
                            field_value = value;
                            context.Logger.LogInformation("Item returned = " + field_value);
                            return ActionResult.SelectedItems;
                        }
                    }
                    break;
                default:
                    break;
            }

            return ActionResult.Canceled;
        }
        catch (Exception ex)
        {
            // Exceptions are logged in full for diagnostics, and only the message goes to the
            // user.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
        }

        return ActionResult.Failure;
    }

    /// <summary>
    /// Reads the built-in fields into a record. Text values are trimmed, and a null value stays
    /// null.
    /// </summary>
    private DocumentUploadFields LoadUploadFields(IFieldSet action_field_set)
    {
        return new()
        {
            UploadMode = System.Enum.TryParse(action_field_set.Fields[FIELD_NAME_UPLOAD_MODE].Value, out UploadMode uploadMode) ? uploadMode : 0,
            Folder = IdHandler.Deserialise(action_field_set.Fields[FIELD_NAME_FOLDER].Value?.Trim()),
            SubFolderName = action_field_set.Fields[FIELD_NAME_SUB_FOLDER_NAME].Value?.Trim(),
            ParentDocument = IdHandler.Deserialise(action_field_set.Fields[FIELD_NAME_PARENT_DOCUMENT].Value?.Trim()),
            Name = action_field_set.Fields[FIELD_NAME_NAME].Value?.Trim(),
        };
    }

    /// <summary>
    /// Resolves the target folder, uploads or replaces the file inside a progress item, and
    /// registers the resulting item id. Errors from the client are logged for the user unless the
    /// operation was cancelled. Exceptions become Failure.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
    {
        try
        {
            if (!_connector.CreateClient(context, connection_settings, out OneDriveClient oneDriveClient)) return ActionResult.ConnectionFailed;

            ClientResult<DriveItem> uploadResult = null;
            // Gives the progress item two steps. Complete is called only when the upload succeeds.
            var progress_increments = 2;

            DocumentUploadSettings settings = LoadDocumentUploadSettings(upload_settings);
            DocumentUploadFields fields = LoadUploadFields(upload_field_set);

            // IdHandler is a reference type, since fields.Folder?.ItemId compiles on it. Each
            // ItemId reassignment in the loop therefore also changes fields.Folder, so the
            // CreateNew upload below goes to the deepest resolved sub folder. If Folder is null
            // here, the first dereference throws and the call ends as Failure.
            IdHandler parentFolder = fields.Folder;
            // Sub folders are resolved only in CreateNew mode. Replace addresses the existing
            // document directly.
            if (fields.SubFolderName != null && fields.UploadMode == UploadMode.CreateNew)
            {
                // Empty entries are dropped, so doubled, leading or trailing separators add no
                // segments. A blank trimmed value gives no segments and skips the loop.
                string[] folderNames = fields.SubFolderName.Split(Constants.FOLDER_PATH_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
                foreach (string currentSubFolderName in folderNames)
                {
                    // Each segment lists the children of the folder reached so far, so a path with
                    // two segments makes at least two listing calls, one level deeper each time.
                    ClientResult<List<DriveItem>> foldersResult = await oneDriveClient.GetFolderChildrenAsync(parentFolder.ItemId, parentFolder.DriveId, parentFolder.UserId, false).ConfigureAwait(false);

                    if (!foldersResult.Success)
                    {
                        context.LogUserErrorMessage(foldersResult.ErrorMessage);
                        return ActionResult.Failure;
                    }

                    // Only directories are compared, so a file with the same name does not count
                    // as a match. Names are compared case-insensitively, and the first match wins.
                    DriveItem? matchingCurrentFolderName = foldersResult.Value.Where(OneDriveClient.IsDirectory)
                                                                                .Where(x => string.Equals(x.Name, currentSubFolderName, StringComparison.InvariantCultureIgnoreCase))
                                                                                .FirstOrDefault();

                    if (matchingCurrentFolderName == null)
                    {
                        if (settings.CreateMissingFolders)
                        {
                            // The folder is created under the current level, and its id becomes
                            // the parent for the next segment.
                            var createFolderResult = await oneDriveClient.CreateFolderAsync(currentSubFolderName, parentFolder.ItemId, parentFolder.DriveId, parentFolder.UserId).ConfigureAwait(false);
                            if (!createFolderResult.Success)
                            {
                                // A cancelled creation is passed on through ToActionResult without
                                // a user error message.
                                if (!createFolderResult.Cancelled)
                                {
                                    context.LogUserErrorMessage(createFolderResult.ErrorMessage);
                                }

                                return createFolderResult.ToActionResult();
                            }

                            parentFolder.ItemId = createFolderResult.Value.Id;
                        }
                        else
                        {
                            // With the setting unchecked, the first missing segment stops the
                            // upload before any file is sent.
                            context.LogUserErrorMessage("Unable to create the missing subfolder as 'Create Missing Folders' setting is not checked");
                            return ActionResult.Failure;
                        }
                    }
                    else
                    {
                        parentFolder.ItemId = matchingCurrentFolderName.Id;
                    }
                }
            }

            using (IProgressItem progress = context.ProgressItems.CreateItem("Uploading file to Microsoft OneDrive ... Please wait", "", progress_increments))
            {
                progress.StatusMessage = "Uploading document to Microsoft OneDrive";

                DriveItem newFile = new()
                { Name = fields.Name };

                // Name is used only for a new file. Replace takes the target id from Parent
                // Document, and any other mode throws, which the catch turns into Failure.
                uploadResult = fields.UploadMode switch
                {
                    UploadMode.CreateNew => await oneDriveClient.UploadFileAsync(document_path, newFile, fields.Folder?.ItemId, fields.Folder?.DriveId, fields.Folder?.UserId).ConfigureAwait(false),
                    UploadMode.Replace => await oneDriveClient.ReplaceFileAsync(document_path, fields.ParentDocument?.ItemId, null, fields.ParentDocument?.DriveId, fields.ParentDocument?.UserId).ConfigureAwait(false),
                    _ => throw new Exception("Unsupported Upload Mode"),
                };

                // A null client result skips logging and the reference, and the method falls
                // through to Canceled.
                if (uploadResult != null)
                {
                    if (uploadResult.Success)
                    {
                        context.Logger.LogDebug("Adding document reference: DocumentId=" + uploadResult.Value.Id);
                        // The new item's id is used as the reference value and also for both of
                        // the following arguments, all under the DOCID key as the primary
                        // reference.
                        document_references.Add("DOCID", "Document ID", uploadResult.Value.Id, uploadResult.Value.Id, uploadResult.Value.Id, DocumentReferenceTypes.Primary);
                        progress.Complete("Uploading document completed");
                    }
                    else
                    {
                        if (!uploadResult.Cancelled)
                        {
                            context.LogUserErrorMessage(uploadResult.ErrorMessage);
                        }
                    }

                    return uploadResult.ToActionResult();
                }

            }
            // Reached only when the client returned no result at all.
            return ActionResult.Canceled;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("UploadDocumentAsync Ex: " + ex.Message);
        }

        return ActionResult.Failure;
    }

    /// <summary>
    /// These names are shared by field declaration, loading and the browse switch, and they must
    /// stay identical across all three.
    /// </summary>
    private const string FIELD_NAME_UPLOAD_MODE = "Upload Mode";
    private const string FIELD_NAME_FOLDER = "Folder";
    private const string FIELD_NAME_SUB_FOLDER_NAME = "Sub Folder Name";
    private const string FIELD_NAME_PARENT_DOCUMENT = "Parent Document";
    private const string FIELD_NAME_NAME = "Name";
    private const string FIELD_TYPE_STRING = "String";

    private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";

    /// <summary>
    /// Matches FIELD_TYPE_STRING. It is given as the available types list for the field set and for
    /// each field.
    /// </summary>
    private static readonly string[] FIELD_TYPES = ["String"];

    private readonly Connector _connector;
}

/// <summary>
/// Built by LoadDocumentUploadSettings from the action settings for a single browse or upload call.
/// </summary>
internal record DocumentUploadSettings
{
    public bool CreateMissingFolders { get; init; }
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
}

/// <summary>
/// Holds the trimmed built-in field values. Folder and ParentDocument are deserialised ids carrying
/// item, drive and user ids.
/// </summary>
internal record DocumentUploadFields
{
    public UploadMode UploadMode { get; init; }
    /// <summary>
    /// Init-only protects only the reference. UploadDocumentAsync still changes this object's
    /// ItemId while walking sub folders.
    /// </summary>
    public IdHandler Folder { get; init; }
    public string SubFolderName { get; init; }
    public IdHandler ParentDocument { get; init; }
    public string Name { get; init; }
}
