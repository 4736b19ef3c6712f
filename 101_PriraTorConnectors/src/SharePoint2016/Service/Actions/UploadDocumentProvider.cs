/*
 * Implements a SharePoint upload action that defines its settings and fields, then uploads one
 * document with metadata, permissions, optional document-set creation and workflows. Settings come
 * from SettingDefinitions and are read back by LoadSettings. GetBuiltinUploadFieldsAsync and
 * GetCustomUploadFieldsAsync publish the field names that UploadDocumentAsync later routes by
 * name. UploadDocumentAsync sorts incoming fields into destination, document-set, permission,
 * workflow and metadata groups, resolves the target URL, ensures folders and document sets exist,
 * uploads, and starts workflows in order. If a new document was created and a later step fails, it
 * deletes the document. Every public action opens its own connection through the shared Connector
 * and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Client.Model;
using PriraTor.Connectors.SharePoint2016.Client.Utility;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint2016.Library.Workflow;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Service.Actions
{
    /// <summary>
    /// Holds no per-upload state; each call builds its own locals, so the same instance can serve
    /// repeated calls.
    /// </summary>
    internal class UploadDocumentProvider : IUpload
    {
        /// <summary>
        /// Factory for SharePointClient connections, used by both public actions that talk to the
        /// server.
        /// </summary>
        private readonly Connector _connector;

        public UploadDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        #region Constants

        /// <summary>
        /// These names are compared exactly in the switch of UploadDocumentAsync, so a renamed
        /// constant must match the name published in GetBuiltinUploadFieldsAsync.
        /// </summary>
        private const string FOLDER = "Folder";

        private const string DOCUMENT_TO_REPLACE = "DocumentToReplace";

        private const string DOCUMENT_SET = "DocumentSet";

        private const string DOCUMENT_SET_CONTENT_TYPE = "Document Set Content Type";

        private const string CONTENT_TYPE = "ContentType";

        private const string TITLE = "Title";

        private const string DOCUMENT_ACL = "Document ACL";

        private const string RUN_WORKFLOW = "RunWorkflow";

        /// <summary>
        /// Joins and splits hierarchical field names, for example "Workflow[1]" and a property
        /// description joined as "Workflow[1]:&lt;description&gt;"; ParseWorkflowFields splits on
        /// the same character.
        /// </summary>
        private const char FIELD_NAME_DELIMITER = ':';

        /// <summary>
        /// Marks custom fields that belong to the document set rather than the document, for
        /// example column "Client" becomes "DocumentSet:Fields:Client"; the prefix is stripped
        /// again before values go to SharePoint.
        /// </summary>
        private const string DOCUMENT_SET_FIELD_PREFIX = "DocumentSet:Fields:";

        #endregion

        #region Settings

        /// <summary>
        /// Setting keys shared by SettingDefinitions and LoadSettings; a key changed in one place
        /// and not the other breaks settings lookup.
        /// </summary>
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";

        private const string NAMING_CONFLICT_ACTION = "NamingConflictAction";

        private const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";

        /// <summary>
        /// The list choices shown to the user; the strings are matched exactly and case-sensitively
        /// by NamingConflictActionFromName, so any new choice needs a matching case there.
        /// </summary>
        private static readonly string[] NAMING_CONFLICT_ACTIONS = new[] {
            NAMING_CONFLICT_ACTION_NEW_VERSION,
            NAMING_CONFLICT_ACTION_ABORT_UPLOAD,
            };

        private const string NAMING_CONFLICT_ACTION_NEW_VERSION = "New Version";

        private const string NAMING_CONFLICT_ACTION_ABORT_UPLOAD = "Abort Upload";

        #endregion

        /// <summary>
        /// Registers three settings with their defaults: folders are created when missing,
        /// conflicts add a new version, and the document is uploaded rather than bypassed.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", "Uncheck this option to prevent upload from creating missing sub folders", trueStringValue: "true", falseStringValue: "false", @checked: true);

            upload_settings.AddListSetting(NAMING_CONFLICT_ACTION, "Naming Conflict Action", "Select the action to use for document naming conflicts. Use New Version to upload a new version to the existing document, or Abort Upload to abort the upload and show an error", selected_value: NAMING_CONFLICT_ACTION_NEW_VERSION, list_setting_values: NAMING_CONFLICT_ACTIONS);

            upload_settings.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Check this option to only upload Document Set Metadata only", trueStringValue: "true", falseStringValue: "false", @checked: false);

            return true;
        }

        /// <summary>
        /// Converts the raw settings into a typed object; an unrecognised conflict action makes
        /// NamingConflictActionFromName throw, which UploadDocumentAsync reports through its
        /// general catch.
        /// </summary>
        private static UploadDocumentProviderSettings LoadSettings(ISettings action_settings)
        {
            var upload_settings = new UploadDocumentProviderSettings()
            {
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked,

                NamingConflictAction = NamingConflictActionFromName(action_settings[NAMING_CONFLICT_ACTION].Value),

                BypassDocumentUpload = action_settings[BYPASS_DOCUMENT_UPLOAD].Checked,
            };

            return upload_settings;
        }

        /// <summary>
        /// Exact, case-sensitive mapping from the stored list value to the enum; for example "new
        /// version" in lower case is rejected with an ArgumentException.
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

        /// <summary>
        /// Every data type SPHelper knows, offered where a field can take any type.
        /// </summary>
        private readonly string[] ALL_FIELD_TYPES = SPHelper.AllDataTypes;

        private readonly string[] TEXT_FIELD_TYPES = new[] { "Text" };

        /// <summary>
        /// Columns that GetCustomUploadFieldsAsync never turns into custom fields; they are matched
        /// against the internal column Name, not DisplayName, and case is ignored.
        /// </summary>
        private readonly string[] RESERVED_COLUMNS = new[]
        {
            "ContentType",
            "SelectFilename", // Default column in a Document Set
            "FileLeafRef", // File Name
            "Title",
            "Created",
            "Modified",
            "Created By",
            "Modified By",
            "_dlc_DocId",
            "_dlc_DocIdUrl",
            "_dlc_DocIdPersistId",
        };

        /// <inheritdoc />
        public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Arbitrary names are allowed so that further entries such as "Workflow[2]:..." or
            // "DocumentSet:Fields:X" can be entered; UploadDocumentAsync recognises them by
            // prefix.
            upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Folder is the only builtin field declared as requiring a value; UploadDocumentAsync
            // resolves its destination from it, or from DocumentToReplace.
            upload_field_set.AddField(FOLDER, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, not_null: ValueRequiredTypes.NotNull);

            upload_field_set.AddField(DOCUMENT_TO_REPLACE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0);

            upload_field_set.AddField(DOCUMENT_SET, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0);

            upload_field_set.AddField(DOCUMENT_SET_CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0);

            upload_field_set.AddField(CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0);

            upload_field_set.AddField(TITLE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0);

            upload_field_set.AddField(DOCUMENT_ACL, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0);

            upload_field_set.AddField(RUN_WORKFLOW, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0);

            // Seeds one example workflow; names take the form "Workflow[1]:<property>", which
            // ParseWorkflowFields groups by the part before the first colon.
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", EnumUtil.GetDescription(WorkflowFields.Name)), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255);

            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", EnumUtil.GetDescription(WorkflowFields.Type)), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255);

            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", EnumUtil.GetDescription(WorkflowFields.Version)), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255);

            // Initiation parameters nest one level deeper, for example "Workflow[1]:Initiation
            // Parameter[1]:<property>".
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", EnumUtil.GetDescription(InitiationParameterFields.Name)), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255);

            // The parameter value accepts every data type, because FormatUploadFieldValue
            // reformats it by its selected type (dates become sortable strings).
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", EnumUtil.GetDescription(InitiationParameterFields.Value)), "", false, ALL_FIELD_TYPES, "Text", 0, 0);

            return new ActionResult(StatusCodes.OK, null);
        }

        /// <summary>
        /// Joins the parts with the delimiter, e.g. ("Workflow[1]", "Initiation Parameter[1]", "X")
        /// gives "Workflow[1]:Initiation Parameter[1]:X".
        /// </summary>
        private static string BuildUploadFieldName(params string[] parts)
        {
            return String.Join(FIELD_NAME_DELIMITER.ToString(), parts);
        }

        /// <inheritdoc />
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // Reads the columns of the chosen document content type, and optionally of a
            // document-set content type, from the target folder and adds each usable column as a
            // custom field.
            try
            {
                // Create a connection
                (StatusCodes status_code_attempt, SharePointClient connection, string error_message_attempt) = _connector.CreateConnection(context, connection_settings, client_authorisation);
                // A failed connection attempt is returned with its own status and message; nothing
                // is added to custom_fields.
                if (status_code_attempt != StatusCodes.OK) return new ActionResult(status_code_attempt, error_message_attempt);

                using (connection)
                {
                    string folder_url = current_field_set.Fields[FOLDER].Value;
                    string content_type = current_field_set.Fields[CONTENT_TYPE].Value;

                    // Both values are read from the current field set, so they must already hold
                    // literal text; a blank value means no content type lookup is possible.
                    if (String.IsNullOrWhiteSpace(folder_url) || String.IsNullOrWhiteSpace(content_type))
                    {
                        context.Logger.LogWarning("The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                        return new ActionResult(StatusCodes.Error, "The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                    }

                    // All the content types contained in folder.
                    //
                    var content_types = connection.GetContentTypes(folder_url);

                    // Content type of current upload document.
                    var document_content_type = content_types.Find(content_type);

                    // A name that does not match any content type in the folder ends the call with
                    // an error before any field is added.
                    if (document_content_type == null)
                    {
                        context.Logger.LogWarning($"Could not find content type '{content_type}'.");
                        return new ActionResult(StatusCodes.Error, $"Could not find content type '{content_type}'.");
                    }

                    // Each column passes three filters in order: reserved name, hidden, then
                    // unsupported type; only columns that pass all three become fields.
                    foreach (SPColumn column in document_content_type.Columns)
                    {
                        if (RESERVED_COLUMNS.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
                        {
                            context.Logger.LogInformation($"Skipping reserved column '{column.DisplayName}', type '{column.SharePointType}'");
                            continue;
                        }

                        if (column.IsHidden)
                        {
                            context.Logger.LogInformation($"Skipping hidden column '{column.DisplayName}', type '{column.SharePointType}'");
                            continue;
                        }

                        if (column.IsUnsupportedType)
                        {
                            context.Logger.LogInformation($"Skipping unsupported column '{column.DisplayName}', type '{column.SharePointType}'");
                            continue;
                        }

                        context.Logger.LogInformation($"Adding field '{column.DisplayName}', type '{column.SharePointType}'");

                        // The plugin type is offered as the only selectable type and as the
                        // default; a required column maps to NotNull, any other to Null.
                        string[] selected_file_types = new[] { column.PluginType };
                        var required = column.Required ? ValueRequiredTypes.NotNull : ValueRequiredTypes.Null;

                        // Existing entries are kept as they are, so running this again does not
                        // duplicate or overwrite fields already present.
                        if (!custom_fields.Contains(column.Name))
                            custom_fields.AddField(column.Name, column.DefaultValue, column.HasDefaultValue, selected_file_types, column.PluginType, column.MaxLength, column.MaxLength, required);
                    }

                    // Identify the document set content type.
                    //
                    var document_set_content_type_name = current_field_set.Fields[DOCUMENT_SET_CONTENT_TYPE].Value;
                    // When no document-set content type is found, no document-set fields are added
                    // and the call still succeeds.
                    var document_set_content_type = content_types.Find(document_set_content_type_name);

                    if (document_set_content_type != null)
                    {
                        // Same filters as for the document columns, but each accepted name is
                        // prefixed so UploadDocumentAsync can send it to the document set instead
                        // of the document.
                        foreach (SPColumn column in document_set_content_type.Columns)
                        {
                            if (RESERVED_COLUMNS.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
                            {
                                context.Logger.LogInformation($"Skipping reserved column '{column.DisplayName}', type '{column.SharePointType}'");
                                continue;
                            }

                            if (column.IsHidden)
                            {
                                context.Logger.LogInformation($"Skipping hidden column '{column.DisplayName}', type '{column.SharePointType}'");
                                continue;
                            }

                            if (column.IsUnsupportedType)
                            {
                                context.Logger.LogInformation($"Skipping unsupported column '{column.DisplayName}', type '{column.SharePointType}'");
                                continue;
                            }

                            context.Logger.LogInformation($"Adding field '{column.DisplayName}', type '{column.SharePointType}'");

                            string[] selected_file_types = new[] { column.PluginType };
                            var required = column.Required ? ValueRequiredTypes.NotNull : ValueRequiredTypes.Null;

                            // Example: a set column "Matter" becomes "DocumentSet:Fields:Matter";
                            // the prefixed name is also what the duplicate check uses.
                            var document_set_field_name = DOCUMENT_SET_FIELD_PREFIX + column.Name;
                            if (!custom_fields.Contains(document_set_field_name))
                                custom_fields.AddField(document_set_field_name, column.DefaultValue, column.HasDefaultValue, selected_file_types, column.PluginType, column.MaxLength, column.MaxLength, required);
                        }
                    }

                    return new ActionResult(StatusCodes.OK, null);
                }
            }
            catch (ConnectionException ex)
            {
                // Connection failures keep their own status code and message and are not logged
                // here, unlike the general catch below.
                return new ActionResult(ex.StatusCode, ex.Message);
            }
            #region Catch - Exception Handling
            catch (Exception ex)
            {
                // Any other failure is logged in full and reported as a general error with the
                // method name prefixed to the message.
                context.Logger.LogWarning(ex, ex.ToString());

                return new ActionResult(StatusCodes.Error, "GetCustomUploadFieldsAsync Ex: " + ex.Message);
            }
            #endregion
        }

        /// <inheritdoc />
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            // Uploads one document: sorts the fields, resolves the target, ensures folders and an
            // optional document set, uploads with metadata and permissions, starts workflows, then
            // records document references.
            try
            {
                // Create a connection
                (StatusCodes status_code_attempt, SharePointClient connection, string error_message_attempt) = _connector.CreateConnection(context, connection_settings, client_authorisation);
                // When the connection cannot be made, nothing is uploaded and the attempt's status
                // is returned.
                if (status_code_attempt != StatusCodes.OK) return new ActionResult(status_code_attempt, error_message_attempt);

                using (connection)
                {
                    // Read first, so an invalid conflict action fails before any server changes
                    // are made.
                    var upload_settings_object = LoadSettings(upload_settings);

                    string destination_url = "";
                    string content_type = "";

                    string document_set = "";
                    string document_set_content_type = "";
                    // Set only when the DocumentSet field holds a non-blank value.
                    bool bUploadDocumentSet = false;

                    // Collects permissions from every field whose name starts with "Document ACL",
                    // across all such fields.
                    List<DocumentPermission> document_permissions = new();

                    var document_set_metadata_fields = new List<ITargetField>();
                    var document_metadata_fields = new List<ITargetField>();
                    var document_workflow_fields = new List<ITargetField>();
                    // Add is the default; only a non-blank DocumentToReplace switches to Replace.
                    var document_upload_method = DocumentUploadMethods.Add;
                    var workflows_to_start = new List<Workflow>();

                    // Process upload metadata fields
                    foreach (var field in upload_field_set.Fields)
                    {
                        // Blank fields are ignored entirely, so a blank DocumentToReplace does not
                        // change the upload method and a blank DocumentSet creates no set.
                        if (String.IsNullOrWhiteSpace(field.Value))
                        {
                            // Skip empty fields.
                            continue;
                        }
                        // Fields are handled in collection order; later fields overwrite earlier
                        // ones where both set the same variable.
                        switch (field.Name)
                        {
                            #region Destination Path

                            // Folder and DocumentToReplace both set the destination and method, so
                            // whichever comes later in the field order wins.
                            case FOLDER:
                                destination_url = field.Value;
                                document_upload_method = DocumentUploadMethods.Add;
                                break;

                            case DOCUMENT_TO_REPLACE:
                                destination_url = field.Value;
                                document_upload_method = DocumentUploadMethods.Replace;
                                break;

                            #endregion

                            #region Document Set

                            // The set name is later joined under the target folder to form the
                            // set's URL.
                            case DOCUMENT_SET:
                                document_set = field.Value;
                                bUploadDocumentSet = true;
                                break;

                            case DOCUMENT_SET_CONTENT_TYPE:
                                document_set_content_type = field.Value;
                                break;

                            #endregion

                            #region Content Type

                            case CONTENT_TYPE:
                                content_type = field.Value;
                                break;

                            #endregion

                            #region Run Workflow (Legacy)

                            // Legacy workflows are added during the loop, ahead of the structured
                            // Workflow[n] entries added after it, so they start first.
                            case RUN_WORKFLOW:
                                context.Logger.LogInformation("Parsing legacy workflow field");
                                workflows_to_start.AddRange(ParseRunWorkflowFieldValue(field.Value, context.Logger));
                                break;

                            #endregion

                            default:
                                // Checked before the other prefixes, so workflow fields never
                                // reach document metadata; the match ignores case.
                                if (field.Name.StartsWith("Workflow[", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    document_workflow_fields.Add(field);

                                    break;
                                }

                                // This prefix match is case-sensitive, unlike the workflow and
                                // document-set checks.
                                if (field.Name.StartsWith(DOCUMENT_ACL))
                                {
                                    context.Logger.LogInformation($"Extracting permission items from field: {field.Name}");

                                    var doc_permissions = ExtractDocumentPermissionsFromString(field.Value);

                                    document_permissions.AddRange(doc_permissions);
                                }
                                else if (field.Name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    document_set_metadata_fields.Add(field);
                                }
                                else
                                {
                                    // Everything else, including Title, becomes document metadata.
                                    document_metadata_fields.Add(field);
                                }

                                break;
                        }
                    }

                    // Structured workflow fields are parsed only once all fields are collected,
                    // because one workflow may span several fields.
                    context.Logger.LogInformation("Parsing workflow upload fields");
                    workflows_to_start.AddRange(ParseWorkflowFields(document_workflow_fields, context.Logger));

                    if (!Regex.IsMatch(destination_url.ToLower(), "^https?://"))
                    {
                        // Relative URL passed, fix it
                        destination_url = SPHelper.UrlJoin(connection.SiteUrl, destination_url);
                    }

                    // An unparseable URL throws here and is reported through the general catch.
                    var file_uri = new Uri(destination_url);
                    // The document library is looked up from the absolute URL; its Id is needed
                    // for every document lookup below.
                    var fileID = connection.DocumentLibraryFromURL(file_uri.AbsoluteUri);

                    if (fileID == null)
                    {
                        context.Logger.LogWarning($"Could not find a document library containing folder '{destination_url}'");
                        return new ActionResult(StatusCodes.Error, $"Could not find a document library containing folder '{destination_url}'");
                    }

                    context.Logger.LogDebug($"Document library ID is '{fileID.Id}'");

                    string target_url;
                    bool folder_exists;
                    bool document_exists;

                    SPFile document_info;
                    // Three cases decide what the destination names: in Replace mode it names a
                    // file; in Add mode it names a file only if a document already exists there,
                    // otherwise it names a folder.
                    if (document_upload_method == DocumentUploadMethods.Replace)
                    {
                        // The folder is everything before the last slash, e.g.
                        // ".../Docs/Cases/a.pdf" gives ".../Docs/Cases".
                        target_url = destination_url.Substring(0, destination_url.LastIndexOf('/'));
                        folder_exists = true;

                        document_exists = connection.TryGetDocumentInfo(fileID.Id, destination_url, out document_info);
                    }
                    else if (connection.TryGetDocumentInfo(fileID.Id, destination_url, out document_info))
                    {
                        target_url = destination_url.Substring(0, destination_url.LastIndexOf('/'));
                        folder_exists = true;
                        document_exists = true;
                    }
                    else
                    {
                        // The destination is a folder; the file name is appended later from
                        // document_path.
                        target_url = destination_url;
                        folder_exists = false;
                        document_exists = false;
                    }

                    // Skipped only when the destination names an existing file; a Replace target
                    // that does not yet exist still has its parent folder ensured.
                    if (!folder_exists || !document_exists)
                    {
                        context.Logger.LogDebug("Setting SharePoint document metadata");

                        // Ensure document folder exists
                        var folder_results = EnsureDocumentFolder(context, connection, target_url, upload_settings_object.CreateMissingFolders);

                        if (folder_results.Status == StatusCodes.OK)
                        {
                            // Create document reference if bypass upload.
                            //
                            if (upload_settings_object.BypassDocumentUpload)
                            {
                                document_references.Add("DOCFOLDERID",
                                    "Document Folder URL",
                                    destination_url,
                                    destination_url,
                                    destination_url,
                                    DocumentReferenceTypes.String);
                            }
                        }
                        else
                        {
                            return folder_results;
                        }

                        // The document set is created beneath target_url, and the document itself
                        // is then uploaded into the set.
                        if (bUploadDocumentSet)
                        {
                            // Support the creation of document set folders that might not yet exist
                            if (!folder_exists)
                            {
                                // Complete path with document set mapping if destination document is created.
                                //
                                target_url = SPHelper.UrlJoin(target_url, document_set);

                                var document_set_results = EnsureDocumentSet(context, connection, target_url, document_set, document_set_content_type, document_set_metadata_fields);

                                if (document_set_results.Status == StatusCodes.OK)
                                {
                                    // Redirects the upload into the set, so the file name is
                                    // appended to the set URL below.
                                    destination_url = target_url;

                                    // Create document reference if bypass upload.
                                    //
                                    if (upload_settings_object.BypassDocumentUpload)
                                    {
                                        document_references.Add("DOCSETID",
                                            "Document Set URL",
                                            target_url, // URL
                                            target_url, // Text
                                            target_url,
                                            DocumentReferenceTypes.String);
                                    }
                                }
                                else
                                {
                                    return document_set_results;
                                }
                            }
                        }
                    }

                    // Only upload document if not bypassed.
                    //
                    if (!upload_settings_object.BypassDocumentUpload)
                    {
                        // Only a folder destination needs the file name; a file destination is
                        // used as it stands.
                        if (!folder_exists)
                        {
                            // Append the file name if a file path was supplied
                            string document_name = Path.GetFileName(document_path);

                            // Check if supplied filename is allowed
                            if (!SPHelper.IsDocumentNameValid(document_name))
                            {
                                context.Logger.LogWarning("Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                                return new ActionResult(StatusCodes.Error, "Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                            }

                            // Existence is checked again for the full file URL; this result
                            // decides whether the file is deleted after a later failure.
                            destination_url = SPHelper.UrlJoin(destination_url, document_name);

                            document_exists = connection.TryGetDocumentInfo(fileID.Id, destination_url, out document_info);

                            context.Logger.LogDebug($"Using document url '{destination_url}'");
                        }

                        // This check also runs in Replace mode, so an existing replace target
                        // under Abort Upload ends the call with an error.
                        if (upload_settings_object.NamingConflictAction == NamingConflictActions.AbortUpload)
                        {
                            if (connection.TryGetDocumentInfo(fileID.Id, destination_url, out document_info))
                            {
                                context.Logger.LogWarning($"Cannot upload to {destination_url}, a document already exists with the same name");
                                return new ActionResult(StatusCodes.Error, $"Cannot upload to {destination_url}, a document already exists with the same name");
                            }
                        }

                        // Date values that cannot be parsed stop the upload here, before anything
                        // is sent.
                        if (!FormatUploadTargetFields(context, document_metadata_fields, out var formatted_metadata_fields, out var error_message))
                        {
                            context.Logger.LogWarning("Unable to format upload fields. Exiting upload");

                            return new ActionResult(StatusCodes.Error, error_message);
                        }

                        // Content type, metadata and permissions travel together in one upload
                        // call.
                        var upload_document_options = new UploadDocumentOptions
                        {
                            ContentType = content_type,
                            Fields = formatted_metadata_fields,
                            Permissions = document_permissions
                        };

                        var errors = new List<string>();

                        // Reports overall success, whether a document was written, and an error
                        // text.
                        var upload_succeeded = connection.UploadDocument(document_path, destination_url, upload_document_options, document_upload_method, out var uploaded_document_info, out var document_uploaded, out var uploaded_document_error);

                        if (upload_succeeded)
                        {
                            // Upload succeeded so now start any workflows

                            for (var workflow_index = 0; upload_succeeded && workflow_index < workflows_to_start.Count; ++workflow_index)
                            {
                                upload_succeeded = StartWorkflow(context, connection, workflows_to_start[workflow_index], uploaded_document_info, content_type, out var workflow_error);

                                if (!upload_succeeded)
                                {
                                    errors.Add(workflow_error);
                                }
                            }
                        }
                        else
                        {
                            errors.Add(uploaded_document_error);
                        }

                        // The reference is recorded only when the upload and every workflow
                        // succeeded, using the URL returned for the uploaded document.
                        if (upload_succeeded)
                        {
                            // Create Document Reference Record for:
                            // - ID
                            // - URL
                            //
                            document_references.Add("DOCID",
                                "Document URL",
                                uploaded_document_info.Url, // URL
                                uploaded_document_info.Url, // Text
                                uploaded_document_info.Url,
                                DocumentReferenceTypes.Url);

                            return new ActionResult(StatusCodes.OK, null);
                        }

                        // Clean up if the document was uploaded as a new document and there was an error
                        if (!document_exists)
                        {
                            if (!connection.DeleteDocument(destination_url, out var delete_document_error))
                            {
                                errors.Add(delete_document_error);
                            }
                        }

                        // Returns every collected message: the upload or workflow error, plus a
                        // delete error if cleanup also failed.
                        return new ActionResult(StatusCodes.Error, errors);
                    }

                    // Reached only in bypass mode, after the folder and optional document set have
                    // been ensured.
                    return new ActionResult(StatusCodes.OK, null);
                }
            }
            catch (ConnectionException ex)
            {
                return new ActionResult(ex.StatusCode, ex.Message);
            }
            #region Catch - Exception Handling
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                return new ActionResult(StatusCodes.Error, "UploadDocumentAsync Ex: " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Creates the set only when no folder exists at its URL, so metadata is applied at
        /// creation and an existing set is left unchanged.
        /// </summary>
        private ActionResult EnsureDocumentSet(IContext context, SharePointClient connection, string document_set_url, string document_set, string document_set_content_type, List<ITargetField> document_set_metadata_fields)
        {
            if (!connection.DocumentFolderExists(document_set_url))
            {
                context.Logger.LogInformation($"Creating DocumentSet: Url='{document_set_url}', ContentType='{document_set_content_type}'");

                List<MetadataField> formatted_metadata_fields;

                // Document-set field names have their prefix removed here, so SharePoint receives
                // the plain column names.
                if (!FormatUploadTargetFields(context, document_set_metadata_fields, out formatted_metadata_fields, out var error_message))
                {
                    context.Logger.LogWarning("Unable to format upload fields. Exiting upload");

                    return new ActionResult(StatusCodes.Error, error_message);
                }

                if (!connection.CreateDocumentSet(document_set_url, document_set_content_type, formatted_metadata_fields))
                {
                    context.Logger.LogWarning("Could not create/verify the destination documentset: '" + document_set_url + "'");
                    return new ActionResult(StatusCodes.Error, "Could not create/verify the destination documentset: '" + document_set_url + "'");
                }

                context.Logger.LogInformation("DocumentSet creation succeeded.");
            }

            return new ActionResult(StatusCodes.OK, null);
        }

        /// <summary>
        /// Returns OK when the folder exists; otherwise creates it only if the setting allows, and
        /// reports an error when creation is disabled or fails.
        /// </summary>
        private ActionResult EnsureDocumentFolder(IContext context, SharePointClient connection, string target_url, bool create_missing_folders)
        {
            if (!connection.DocumentFolderExists(target_url))
            {
                // Folder does not exist, may need to create it
                if (!create_missing_folders)
                {
                    context.Logger.LogWarning("SharePoint folder does not exist: '" + target_url + "'");
                    return new ActionResult(StatusCodes.Error, "SharePoint folder does not exist: '" + target_url + "'");
                }

                // Create any sub directories if required
                context.Logger.LogInformation("Creating folder '" + target_url + "'");

                // A single call creates the folder together with any missing parents.
                if (!connection.CreateFolders(target_url))
                {
                    context.Logger.LogWarning("Could not create/verify the destination folder: '" + target_url + "'");
                    return new ActionResult(StatusCodes.Error, "Could not create/verify the destination folder: '" + target_url + "'");
                }

                context.Logger.LogInformation("Folder creation succeeded.");
            }

            return  new ActionResult(StatusCodes.OK, null);
        }

        /// <summary>start an ad-hoc workflow</summary>
        /// <param name="content_type">The upload document's content type</param>
        /// <param name="error_message">A description of the error that occurred, including an inner exception if there was one.</param>
        /// <returns>true if successful, false if not</returns>
        private bool StartWorkflow(IContext context, SharePointClient connection, Workflow workflow, SPFile document_info, string content_type, out string error_message)
        {
            string error;
            string error2013;
            string workflowName = "";

            error_message = null;

            try
            {
                bool startWith2010 = true;
                Dictionary<string, object> initiationParameters = new Dictionary<string, object>();

                // A workflow without a name is skipped and counted as success, so it never stops
                // the remaining workflows.
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Name))
                {
                    workflowName = (string)workflow.FieldValues[WorkflowFields.Name];
                }

                if (String.IsNullOrEmpty(workflowName))
                {
                    context.Logger.LogDebug("Skipping workflow, no name was supplied");
                    return true;
                }

                // List is the default; a type that EnumUtil cannot parse falls back to List with a
                // warning instead of failing.
                var workflow_type = WorkflowAssociationTypes.List;
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Type))
                {
                    string specified_type = (string)workflow.FieldValues[WorkflowFields.Type];
                    if (string.IsNullOrEmpty(specified_type) == false && (EnumUtil.TryGetValue(specified_type, out workflow_type) == false))
                    {
                        context.Logger.LogWarning($"Unable to parse workflow type '{specified_type}', defaulting to 'List'");
                        workflow_type = WorkflowAssociationTypes.List;
                    }
                }

                startWith2010 = true;
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Version))
                {
                    // Only the text "2013", ignoring case, selects the 2013 engine; any other
                    // value, including null, empty or "2010", starts a 2010 workflow.
                    startWith2010 = String.Equals((string)workflow.FieldValues[WorkflowFields.Version] ?? string.Empty, "2013", StringComparison.CurrentCultureIgnoreCase) == false;
                }

                initiationParameters = new Dictionary<string, object>();
                if (workflow.InitiationParameters != null)
                {
                    foreach (Parameter parameter in workflow.InitiationParameters)
                    {
                        string name = "";
                        object value = null;

                        if (parameter.FieldValues.ContainsKey(InitiationParameterFields.Name))
                        {
                            name = (string)parameter.FieldValues[InitiationParameterFields.Name];
                        }

                        if (parameter.FieldValues.ContainsKey(InitiationParameterFields.Value))
                        {
                            value = parameter.FieldValues[InitiationParameterFields.Value];
                        }

                        // A parameter needs a non-blank name and a non-null value; incomplete
                        // parameters are dropped silently.
                        if (!string.IsNullOrWhiteSpace(name) && value != null)
                        {
                            context.Logger.LogInformation($"Adding workflow initiation parameter '{name}' = '{value}'");

                            // A repeated parameter name makes Add throw; the catch below turns
                            // that into a failed start.
                            initiationParameters.Add(name, value);
                        }
                    }
                }

                // The content type goes with the request to either engine; the error text of a
                // failed call is wrapped into error_message.
                if (startWith2010)
                {
                    context.Logger.LogDebug("Attempting start SP 2010 workflow: " + workflowName);

                    if (!connection.StartSP2010Workflow(document_info, workflow_type, workflowName, content_type, initiationParameters, out error))
                    {
                        error_message = $"Start 2010 workflow '{workflowName}' failed.\n\nError = {error}";
                        return false;
                    }
                }
                else
                {
                    context.Logger.LogDebug("Attempting start SP 2013 workflow: " + workflowName);

                    if (!connection.StartSP2013Workflow(document_info, workflow_type, workflowName, content_type, initiationParameters, out error2013))
                    {
                        error_message = $"Start 2013 workflow '{workflowName}' failed.\n\nError = {error2013}";
                        return false;
                    }
                }

                return true;
            }
            #region Catch - Exception Handling
            catch (Exception ex)
            {
                // Exceptions, such as a failed cast of a field value to string, are logged and
                // reported as a failed start rather than thrown.
                context.Logger.LogWarning(ex, ex.ToString());

                error_message = $"Start workflow '{workflowName}' failed. Error = {ex.Message}";
                return false;
            }
            #endregion
        }

        /// <summary>
        /// Turns target fields into MetadataField items, returning false with the first error and
        /// leaving formatted_fields partly filled.
        /// </summary>
        private bool FormatUploadTargetFields(IContext context, IEnumerable<ITargetField> upload_fields, out List<MetadataField> formatted_fields, out string error_message)
        {
            formatted_fields = new List<MetadataField>();

            // First build metadata to be applied to the file after successful upload
            foreach (var upload_field in upload_fields)
            {
                // Ignored fields are left out of the metadata sent to SharePoint.
                if (upload_field.IsIgnored)
                {
                    continue;
                }

                try
                {
                    var field_name = upload_field.Name;

                    // Example: "DocumentSet:Fields:Client" is sent as "Client".
                    if (field_name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                    {
                        field_name = field_name.Replace(DOCUMENT_SET_FIELD_PREFIX, "");
                    }

                    var field_value = FormatUploadFieldValue(upload_field);

                    context.Logger.LogDebug($"Adding metadata field: Name='{field_name}'; FormattedValue='{field_value}'");

                    formatted_fields.Add(new MetadataField(field_name, upload_field.SelectedType, field_value));
                }
                catch (Exception ex)
                {
                    context.Logger.LogWarning(ex, ex.ToString());
                    error_message = ex.Message;

                    return false;
                }
            }

            error_message = null;
            return true;
        }

        /// <summary>
        /// Returns the value unchanged unless it is a non-empty Date or "Date &amp; Time" value,
        /// which is rewritten in sortable format.
        /// </summary>
        private static string FormatUploadFieldValue(ITargetField upload_field)
        {
            var return_value = upload_field.Value;

            if (!string.IsNullOrEmpty(return_value))
            {
                // For dates, parse and format in the manner that SharePoint expects:
                if (upload_field.SelectedType == "Date" || upload_field.SelectedType == "Date & Time")
                {
                    DateTime field_value_as_date_time;

                    // Parsing uses the current culture; "s" produces the pattern
                    // "yyyy-MM-ddTHH:mm:ss" with no time zone.
                    if (DateTime.TryParse(return_value, out field_value_as_date_time))
                    {
                        return_value = field_value_as_date_time.ToString("s");
                    }
                    else
                    {
                        // Thrown rather than returned, so callers without their own catch, such as
                        // ParseWorkflowFields, pass it up to UploadDocumentAsync.
                        throw new Exception("Unable to parse date value. Please ensure the date value is correctly formatted");
                    }
                }
            }

            return return_value;
        }

        /// <summary>Parse run_workflow_field_value into its components: name, type and initiation parameters.</summary>
        /// <param name="upload_field_value">Must be in the format "Name" or "Type::Name".</param>
        private static List<Workflow> ParseRunWorkflowFieldValue(string upload_field_value, ILogger logger)
        {
            var workflows = new List<Workflow>();
            // Workflows are separated by " || " with spaces; a null value yields an empty list.
            var workflow_specifications = upload_field_value?.Split(new[] { " || " }, StringSplitOptions.RemoveEmptyEntries) ?? new string[] { };

            for (var workflow_index = 0; workflow_index < workflow_specifications.Length; ++workflow_index)
            {
                // Indices are zero-based here, assigned in the order the specifications appear.
                var workflow = new Workflow(workflow_index, logger);
                workflows.Add(workflow);

                // Splits into at most two parts, so "List::Review" gives type "List" and name
                // "Review", while "Site::A::B" gives type "Site" and name "A::B".
                var name_and_type = workflow_specifications[workflow_index].Split(new[] { "::" }, 2, StringSplitOptions.RemoveEmptyEntries);
                // A specification without "::" is just the name, leaving the type to
                // StartWorkflow's List default.
                if (name_and_type.Length == 1)
                {
                    workflow.AddFieldValue(WorkflowFields.Name, RUN_WORKFLOW, to_parse: name_and_type[0], parsed_value: name_and_type[0]);
                }

                if (name_and_type.Length > 1)
                {
                    workflow.AddFieldValue(WorkflowFields.Type, RUN_WORKFLOW, to_parse: name_and_type[0], parsed_value: name_and_type[0]);
                    workflow.AddFieldValue(WorkflowFields.Name, RUN_WORKFLOW, to_parse: name_and_type[1], parsed_value: name_and_type[1]);
                }
            }

            return workflows;
        }

        /// <summary>
        /// Groups colon-delimited workflow field names by their first segment and lets
        /// Workflow.Parse build one workflow per group.
        /// </summary>
        private static List<Workflow> ParseWorkflowFields(IEnumerable<ITargetField> upload_fields, ILogger logger)
        {
            var field_values = new List<FieldValue>();

            // Build a flat collection of parsed workflow field values.
            //
            foreach (var field_obj in upload_fields)
            {
                // Each name is split into a queue of segments, and the value is formatted by type
                // now, so a bad date throws before any workflow is built.
                field_values.Add(new FieldValue()
                {
                    FieldName = field_obj.Name,
                    Keys = new Queue<string>(field_obj.Name.Split(FIELD_NAME_DELIMITER)),
                    RawValue = field_obj.Value,
                    Value = FormatUploadFieldValue(field_obj),
                });
            }

            // Group the collection by workflow, parameter and property.
            //
            var field_values_grouped = field_values.GroupBy(field => field.Keys.Dequeue())
                .ToList();

            // Create an object model from the grouped collection.
            //
            var workflows = new List<Workflow>();
            // The grouping key selector dequeued the first segment of each queue, so each group
            // now holds the remaining segments, e.g. "Initiation Parameter[1]" and the property
            // name; the list is materialised once so that dequeue happens only once per field.
            foreach (var grouping in field_values_grouped)
            {
                // The group key, such as "Workflow[1]", supplies the workflow number; groups
                // follow the order in which their keys first appear.
                var workflow_number = FieldValueUtility.NumberFromKey(grouping.Key);
                var workflow = Workflow.Parse(workflow_number, grouping.ToList(), logger);

                workflows.Add(workflow);
            }

            return workflows;
        }

        /// <summary>
        /// Reads alternating entries separated by "||": an entry, then a comma-separated user list.
        /// "P1||u1,u2||P2||u3" gives two permissions, P1 for u1 and u2, and P2 for u3.
        /// </summary>
        private static IEnumerable<DocumentPermission> ExtractDocumentPermissionsFromString(string input_value)
        {
            var document_permissions = new List<DocumentPermission>();

            if (!string.IsNullOrWhiteSpace(input_value))
            {
                // Empty entries are removed before pairing, so "P1||||u1" still pairs P1 with u1.
                string[] param_details = input_value.Split(new [] { "||" }, StringSplitOptions.RemoveEmptyEntries);

                int valueIndex = 0;
                
                // i walks the odd positions holding user lists; a trailing unpaired entry, as in
                // "P1||u1||P2", is ignored.
                for (int i = 1; i < param_details.Length; i = i+2)
                {
                    string[] users = param_details[i].Split(new [] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    // The even-position entry is passed as the first constructor argument and the
                    // split users as the second.
                    document_permissions.Add(new DocumentPermission(param_details[valueIndex], users));
                    valueIndex = valueIndex + 2;
                }
            }

            return document_permissions;
        }

        /// <summary>
        /// Builds a full folder URL from possibly partial input: blank gives the site URL, relative
        /// text is joined to the site URL, and absolute URLs come back unchanged.
        /// </summary>
        private static string CompletePartialSharePointFolderUrl(IContext context, SharePointClient connection, string partial_folder_url)
        {
            if (string.IsNullOrWhiteSpace(partial_folder_url))
            {
                context.Logger.LogInformation("Using SharePoint Server URL, partial folder URL is blank");

                return connection.SiteUrl;
            }

            if (!Regex.IsMatch(partial_folder_url, "^https?://", RegexOptions.IgnoreCase))
            {
                context.Logger.LogInformation("Completing partial SharePoint folder URL: " + partial_folder_url);

                return SPHelper.UrlJoin(connection.SiteUrl, partial_folder_url);
            }

            return partial_folder_url;
        }
    }
}
