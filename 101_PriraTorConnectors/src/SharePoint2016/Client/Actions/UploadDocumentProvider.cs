/*
 * Implements the SharePoint upload action for a connector SDK: it declares the action's settings
 * and built-in fields, discovers extra fields from a SharePoint content type, opens browse dialogs
 * for field values, and performs the upload itself. UploadDocument sorts the incoming field values
 * into destination, document set, permission, workflow and metadata groups. It then resolves a
 * relative URL against the connection's site URL and ensures the folder and optional document set
 * exist before uploading. Workflow values arrive either as one legacy RunWorkflow string or as
 * colon-delimited indexed fields such as Workflow[1]:..., and both forms become Workflow objects
 * started one at a time after a successful upload. The three methods that talk to SharePoint each
 * open their own connection through the shared Connector, and in those methods exceptions are
 * logged, shown to the user and turned into ActionResult.Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.SharePoint2016.Client.Model;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint2016.Client.Utility;
using PriraTor.Connectors.SharePoint2016.Forms;
using PriraTor.Connectors.SharePoint.Library;
using Workflow = PriraTor.Connectors.SharePoint2016.Client.Model.Workflow;

namespace PriraTor.Connectors.SharePoint2016.Client.Actions
{
    /// <summary>
    /// Holds no per-upload state: the only instance field set at construction is the connector, and
    /// the other members are constant names and lookup arrays, so everything gathered during one
    /// call lives in locals.
    /// </summary>
    internal class UploadDocumentProvider : IUploadDocument
    {
        /// <summary>
        /// Used by GetCustomUploadFields, BrowseStaticFieldValue and UploadDocument to open a
        /// SharePointClient from the connection settings; a false return from CreateConnection
        /// makes each of them return Error at once.
        /// </summary>
        private readonly Connector _connector;

        /// <summary>
        /// Names of the built-in fields added in GetBuiltinUploadFields; the switch statements in
        /// BrowseStaticFieldValue and UploadDocument match field names against these exact strings,
        /// so renaming one changes both the field shown and how its value is routed.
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
        /// Separator for hierarchical field names built by BuildUploadFieldName;
        /// ParseWorkflowFields splits on a literal ':' and DOCUMENT_SET_FIELD_PREFIX embeds the
        /// same character, so all three must change together.
        /// </summary>
        private const char FIELD_NAME_DELIMITER = ':';
        /// <summary>
        /// Prefix given to columns of the document set content type; UploadDocument routes prefixed
        /// fields to document set metadata and FormatUploadTargetFields strips it before sending,
        /// e.g. 'DocumentSet:Fields:Client' is written to column 'Client'.
        /// </summary>
        private const string DOCUMENT_SET_FIELD_PREFIX = "DocumentSet:Fields:";
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
        private const string NAMING_CONFLICT_ACTION = "NamingConflictAction";
        private const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
        private const string NAMING_CONFLICT_ACTION_NEW_VERSION = "New Version";
        private const string NAMING_CONFLICT_ACTION_ABORT_UPLOAD = "Abort Upload";
        /// <summary>
        /// The choices offered by the Naming Conflict Action list setting;
        /// NamingConflictActionFromName maps exactly these two strings to the enum.
        /// </summary>
        private static readonly string[] NAMING_CONFLICT_ACTIONS = {NAMING_CONFLICT_ACTION_NEW_VERSION, NAMING_CONFLICT_ACTION_ABORT_UPLOAD};

        /// <summary>
        /// Every data type SPHelper knows is offered for arbitrary fields, while the built-in
        /// routing fields accept only Text.
        /// </summary>
        private readonly string[] ALL_FIELD_TYPES = SPHelper.AllDataTypes;
        private readonly string[] TEXT_FIELD_TYPES = { "Text" };

        /// <summary>
        /// Content type columns that GetCustomUploadFields never turns into custom fields, compared
        /// with the column's internal name ignoring case, so a column named 'title' is skipped as
        /// well.
        /// </summary>
        private readonly string[] RESERVED_COLUMNS =
        {
            "ContentType",
            "SelectFilename",
            "FileLeafRef",
            "Title",
            "Created",
            "Modified",
            "Created By",
            "Modified By",
            "_dlc_DocId",
            "_dlc_DocIdUrl",
            "_dlc_DocIdPersistId",
        };

        /// <summary>
        /// SharePoint type names for which a discovered custom field is flagged browsable; the
        /// match is ordinal and case-sensitive.
        /// </summary>
        private readonly string[] BROWSABLE_FIELD_TYPES =
        {
            "User",
            "UserMulti",
            "TaxonomyFieldType",
            "TaxonomyFieldTypeMulti"
        };


        public UploadDocumentProvider(Connector connector)
        {
            this._connector = connector;
        }


        /// <summary>
        /// Registers the three action settings that LoadSettings later reads back by the same keys,
        /// so a key changed here must change there too.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", "Uncheck this option to prevent upload from creating missing sub folders", "true", "false", true);
            upload_settings.AddListSetting(NAMING_CONFLICT_ACTION, "Naming Conflict Action", "Select the action to use for document naming conflicts. Use New Version to upload a new version to the existing document, or Abort Upload to abort the upload and show an error", ConnectorEditModes.Preferred, NAMING_CONFLICT_ACTION_NEW_VERSION, NAMING_CONFLICT_ACTIONS);
            upload_settings.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Check this option to only upload Document Set Metadata only", "true", "false");

            return true;
        }

        /// <summary>
        /// Reads the upload settings into one object at the start of UploadDocument; an
        /// unrecognised conflict action name throws from NamingConflictActionFromName, which
        /// UploadDocument's catch turns into an Error result.
        /// </summary>
        private static UploadDocumentProviderSettings LoadSettings(ISettings action_settings)
        {
            return new UploadDocumentProviderSettings
            {
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked,
                NamingConflictAction = NamingConflictActionFromName(action_settings[NAMING_CONFLICT_ACTION].Value),
                BypassDocumentUpload = action_settings[BYPASS_DOCUMENT_UPLOAD].Checked
            };
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so only the two strings in NAMING_CONFLICT_ACTIONS
        /// are accepted; anything else, including null or an empty value, throws.
        /// </summary>
        private static NamingConflictActions NamingConflictActionFromName(string naming_conflict_action)
        {
            switch (naming_conflict_action)
            {
                case NAMING_CONFLICT_ACTION_NEW_VERSION:
                    return NamingConflictActions.NewVersion;
                case NAMING_CONFLICT_ACTION_ABORT_UPLOAD:
                    return NamingConflictActions.AbortUpload;
                default:
                    throw new ArgumentException($"Naming conflict action name '{naming_conflict_action}' is not valid");
            }
        }

        /// <summary>
        /// Declares the fixed fields every upload mapping starts with; UploadDocument treats any
        /// other non-blank name as an ACL, workflow, document set or document column according to
        /// its prefix.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
            // Arbitrary names let a user map any SharePoint column, a second ACL field, more
            // Workflow[n] groups or extra DocumentSet:Fields: names without them being declared
            // here.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Folder is the only built-in field declared with ValueRequiredTypes.Required.
            upload_field_set.AddField(FOLDER, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Required, true);
            upload_field_set.AddField(DOCUMENT_TO_REPLACE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DOCUMENT_SET, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(DOCUMENT_SET_CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(TITLE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(DOCUMENT_ACL, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.NotRequired, false);
            // RunWorkflow is the legacy single-string form read by ParseRunWorkflowFieldValue; the
            // indexed fields below are the structured alternative, and both forms can be used in
            // one upload.
            upload_field_set.AddField(RUN_WORKFLOW, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.NotRequired, true);

            // Seeds one indexed workflow whose names begin 'Workflow[1]:'; ParseWorkflowFields
            // groups fields by the part before the first colon, so further workflows are added by
            // mapping Workflow[2]:... fields.
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", WorkflowFields.Name.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", WorkflowFields.Type.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", WorkflowFields.Version.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.NotRequired, false);

            // Three-part names nest one initiation parameter under workflow 1; Workflow.Parse
            // receives these with the leading 'Workflow[1]' part already removed by
            // ParseWorkflowFields.
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", InitiationParameterFields.Name.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", InitiationParameterFields.Value.GetDescription()), "", false, ALL_FIELD_TYPES, "Text", 0, 0, ValueRequiredTypes.NotRequired, false);

            return ActionResult.Success;
        }

        /// <summary>
        /// Example: BuildUploadFieldName("Workflow[1]", "X") returns "Workflow[1]:X"; parts are not
        /// escaped, so a part containing ':' adds an extra level when the name is split later.
        /// </summary>
        private static string BuildUploadFieldName(params string[] parts)
        {
            return string.Join(FIELD_NAME_DELIMITER.ToString(), parts);
        }

        /// <summary>
        /// Builds custom fields from the columns of the content type named in the ContentType
        /// field, looked up among the content types available at the Folder value, then repeats the
        /// scan for the document set content type with prefixed keys. Both values are read as
        /// static text from the current field set, not from runtime data.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            try
            {
                if (!_connector.CreateConnection(context, connection_settings, out var connection))
                {
                    return ActionResult.Error;
                }

                // The Folder value is passed to GetContentTypes as entered, without the site URL
                // completion that BrowseStaticFieldValue applies.
                var folder_url = current_field_set.Fields[FOLDER].Value;
                var content_type_name = current_field_set.Fields[CONTENT_TYPE].Value;
                if (string.IsNullOrWhiteSpace(folder_url) || string.IsNullOrWhiteSpace(content_type_name))
                {
                    context.Logger.LogWarning("The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                    context.LogUserErrorMessage("The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                    return ActionResult.Error;
                }

                var content_types = connection.GetContentTypes(folder_url);
                // A null result stops with Error before any custom field has been added.
                var content_type = content_types.Find(content_type_name);
                if (content_type == null)
                {
                    context.Logger.LogWarning($"Could not find content type '{content_type_name}'.");
                    context.LogUserErrorMessage($"Could not find content type '{content_type_name}'.");
                    return ActionResult.Error;
                }

                // Columns are filtered in the order reserved, hidden, unsupported; each skip is
                // logged at Information level so a user can see why a column did not appear.
                foreach (var column in content_type.Columns)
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

                    // Each field gets a single allowed type, the column's plugin type, uses
                    // MaxLength for both length arguments, and mirrors the SharePoint column's
                    // Required flag.
                    var element_types = new[] { column.PluginType };
                    var required_type = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.NotRequired;
                    var custom_column_is_browsable = BROWSABLE_FIELD_TYPES.Contains(column.SharePointType);
                    // Names already present are not added again, so re-running auto-populate
                    // leaves existing fields untouched and creates no duplicates.
                    if (!custom_fields.Contains(column.Name))
                    {
                        custom_fields.AddField(column.Name, column.DefaultValue, column.HasDefaultValue, element_types, column.PluginType, column.MaxLength, column.MaxLength, required_type, custom_column_is_browsable);
                    }
                }

                // The document set section is optional: when Find returns null for this value,
                // only the primary fields are added and the method still returns Success.
                var document_set_content_type_name = current_field_set.Fields[DOCUMENT_SET_CONTENT_TYPE].Value;
                var document_set_content_type = content_types.Find(document_set_content_type_name);
                if (document_set_content_type != null)
                {
                    foreach (var column in document_set_content_type.Columns)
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

                        var element_types = new[] { column.PluginType };
                        var required_type = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.NotRequired;
                        var custom_column_is_browsable = BROWSABLE_FIELD_TYPES.Contains(column.SharePointType);
                        // The prefix keeps document set columns apart from primary columns with
                        // the same name, e.g. column 'Client' becomes 'DocumentSet:Fields:Client',
                        // and tells UploadDocument to route the value to the document set.
                        var key = $"{DOCUMENT_SET_FIELD_PREFIX}{column.Name}";
                        if (!custom_fields.Contains(key))
                        {
                            custom_fields.AddField(key, column.DefaultValue, column.HasDefaultValue, element_types, column.PluginType, column.MaxLength, column.MaxLength, required_type, custom_column_is_browsable);
                        }
                    }
                }

                return ActionResult.Success;
            }
            catch (Exception e)
            {
                // Any exception, including a failed SharePoint call, is logged in full and shown
                // to the user by message only.
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage($"Get custom upload fields failed - {e.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Opens a picker for one static field value and writes the choice back through
        /// field_value. In the Folder case field_value is replaced by the completed URL before the
        /// dialog opens, so it stays completed even when the user cancels.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                if (!_connector.CreateConnection(context, connection_settings, out var connection))
                {
                    return ActionResult.Error;
                }

                switch (field_name)
                {
                    case FOLDER:
                        field_value = CompletePartialSharePointFolderUrl(context, connection, field_value);
                        using (var browser = new BrowseFolders_Form(context, connection))
                        {
                            // The dialog starts at the completed URL, so a relative path opens at
                            // the matching folder and a blank value at the site root.
                            var browser_settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
                            browser_settings.InitialFolderUrl = field_value;

                            if (browser.ShowDialog(browser_settings, context.OwnerWindowHandle) == DialogResult.OK)
                            {
                                field_value = browser.ChosenUrl;
                                return ActionResult.Success;
                            }

                            return ActionResult.UserCancelled;
                        }

                    // Both content type fields share one dialog listing the content types
                    // available at the Folder value, so Folder must be set first.
                    case CONTENT_TYPE:
                    case DOCUMENT_SET_CONTENT_TYPE:
                        var folder_url = current_field_set.Fields[FOLDER].Value;
                        if (string.IsNullOrWhiteSpace(folder_url))
                        {
                            context.Logger.LogWarning("Cannot browse for content types before the SharePoint destination folder is set");
                            context.LogUserErrorMessage("The Folder field must be populated with a static document folder path\r\nbefore browsing for a content type");
                            return ActionResult.Error;
                        }

                        folder_url = CompletePartialSharePointFolderUrl(context, connection, folder_url);

                        using (var browser = new ChooseContentType_Form())
                        {
                            browser.FolderUrl = folder_url;
                            browser.SelectedContentType = field_value;

                            if (browser.ShowDialog(context, connection, context.OwnerWindowHandle) == DialogResult.OK)
                            {
                                field_value = browser.SelectedContentType;
                                return ActionResult.Success;
                            }

                            return ActionResult.UserCancelled;
                        }
                    // Workflow browsing accepts a blank Folder, which
                    // CompletePartialSharePointFolderUrl turns into the site URL; the ContentType
                    // value is passed as it is, possibly blank.
                    case RUN_WORKFLOW:
                        var site_folder = current_field_set.Fields[FOLDER].Value;
                        var content_type_name = current_field_set.Fields[CONTENT_TYPE].Value;
                        site_folder = CompletePartialSharePointFolderUrl(context, connection, site_folder);
                        return BrowseCode.BrowseWorkflowTemplates(context, connection, null, site_folder, content_type_name,
                            ref field_value);

                    // Any other field name is treated as a column of the chosen content type, so
                    // both Folder and ContentType must be set before the column can be found by
                    // name.
                    default:
                        folder_url = current_field_set.Fields[FOLDER].Value;
                        content_type_name = current_field_set.Fields[CONTENT_TYPE].Value;

                        if (string.IsNullOrWhiteSpace(folder_url))
                        {
                            context.Logger.LogWarning("Cannot browse custom field before the SharePoint destination folder is set");
                            context.LogUserErrorMessage("The Folder field must be populated with a static document folder path\r\nbefore browsing the current field.");
                            return ActionResult.Error;
                        }

                        if (string.IsNullOrWhiteSpace(content_type_name))
                        {
                            context.Logger.LogWarning("Cannot browse custom field before the SharePoint content type is set");
                            context.LogUserErrorMessage("The ContentType field must be populated with a static content type name\r\nbefore browsing the current field.");
                            return ActionResult.Error;
                        }

                        folder_url = CompletePartialSharePointFolderUrl(context, connection, folder_url);

                        var content_types = connection.GetContentTypes(folder_url);
                        var content_type = content_types.Find(content_type_name);
                        if (content_type == null)
                        {
                            context.Logger.LogWarning($"Unable to find the specified content type name: {content_type_name}");
                            context.LogUserErrorMessage($"A valid content type must be specified before browsing the current field.");
                            return ActionResult.Error;
                        }

                        // The content type is fetched again by its ID before the column lookup;
                        // the column found supplies SharePointType and, for taxonomy columns, is
                        // handed to the term browser.
                        content_type = connection.GetContentType(folder_url, content_type.ID);
                        var column = content_type.GetColumnByName(field_name);
                        if (column == null)
                        {
                            context.Logger.LogWarning($"Unable to find the specified column name: {field_name}");
                            context.LogUserErrorMessage($"The current field could not be matched on the specified content type.");
                            return ActionResult.Error;
                        }

                        var selected_type = "";
                        // User, UserMulti and LookupMulti columns open the people and groups
                        // picker, which sets field_value through its out parameter; taxonomy
                        // columns open the term browser; other types have no picker and return
                        // UserCancelled with field_value unchanged.
                        switch (column.SharePointType)
                        {
                            case "User":
                            case "UserMulti":
                            case "LookupMulti":
                                return BrowseCode.BrowsePeopleAndGroups(context, connection, null, folder_url, true, true, "", out selected_type, out field_value);

                            case "TaxonomyFieldType":
                            case "TaxonomyFieldTypeMulti":
                                return BrowseCode.BrowseTaxonomyColumn(context, connection, null, column, folder_url, ref selected_type, ref field_value);

                            default:
                                return ActionResult.UserCancelled;
                        }
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {e.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Runs one upload: sorts the mapped field values, resolves the destination, ensures the
        /// folder and document set, then, unless BypassDocumentUpload is set, uploads the file,
        /// starts workflows and records a document reference. Every failed step reports to the user
        /// and returns Error; caught exceptions, such as a URL the Uri constructor rejects, end the
        /// same way.
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references,
            IDocumentInfo document_info)
        {
            try
            {
                if (!_connector.CreateConnection(context, connection_settings, out var connection))
                {
                    return ActionResult.Error;
                }

                // Settings are read before any field is processed, so an invalid conflict action
                // fails the upload before anything beyond the connection is touched.
                var settings = LoadSettings(upload_settings);

                var document_url = "";
                var content_type = "";
                var document_set = "";
                var document_set_content_type = "";
                var is_document_set = false;
                var document_acl = new List<DocumentPermission>();
                var document_primary_metadata = new List<ITargetField>();
                var document_set_metadata = new List<ITargetField>();
                // AddNew unless a DocumentToReplace value is present; Folder and DocumentToReplace
                // both write document_url, so when both are non-blank the one enumerated later
                // decides the URL and the method.
                var upload_method = DocumentUploadMethods.AddNew;
                var workflow_fields = new List<ITargetField>();
                var workflows = new List<Workflow>();

                foreach (var field in upload_field_set.Fields)
                {
                    if (string.IsNullOrWhiteSpace(field.Value))
                        continue; // The field is blank, continue to next field

                    // Inside this switch, continue moves to the next field while break leaves the
                    // switch and falls to the ACL and metadata routing below; only unrecognised
                    // names not starting with 'Workflow[' reach that routing.
                    switch (field.Name)
                    {
                        case FOLDER:
                            document_url = field.Value;
                            upload_method = DocumentUploadMethods.AddNew;
                            continue;

                        case DOCUMENT_TO_REPLACE:
                            document_url = field.Value;
                            upload_method = DocumentUploadMethods.ReplaceNamedDocument;
                            continue;

                        // Any non-blank DocumentSet value switches on document set handling; the
                        // set is created under the destination folder later if it does not exist.
                        case DOCUMENT_SET:
                            document_set = field.Value;
                            is_document_set = true;
                            continue;

                        case DOCUMENT_SET_CONTENT_TYPE:
                            document_set_content_type = field.Value;
                            continue;

                        case CONTENT_TYPE:
                            content_type = field.Value;
                            continue;

                        // The legacy format is parsed at once while indexed Workflow[n] fields are
                        // collected and parsed after the loop, so legacy workflows come first in
                        // the start order.
                        case RUN_WORKFLOW:
                            context.Logger.LogInformation("Parsing legacy workflow field");
                            workflows.AddRange(ParseRunWorkflowFieldValue(field.Value, context.Logger));
                            continue;

                        default:
                            if (field.Name.StartsWith("Workflow[", StringComparison.CurrentCultureIgnoreCase))
                            {
                                workflow_fields.Add(field);
                                continue;
                            }
                            break;
                    }


                    // A case-sensitive prefix match, so every field whose name starts with
                    // 'Document ACL' adds entries to the one permission list.
                    if (field.Name.StartsWith(DOCUMENT_ACL))
                    {
                        context.Logger.LogInformation("Extracting permission items from field: " + field.Name);
                        var permissions = ExtractDocumentPermissionsFromString(field.Value);
                        document_acl.AddRange(permissions);
                    }
                    else if (field.Name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                    {
                        document_set_metadata.Add(field);
                    }
                    else
                    {
                        // Any field not claimed above is sent as a document column named after the
                        // field.
                        document_primary_metadata.Add(field);
                    }
                }

                context.Logger.LogInformation("Parsing workflow upload fields");
                workflows.AddRange(ParseWorkflowFields(workflow_fields, context.Logger));

                // Turn a site relative url into an absolute url
                if (!System.Text.RegularExpressions.Regex.IsMatch(document_url.ToLower(), @"^https?://"))
                {
                    document_url = SPHelper.UrlJoin(connection.SiteUrl, document_url);
                }

                // Parsing through Uri validates the URL, and AbsoluteUri gives its escaped form
                // for the library lookup, while document_url keeps the text as entered for the
                // later steps.
                var trim_rocket_url = new Uri(document_url);

                // The library found here supplies the Id used by every document existence check
                // that follows.
                var document_library = connection.DocumentLibraryFromURL(trim_rocket_url.AbsoluteUri);
                if (document_library == null)
                {
                    context.Logger.LogWarning($"Could not find a document library containing folder '{document_url}'");
                    context.LogUserErrorMessage($"Could not find a document library containing folder '{document_url}'");
                    return ActionResult.Error;
                }

                context.Logger.LogDebug($"Document library ID is '{document_library.Id}'");

                // 1. Work out the destination folder and whether the url names a document
                string target_library_folder;
                bool url_is_document;
                bool document_exists;
                SPFile existingDocumentInfo;
                // Three cases: in replace mode the URL always names the document; otherwise an
                // existing document at the URL makes it the target document; failing both, the URL
                // is a folder to which the local file name is appended later.
                if (upload_method == DocumentUploadMethods.ReplaceNamedDocument)
                {
                    // in 'replace' mode document_url names the document to replace
                    target_library_folder = document_url.Substring(0, document_url.LastIndexOf('/'));
                    // Example: '.../Shared Documents/Sub/report.pdf' gives target folder
                    // '.../Shared Documents/Sub'; in replace mode the document may be missing,
                    // which only decides whether that folder is ensured below.
                    url_is_document = true;
                    document_exists = connection.TryGetDocumentInfo(document_library.Id, document_url, out existingDocumentInfo);
                }
                else if (connection.TryGetDocumentInfo(document_library.Id, document_url, out existingDocumentInfo))
                {
                    // document_url is both document folder and name
                    target_library_folder = document_url.Substring(0, document_url.LastIndexOf('/'));
                    url_is_document = true;
                    document_exists = true;
                }
                else
                {
                    // document_url is already the document folder
                    target_library_folder = document_url;
                    url_is_document = false;
                    document_exists = false;
                }

                // Folder and document set preparation run unless the URL names a document that
                // already exists, since an existing document implies its folder exists.
                if (!(url_is_document && document_exists))
                {
                    // Ensure the document destination folder exists
                    if (!EnsureDocumentFolder(context, connection, target_library_folder, settings.CreateMissingFolders))
                    {
                        return ActionResult.Error;
                    }

                    // In bypass mode the resolved folder URL is returned as an index reference,
                    // because no document reference will be produced.
                    if (settings.BypassDocumentUpload)
                    {
                        document_references.Add("DOCFOLDERID", "Document Folder URL", target_library_folder, target_library_folder, target_library_folder, DocumentReferenceTypes.Index);
                    }

                    // 2a. If this is an upload to a document set 
                    //      then ensure the document set is valid
                    if (is_document_set && !url_is_document)
                    {
                        // The document set sits directly under the ensured folder, e.g. folder
                        // '.../Sub' and set 'Case 1' give '.../Sub/Case 1', which then becomes the
                        // upload folder; when the URL names a document the DocumentSet value is
                        // ignored.
                        target_library_folder = SPHelper.UrlJoin(target_library_folder, document_set);
                        if (EnsureDocumentSet(context, connection, target_library_folder, document_set, document_set_content_type, document_set_metadata))
                        {
                            if (settings.BypassDocumentUpload)
                            {
                                document_references.Add("DOCSETID", "Document Set URL", target_library_folder, target_library_folder, target_library_folder, DocumentReferenceTypes.Index);
                            }
                        }
                        else
                        {
                            return ActionResult.Error;
                        }
                    }
                }

                // With bypass set the method ends with Success after the folder and document set
                // steps, so metadata, permissions and workflows are not applied.
                if (!settings.BypassDocumentUpload)
                {
                    // 2b. Verify that the document name is valid
                    if (!url_is_document)
                    {
                        // The local file name becomes the SharePoint name and is checked against
                        // the disallowed characters before any upload call.
                        var document_name = Path.GetFileName(document_path);
                        if (!SPHelper.IsDocumentNameValid(document_name))
                        {
                            context.Logger.LogWarning("Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                            context.LogUserErrorMessage("Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                            return ActionResult.Error;
                        }

                        document_url = SPHelper.UrlJoin(target_library_folder, document_name);
                        context.Logger.LogDebug($"Using document url '{document_url}'");
                    }

                    // 2c. If we're in AbortUpload mode, then check for document prescence
                    //      and show error if the file already exists
                    if (settings.NamingConflictAction == NamingConflictActions.AbortUpload &&
                        connection.TryGetDocumentInfo(document_library.Id, document_url, out var temp_document_info))
                    {
                        // Reached only in AbortUpload mode when a document already exists at the
                        // final URL; in New Version mode no existence check is made here.
                        context.Logger.LogWarning($"Cannot upload to {document_url}, a document already exists with the same name");
                        context.LogUserErrorMessage($"Cannot upload to {document_url}, a document already exists with the same name");
                        return ActionResult.Error;
                    }

                    // 2d. Format metadata fields
                    if (!FormatUploadTargetFields(context, document_primary_metadata, out var formatted_metadata))
                    {
                        // FormatUploadTargetFields has already shown the user its message, so only
                        // a log entry is added here.
                        context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                        return ActionResult.Error;
                    }

                    // 3. All formatting is done, now upload a document
                    var upload_options = new UploadDocumentOptions
                    {
                        ContentType = content_type,
                        Fields = formatted_metadata,
                        Permissions = document_acl
                    };

                    // Uploads with the collected content type, formatted columns and permissions;
                    // doc_info describes the stored file and is what workflows start against,
                    // while uploaded_to_document_set decides the cleanup below.
                    var upload_ok = connection.UploadDocument(document_path, document_url, upload_options, upload_method, out var doc_info, out var uploaded_to_document_set, out var error_message);
                    if (upload_ok)
                    {
                        // Workflows start in list order and the loop stops at the first failure,
                        // leaving later workflows unstarted and the whole upload marked failed.
                        for (int i = 0; upload_ok && i < workflows.Count; i++)
                            upload_ok = StartWorkflow(context, connection, workflows[i], doc_info, content_type);
                    }
                    else
                    {
                        context.LogUserErrorMessage($"Upload document failed - {error_message}");
                    }

                    if (upload_ok)
                    {
                        document_references.Add("DOCID", "Document URL", doc_info.Url, doc_info.Url, doc_info.Url, DocumentReferenceTypes.Document);
                        return ActionResult.Success;
                    }
                    else
                    {
                        // Cleanup deletes whatever is at document_url whenever the upload call or
                        // any workflow failed, unless the upload reported a document set
                        // destination; a failed delete is only reported, and the result stays
                        // Error.
                        if (!uploaded_to_document_set)
                        {
                            // Don't delete a document set
                            if (!connection.DeleteDocument(document_url, ref error_message))
                                context.LogUserErrorMessage($"Unable to delete uploaded document at {document_url}");
                        }

                        return ActionResult.Error;
                    }
                }
                else
                {
                    return ActionResult.Success;
                }
                

            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Upload failed - {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Creates the document set only when no folder exists at its URL; an existing folder there
        /// is accepted as the set as it is, so document set metadata is applied only at creation.
        /// </summary>
        private bool EnsureDocumentSet(IContext context, SharePointClient connection, string document_set_url, string document_set, string document_set_content_type, List<ITargetField> document_set_metadata_fields)
        {
            if (!connection.DocumentFolderExists(document_set_url))
            {
                context.Logger.LogInformation($"Creating DocumentSet: Url='{document_set_url}', ContentType='{document_set_content_type}'");
                // Metadata is formatted only when a set must be created, so a bad date in a
                // document set field fails only uploads that create the set.
                if (!FormatUploadTargetFields(context, document_set_metadata_fields, out var document_set_formatted_metadata))
                {
                    context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                    return false;
                }

                if (!connection.CreateDocumentSet(document_set_url, document_set_content_type, document_set_formatted_metadata))
                {
                    context.Logger.LogWarning($"Could not create/verify the destination documentset: '{document_set_url}'");
                    context.LogUserErrorMessage($"Could not create/verify the destination documentset: '{document_set_url}'");
                    return false;
                }

                context.Logger.LogInformation("DocumentSet creation succeeded.");
            }

            return true;
        }

        /// <summary>
        /// Returns true when the folder exists or was created; with CreateMissingFolders off, a
        /// missing folder is reported as an error and never created.
        /// </summary>
        private bool EnsureDocumentFolder(IContext context, SharePointClient connection, string target_url, bool create_missing_folders)
        {
            if (!connection.DocumentFolderExists(target_url))
            {
                if (!create_missing_folders)
                {
                    context.Logger.LogWarning($"SharePoint folder does not exist: '{target_url}'");
                    context.LogUserErrorMessage($"SharePoint folder does not exist: '{target_url}'");
                    return false;
                }

                context.Logger.LogInformation($"Creating folder '{target_url}'");
                if (!connection.CreateFolders(target_url))
                {
                    context.Logger.LogWarning($"Could not create/verify the destination folder: '{target_url}'");
                    context.LogUserErrorMessage($"Could not create/verify the destination folder: '{target_url}'");
                    return false;
                }

                context.Logger.LogInformation("Folder creation succeeded.");
            }

            return true;
        }

        /// <summary>
        /// Starts one workflow on the uploaded document and returns false only on failure; a
        /// workflow without a name counts as success, so an empty Workflow[n] group does no harm.
        /// </summary>
        private bool StartWorkflow(IContext context, SharePointClient connection, Workflow workflow, SPFile document_info, string content_type)
        {
            var workflow_name = "";

            #region parse workflow fields

            try
            {
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Name))
                    workflow_name = (string)workflow.FieldValues[WorkflowFields.Name];

                if (String.IsNullOrEmpty(workflow_name))
                {
                    context.Logger.LogDebug("Skipping workflow, no name was supplied");
                    return true;
                }

                // List association is the default; a Type value that TryGetValue cannot parse is
                // logged and also falls back to List.
                var type = Library.Workflow.WorkflowAssociationTypes.List;
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Type))
                {
                    var value = (string)workflow.FieldValues[WorkflowFields.Type];
                    if (!String.IsNullOrEmpty(value))
                    {
                        if (!value.TryGetValue(out type))
                        {
                            context.Logger.LogWarning($"Unable to parse workflow type '{value}', defaulting to 'List'");
                            type = Library.Workflow.WorkflowAssociationTypes.List;
                        }
                    }
                }

                // Only a Version equal to '2013', ignoring case, selects the 2013 start call; a
                // missing or any other value uses the 2010 call.
                var workflow_is_2010 = true;
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Version))
                {
                    workflow_is_2010 = !String.Equals((string)workflow.FieldValues[WorkflowFields.Version], "2013", StringComparison.CurrentCultureIgnoreCase);
                }

                // Parameters with a blank name or no value are dropped; two parameters with the
                // same name make Dictionary.Add throw, which the catch below reports as a failed
                // workflow.
                var initiation_params = new Dictionary<string, object>();
                if (workflow.InitiationParameters != null)
                {
                    foreach (var parameter in workflow.InitiationParameters)
                    {
                        var key = "";
                        object value = null;

                        if (parameter.FieldValues.ContainsKey(InitiationParameterFields.Name))
                            key = (string)parameter.FieldValues[InitiationParameterFields.Name];

                        if (parameter.FieldValues.ContainsKey(InitiationParameterFields.Value))
                            value = parameter.FieldValues[InitiationParameterFields.Value];

                        if (!String.IsNullOrWhiteSpace(key) && value != null)
                        {
                            context.Logger.LogInformation($"Adding workflow initiation parameter '{key}' = '{value}'");
                            initiation_params.Add(key, value);
                        }
                    }
                }

                #endregion

                if (workflow_is_2010)
                {
                    var error = "";
                    context.Logger.LogDebug($"Attempting start SP 2010 workflow: {workflow_name}");
                    if (connection.StartSP2010Workflow(document_info, type, workflow_name, content_type, initiation_params, ref error))
                        return true;

                    context.LogUserErrorMessage($"Start 2010 workflow '{workflow_name}' failed.\n\nError = {error}");
                    return false;
                }

                else
                {
                    var error = "";
                    context.Logger.LogDebug($"Attempting start SP 2013 workflow: {workflow_name}");
                    if (!connection.StartSP2013Workflow(document_info, type, workflow_name, content_type, initiation_params, ref error))
                    {
                        context.LogUserErrorMessage($"Start 2013 workflow '{workflow_name}' failed.\n\nError = {error}");
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Start workflow '{workflow_name}' failed. Error = {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Converts target fields into MetadataField entries, skipping ignored fields and stripping
        /// the document set prefix from names; the first value that fails to format is shown to the
        /// user and the method returns false, leaving formatted_fields partly filled.
        /// </summary>
        private bool FormatUploadTargetFields(IContext context, IEnumerable<ITargetField> upload_fields, out List<MetadataField> formatted_fields)
        {
            formatted_fields = new List<MetadataField>();

            foreach (var field in upload_fields)
            {
                if (field.IsIgnored)
                    continue;

                try
                {
                    var field_name = field.Name;
                    if (field_name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                    {
                        field_name = field_name.Replace(DOCUMENT_SET_FIELD_PREFIX, "");
                    }

                    // May throw for an unparsable date, which the catch turns into a user message
                    // and a false result for the whole list.
                    var formatted_field_value = FormatUploadFieldValue(field);

                    context.Logger.LogDebug($"Adding metadata field: Name='{field_name}'; FormattedValue='{formatted_field_value}'");
                    formatted_fields.Add(new MetadataField(field_name, field.SelectedType, formatted_field_value));
                }
                catch (Exception ex)
                {
                    context.Logger.LogWarning(ex, ex.ToString());
                    context.LogUserErrorMessage(ex.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Formats the fields according to their selected types
        /// </summary>
        private static string FormatUploadFieldValue(ITargetField upload_field)
        {
            // Only Date and Date & Time values are altered; null or empty values, and every other
            // type, pass through unchanged.
            var formatted_value = upload_field.Value;

            if (!string.IsNullOrEmpty(formatted_value))
            {
                if (upload_field.SelectedType == "Date" || upload_field.SelectedType == "Date & Time")
                {
                    // Ensure the date is in the 'Sortable date/time pattern produced by .NET'
                    if (DateTime.TryParse(formatted_value, out var upload_date))
                    {
                        // DateTime.TryParse uses the current culture, and "s" writes the sortable
                        // yyyy-MM-ddTHH:mm:ss form without a time zone, so a plain date gains a
                        // midnight time part.
                        formatted_value = upload_date.ToString("s");
                    }
                    else
                    {
                        // Throwing lets callers differ: FormatUploadTargetFields shows the message
                        // to the user, while from ParseWorkflowFields the exception reaches
                        // UploadDocument's catch.
                        throw new Exception("Unable to parse date value. Please ensure the date value is correctly formatted");
                    }
                }
            }

            return formatted_value;
        }

        /// <summary>
        /// Parses the legacy RunWorkflow value: workflows are separated by ' || ' including the
        /// spaces, and each entry is a name or Type::Name. Example: 'List::Approve || Review'
        /// yields workflow 0 with Type List and Name Approve, and workflow 1 with Name Review.
        /// </summary>
        private static List<Workflow> ParseRunWorkflowFieldValue(string upload_field_value, ILogger logger)
        {
            var workflows = new List<Workflow>();
            var workflow_strings = upload_field_value?.Split(new string[] { " || " }, StringSplitOptions.RemoveEmptyEntries) ?? new string[] { };
            for (var w = 0; w < workflow_strings.Length; w++)
            {
                workflows.Add(new Workflow(w, logger));
                // Splitting into at most two parts keeps any further '::' inside the name, e.g.
                // 'List::A::B' gives Type List and Name 'A::B'.
                var wf_param = workflow_strings[w].Split(new string[] { "::" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (wf_param.Length == 1)
                    workflows[w].AddFieldValue(WorkflowFields.Name, RUN_WORKFLOW, wf_param[0], wf_param[0]);

                if (wf_param.Length > 1)
                {
                    workflows[w].AddFieldValue(WorkflowFields.Type, RUN_WORKFLOW, wf_param[0], wf_param[0]);
                    workflows[w].AddFieldValue(WorkflowFields.Name, RUN_WORKFLOW, wf_param[1], wf_param[1]);
                }
            }

            return workflows;
        }

        /// <summary>
        /// Groups indexed workflow fields by the first colon-separated part of their names, e.g.
        /// 'Workflow[1]:X' and 'Workflow[1]:Initiation Parameter[1]:Y' both fall in group
        /// 'Workflow[1]'.
        /// </summary>
        private static List<Workflow> ParseWorkflowFields(IEnumerable<ITargetField> upload_fields, ILogger logger)
        {
            var flat_workflow_fields = new List<FieldValue>();
            foreach (var field in upload_fields)
            {
                // Values are formatted by selected type here, so dates in workflow fields are
                // normalised like document metadata, while RawValue keeps the mapped text.
                flat_workflow_fields.Add(new FieldValue
                {
                    FieldName = field.Name,
                    Keys = new Queue<string>(field.Name.Split(':')),
                    RawValue = field.Value,

                    Value = FormatUploadFieldValue(field)
                });
            }

            // Dequeue runs once per field as ToList evaluates the grouping, so each FieldValue
            // handed to Workflow.Parse keeps only the keys after the workflow part; evaluating the
            // query a second time would remove another key.
            var grouped_flat_workflow_fields =
                    (from field in flat_workflow_fields
                     group field by
                     field.Keys.Dequeue()).ToList();

            var workflows = new List<Workflow>();
            foreach (var group in grouped_flat_workflow_fields)
            {
                // The group key becomes the index passed to Workflow.Parse; groups keep the order
                // in which their first field was seen.
                var wf_index = FieldValueUtility.NumberFromKey(group.Key);
                workflows.Add(Workflow.Parse(wf_index, group.ToList(), logger));
            }

            return workflows;
        }


        /// <summary>
        /// Parses a '||'-separated list of alternating principal and role entries, each role entry
        /// being a comma-separated list of role names. Example:
        /// 'GroupA||Read,Contribute||GroupB||Read' gives GroupA with Read and Contribute, and
        /// GroupB with Read.
        /// </summary>
        private static IEnumerable<DocumentPermission> ExtractDocumentPermissionsFromString(string input_value)
        {
            var permissions = new List<DocumentPermission>();

            if (!string.IsNullOrWhiteSpace(input_value))
            {
                var document_acl_properties = input_value.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);

                var j = 0; // Initialize a counter used to iterate ACL entries

                // i walks the role entries at odd indexes and j the principal entry just before
                // each; with an odd entry count the final principal has no roles and is not added,
                // and empty segments are removed before pairing.
                for (var i = 1; i < document_acl_properties.Length; i = i + 2)
                {
                    var acl_rolename = document_acl_properties[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    permissions.Add(new DocumentPermission(document_acl_properties[j], acl_rolename));
                    j = j + 2;
                }
            }

            return permissions;
        }

        /// <summary>
        /// Turns a Folder value into an absolute URL for browsing: blank gives the site URL, a
        /// value without an http or https scheme, in any case, is joined onto the site URL, and an
        /// absolute URL is returned unchanged.
        /// </summary>
        private static string CompletePartialSharePointFolderUrl(IContext context, SharePointClient connection, string partial_folder_url)
        {
            if (string.IsNullOrWhiteSpace(partial_folder_url))
            {
                context.Logger.LogInformation("Using SharePoint Server URL, partial folder URL is blank");
                return connection.SiteUrl;
            }

            if (!System.Text.RegularExpressions.Regex.IsMatch(partial_folder_url, @"^https?://", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                context.Logger.LogInformation("Completing partial SharePoint folder URL: " + partial_folder_url);
                return SPHelper.UrlJoin(connection.SiteUrl, partial_folder_url);
            }

            return partial_folder_url;
        }
    }
}
