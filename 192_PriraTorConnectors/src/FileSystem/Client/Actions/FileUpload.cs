namespace PriraTor.Connectors.FileSystem.Client.Actions;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.FileSystem.Library;
using Microsoft.Extensions.Logging;

/// <summary>
/// Connector Action implementation of upload.
/// </summary>
/// <remarks>
/// Writes the document and/or index file to the target folder.
/// </remarks>
internal class FileUpload(Connector connector) : IAsyncUploadDocument
{
    /// <summary>
    /// Setting and field identifiers are matched by exact string in LoadSettings and LoadFields.
    /// They must stay identical to the names registered in SettingDefinitions and
    /// GetBuiltinUploadFields.
    /// </summary>
    private const string FIELD_NAME_FOLDER = "Folder";
    private const string FIELD_NAME_NAME = "Name";
    private const string FIELD_TYPE_STRING = "String";
    private const string STORE_SETTING_ID = "Store";
    private const string USE_TMP_EXTENSION_SETTING_ID = "UseTemporaryExtension";
    private const string CREATE_MISSING_FOLDERS_SETTING_ID = "CreateMissingFolders";
    private const string FILE_CONFLICT_OPTION_ID = "FileConflictOption";

    /// <summary>
    /// These display strings double as stored values. ParseStoreOption maps them back, so renaming
    /// one breaks the mapping for saved settings.
    /// </summary>
    private const string STORE_OPTION_BOTH = "Document and Index File";
    private const string STORE_OPTION_DOCUMENT = "Document Only";
    private const string STORE_OPTION_INDEX = "Index File Only";

    private static readonly string[] FIELD_TYPES = ["String"];
    private static readonly string[] STORE_OPTIONS = [STORE_OPTION_BOTH, STORE_OPTION_DOCUMENT, STORE_OPTION_INDEX];

    /// <summary>
    /// Method called loading UI for connecting to a repository.
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <param name="upload_settings">Settings used for the connecting to repository and loading UI for control values.</param>
    /// <returns>
    /// True if the login is populated.
    /// Returns false if the action is to be cancelled.
    /// </returns>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddListSetting(
            STORE_SETTING_ID,
            "Upload",
            "Select which item(s) to upload",
            ConnectorEditModes.Editable,
            STORE_OPTION_BOTH,
            STORE_OPTIONS);

        upload_settings.AddCheckBoxSetting(
            USE_TMP_EXTENSION_SETTING_ID,
            "Use TMP Extension During Transfer",
            "Check this to use .tmp extension when uploading the file",
            "true",
            "false",
            false);

        upload_settings.AddCheckBoxSetting(
            CREATE_MISSING_FOLDERS_SETTING_ID,
            "Create Missing Folders",
            "Create the missing folders in the target folder's path",
            "true",
            "false",
            true);

        // The default "Abort" must be one of the names returned by GetOptions so that FromName can
        // parse it.
        upload_settings.AddListSetting(
            FILE_CONFLICT_OPTION_ID,
            "File Conflict Option",
            "Select the behaviour for handling file conflicts",
            ConnectorEditModes.Editable,
            "Abort",
            Library.Models.OutputFileConflictOptionsConverter.GetOptions());

        return true;
    }

    private static FileUploadSettings LoadSettings(ISettings action_settings)
    {
        return new()
        {
            FileUploadStore = ParseStoreOption(action_settings[STORE_SETTING_ID].Value),
            UseTemporaryExtension = action_settings[USE_TMP_EXTENSION_SETTING_ID].Checked,
            CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS_SETTING_ID].Checked,
            FileConflictOption = Library.Models.OutputFileConflictOptionsConverter.FromName(action_settings[FILE_CONFLICT_OPTION_ID].Value),
        };
    }

    private static Library.Models.OutputRequest LoadRequestFromSettings(
            FileUploadSettings file_upload_settings)
    {
        // The temporary extension is fixed at ".tmp" here. Only its use is configurable.
        // SourceFile, TargetFolder and TargetName are filled in later by the caller.
        return new()
        {
            CreateMissingFolders = file_upload_settings.CreateMissingFolders,
            UseTemporaryExtension = file_upload_settings.UseTemporaryExtension,
            TemporaryExtension = ".tmp",
            FileConflictOption = file_upload_settings.FileConflictOption
        };
    }

    /// <summary>
    /// Unknown or empty values fall back to uploading both the document and the index file.
    /// </summary>
    private static FileUploadStoreOption ParseStoreOption(string setting)
        => setting switch
        {
            STORE_OPTION_BOTH => FileUploadStoreOption.DocumentAndIndexFile,
            STORE_OPTION_DOCUMENT => FileUploadStoreOption.DocumentOnly,
            STORE_OPTION_INDEX => FileUploadStoreOption.IndexFileOnly,
            _ => FileUploadStoreOption.DocumentAndIndexFile
        };

    /// <summary>
    /// Method called to gather fields that will be sent to the connector.
    /// </summary>
    /// <remarks>
    /// This method sets the required fields and fields that cannot be removed.
    /// </remarks>
    /// <param name="context">Basic context.</param>
    /// <param name="connection_settings">Settings used for the connecting to repository.</param>
    /// <param name="upload_settings">Settings used for the upload.</param>
    /// <param name="upload_field_set">Fields that should be sent to the connector.</param>
    /// <returns>
    /// True if fields administrate fields are to be loaded post processing, otherwise false.
    /// Returning false ignores system and administrate fields.
    /// </returns>
    public ActionResult GetBuiltinUploadFields(
        IContext context,
        ISettings connection_settings,
        ISettings upload_settings,
        IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        // Folder is added as required and not removable. Name is optional and can be removed.
        upload_field_set.AddField(
            FIELD_NAME_FOLDER,
            "",
            true,
            FIELD_TYPES,
            FIELD_TYPE_STRING,
            0,
            0,
            default(ValueRequiredTypes),
            true);

        upload_field_set.AddField(
            FIELD_NAME_NAME,
            "",
            false,
            FIELD_TYPES,
            FIELD_TYPE_STRING,
            0,
            0,
            default(ValueRequiredTypes),
            false);

        return ActionResult.Success;
    }

    /// <summary>
    /// Method called to gather custom fields not added by the system or administrate.their
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <param name="connection_settings">Settings used for the connecting to repository.</param>
    /// <param name="upload_settings">Settings used for the upload.</param>
    /// <param name="current_field_set">Fields that have been loaded at the time of call.</param>
    /// <param name="custom_fields">Get the custom fields for the connection.</param>
    /// <param name="cancellation_token">CancellationToken</param>
    /// <returns>True if custom fields are to be used, otherwise false.</returns>
    public Task<ActionResult> GetCustomUploadFieldsAsync(
        IContext context,
        ISettings connection_settings,
        ISettings upload_settings,
        IFieldSet current_field_set,
        ICustomFields custom_fields,
        System.Threading.CancellationToken cancellation_token) => Task.FromResult(ActionResult.Cancel);

    /// <summary>
    /// Static field browsing has been requested for the specified field.
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <param name="connection_settings">Settings used for the connecting to repository.</param>
    /// <param name="upload_settings">Settings used for the upload.</param>
    /// <param name="current_field_set">Fields that have been loaded at the time of call.</param>
    /// <param name="field_name">Name of the field to be browsed.</param>
    /// <param name="field_value">
    /// Value of the static field to be set.
    /// Currently, only field_value.Value is used to seed the custom dialog. Setting the Value has 
    /// no effect at this time.
    /// </param>
    /// <returns>Action Result.</returns>
    public ActionResult BrowseStaticFieldValue(
        IContext context,
        ISettings connection_settings,
        ISettings upload_settings,
        IFieldSet current_field_set,
        string field_name,
        ref string field_value)
    {
        try
        {
            // The browse dialog writes the chosen folder back through field_value. Cancel leaves
            // it unchanged and returns Cancel.
            return (ClientUtils.BrowseFolders(context.OwnerWindowHandle, ref field_value))
                ? ActionResult.Success
                : ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
            return ActionResult.Fail;
        }
    }

    /// <summary>
    /// Folder defaults to an empty string and Name to null. A null Name lets the output step choose
    /// the target name itself.
    /// </summary>
    private static FileUploadFields LoadFields(
        IContext context,
        IFieldSet action_field_set)
    {
        return new()
        {
            Folder = context.ReplacePlaceholders(GetFieldValue(FIELD_NAME_FOLDER, action_field_set, "")),
            Name = context.ReplacePlaceholders(GetFieldValue(FIELD_NAME_NAME, action_field_set, null)),
        };
    }

    private static string GetFieldValue(
        string field_name,
        IFieldSet action_field_set,
        string default_value = "")
    {
        // The indexer lookup assumes the field exists in the set. Folder and Name are registered
        // as built-in fields.
        var value = action_field_set.Fields[field_name].Value;

        // Empty and null values are treated alike and replaced by the default.
        if (string.IsNullOrEmpty(value))
        {
            value = default_value;
        }

        return value;
    }

    private static Library.Models.OutputRequest LoadRequestFromFields(
            FileUploadFields file_upload_fields,
            Library.Models.OutputRequest? in_request)
    {
        // Copies the settings-based request and overrides only the target folder and name. A null
        // input starts from a default request.
        return (in_request ?? new())! with
        {
            TargetFolder = file_upload_fields.Folder,
            TargetName = file_upload_fields.Name
        };
    }

    /// <summary>
    /// Method called to upload a document.
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <param name="connection_settings">Settings used for the connecting to repository.</param>
    /// <param name="upload_settings">Settings used for the upload.</param>
    /// <param name="upload_field_set">Field values to be used in the upload.</param>
    /// <param name="document_path">Path to the document to be uploaded.</param>
    /// <param name="index_file_path">Path to the index file to be uploaded.</param>
    /// <param name="document_references">References linked to this document.</param>
    /// <param name="document_info">Additional information about the document. The document extension is provided here.</param>
    /// <param name="cancellation_token">CancellationToken</param>
    /// <returns>Action Result.</returns>
    /// <remarks>
    /// When <seealso cref="RepositoryUploadCapabilities"/>.ExtendedReturnReference is true
    /// Document and Version should be included in the <paramref name="document_references"/> if supported
    /// by the repository.
    /// </remarks>
    public async Task<ActionResult> UploadDocumentAsync(
        IContext context,
        ISettings connection_settings,
        ISettings upload_settings,
        IFieldSet upload_field_set,
        string document_path,
        string index_file_path,
        IDocumentReferenceCollection document_references,
        IDocumentInfo document_info,
        System.Threading.CancellationToken cancellation_token)
    {
        IPooledConnection? connection = default;

        try
        {
            // A true result with a null connection is possible when no share is configured.
            // OutputFileAsync then receives null.
            if (!connector.CreateConnection(context, connection_settings, out connection))
            {
                return ActionResult.Fail;
            }

            var upload_settings_type = LoadSettings(upload_settings);

            // SourceFile is set to the document here. It is overwritten per file in the loop
            // below.
            var action_request = LoadRequestFromSettings(
                upload_settings_type) with
            { SourceFile = document_path };

            var fields = LoadFields(context, upload_field_set);

            action_request = LoadRequestFromFields(fields, action_request);

            var files_to_upload = new List<string>();

            switch (upload_settings_type.FileUploadStore)
            {
                case FileUploadStoreOption.DocumentAndIndexFile:
                    files_to_upload.Add(document_path);
                    if (!string.IsNullOrEmpty(index_file_path))
                    {
                        files_to_upload.Add(index_file_path);
                    }
                    break;

                case FileUploadStoreOption.DocumentOnly:
                    files_to_upload.Add(document_path);
                    break;

                case FileUploadStoreOption.IndexFileOnly:
                    files_to_upload.Add(index_file_path);
                    break;
            }

            // Files are written in order, document first. The first failure returns Fail, so an
            // earlier file may already have been written when a later one fails.
            foreach (var file_to_upload in files_to_upload)
            {
                context.Logger.LogInformation($"Processing file '{file_to_upload}'");

                // Each file gets its own copy of the request that differs only in SourceFile. Both
                // files therefore share the target folder and name.
                var file_action_request = action_request with { SourceFile = file_to_upload };

                var file_result = await FileSystemUtil.OutputFileAsync(
                    context.Logger, file_action_request, connection)
                    .ConfigureAwait(false);

                if (!file_result.Success)
                {
                    context.LogUserErrorMessage($"UploadDocumentAsync Ex: {file_result.ErrorMessage}");
                    return ActionResult.Fail;
                }

                // One link reference is added per written file, using the written path returned in
                // Value for every reference string.
                document_references.Add("FILE", "File path", file_result.Value!, file_result.Value!, file_result.Value!, DocumentReferenceTypes.Link);
            }

            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"UploadDocumentAsync Ex: {ex.Message}");
            return ActionResult.Fail;
        }
        finally
        {
            // The connection is released on every path, including early returns and exceptions.
            connection?.Dispose();
        }
    }
}



/// <summary>
/// Record class holding the upload field values.
/// </summary>
internal record FileUploadFields
{
    /// <summary>Target Folder</summary>
    public string Folder { get; init; }

    /// <summary>Name</summary>
    public string? Name { get; init; }
}
