/*
 * Implements the SharePoint Online upload action: it declares the action's settings and built-in
 * upload fields, turns a content type's columns into custom fields, opens browse dialogs for
 * static field values, and performs the upload itself. UploadDocument sorts the incoming field set
 * into target location, content types, document set, permissions, retention label, workflow and
 * metadata groups. It then ensures the folder and document set exist, uploads the file, applies
 * the label, starts workflows and records a document reference. Field names follow a ':'-delimited
 * scheme that BuildUploadFieldName and the document set prefix produce and the parsing helpers
 * split apart again. GetCustomUploadFields, BrowseStaticFieldValue and UploadDocument each open
 * their own connection through the shared Connector and turn any exception into a logged user
 * error and ActionResult.Fail.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Client.Model;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.SharePointOnline.Forms;
using PriraTor.Connectors.SharePointOnline.Client.Model;
using PriraTor.Connectors.SharePointOnline.Client.Utility;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Connectors.SharePointOnline.Client.Actions
{
    internal class UploadDocumentProvider : IUploadDocument
    {
        /// <summary>
        /// Built-in field and setting names. The switch in UploadDocument matches these exactly and
        /// case-sensitively against field names, so renaming one changes which incoming field is
        /// recognised.
        /// </summary>
        private const string FOLDER                               = "Folder";
        private const string DOCUMENT_TO_REPLACE                  = "DocumentToReplace";
        private const string DOCUMENT_SET                         = "DocumentSet";
        private const string DOCUMENT_SET_CONTENT_TYPE            = "Document Set Content Type";
        private const string CONTENT_TYPE                         = "ContentType";
        private const string TITLE                                = "Title";
        /// <summary>
        /// Matched with StartsWith rather than exact equality, so several fields whose names begin
        /// with this text each add their own permission entries to the same list.
        /// </summary>
        private const string DOCUMENT_ACL                         = "Document ACL";
        private const string RETENTION_LABEL                      = "Retention Label";
        private const string RUN_WORKFLOW                         = "RunWorkflow";
        /// <summary>
        /// Joins the parts of hierarchical field names such as the workflow fields.
        /// ParseWorkflowFields splits on the same ':' character and DOCUMENT_SET_FIELD_PREFIX
        /// contains it, so changing it breaks both.
        /// </summary>
        private const char   FIELD_NAME_DELIMITER                 = ':';
        /// <summary>
        /// Custom fields taken from the document set content type carry this prefix, which keeps
        /// them apart from document columns of the same name. For example, column Client becomes
        /// DocumentSet:Fields:Client. FormatUploadTargetFields strips it off again before the value
        /// is sent.
        /// </summary>
        private const string DOCUMENT_SET_FIELD_PREFIX            = "DocumentSet:Fields:";
        private const string CREATE_MISSING_FOLDERS               = "CreateMissingFolders";
        private const string NAMING_CONFLICT_ACTION               = "NamingConflictAction";
        private const string BYPASS_DOCUMENT_UPLOAD               = "BypassDocumentUpload";
        /// <summary>
        /// These display strings are stored as the setting value. NamingConflictActionFromName maps
        /// them back to the enum, so they must stay identical to the case labels there.
        /// </summary>
        private const string NAMING_CONFLICT_ACTION_NEW_VERSION   = "New Version";
        private const string NAMING_CONFLICT_ACTION_ABORT_UPLOAD  = "Abort Upload";

        /// <summary>
        /// The choices offered in the Naming Conflict Action list setting, in display order.
        /// </summary>
        private static readonly string[] NAMING_CONFLICT_ACTIONS = new string[]
        {
            NAMING_CONFLICT_ACTION_NEW_VERSION,
            NAMING_CONFLICT_ACTION_ABORT_UPLOAD
        };
        /// <summary>
        /// Used only to open a SharePointClient from the connection settings at the start of each
        /// SharePoint-facing method.
        /// </summary>
        private readonly Connector _connector;

        /// <summary>
        /// Types that the built-in fields may select. This is also the offered type list for the
        /// initiation parameter value, so that field can carry non-text values such as dates.
        /// </summary>
        private readonly string[] ALL_FIELD_TYPES = SPHelper.AllDataTypes;
        private readonly string[] TEXT_FIELD_TYPES = new string[1] { "Text" };
        /// <summary>
        /// Columns that GetCustomUploadFields never turns into custom fields. They are compared by
        /// internal column name, ignoring case.
        /// </summary>
        private readonly string[] RESERVED_COLUMNS = new string[] {    "ContentType",
                                                                        "SelectFilename",
                                                                        "FileLeafRef",
                                                                        "Title",
                                                                        "Created",
                                                                        "Modified",
                                                                        "Created By",
                                                                        "Modified By",
                                                                        "_dlc_DocId",
                                                                        "_dlc_DocIdUrl",
                                                                        "_dlc_DocIdPersistId" };
        /// <summary>
        /// SharePoint column types whose custom fields are flagged as browsable. The check is an
        /// exact, case-sensitive match on SharePointType.
        /// </summary>
        private readonly string[] BROWSABLE_FIELD_TYPES = new string[] { "User", "UserMulti", "TaxonomyFieldType", "TaxonomyFieldTypeMulti" };


        /// <summary>
        /// Stores only the connector; each call builds its own connection from the connection
        /// settings passed to it.
        /// </summary>
        public UploadDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares the three upload settings that LoadSettings reads back by key. The defaults
        /// are: create missing folders on, New Version on naming conflicts, and document upload not
        /// bypassed.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", "Uncheck this option to prevent upload from creating missing sub folders", "true", "false", true);
            upload_settings.AddListSetting(NAMING_CONFLICT_ACTION, "Naming Conflict Action", "Select the action to use for document naming conflicts. Use New Version to upload a new version to the existing document, or Abort Upload to abort the upload and show an error", ConnectorEditModes.Advanced, NAMING_CONFLICT_ACTION_NEW_VERSION
                                          , NAMING_CONFLICT_ACTIONS);
            // When checked, UploadDocument ensures the folder and document set but skips uploading
            // the file, and returns only their URLs as references.
            upload_settings.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Check this option to only upload Document Set Metadata only", "true", "false", false);
            return true;
        }

        /// <summary>
        /// Reads the settings declared in SettingDefinitions by the same keys. An unknown conflict
        /// action name throws here, and UploadDocument's catch turns that into a failed upload.
        /// </summary>
        private static UploadDocumentProviderSettings LoadSettings(ISettings action_settings)
        {
            return new UploadDocumentProviderSettings()
            {
                CreateMissingFolders    = action_settings[CREATE_MISSING_FOLDERS].Checked,
                NamingConflictAction    = NamingConflictActionFromName(action_settings[NAMING_CONFLICT_ACTION].Value),
                BypassDocumentUpload    = action_settings[BYPASS_DOCUMENT_UPLOAD].Checked
            };
        }

        /// <summary>
        /// Maps a stored setting string to its enum value. Matching is exact and case-sensitive,
        /// and any other value, including null, throws ArgumentException.
        /// </summary>
        private static NamingConflictActions NamingConflictActionFromName(string naming_conflict_action)
        {
            switch (naming_conflict_action)
            {
                case NAMING_CONFLICT_ACTION_ABORT_UPLOAD:
                    return NamingConflictActions.AbortUpload;
                case NAMING_CONFLICT_ACTION_NEW_VERSION:
                    return NamingConflictActions.NewVersion;
                default:
                    throw new ArgumentException($"Naming conflict action name '{naming_conflict_action}' is not valid");
            }
        }

        /// <summary>
        /// Registers the fixed upload fields. Arbitrary field name entry stays enabled so users can
        /// add further Workflow[n] and DocumentSet:Fields: names that UploadDocument routes by
        /// prefix.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = this.ALL_FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Folder is the only required built-in field, and it is browsable through
            // BrowseStaticFieldValue. Its value may be a site-relative path or a full http(s) URL.
            upload_field_set.AddField(UploadDocumentProvider.FOLDER, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Required, true);
            // A non-blank value here replaces Folder as the target and switches the upload to
            // overwrite an existing document.
            upload_field_set.AddField(UploadDocumentProvider.DOCUMENT_TO_REPLACE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(UploadDocumentProvider.DOCUMENT_SET, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField(UploadDocumentProvider.DOCUMENT_SET_CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField(UploadDocumentProvider.CONTENT_TYPE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField(UploadDocumentProvider.TITLE, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(UploadDocumentProvider.DOCUMENT_ACL, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(UploadDocumentProvider.RETENTION_LABEL, string.Empty, false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 0, 0, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField(UploadDocumentProvider.RUN_WORKFLOW, "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 0, ValueRequiredTypes.Optional, true);

            // Template fields for the first workflow, named Workflow[1]:<field description>. Users
            // copy the pattern with higher indexes to add more workflows or parameters, and
            // ParseWorkflowFields groups them by the Workflow[n] part.
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", WorkflowFields.Name.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", WorkflowFields.Type.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", WorkflowFields.Version.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional, false);
            // Three-level name, Workflow[1]:Initiation Parameter[1]:<description>. After the first
            // key is dequeued, the remaining two keys are handed to Workflow.Parse.
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", InitiationParameterFields.Name.GetDescription()), "", false, TEXT_FIELD_TYPES, TEXT_FIELD_TYPES[0], 255, 255, ValueRequiredTypes.Optional, false);
            upload_field_set.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", InitiationParameterFields.Value.GetDescription()), "", false, ALL_FIELD_TYPES, "Text", 0, 0, ValueRequiredTypes.Optional, false);

            return ActionResult.Success;
        }

        /// <summary>
        /// For example, the parts "Workflow[1]" and "Name" give "Workflow[1]:Name".
        /// </summary>
        private static string BuildUploadFieldName(params string[] parts)
        {
            return string.Join(FIELD_NAME_DELIMITER.ToString(), parts);
        }

        /// <summary>
        /// Builds custom fields from the columns of the chosen document content type and, if one is
        /// named, from the document set content type as well. Both Folder and ContentType must
        /// already hold static values, because the content types are looked up relative to the
        /// folder.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            try
            {
                if (!_connector.CreateConnection(context, connection_settings, out SharePointClient connection))
                    return ActionResult.Fail;

                string the_folder = current_field_set.Fields[UploadDocumentProvider.FOLDER].Value;
                string the_content_type = current_field_set.Fields[UploadDocumentProvider.CONTENT_TYPE].Value;

                if (string.IsNullOrWhiteSpace(the_folder) || string.IsNullOrWhiteSpace(the_content_type))
                {
                    context.Logger.LogWarning("The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                    context.LogUserErrorMessage("The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                    return ActionResult.Fail;
                }

                // Content types are looked up in the context of the folder, and the named one is
                // then found in that collection.
                SPContentTypeCollection contentTypes = connection.GetContentTypes(the_folder);
                SPContentType spContentType = contentTypes.Find(the_content_type);

                if (spContentType == null)
                {
                    context.Logger.LogWarning($"Could not find content type '{the_content_type}'.");
                    context.LogUserErrorMessage($"Could not find content type '{the_content_type}'.");
                    return ActionResult.Fail;
                }

                // The content type is fetched again by ID, and it is this result whose columns are
                // enumerated below.
                spContentType = connection.GetContentType(the_folder, spContentType.ID);

                foreach (SPColumn column in spContentType.Columns)
                {
                    // Each column passes three filters in order (reserved name, hidden,
                    // unsupported type) before it becomes a field. Each skip is logged with the
                    // column's display name and type.
                    if (this.RESERVED_COLUMNS.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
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

                    // The field offers only the plugin type that the column maps to. Its default
                    // value, required flag and maximum length all come from the column.
                    string[] supported_types = new string[1] { column.PluginType };
                    ValueRequiredTypes valueRequired = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.Optional;
                    bool isBrowsable = this.BROWSABLE_FIELD_TYPES.Contains(column.SharePointType);

                    // A custom field that already exists under this name is left unchanged, so
                    // defaults or settings the user edited earlier are kept.
                    if (!custom_fields.Contains(column.Name))
                    {
                        custom_fields.AddField(column.Name, column.DefaultValue, column.HasDefaultValue, supported_types, column.PluginType, column.MaxLength, column.MaxLength, valueRequired, isBrowsable);
                    }
                }

                // This step is optional. If no document set content type is named, or the
                // collection has no match, only the document columns are added.
                string documentSetContentTypeName = current_field_set.Fields[UploadDocumentProvider.DOCUMENT_SET_CONTENT_TYPE].Value;
                SPContentType documentSetContentType = contentTypes.Find(documentSetContentTypeName);

                if (documentSetContentType != null)
                {
                    // Uses the columns of the collection entry directly, without fetching it again
                    // by ID as is done for the document content type.
                    foreach (SPColumn column in documentSetContentType.Columns)
                    {
                        if (this.RESERVED_COLUMNS.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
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

                        string[] supportedTypes = new string[1] { column.PluginType };
                        ValueRequiredTypes valueRequired = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.Optional;
                        bool isBrowsable = this.BROWSABLE_FIELD_TYPES.Contains(column.SharePointType);
                        // The prefix keeps a document set column apart from a document column of
                        // the same name. UploadDocument uses it to route the value to document set
                        // creation.
                        string id = $"{DOCUMENT_SET_FIELD_PREFIX}{column.Name}";

                        if (!custom_fields.Contains(id))
                        {
                            custom_fields.AddField(id, column.DefaultValue, column.HasDefaultValue, supportedTypes, column.PluginType, column.MaxLength, column.MaxLength, valueRequired, isBrowsable);
                        }
                    }
                }

                return ActionResult.Success;
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage("Get custom upload fields failed - " + e.Message);
                return ActionResult.Fail;
            }
        }

        /// <summary>
        /// Opens the browse dialog that fits field_name and writes the chosen value back through
        /// field_value. Fail means a precondition was not met or an error occurred, and Cancel
        /// means the user closed the dialog, or the column type has no browser.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                if (!_connector.CreateConnection(context, connection_settings, out SharePointClient connection))
                    return ActionResult.Fail;

                switch (field_name)
                {
                    case UploadDocumentProvider.FOLDER:
                        // A blank or relative folder value is turned into a full URL first, so the
                        // dialog opens at that location. A blank value opens at the site root.
                        field_value = CompletePartialSharePointFolderUrl(context, connection, field_value);

                        using (BrowseFolders_Form browseForm = new(context, connection))
                        {
                            BrowseFolders_Form.FormSettings formSettings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
                            formSettings.InitialFolderUrl = field_value;

                            if (DialogResult.OK == browseForm.ShowDialog(formSettings, context.OwnerWindowHandle))
                            {
                                //set new field value
                                field_value = browseForm.ChosenUrl;
                                return ActionResult.Success;
                            }

                            return ActionResult.Cancel;
                        }

                    // Both content type fields use the same picker, which lists the content types
                    // available in the Folder field's location. This is why Folder must be set
                    // first.
                    case CONTENT_TYPE:
                    case DOCUMENT_SET_CONTENT_TYPE:
                        string the_folder = current_field_set.Fields[UploadDocumentProvider.FOLDER].Value;

                        if (string.IsNullOrWhiteSpace(the_folder))
                        {
                            context.Logger.LogWarning("Cannot browse for content types before the SharePoint destination folder is set");
                            context.LogUserErrorMessage("The Folder field must be populated with a static document folder path\r\nbefore browsing for a content type");
                            return ActionResult.Fail;
                        }

                        the_folder = CompletePartialSharePointFolderUrl(context, connection, the_folder);

                        using (ChooseContentType_Form form = new())
                        {
                            form.FolderUrl = the_folder;
                            form.SelectedContentType = field_value;

                            if (DialogResult.OK == form.ShowDialog(context, connection, context.OwnerWindowHandle))
                            {
                                field_value = form.SelectedContentType;
                                return ActionResult.Success;
                            }

                            return ActionResult.Cancel;
                        }

                    case UploadDocumentProvider.RETENTION_LABEL:
                        // The raw Folder value is passed here as it is, without being completed to
                        // a full URL.
                        string documentUrl = current_field_set.Fields[UploadDocumentProvider.FOLDER].Value;
                        // The helper returns a pair: the result code, and the chosen label when
                        // that result is Success. field_value is changed only on success.
                        var result = BrowseCode.BrowseAvailableRetentionLabels(context, connection, null, documentUrl);
                        if (result.Item1 == ActionResult.Success)
                            field_value = result.Item2;
                        return result.Item1;

                    case UploadDocumentProvider.RUN_WORKFLOW:
                        string folderUrl = current_field_set.Fields[UploadDocumentProvider.FOLDER].Value;
                        string contentType = current_field_set.Fields[UploadDocumentProvider.CONTENT_TYPE].Value;
                        // The content type value may be blank here, and it is passed on unchanged
                        // to the workflow template browser.
                        folderUrl = CompletePartialSharePointFolderUrl(context, connection, folderUrl);
                        return BrowseCode.BrowseWorkflowTemplates(context, connection, null, folderUrl, contentType, ref field_value);
                    default:
                        break;
                }

                // Any other field name is treated as a custom column. It must resolve to a column
                // of the chosen content type, so Folder and ContentType are both required.
                string folderUrl2 = current_field_set.Fields[UploadDocumentProvider.FOLDER].Value;
                string contentType2 = current_field_set.Fields[UploadDocumentProvider.CONTENT_TYPE].Value;

                if (string.IsNullOrWhiteSpace(folderUrl2))
                {
                    context.Logger.LogWarning("Cannot browse custom field before the SharePoint destination folder is set");
                    context.LogUserErrorMessage("The Folder field must be populated with a static document folder path\r\nbefore browsing the current field.");
                    return ActionResult.Fail;
                }

                if (string.IsNullOrWhiteSpace(contentType2))
                {
                    context.Logger.LogWarning("Cannot browse custom field before the SharePoint content type is set");
                    context.LogUserErrorMessage("The ContentType field must be populated with a static content type name\r\nbefore browsing the current field.");
                    return ActionResult.Fail;
                }

                folderUrl2 = CompletePartialSharePointFolderUrl(context, connection, folderUrl2);
                var contentTypes = connection.GetContentTypes(folderUrl2);
                var partialContentType = contentTypes.Find(contentType2);
                if (partialContentType == null)
                {
                    context.Logger.LogWarning($"Unable to find the specified content type name: {contentType2}");
                    context.LogUserErrorMessage($"A valid content type must be specified before browsing the current field.");
                    return ActionResult.Fail;
                }

                var spContentType = connection.GetContentType(folderUrl2, partialContentType.ID);
                // The column is looked up by field_name, so this path does not match document set
                // fields, whose names carry the DocumentSet:Fields: prefix.
                SPColumn column = spContentType.GetColumnByName(field_name);

                if (column == null)
                {
                    context.Logger.LogWarning($"Unable to find the specified column name: {field_name}");
                    context.LogUserErrorMessage($"The current field could not be matched on the specified content type.");
                    return ActionResult.Fail;
                }

                var typeName = "";
                // User and LookupMulti columns open the people-and-groups picker, and taxonomy
                // columns open the term picker. Every other column type returns Cancel, so
                // field_value stays unchanged.
                switch (column.SharePointType)
                {
                    case "User":
                    case "LookupMulti":
                        return BrowseCode.BrowsePeopleAndGroups(context, connection, null, folderUrl2, true, true, "", out typeName, out field_value);
                    case "TaxonomyFieldType":
                    case "TaxonomyFieldTypeMulti":
                        return BrowseCode.BrowseTaxonomyColumn(context, connection, null, column, folderUrl2, ref typeName, ref field_value);
                    default:
                        return ActionResult.Cancel;
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {e.Message}");
                return ActionResult.Fail;
            }
        }

        /// <summary>
        /// Parses the field set, resolves the target library and folder, and ensures the folder and
        /// document set exist. Unless bypass is on, it then uploads, sets the retention label and
        /// starts workflows in that order. A failure after the file was newly created deletes it
        /// again.
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                if (!_connector.CreateConnection(context, connection_settings, out SharePointClient connection))
                    return ActionResult.Fail;

                // LoadSettings can throw on an unknown conflict action name. The outer catch
                // reports that as Upload failed.
                UploadDocumentProviderSettings settings = UploadDocumentProvider.LoadSettings(upload_settings);

                string targetUrl = "";
                string documentContentType = "";
                string documentSet = "";
                string documentSetContentType = "";
                bool isDocumentSetDocument = false;
                List<DocumentPermission> documentAccessControlList = new List<DocumentPermission>();
                List<ITargetField> uploadMetadataFields = new List<ITargetField>();
                List<ITargetField> documentSetMetadataFields = new List<ITargetField>();
                DocumentUploadMethods uploadMethod = DocumentUploadMethods.NoOverwrite;
                RetentionLabel retentionLabel = null;
                List<ITargetField> unparsedWorkflowFields = new List<ITargetField>();
                List<Workflow> workflows = new List<Workflow>();

                // Extract action values from field set
                foreach (ITargetField field in upload_field_set.Fields)
                {
                    // Blank values are dropped before routing. An empty mapped field therefore
                    // never overrides the defaults, and it is not sent as metadata either.
                    if (string.IsNullOrWhiteSpace(field.Value))
                        continue;

                    switch (field.Name)
                    {
                        // Folder and DocumentToReplace write to the same target. Whichever
                        // non-blank field comes later in the field set sets both the URL and the
                        // upload method.
                        case FOLDER:
                            targetUrl = field.Value;
                            uploadMethod = DocumentUploadMethods.NoOverwrite;
                            continue;
                        case DOCUMENT_TO_REPLACE:
                            targetUrl = field.Value;
                            uploadMethod = DocumentUploadMethods.OverwriteExisting;
                            continue;
                        // Setting a non-blank document set name alone is enough to make the
                        // document go into a set. The set's content type may stay blank.
                        case DOCUMENT_SET:
                            documentSet = field.Value;
                            isDocumentSetDocument = true;
                            continue;
                        case DOCUMENT_SET_CONTENT_TYPE:
                            documentSetContentType = field.Value;
                            continue;
                        case CONTENT_TYPE:
                            documentContentType = field.Value;
                            continue;
                        case RETENTION_LABEL:
                            if (string.IsNullOrEmpty(field.Value))
                                continue;
                            context.Logger.LogInformation("Parsing field '{FieldName}' = '{FieldValue}'", field.Name, field.Value);
                            retentionLabel = new RetentionLabel(field.Value);
                            continue;
                        // The older single-field format is parsed at once. Its workflows come
                        // before those from Workflow[n] fields because they are added to the list
                        // first.
                        case RUN_WORKFLOW:
                            context.Logger.LogInformation("Parsing legacy workflow field");
                            workflows.AddRange(UploadDocumentProvider.ParseRunWorkflowFieldValue(field.Value, context.Logger));
                            continue;
                    }

                    // if not a standard field, then extract the custom fields
                    if (field.Name.StartsWith("Workflow[", StringComparison.CurrentCultureIgnoreCase))
                    {
                        unparsedWorkflowFields.Add(field);
                    }
                    else if (field.Name.StartsWith(UploadDocumentProvider.DOCUMENT_ACL))
                    {
                        context.Logger.LogInformation("Extracting permission items from field: " + field.Name);

                        IEnumerable<DocumentPermission> permissions = UploadDocumentProvider.ExtractDocumentPermissionsFromString(field.Value);
                        documentAccessControlList.AddRange(permissions);
                    }
                    else if (field.Name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                    {
                        documentSetMetadataFields.Add(field);
                    }
                    else
                    {
                        uploadMetadataFields.Add(field);
                    }
                }

                context.Logger.LogInformation("Parsing workflow upload fields");
                // All Workflow[n] fields are collected first and parsed together, because each
                // workflow is built from a group of fields that share the same first key.
                workflows.AddRange(UploadDocumentProvider.ParseWorkflowFields(unparsedWorkflowFields, context.Logger));

                if (!Regex.IsMatch(targetUrl.ToLower(), @"^https?://"))
                {
                    targetUrl = SPHelper.UrlJoin(connection.SiteUrl, targetUrl);
                }

                Uri target_url_uri = new(targetUrl);

                // The library is resolved from the normalised absolute URI. Its ID is then needed
                // for every document lookup below.
                SPList documentLibrary = connection.DocumentLibraryFromURL(target_url_uri.AbsoluteUri);

                if (documentLibrary == null)
                {
                    context.Logger.LogWarning($"Could not find a document library containing folder '{targetUrl}'");
                    context.LogUserErrorMessage($"Could not find a document library containing folder '{targetUrl}'");
                    return ActionResult.Fail;
                }

                context.Logger.LogDebug($"Document library ID is '{documentLibrary.Id}'");

                // the folder that holds the document
                string folderUrl;

                // Check to see if the selected destination is an existing document rather than a folder.
                SPFile targetFile = null;
                bool targetIsDocument;
                bool targetExists;

                // 'Document To Replace' option specified
                if (uploadMethod == DocumentUploadMethods.OverwriteExisting)
                {
                    // The folder is the part before the last '/'. For example, …/lib/sub/a.docx
                    // gives …/lib/sub. targetExists records whether the document to replace is
                    // actually there.
                    folderUrl = targetUrl.Substring(0, targetUrl.LastIndexOf('/'));
                    targetIsDocument = true;
                    targetExists = connection.TryGetDocumentInfo(documentLibrary.Id, targetUrl, out targetFile);
                }
                // check if the destination is an existing document
                else if (connection.TryGetDocumentInfo(documentLibrary.Id, targetUrl, out targetFile))
                {
                    folderUrl = targetUrl.Substring(0, targetUrl.LastIndexOf('/'));
                    targetIsDocument = true;
                    targetExists = true;
                }
                else
                {
                    folderUrl = targetUrl;
                    targetIsDocument = false;
                    targetExists = false;
                }

                // create the target folders if required
                if (!(targetIsDocument && targetExists))
                {
                    if (EnsureDocumentFolder(context, connection, folderUrl, settings.CreateMissingFolders))
                    {
                        if (settings.BypassDocumentUpload == true)
                        {
                            // With bypass on, the ensured folder URL is the only result of this
                            // run, so it is returned as a reference.
                            document_references.Add("DOCFOLDERID", "Document Folder URL", folderUrl, folderUrl, folderUrl, DocumentReferenceTypes.Text);
                        }
                    }
                    else
                    {
                        return ActionResult.Fail;
                    }

                    // A document set is used only when the target is a folder. The set becomes the
                    // new parent folder, so the file name is later appended to the set's URL.
                    if (isDocumentSetDocument && !targetIsDocument)
                    {
                        folderUrl = SPHelper.UrlJoin(folderUrl, documentSet);

                        if (EnsureDocumentSet(context, connection, folderUrl, documentSet, documentSetContentType, documentSetMetadataFields))
                        {
                            if (settings.BypassDocumentUpload == true)
                            {
                                document_references.Add("DOCSETID", "Document Set URL", folderUrl, folderUrl, folderUrl, DocumentReferenceTypes.Text);
                            }
                        }
                        else
                        {
                            return ActionResult.Fail;
                        }
                    }
                }

                // Upload the document unless the bypass option is enabled
                if (settings.BypassDocumentUpload == false)
                {
                    // The target is a folder, so append the document file name
                    if (!targetIsDocument)
                    {
                        // Only the file name of the local path is kept. For a document target,
                        // targetUrl already holds the full document URL and is used as it is.
                        string filename = System.IO.Path.GetFileName(document_path);

                        if (!SPHelper.IsDocumentNameValid(filename))
                        {
                            context.Logger.LogWarning("Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                            context.LogUserErrorMessage("Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~");
                            return ActionResult.Fail;
                        }

                        targetUrl = SPHelper.UrlJoin(folderUrl, filename);
                        context.Logger.LogDebug($"Using document url '{targetUrl}'");
                    }

                    // With Abort Upload, any existing document at the final URL stops the run
                    // before upload. This applies even when DocumentToReplace named that document.
                    if (settings.NamingConflictAction == NamingConflictActions.AbortUpload)
                    {
                        if (connection.TryGetDocumentInfo(documentLibrary.Id, targetUrl, out targetFile))
                        {
                            context.Logger.LogWarning($"Cannot upload to {targetUrl}, a document already exists with the same name");
                            context.LogUserErrorMessage($"Cannot upload to {targetUrl}, a document already exists with the same name");
                            return ActionResult.Fail;
                        }
                    }

                    // Formatting can throw for a bad date. The helper catches this and returns
                    // false, and no file has been uploaded at that point.
                    if (!FormatUploadTargetFields(context, uploadMetadataFields, out List<MetadataField> formattedUploadMetadataFields))
                    {
                        context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                        return ActionResult.Fail;
                    }

                    var uploadDocumentOptions = new UploadDocumentOptions
                    {
                        ContentType = documentContentType,
                        Fields = formattedUploadMetadataFields,
                        Permissions = documentAccessControlList,
                    };

                    // isExistingDocument tells whether the upload added a version to a document
                    // that already existed. The rollback below depends on it.
                    bool uploadSuccess = connection.UploadDocument(document_path, targetUrl, uploadDocumentOptions, uploadMethod, out SPFile dataFile, out var isExistingDocument, out var errorMessage);

                    if (!uploadSuccess)
                    {
                        context.LogUserErrorMessage($"Upload document failed - {errorMessage}");
                    }

                    // The label is applied only after a successful upload, because it needs the
                    // resulting file. A failure here marks the whole upload as failed.
                    if (uploadSuccess && retentionLabel != null)
                    {
                        SPClientResult result = connection.SetRetentionLabel(dataFile, retentionLabel);
                        if (!result.Succeeded)
                        {
                            context.LogUserErrorMessage($"Apply retention label failed. Error={result.ErrorMessage}");
                            uploadSuccess = false;
                        }
                    }

                    if (uploadSuccess)
                    {
                        // Workflows start in list order, and the loop stops at the first one that
                        // fails. A workflow without a name is skipped and counts as success.
                        for (var j = 0; uploadSuccess && j < workflows.Count; j++)
                        {
                            uploadSuccess = StartWorkflow(context, connection, workflows[j], dataFile, documentContentType);
                        }
                    }

                    if (uploadSuccess)
                    {
                        // The reference uses the URL of the file that SharePoint returned, not the
                        // locally built targetUrl.
                        document_references.Add("DOCID", "Document URL", dataFile.Url, dataFile.Url, dataFile.Url, DocumentReferenceTypes.URL);
                        return ActionResult.Success;
                    }
                    else
                    {
                        // A later step failed, so a newly created file is removed to avoid a
                        // half-filed document. A document that already existed (the upload added a
                        // version to it) is never deleted.
                        if (!isExistingDocument)
                        {
                            // Deletion uses targetUrl, the URL of the file just uploaded. If the
                            // delete fails, only a user message is logged, and the result is still
                            // Fail.
                            if (!connection.DeleteDocument(targetUrl, ref errorMessage))
                            {
                                context.LogUserErrorMessage($"Unable to delete uploaded document at {targetUrl}");
                            }
                        }

                        return ActionResult.Fail;
                    }
                }
                else
                {
                    // In bypass mode the folder and document set references were added above, and
                    // no document reference is produced.
                    return ActionResult.Success;
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage($"Upload failed - {e.Message}");
                return ActionResult.Fail;
            }
        }

        /// <summary>
        /// Creates the document set only when no folder exists at its URL. The metadata fields are
        /// applied only when the set is created, so an existing set keeps its current values.
        /// </summary>
        private bool EnsureDocumentSet(IContext context, SharePointClient connection, string document_set_url, string document_set, string document_set_content_type, List<ITargetField> document_set_metadata_fields)
        {
            if (!connection.DocumentFolderExists(document_set_url))
            {
                context.Logger.LogInformation($"Creating DocumentSet: Url='{document_set_url}', ContentType='{document_set_content_type}'");

                if (!FormatUploadTargetFields(context, document_set_metadata_fields, out List<MetadataField> documentSetFormattedMetadataFields))
                {
                    context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                    return false;
                }

                // The set is created with the given content type and the metadata after
                // formatting. A blank content type is passed through as it is.
                if (!connection.CreateDocumentSet(document_set_url, document_set_content_type, documentSetFormattedMetadataFields))
                {
                    context.Logger.LogWarning("Could not create/verify the destination documentset: '" + document_set_url + "'");
                    context.LogUserErrorMessage("Could not create/verify the destination documentset: '" + document_set_url + "'");
                    return false;
                }

                context.Logger.LogInformation("DocumentSet creation succeeded.");
            }

            return true;
        }

        /// <summary>
        /// Returns true when the folder exists or was created. It returns false, with a user error,
        /// when the folder is missing and creation is disabled, or when creation fails.
        /// </summary>
        private bool EnsureDocumentFolder(IContext context, SharePointClient connection, string target_url, bool create_missing_folders)
        {
            if (!connection.DocumentFolderExists(target_url))
            {
                if (!create_missing_folders)
                {
                    context.Logger.LogWarning("SharePoint folder does not exist: '" + target_url + "'");
                    context.LogUserErrorMessage("SharePoint folder does not exist: '" + target_url + "'");
                    return false;
                }

                context.Logger.LogInformation("Creating folder '" + target_url + "'");

                if (!connection.CreateFolders(target_url))
                {
                    context.Logger.LogWarning("Could not create/verify the destination folder: '" + target_url + "'");
                    context.LogUserErrorMessage("Could not create/verify the destination folder: '" + target_url + "'");
                    return false;
                }

                context.Logger.LogInformation("Folder creation succeeded.");
            }

            return true;
        }

        /// <summary>
        /// Starts one workflow on the uploaded file. A missing name counts as success, and an
        /// error, whether returned by the call or thrown, is reported and returns false.
        /// </summary>
        private bool StartWorkflow(IContext context, SharePointClient connection, Workflow workflow, SPFile document_info, string content_type)
        {
            var workflowName = "";
            try
            {
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Name))
                {
                    workflowName = (string)workflow.FieldValues[WorkflowFields.Name];
                }

                if (string.IsNullOrEmpty(workflowName))
                {
                    context.Logger.LogDebug("Skipping workflow, no name was supplied");
                    return true;
                }

                // The type defaults to List. A type that is present but cannot be parsed also
                // falls back to List, with a warning.
                WorkflowAssociationTypes workflowType = WorkflowAssociationTypes.List;
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Type))
                {
                    var typeName = (string)workflow.FieldValues[WorkflowFields.Type];

                    if (!string.IsNullOrEmpty(typeName) && !typeName.TryGetValue(out workflowType))
                    {
                        context.Logger.LogWarning($"Unable to parse workflow type '{typeName}', defaulting to 'List'");
                        workflowType = WorkflowAssociationTypes.List;
                    }
                }

                var isSP2010Workflow = true;
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Version))
                {
                    //We are currently only supporting SP2010 or SP2013 workflows so anything that isn't SP2013
                    //will be treated as SP2010
                    isSP2010Workflow = !string.Equals((string)workflow.FieldValues[WorkflowFields.Version], "2013", StringComparison.CurrentCultureIgnoreCase);
                }

                Dictionary<string, object> initiationParameters = new Dictionary<string, object>();
                if (workflow.InitiationParameters != null)
                {
                    foreach (Parameter initiationParameter in workflow.InitiationParameters)
                    {
                        var paramName = "";
                        object paramValue = null;
                        if (initiationParameter.FieldValues.ContainsKey(InitiationParameterFields.Name))
                        {
                            paramName = (string)initiationParameter.FieldValues[InitiationParameterFields.Name];
                        }
                        if (initiationParameter.FieldValues.ContainsKey(InitiationParameterFields.Value))
                        {
                            paramValue = initiationParameter.FieldValues[InitiationParameterFields.Value];
                        }
                        // A parameter is passed on only when it has both a non-blank name and a
                        // non-null value. A repeated name would make Dictionary.Add throw, which
                        // ends up in the catch below.
                        if (!string.IsNullOrWhiteSpace(paramName) && paramValue != null)
                        {
                            context.Logger.LogInformation($"Adding workflow initiation parameter '{paramName}' = '{paramValue}'");
                            initiationParameters.Add(paramName, paramValue);
                        }
                    }
                }

                if (isSP2010Workflow)
                {
                    var error = "";
                    context.Logger.LogDebug($"Attempting start SP 2010 workflow: {workflowName}");
                    if (!connection.StartSP2010Workflow(document_info, workflowType, workflowName, content_type, initiationParameters, ref error))
                    {
                        context.LogUserErrorMessage($"Start 2010 workflow '{workflowName}' failed.\n\nError = {error}");
                        return false;
                    }
                }
                else
                {
                    var error = "";
                    context.Logger.LogDebug($"Attempting start SP 2013 workflow: {workflowName}");
                    if (!connection.StartSP2013Workflow(document_info, workflowType, workflowName, content_type, initiationParameters, ref error))
                    {
                        context.LogUserErrorMessage($"Start 2013 workflow '{workflowName}' failed.\n\nError = {error}");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage($"Start workflow '{workflowName}' failed. Error = {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Turns the fields that are not ignored into MetadataField objects, with prefixes removed
        /// and dates normalised. It returns false at the first field that fails, after reporting
        /// that field's error to the user.
        /// </summary>
        private bool FormatUploadTargetFields(IContext context, IEnumerable<ITargetField> upload_fields, out List<MetadataField> formatted_fields)
        {
            formatted_fields = new List<MetadataField>();

            foreach (ITargetField upload_field in upload_fields)
            {
                if (upload_field.IsIgnored)
                    continue;

                try
                {
                    var name = upload_field.Name;
                    if (name.StartsWith(DOCUMENT_SET_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // For example, DocumentSet:Fields:Client becomes Client, the column's own
                        // name in the document set content type.
                        name = name.Replace(DOCUMENT_SET_FIELD_PREFIX, "");
                    }

                    var value = FormatUploadFieldValue(upload_field);

                    context.Logger.LogDebug($"Adding metadata field: Name='{name}'; FormattedValue='{value}'");
                    formatted_fields.Add(new MetadataField(name, upload_field.SelectedType, value));
                }
                catch (Exception e)
                {
                    context.Logger.LogWarning(e, e.ToString());
                    context.LogUserErrorMessage(e.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only Date and Date &amp; Time values are changed. They are parsed with the current
        /// culture and written in the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss. Text that cannot
        /// be parsed throws.
        /// </summary>
        private static string FormatUploadFieldValue(ITargetField upload_field)
        {
            string value_to_return = upload_field.Value;

            if (!string.IsNullOrEmpty(value_to_return))
            {
                if ((upload_field.SelectedType == "Date") || (upload_field.SelectedType == "Date & Time"))
                {
                    if (DateTime.TryParse(value_to_return, out DateTime date))
                    {
                        value_to_return = date.ToString("s");
                    }
                    else
                    {
                        throw new Exception("Unable to parse date value. Please ensure the date value is correctly formatted");
                    }
                }
            }

            return value_to_return;
        }

        /// <summary>
        /// Parses the legacy RunWorkflow value, where workflows are separated by " || " and each
        /// entry is either Name or Type::Name. For example, List::Approval || Review gives workflow
        /// 0 with type List and name Approval, and workflow 1 with name Review.
        /// </summary>
        private static List<Workflow> ParseRunWorkflowFieldValue(string upload_field_value, Microsoft.Extensions.Logging.ILogger logger)
        {
            var results = new List<Workflow>();

            var workflows = upload_field_value?.Split(new string[] { " || " }, StringSplitOptions.RemoveEmptyEntries) ?? System.Array.Empty<string>();
            for (var i = 0; i < workflows.Length; i++)
            {
                results.Add(new Workflow(i, logger));
                // The count of 2 keeps any further "::" inside the name. For example, List::A::B
                // gives type List and name A::B.
                var values = workflows[i].Split(new string[] { "::" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length == 1)
                {
                    results[i].AddFieldValue(WorkflowFields.Name, RUN_WORKFLOW, values[0], values[0]);
                }
                if (values.Length > 1)
                {
                    results[i].AddFieldValue(WorkflowFields.Type, RUN_WORKFLOW, values[0], values[0]);
                    results[i].AddFieldValue(WorkflowFields.Name, RUN_WORKFLOW, values[1], values[1]);
                }
            }

            return results;
        }

        /// <summary>
        /// Groups Workflow[n] fields by their first ':' key and builds one Workflow per group. For
        /// example, Workflow[2]:Name and Workflow[2]:Type together form one group, and its key is
        /// Workflow[2].
        /// </summary>
        private static List<Workflow> ParseWorkflowFields(IEnumerable<ITargetField> upload_fields, Microsoft.Extensions.Logging.ILogger logger)
        {
            var fieldsList = new List<FieldValue>();

            foreach (var field in upload_fields)
            {
                fieldsList.Add(new FieldValue
                {
                    FieldName = field.Name,
                    Keys = new Queue<string>(field.Name.Split(':')),
                    RawValue = field.Value,
                    Value = FormatUploadFieldValue(field)
                });
            }


            // The key selector dequeues the first key, which changes each queue so that only the
            // remaining keys reach Workflow.Parse. ToList evaluates the grouping exactly once, and
            // enumerating it again would dequeue a second time.
            var fieldsGroupedByFirstKey = fieldsList.GroupBy(field => field.Keys.Dequeue()).ToList();
            var results = new List<Workflow>();
            foreach (var fieldGroup in fieldsGroupedByFirstKey)
            {
                // The number is taken from the group key, for example from Workflow[2], and is
                // passed to Workflow.Parse as the workflow's position.
                var position = FieldValueUtility.NumberFromKey(fieldGroup.Key);

                results.Add(Workflow.Parse(position, fieldGroup.ToList(), logger));
            }

            return results;
        }

        /// <summary>
        /// Expects pairs separated by "||": a permission name, then its comma-separated members.
        /// For example, Read||u1,u2||Edit||u3 gives Read with u1 and u2, and Edit with u3. A
        /// trailing name that has no member list is not added.
        /// </summary>
        private static IEnumerable<DocumentPermission> ExtractDocumentPermissionsFromString(string input_value)
        {
            var documentPermissions = new List<DocumentPermission>();

            if (!string.IsNullOrWhiteSpace(input_value))
            {
                // Empty segments are removed before pairing, so each permission name must be
                // followed by a non-empty member list to stay paired correctly.
                var fields = input_value.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);

                int index = 0;
                for (var i = 1; i < fields.Length; i += 2)
                {
                    var emailAddresses = fields[i].Split(',', StringSplitOptions.RemoveEmptyEntries);
                    documentPermissions.Add(new DocumentPermission(fields[index], emailAddresses));
                    index += 2;
                }
            }

            return documentPermissions;
        }

        private static string CompletePartialSharePointFolderUrl(IContext context, SharePointClient connection, string partial_folder_url)
        {
            if (string.IsNullOrWhiteSpace(partial_folder_url))
            {
                context.Logger.LogInformation("Using SharePoint Server URL, partial folder URL is blank");
                return connection.SiteUrl;
            }
            else
            {
                if (!Regex.IsMatch(partial_folder_url, @"^https?://", RegexOptions.IgnoreCase))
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
}
