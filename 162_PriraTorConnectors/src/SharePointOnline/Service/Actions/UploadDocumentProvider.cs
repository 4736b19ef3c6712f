/*
 * Implements the upload action of the SharePoint Online connector. It declares the action's
 * settings and fixed upload fields, offers content type columns as extra fields, and uploads a
 * document with metadata, permissions, a retention label and workflows. Each public entry point
 * opens its own connection through the connector and disposes it before returning.
 * UploadDocumentAsync sorts incoming fields by name into buckets, resolves the target, ensures the
 * folder and any document set exist, then uploads, labels and starts workflows. A failure after
 * the upload deletes the file only if the upload created it, and connection exceptions pass their
 * own status code through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;
using System.IO;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.SharePointOnline.Client.Model;
using PriraTor.Connectors.SharePointOnline.Client.Utility;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Model = PriraTor.Connectors.SharePointOnline.Client.Model;

namespace PriraTor.Connectors.SharePointOnline.Service.Actions
{
    /// <summary>
    /// Keeps only the connector reference between calls. Every other value is built inside each
    /// call, so calls share no upload state.
    /// </summary>
    internal class UploadDocumentProvider : IUpload
    {
        /// <summary>
        /// The two choices offered by the naming conflict list setting. This static field can use
        /// the constants declared below because constants are resolved at compile time, not in
        /// declaration order.
        /// </summary>
        private static readonly string[] NAMING_CONFLICT_ACTIONS = new string[] { NAMING_CONFLICT_ACTION_NEW_VERSION, NAMING_CONFLICT_ACTION_ABORT_UPLOAD };

        /// <summary>
        /// Built-in upload field names. UploadDocumentAsync matches these against incoming field
        /// names in a switch, which compares strings exactly and case-sensitively, so 'folder'
        /// would be treated as plain metadata.
        /// </summary>
        private const string FOLDER = "Folder";
        private const string DOCUMENT_TO_REPLACE = "DocumentToReplace";
        private const string DOCUMENT_SET = "DocumentSet";
        private const string DOCUMENT_SET_CONTENT_TYPE = "Document Set Content Type";
        private const string CONTENT_TYPE = "ContentType";
        private const string TITLE = "Title";
        private const string DOCUMENT_ACL = "Document ACL";
        private const string RETENTION_LABEL = "Retention Label";
        private const string RUN_WORKFLOW = "RunWorkflow";
        /// <summary>
        /// Joins the parts of compound field names, such as the workflow fields.
        /// ParseWorkflowFields splits on the same character to recover the parts.
        /// </summary>
        private const char FIELD_NAME_DELIMITER = ':';
        /// <summary>
        /// Document set columns are offered under this prefix so they stay apart from document
        /// columns with the same name. FormatUploadTargetFields strips it before sending, so
        /// 'DocumentSet:Fields:Project' is sent as 'Project'.
        /// </summary>
        private const string DOCUMENT_SET_FIELD_PREFIX = "DocumentSet:Fields:";
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
        private const string NAMING_CONFLICT_ACTION = "NamingConflictAction";
        private const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
        /// <summary>
        /// These texts are both the labels shown in the list setting and the only values
        /// NamingConflictActionFromName accepts. A setting value holding older text would make it
        /// throw.
        /// </summary>
        private const string NAMING_CONFLICT_ACTION_NEW_VERSION = "New Version";
        private const string NAMING_CONFLICT_ACTION_ABORT_UPLOAD = "Abort Upload";

        private readonly Connector _connector;

        /// <summary>
        /// Every field type the helper reports. It is used as the allowed types of the whole field
        /// set and of workflow initiation parameter values.
        /// </summary>
        private readonly string[] ALL_FIELD_TYPES = SPHelper.AllDataTypes;
        /// <summary>
        /// Fixed fields accept only Text. Each AddField call passes element 0 of this array as the
        /// selected type.
        /// </summary>
        private readonly string[] TEXT_FIELD_TYPES = new string[] { "Text" };
        /// <summary>
        /// Column names skipped when offering custom fields, compared case-insensitively.
        /// ContentType and Title are already built-in upload fields here, so offering them again
        /// would duplicate them.
        /// </summary>
        private readonly string[] RESERVED_COLUMNS = new string[] { "ContentType", "SelectFilename", "FileLeafRef", "Title", "Created", "Modified", "Created By", "Modified By", "_dlc_DocId", "_dlc_DocIdUrl", "_dlc_DocIdPersistId" };

        public UploadDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares the three settings that LoadSettings reads back under the same keys, so the two
        /// methods must change together. The naming conflict list gets both actions, with New
        /// Version passed as its value.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", "Uncheck this option to prevent upload from creating missing sub folders", "true", "false", true);
            upload_settings.AddListSetting(NAMING_CONFLICT_ACTION, "Naming Conflict Action", "Select the action to use for document naming conflicts. Use New Version to upload a new version to the existing document, or Abort Upload to abort the upload and show an error", NAMING_CONFLICT_ACTION_NEW_VERSION, NAMING_CONFLICT_ACTIONS);
            upload_settings.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Check this option to only upload Document Set Metadata only", "true", "false", false);

            return true;
        }

        /// <summary>
        /// Reads the settings into a typed object once per upload. An unrecognised naming conflict
        /// value throws ArgumentException here. UploadDocumentAsync's general catch turns that into
        /// a Failed result before any folder is created or file is written.
        /// </summary>
        private static UploadDocumentProviderSettings LoadSettings(ISettings action_settings)
        {
            return new UploadDocumentProviderSettings()
            {
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked,
                NamingConflictAction = NamingConflictActionFromName(action_settings[NAMING_CONFLICT_ACTION].Value),
                BypassDocumentUpload = action_settings[BYPASS_DOCUMENT_UPLOAD].Checked
            };
        }

        /// <summary>
        /// Maps the list text to the enum by exact, case-sensitive match. For example, 'abort
        /// upload' in lower case reaches the default branch and throws.
        /// </summary>
        private static NamingConflictActions NamingConflictActionFromName(string naming_conflict_action)
        {
            switch (naming_conflict_action)
            {
                case NAMING_CONFLICT_ACTION_ABORT_UPLOAD: return NamingConflictActions.AbortUpload;
                case NAMING_CONFLICT_ACTION_NEW_VERSION: return NamingConflictActions.NewVersion;
                default: throw new ArgumentException($"Naming conflict action name '{naming_conflict_action}' is not valid");
            }
        }

        #region IUpload Implementation

        /// <summary>
        /// Declares the fixed fields the upload action always offers. Folder is the only required
        /// one. Arbitrary field names are allowed, and any name UploadDocumentAsync does not
        /// recognise becomes document metadata.
        /// </summary>
        public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Add the fields
            upload_field_set.AddField(FOLDER, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Required);
            // DocumentToReplace fills the same target URL slot as Folder and switches the method
            // to Overwrite. When both are non-blank, whichever comes later in the field set
            // decides the target.
            upload_field_set.AddField(DOCUMENT_TO_REPLACE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(DOCUMENT_SET, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(DOCUMENT_SET_CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(TITLE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(DOCUMENT_ACL, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(RETENTION_LABEL, string.Empty, false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Optional);
            // RunWorkflow takes the legacy text form parsed by ParseRunWorkflowFieldValue. The
            // structured Workflow fields below are the other way to name workflows, and both kinds
            // run.
            upload_field_set.AddField(RUN_WORKFLOW, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional);

            // Add the new workflow fields
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", Model.WorkflowFields.Name.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", Model.WorkflowFields.Type.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", Model.WorkflowFields.Version.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", Model.InitiationParameterFields.Name.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional);
            // The parameter value may have any field type, with Text selected by default. Its
            // value goes through FormatUploadFieldValue, so Date types are rewritten before
            // reaching the workflow.
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", Model.InitiationParameterFields.Value.GetDescription()), "", false, ALL_FIELD_TYPES, "Text", 0, 0, ValueRequiredTypes.Optional);

            return new ActionResult(StatusCodes.Successful, null);
        }

        /// <summary>
        /// Joins the parts with ':'. For example, ('Workflow[1]', 'Initiation Parameter[1]', 'X')
        /// gives 'Workflow[1]:Initiation Parameter[1]:X'.
        /// </summary>
        private static string BuildUploadFieldName(params string[] parts)
        {
            return string.Join(FIELD_NAME_DELIMITER.ToString(), parts);
        }

        /// <summary>
        /// Offers the columns of the chosen content type as custom fields, followed by the document
        /// set content type's columns under the document set prefix. Folder and Content Type are
        /// read from the current field set while the fields are being listed, so they need static
        /// values rather than values filled in per document.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                // A connection failure comes back as a status rather than an exception, and its
                // status and message are returned unchanged.
                var connection_result = _connector.CreateConnection(context, connection_settings, client_authorisation);

                if(connection_result.status != StatusCodes.Successful) return new ActionResult(connection_result.status, connection_result.error_message);

                // The using block disposes the connection on every return inside it, including the
                // early validation failures.
                using (var connection = connection_result.connection)
                {
                    // Get field values
                    var target_url = current_field_set.Fields[FOLDER].Value;
                    var document_content_type = current_field_set.Fields[CONTENT_TYPE].Value;

                    // Check if required fields are filled
                    if (string.IsNullOrWhiteSpace(target_url) || string.IsNullOrWhiteSpace(document_content_type))
                    {
                        context.Logger.LogWarning("The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                        return new ActionResult(StatusCodes.Failed, "The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                    }

                    // Check if document content type exists
                    var content_types = connection.GetContentTypes(target_url);
                    var content_type = content_types.Find(document_content_type);
                    if (content_type == null)
                    {
                        context.Logger.LogWarning($"Could not find content type '{document_content_type}'.");
                        return new ActionResult(StatusCodes.Failed, $"Could not find content type '{document_content_type}'.");
                    }

                    // Iterate through all columns/fields
                    foreach (var column in content_type.Columns)
                    {
                        if (RESERVED_COLUMNS.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
                        {
                            context.Logger.LogInformation($"Skipping reserved column '{column.DisplayName}', type '{column.SharePointType}'");
                        }
                        else if (column.IsHidden)
                        {
                            context.Logger.LogInformation($"Skipping hidden column '{column.DisplayName}', type '{column.SharePointType}'");
                        }
                        else if (column.IsUnsupportedType)
                        {
                            context.Logger.LogInformation($"Skipping unsupported column '{column.DisplayName}', type '{column.SharePointType}'");
                        }
                        else
                        {
                            context.Logger.LogInformation($"Adding field '{column.DisplayName}', type '{column.SharePointType}'");

                            var rgszValidTypes = new[] { column.PluginType };
                            var rRequired = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.Optional;

                            // Names already present are skipped, so repeating the call adds
                            // nothing twice, and an existing field keeps its definition.
                            if (!custom_fields.Contains(column.Name))
                            {
                                custom_fields.AddField(
                                    column.Name,
                                    column.DefaultValue,
                                    column.HasDefaultValue,
                                    rgszValidTypes,
                                    column.PluginType,
                                    column.MaxLength,
                                    column.MaxLength,
                                    rRequired);
                            }
                        }
                    }

                    // Handle document set specific fields
                    var document_set_content_type = current_field_set.Fields[DOCUMENT_SET_CONTENT_TYPE].Value;
                    var document_set_content_type_info = content_types.Find(document_set_content_type);

                    if (document_set_content_type_info != null)
                    {
                        // Repeat the process for the document set fields
                        foreach (var column in document_set_content_type_info.Columns)
                        {
                            if (RESERVED_COLUMNS.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
                            {
                                context.Logger.LogInformation($"Skipping reserved column '{column.DisplayName}', type '{column.SharePointType}'");
                            }
                            else if (column.IsHidden)
                            {
                                context.Logger.LogInformation($"Skipping hidden column '{column.DisplayName}', type '{column.SharePointType}'");
                            }
                            else if (column.IsUnsupportedType)
                            {
                                context.Logger.LogInformation($"Skipping unsupported column '{column.DisplayName}', type '{column.SharePointType}'");
                            }
                            else
                            {
                                context.Logger.LogInformation($"Adding field '{column.DisplayName}', type '{column.SharePointType}'");

                                var rgszValidTypes = new[] { column.PluginType };
                                var rRequired = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.Optional;

                                var field_name = DOCUMENT_SET_FIELD_PREFIX + column.Name;
                                if (!custom_fields.Contains(field_name))
                                {
                                    custom_fields.AddField(
                                        field_name,
                                        column.DefaultValue,
                                        column.HasDefaultValue,
                                        rgszValidTypes,
                                        column.PluginType,
                                        column.MaxLength,
                                        column.MaxLength,
                                        rRequired);
                                }
                            }
                        }
                    }

                    return new ActionResult(StatusCodes.Successful, null);
                }
            }
            catch(ConnectionException ex)
            {
                // Return the pre-determined status code
                return new ActionResult(ex.StatusCode, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is logged in full and reported as Failed, with the method
                // name prefixed to the message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Failed, "GetCustomUploadFieldsAsync Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the upload in stages: sort fields, make the target URL absolute, find its library,
        /// and check whether it names an existing document. It then ensures the folder and document
        /// set, and finally uploads, labels and starts workflows. With BypassDocumentUpload set, it
        /// returns success after the folder and document set stage, adding references for them
        /// rather than a document. Each failing stage returns Failed at once, and only failures
        /// after the file is written trigger cleanup.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                var connection_result = _connector.CreateConnection(context, connection_settings, client_authorisation);
                if (connection_result.status != StatusCodes.Successful) return new ActionResult(connection_result.status, connection_result.error_message);

                using (var connection = connection_result.connection)
                {
                    // Load the upload field set
                    var settings = LoadSettings(upload_settings);

                    // Initialise the variables
                    string target_url = "";
                    string content_type = "";
                    string document_set = "";
                    string document_set_content_type = "";
                    bool is_document_set = false;
                    List<DocumentPermission> document_permissions = new List<DocumentPermission>();
                    var metadata_fields = new List<ITargetField>();
                    var document_set_metadata_fields = new List<ITargetField>();
                    DocumentUploadMethods field_method = DocumentUploadMethods.Insert;
                    RetentionLabel retention_label = null;
                    var workflow_fields = new List<ITargetField>();
                    var workflows = new List<Model.Workflow>();

                    // Fields with blank or whitespace values are skipped entirely. So an empty
                    // Folder does not undo a DocumentToReplace set earlier, and blank metadata is
                    // never sent.
                    foreach (var field in upload_field_set.Fields)
                    {
                        if (!string.IsNullOrWhiteSpace(field.Value))
                        {
                            switch (field.Name)
                            {
                                case FOLDER:
                                    target_url = field.Value;
                                    field_method = DocumentUploadMethods.Insert;
                                    break;
                                // Overwrite means target_url is the document itself rather than a
                                // folder. No file name is appended later, and the upload replaces
                                // that document.
                                case DOCUMENT_TO_REPLACE:
                                    target_url = field.Value;
                                    field_method = DocumentUploadMethods.Overwrite;
                                    break;
                                // A non-blank DocumentSet value alone marks a document set upload.
                                // Its content type may still be blank and is passed on unchanged.
                                case DOCUMENT_SET:
                                    document_set = field.Value;
                                    is_document_set = true;
                                    break;
                                case DOCUMENT_SET_CONTENT_TYPE:
                                    document_set_content_type = field.Value;
                                    break;
                                case CONTENT_TYPE:
                                    content_type = field.Value;
                                    break;
                                case RETENTION_LABEL:
                                    if (!string.IsNullOrEmpty(field.Value))
                                    {
                                        context.Logger.LogInformation("Parsing field '{FieldName}' = '{FieldValue}'", field.Name, field.Value);
                                        retention_label = new RetentionLabel(field.Value);
                                    }
                                    break;
                                // Legacy workflows are added during this loop, before the
                                // structured ones parsed after it, so they start first.
                                case RUN_WORKFLOW:
                                    context.Logger.LogInformation("Parsing legacy workflow field");
                                    workflows.AddRange(ParseRunWorkflowFieldValue(field.Value, context.Logger));
                                    break;
                                default:
                                    // Names are tested in this order, so a name starting with
                                    // 'Workflow[' never counts as an ACL or document set field.
                                    // The ACL test is case-sensitive and takes any name beginning
                                    // with 'Document ACL', so several ACL fields add their
                                    // permissions together.
                                    if (field.Name.StartsWith("Workflow[", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        workflow_fields.Add(field);
                                    }
                                    else if(field.Name.StartsWith(DOCUMENT_ACL))
                                    {
                                        context.Logger.LogInformation("Extracting permission items from field: " + field.Name);
                                        IEnumerable<DocumentPermission> doc_perm = ExtractDocumentPermissionsFromString(field.Value);
                                        document_permissions.AddRange(doc_perm);
                                    }
                                    else if (field.Name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        document_set_metadata_fields.Add(field);
                                    }
                                    else
                                    {
                                        // Every other name, including arbitrary names the user
                                        // typed, becomes document metadata formatted by
                                        // FormatUploadTargetFields.
                                        metadata_fields.Add(field);
                                    }
                                    break;
                            }
                        }
                    }

                    // Parse the upload fields for workflows
                    context.Logger.LogInformation("Parsing workflow upload fields");
                    // Workflow field values go through FormatUploadFieldValue here. An unparsable
                    // date on a workflow field throws, and the general catch ends the upload
                    // before anything is written.
                    workflows.AddRange(ParseWorkflowFields(workflow_fields, context.Logger));

                    // Get the complete folder URL (required when the user only provides a partial used, which is appended to the server URL)
                    if (!Regex.IsMatch(target_url.ToLower(), "^https?://")) target_url = SPHelper.UrlJoin(connection.SiteUrl, target_url);

                    // new Uri throws UriFormatException for a malformed URL, which the general
                    // catch reports as Failed.
                    var target_folder_uri = new Uri(target_url);
                    var document_library = connection.DocumentLibraryFromURL(target_folder_uri.AbsoluteUri);
                    if (document_library is null)
                    {
                        context.Logger.LogWarning($"Could not find a document library containing folder '{target_url}'");
                        return new ActionResult(StatusCodes.Failed, $"Could not find a document library containing folder '{target_url}'");
                    }
                    context.Logger.LogDebug($"Document library ID is '{document_library.Id}'");

                    string target_folder_path;
                    bool to_document_set;
                    bool document_found;
                    // If replacing an existing version, change the document to be the parent (set or folder)
                    if (field_method == DocumentUploadMethods.Overwrite)
                    {
                        target_folder_path = target_url.Substring(0, target_url.LastIndexOf('/'));
                        to_document_set = true;
                        document_found = connection.TryGetDocumentInfo(document_library.Id, target_url, out _);
                    }
                    else if (connection.TryGetDocumentInfo(document_library.Id, target_url, out _))
                    {
                        target_folder_path = target_url.Substring(0, target_url.LastIndexOf('/'));
                        to_document_set = true;
                        document_found = true;
                    }
                    else
                    {
                        target_folder_path = target_url;
                        to_document_set = false;
                        document_found = false;
                    }

                    // Folder and document set checks run unless the target URL names an existing
                    // document. With DocumentToReplace set but not found, this branch runs on the
                    // document's parent folder.
                    if (!(to_document_set && document_found))   // Skip folders checks when replacing a document
                    {
                        // Checks or creates the folder. The folder reference is added only when
                        // bypassing the upload, because otherwise the document reference is added
                        // after a successful upload. target_url has no file name yet at this
                        // point.
                        ActionResult target_folder_result = EnsureDocumentFolder(context, connection, target_folder_path, settings.CreateMissingFolders);
                        if (target_folder_result.Status == StatusCodes.Successful)
                        {
                            if (settings.BypassDocumentUpload)
                            {
                                document_references.Add("DOCFOLDERID", "Document Folder URL", target_url, target_url, target_url, DocumentReferenceTypes.Href);
                            }
                        }
                        else
                        {
                            return target_folder_result;
                        }

                        // A document set is created only when the target is a folder, not an
                        // existing document. Its URL becomes the folder joined with the set name,
                        // such as '.../Reports' plus 'Case42' giving '.../Reports/Case42'.
                        // target_url follows it so the document goes inside the set.
                        if (is_document_set && !to_document_set)
                        {
                            target_folder_path = SPHelper.UrlJoin(target_folder_path, document_set);
                            target_url = target_folder_path;
                            target_folder_result = EnsureDocumentSet(context, connection, target_folder_path, document_set, document_set_content_type, document_set_metadata_fields);
                            if (target_folder_result.Status == StatusCodes.Successful)
                            {
                                if (settings.BypassDocumentUpload)
                                {
                                    document_references.Add("DOCSETID", "Document Set URL", target_folder_path, target_folder_path, target_folder_path, DocumentReferenceTypes.Href);
                                }
                            }
                            else
                            {
                                return target_folder_result;
                            }
                        }
                    }

                    // Upload the document
                    if (!settings.BypassDocumentUpload)
                    {
                        // The file name comes from the local document path only when the target is
                        // a folder. When a document URL was given, the upload keeps that URL's own
                        // name.
                        if (!to_document_set)
                        {
                            string current_filename = Path.GetFileName(document_path);
                            // Ensure the document name is valid - https://technet.microsoft.com/en-us/library/cc262787.aspx#invalid
                            if (!SPHelper.IsDocumentNameValid(current_filename))
                            {
                                context.Logger.LogWarning("Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                                return new ActionResult(StatusCodes.Failed, "Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                            }

                            target_url = SPHelper.UrlJoin(target_url, current_filename);
                            context.Logger.LogDebug($"Using document url '{target_url}'");
                        }

                        // With Abort Upload, the final document URL must not exist yet. With Abort
                        // Upload in Overwrite mode, an existing target therefore fails here. With
                        // New Version nothing is checked, and the upload is left to handle an
                        // existing file.
                        if (settings.NamingConflictAction == NamingConflictActions.AbortUpload)
                        {
                            if (connection.TryGetDocumentInfo(document_library.Id, target_url, out _))
                            {
                                context.Logger.LogWarning($"Cannot upload to {target_url}, a document already exists with the same name");
                                return new ActionResult(StatusCodes.Failed, $"Cannot upload to {target_url}, a document already exists with the same name");
                            }
                        }

                        // Metadata is formatted before the upload, so a bad date stops the action
                        // before the file is written and no cleanup is needed.
                        var format_result = FormatUploadTargetFields(context, metadata_fields, out List<MetadataField> document_fields, out string format_error_message);
                        if (!format_result)
                        {
                            context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                            return new ActionResult(StatusCodes.Failed, format_error_message);
                        }

                        var upload_options = new UploadDocumentOptions()
                        {
                            ContentType = content_type,
                            Fields = document_fields,
                            Permissions = document_permissions
                        };

                        var errors = new List<string>();
                        // UploadDocument reports whether the file existed before. That flag later
                        // decides whether a failed label or workflow step deletes the file.
                        var upload_result = connection.UploadDocument(document_path, target_url, upload_options, field_method,
                            out SPFile uploaded_document, out bool is_existing_document, out string uploader_error);
                        // An upload failure skips the label and workflow steps, because each is
                        // guarded by upload_result, and goes to cleanup with the uploader's error.
                        if (!upload_result) errors.Add(uploader_error);

                        if (upload_result)
                        {
                            if (retention_label != null)
                            {
                                // The label is applied after the upload, so a failure here leaves
                                // the file uploaded unless it is a new file, which is deleted below.
                                var set_retention_label_result = connection.SetRetentionLabel(uploaded_document, retention_label);
                                if (!set_retention_label_result.Succeeded)
                                {
                                    errors.Add($"Apply retention label failed. Error={set_retention_label_result.ErrorMessage}");
                                    upload_result = false;
                                }
                            }
                        }

                        if (upload_result)
                        {
                            // Workflows start in list order. The loop condition tests
                            // upload_result, so the first failure stops the remaining workflows
                            // from starting. A workflow with no name counts as success and is
                            // skipped by StartWorkflow.
                            for (int i = 0; upload_result && i < workflows.Count; i++)
                            {
                                upload_result = StartWorkflow(context, connection, workflows[i], uploaded_document, content_type, out string error_message);
                                if (!upload_result) errors.Add(error_message);
                            }
                        }

                        if (upload_result)
                        {
                            // Add document reference
                            document_references.Add("DOCID", "Document URL", uploaded_document.Url, uploaded_document.Url, uploaded_document.Url, DocumentReferenceTypes.URL);

                            // Exit action with success
                            return new ActionResult(StatusCodes.Successful, null);
                        }
                        else
                        {
                            // A failed label or workflow step deletes the file only when the
                            // upload created it; a document that already existed keeps its earlier
                            // versions. A failed delete adds its own error.
                            if (!is_existing_document)
                            {
                                // Remove the file that was uploaded.
                                if (!connection.DeleteDocument(target_url, out string error))
                                {
                                    errors.Add(error);
                                }
                            }

                            // There was a problem uploading the document
                            return new ActionResult(StatusCodes.Failed, errors);
                        }
                    }
                    else
                    {
                        // Exit action with success
                        return new ActionResult(StatusCodes.Successful, null);
                    }
                }
            }
            catch (ConnectionException ex)
            {
                // Return the pre-determined status code
                return new ActionResult(ex.StatusCode, ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Failed, "UploadDocumentAsync Ex: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Creates the set only when no folder exists at its URL. An existing set or folder there
        /// is accepted as is, and in that case the document set metadata fields are neither
        /// formatted nor applied.
        /// </summary>
        private ActionResult EnsureDocumentSet(IContext context, SharePointClient connection, string document_set_url, string document_set, string document_set_content_type, List<ITargetField> document_set_metadata_fields)
        {
            if (!connection.DocumentFolderExists(document_set_url))
            {
                context.Logger.LogInformation($"Creating DocumentSet: Url='{document_set_url}', ContentType='{document_set_content_type}'");

                // Bad values such as unparsable dates are rejected; the formatted fields are
                // passed as the set's fields when it is created.
                var formatted_fields_result = FormatUploadTargetFields(context, document_set_metadata_fields, out List<MetadataField> document_set_fields, out string formatted_fields_error);
                if (!formatted_fields_result)
                {
                    context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                    return new ActionResult(StatusCodes.Failed, formatted_fields_error);
                }

                var create_result = connection.CreateDocumentSet(document_set_url, document_set_content_type, document_set_fields);
                if (!create_result)
                {
                    context.Logger.LogWarning("Could not create/verify the destination documentset: '" + document_set_url + "'");
                    return new ActionResult(StatusCodes.Failed, "Could not create/verify the destination documentset: '" + document_set_url + "'");
                }
                context.Logger.LogInformation("DocumentSet creation succeeded.");
            }

            return new ActionResult(StatusCodes.Successful, null);
        }

        /// <summary>
        /// A missing folder fails at once when creating folders is turned off. Otherwise
        /// CreateFolders is asked to build the path, and a false result from it is reported as
        /// Failed.
        /// </summary>
        private ActionResult EnsureDocumentFolder(IContext context, SharePointClient connection, string target_url, bool create_missing_folders)
        {
            if (!connection.DocumentFolderExists(target_url))
            {
                if (!create_missing_folders)
                {
                    context.Logger.LogWarning("SharePoint folder does not exist: '" + target_url + "'");
                    return new ActionResult(StatusCodes.Failed, "SharePoint folder does not exist: '" + target_url + "'");
                }

                context.Logger.LogInformation("Creating folder '" + target_url + "'");
                var create_result = connection.CreateFolders(target_url);
                if (!create_result)
                {
                    context.Logger.LogWarning("Could not create/verify the destination folder: '" + target_url + "'");
                    return new ActionResult(StatusCodes.Failed, "Could not create/verify the destination folder: '" + target_url + "'");
                }
                context.Logger.LogInformation("Folder creation succeeded.");
            }

            return new ActionResult(StatusCodes.Successful, null);
        }

        /// <summary>
        /// Reads name, type, version and initiation parameters from a parsed workflow and starts it
        /// as an SP 2010 or SP 2013 workflow. A workflow with no name returns true so the caller's
        /// loop moves on. Exceptions become false with a message, so the caller treats them like
        /// any other failed start.
        /// </summary>
        private bool StartWorkflow(IContext context, SharePointClient connection, Model.Workflow workflow, SPFile document_info, string content_type, out string error_message)
        {
            string sStatus;
            var name = "";
            error_message = null;

            try
            {
                if (workflow.FieldValues.ContainsKey(Model.WorkflowFields.Name))
                {
                    name = (string)workflow.FieldValues[Model.WorkflowFields.Name];
                }

                if (string.IsNullOrEmpty(name))
                {
                    context.Logger.LogDebug("Skipping workflow, no name was supplied");
                    return true;
                }

                // The association type defaults to List. TryGetValue must assign its out value
                // even when parsing fails, so List is set again explicitly after an unparsable
                // type.
                var type = WorkflowAssociationTypes.List;
                if (workflow.FieldValues.ContainsKey(Model.WorkflowFields.Type))
                {
                    var workflow_type = (string)workflow.FieldValues[Model.WorkflowFields.Type];
                    if (!string.IsNullOrEmpty(workflow_type) && !EnumUtil.TryGetValue<WorkflowAssociationTypes>(workflow_type, out type))
                    {
                        context.Logger.LogWarning("Unable to parse workflow type '" + workflow_type + "', defaulting to 'List'");
                        type = WorkflowAssociationTypes.List;
                    }
                }

                // Only the text '2013', in any letter case, selects the 2013 path. A missing,
                // empty, null or any other version value uses the 2010 path.
                var sp2010_worflow = true;
                if (workflow.FieldValues.ContainsKey(Model.WorkflowFields.Version))
                {
                    sp2010_worflow = !string.Equals((string)workflow.FieldValues[Model.WorkflowFields.Version] ?? string.Empty, "2013", StringComparison.CurrentCultureIgnoreCase);
                }

                // A parameter is kept only with a non-blank name and a non-null value. Two
                // parameters with the same name make Dictionary.Add throw, and the catch turns
                // that into a failed start.
                var initiation_parameters = new Dictionary<string, object>();
                if (workflow.InitiationParameters != null)
                {
                    foreach (var initiation_parameter in workflow.InitiationParameters)
                    {
                        var key = "";
                        object value = null;
                        if (initiation_parameter.FieldValues.ContainsKey(Model.InitiationParameterFields.Name))
                        {
                            key = (string)initiation_parameter.FieldValues[Model.InitiationParameterFields.Name];
                        }
                        if (initiation_parameter.FieldValues.ContainsKey(Model.InitiationParameterFields.Value))
                        {
                            value = initiation_parameter.FieldValues[Model.InitiationParameterFields.Value];
                        }

                        if (!string.IsNullOrWhiteSpace(key) && value != null)
                        {
                            context.Logger.LogInformation($"Adding workflow initiation parameter '{key}' = '{value}'");
                            initiation_parameters.Add(key, value);
                        }
                    }
                }

                if (sp2010_worflow)
                {
                    context.Logger.LogDebug("Attempting start SP 2010 workflow: " + name);
                    if (!connection.StartSP2010Workflow(document_info, type, name, content_type, initiation_parameters, out sStatus))
                    {
                        error_message = "Start 2010 workflow '" + name + "' failed.\n\nError = " + sStatus;
                        return false;
                    }
                }
                else
                {
                    context.Logger.LogDebug("Attempting start SP 2013 workflow: " + name);
                    if (!connection.StartSP2013Workflow(document_info, type, name, content_type, initiation_parameters, out sStatus))
                    {
                        error_message = "Start 2013 workflow '" + name + "' failed.\n\nError = " + sStatus;
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                error_message = "Start workflow '" + name + "' failed. Error = " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Converts fields to MetadataField, skipping ignored ones and removing the document set
        /// prefix from names. The first field whose value cannot be formatted makes the method
        /// return false with that message. Both callers then return Failed and discard the partly
        /// filled list.
        /// </summary>
        private bool FormatUploadTargetFields(IContext context, IEnumerable<ITargetField> upload_fields, out List<MetadataField> formatted_fields, out string error_message)
        {
            formatted_fields = new List<MetadataField>();

            foreach (var upload_field in upload_fields)
            {
                if (!upload_field.IsIgnored)
                {
                    try
                    {
                        var name = upload_field.Name;
                        if (name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // For example, 'DocumentSet:Fields:Project' becomes 'Project',
                            // matching the column name SharePoint expects.
                            name = name.Replace(DOCUMENT_SET_FIELD_PREFIX, "");
                        }
                        var formatted_value = FormatUploadFieldValue(upload_field);

                        context.Logger.LogDebug($"Adding metadata field: Name='{name}'; FormattedValue='{formatted_value}'");
                        formatted_fields.Add(new MetadataField(name, upload_field.SelectedType, formatted_value));
                    }
                    catch (Exception ex)
                    {
                        context.Logger.LogWarning(ex, ex.ToString());
                        error_message = ex.Message;
                        return false;
                    }
                }
            }

            error_message = null;
            return true;
        }

        /// <summary>
        /// Only Date and Date &amp; Time values change. They are parsed by DateTime.TryParse under
        /// the current culture and rewritten in the sortable 's' pattern, yyyy-MM-ddTHH:mm:ss,
        /// without a time zone. Empty values and other types pass through unchanged, and an
        /// unparsable date throws.
        /// </summary>
        private static string FormatUploadFieldValue(ITargetField upload_field)
        {
            // Get field values
            var value = upload_field.Value;

            // Perform field value conversion/formatting
            if (!string.IsNullOrEmpty(value))
            {
                // Date fields require special conversion to SharePoint formatting.
                if (upload_field.SelectedType == "Date" || upload_field.SelectedType == "Date & Time")
                {
                    if (DateTime.TryParse(value, out DateTime date_info))
                    {
                        value = date_info.ToString("s");
                    }
                    else
                    {
                        throw new Exception("Unable to parse date value. Please ensure the date value is correctly formatted");
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Splits the legacy text on ' || ', with spaces, into workflows indexed from 0. Each item
        /// is either 'Name' or 'Type::Name', split at the first '::' only. For example,
        /// 'List::Approve || Review' gives workflow 0 with type List and name Approve, and workflow
        /// 1 named Review. Null input gives an empty list.
        /// </summary>
        private static List<Model.Workflow> ParseRunWorkflowFieldValue(string upload_field_value, ILogger logger)
        {
            var workflows = new List<Model.Workflow>();
            var items = upload_field_value?.Split(new[] { " || " }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();

            for (int i = 0; i < items.Length; i++)
            {
                workflows.Add(new Model.Workflow(i, logger));
                var elements = items[i].Split(new[] { "::" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (elements.Length == 1)
                {
                    workflows[i].AddFieldValue(Model.WorkflowFields.Name, RUN_WORKFLOW, elements[0], elements[0]);
                }
                if (elements.Length > 1)
                {
                    workflows[i].AddFieldValue(Model.WorkflowFields.Type, RUN_WORKFLOW, elements[0], elements[0]);
                    workflows[i].AddFieldValue(Model.WorkflowFields.Name, RUN_WORKFLOW, elements[1], elements[1]);
                }
            }

            return workflows;
        }

        /// <summary>
        /// Each field name is split on ':' into a queue of keys. Fields whose first key matches,
        /// such as 'Workflow[1]', form one workflow, and the remaining keys are left in the queue
        /// for Workflow.Parse. The workflow index is taken from that first key by the utility.
        /// </summary>
        private static List<Model.Workflow> ParseWorkflowFields(IEnumerable<ITargetField> upload_fields, ILogger logger)
        {
            var field_values = new List<Model.FieldValue>();
            foreach (var field in upload_fields)
            {
                field_values.Add(new Model.FieldValue()
                {
                    FieldName = field.Name,
                    Keys = new Queue<string>(field.Name.Split(FIELD_NAME_DELIMITER)),
                    RawValue = field.Value,
                    Value = FormatUploadFieldValue(field)
                });
            }
            // The key selector dequeues, so it changes each queue. ToList runs it once per field.
            // Enumerating the grouping a second time would dequeue again and group by the next
            // key.
            var grouped_field_values = field_values.GroupBy(field => field.Keys.Dequeue()).ToList();

            var workflows = new List<Model.Workflow>();
            foreach (var group in grouped_field_values)
            {
                var index = FieldValueUtility.NumberFromKey(group.Key);
                workflows.Add(Model.Workflow.Parse(index, group.ToList(), logger));
            }

            return workflows;
        }

        /// <summary>
        /// Splits on '||' into items that alternate between a user and that user's comma-separated
        /// permissions. For example, 'UserA||Read||UserB||Read,Edit' gives UserA with Read and
        /// UserB with Read and Edit. A trailing user with no permission item after it is dropped.
        /// </summary>
        private static IEnumerable<DocumentPermission> ExtractDocumentPermissionsFromString(string input_value)
        {
            List<DocumentPermission> document_permissions = new List<DocumentPermission>();

            if (!string.IsNullOrWhiteSpace(input_value))
            {
                string[] user_permissions = input_value.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);

                // Odd strings contain the users, even strings contain permissions
                int user_index = 0;
                for (int i = 1; i < user_permissions.Length; i = i + 2)
                {
                    string[] acl_permissions = user_permissions[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    document_permissions.Add(new DocumentPermission(user_permissions[user_index], acl_permissions));
                    user_index = user_index + 2;
                }
            }

            return document_permissions;
        }

        private static string CompletePartialSharePointFolderUrl(IContext context, SharePointClient connection, string partial_folder_url)
        {
            if (string.IsNullOrWhiteSpace(partial_folder_url))
            {
                context.Logger.LogInformation("Using SharePoint Server URL, partial folder URL is blank");
                return connection.SiteUrl;
            }
            else if (!Regex.IsMatch(partial_folder_url, "^https?://", RegexOptions.IgnoreCase))
            {
                context.Logger.LogInformation("Completing partial SharePoint folder URL: " + partial_folder_url);
                return SPHelper.UrlJoin(connection.SiteUrl, partial_folder_url);
            }
            else
            {
                return partial_folder_url;
            }

        }
    }
}
