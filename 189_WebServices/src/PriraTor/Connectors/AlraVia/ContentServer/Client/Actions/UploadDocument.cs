/*
 * Uploads a local file to a content server, either as a new document or as a new version of an
 * existing one, and can first find or build a chain of sub folders or compound documents below the
 * chosen parent. SettingDefinitions and GetBuiltinUploadFields declare the options, fixed fields
 * and field set templates. GetCustomUploadFieldsAsync adds one field per attribute of the chosen
 * category, and BrowseStaticFieldValue fills field values through pickers. At upload time
 * FieldReader collects settings, fields and field sets into one UploadProperties object. That
 * object drives BuildSubFolderPathAsync, then UploadNewDocumentAsync or UploadNewVersionAsync, and
 * finally ApplyPostDocumentSaveOperations. The text forms the pickers write, such as serialised
 * object handles and comma lists, are the forms FieldReader parses back.
 */
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.Controls;
using PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms;
using PriraTor.Connectors.Shared.Core.Requests.Templates.SubAction;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using ClientAction = PriraTor.Connectors.Sdk.Client;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using IDocumentReferenceCollection = PriraTor.Connectors.Sdk.Core.IDocumentReferenceCollection;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using IDocumentInfo = PriraTor.Connectors.Sdk.Client.IDocumentInfo;
using IProgressItem = PriraTor.Connectors.Sdk.Client.IProgressItem;
using System.IO;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client.Actions
{
    /// <summary>
    /// Instance state is only the connector and the constant type tables. Each method that talks to
    /// the server makes its own client through the connector. Those methods catch exceptions, log
    /// them in full, show the message to the user and return Error instead of throwing.
    /// </summary>
    internal class UploadDocument : IAsyncUploadDocument
    {
        #region Enumerations

        /// <summary>
        /// Kind of container made for one sub folder level. A name field beginning with SubFolder
        /// sets Folder and any other sets CompoundDocument. Folder is also what a new
        /// ContainerProperties holds until its name field is read.
        /// </summary>
        private enum ContainerTypes { Folder, CompoundDocument }

        /// <summary>
        /// Classes of custom field name recognised by GetCustomFieldType. ReadFields throws on
        /// Unknown, so every non-empty field outside the built-in names must fit one of the other
        /// patterns.
        /// </summary>
        private enum CustomFieldTypes
        {
            DocumentAttribute,
            SubFolderName,
            SubFolderNickname,
            SubFolderClassification,
            SubFolderMarkOfficial,
            SubFolderAttribute,
            Unknown
        }

        #endregion Enumerations

        #region Private Classes

        /// <summary>
        /// Settings for one level of the sub folder path, filled from SubFolderN, CompoundDocumentN
        /// and [SubFolderN]… fields. CategoryValues go into the create call. Nickname,
        /// ClassificationId and MarkOffical are applied only after BuildSubFolderPathAsync creates
        /// the level. A level found by name is used as it stands and none of these are applied to
        /// it.
        /// </summary>
        private class ContainerProperties
        {
            public ContainerTypes ContainerType { get; set; }
            public string DisplayName { get; set; }
            /// <summary>
            /// Null means the created level gets no classification. A value is used only when the
            /// session has records management enabled.
            /// </summary>
            public long? ClassificationId { get; set; }
            /// <summary>
            /// Only true marks a created level official; null and false both skip the step.
            /// </summary>
            public bool? MarkOffical { get; set; }
            public string Nickname { get; set; }

            public List<CategoryValue> CategoryValues { get; set; }
        }

        /// <summary>
        /// Everything one upload needs, built by FieldReader.Read before the parent node is
        /// fetched. After Read, CategoryValues, RecordsManagementFields and SubFolders are never
        /// null. ClassificationIds, SupplementalMarkings, SecurityLevel, MarkOfficial, ParentNode
        /// and WorkflowMap stay null unless a non-empty field supplied them.
        /// </summary>
        private class UploadProperties
        {
            public bool UpdateExistingDocument { get; set; }
            public bool BypassDocumentUpload { get; set; }
            public bool CreateMissingFolders { get; set; }
            public bool RemoveOfficialBeforeUpdate { get; set; }
            /// <summary>
            /// Sent with every classification of the uploaded document. Sub folder classifications
            /// use an empty ClassifyInfo instead, so these values never reach containers.
            /// </summary>
            public ClassifyInfo RecordsManagementFields { get; set; }
            public bool? MarkOfficial { get; set; }
            public string DocumentName { get; set; }
            public string Description { get; set; }
            public string Nickname { get; set; }
            public List<CategoryValue> CategoryValues { get; set; }

            /// <summary>
            /// Parsed from a comma list. Each id is applied to the document in list order, and the
            /// first one that fails stops the rest.
            /// </summary>
            public List<long> ClassificationIds { get; set; }

            public int? SecurityLevel { get; set; }
            public List<string> SupplementalMarkings { get; set; }
            /// <summary>
            /// Starting node of the upload. UploadDocumentAsync fetches it first and stops with
            /// Error if that fails.
            /// </summary>
            public ObjectHandle ParentNode { get; set; }
            public ObjectHandle WorkflowMap { get; set; }
            /// <summary>
            /// Ordered path below ParentNode. Entry 0 is found or created first, and each later
            /// entry is looked up inside the one before it.
            /// </summary>
            public List<ContainerProperties> SubFolders { get; set; }
            public bool InheritCategories { get; set; }
        }

        #endregion Private Classes

        /// <summary>
        /// Provides clients and the display name shown on the progress item. The constructor
        /// rejects null, so this is never null.
        /// </summary>
        private readonly Connector _connector;

        /// <summary>
        /// Separator for several values in one attribute field. The spaces belong to it, so 'Red ||
        /// Blue' becomes two values while 'Red||Blue' stays one.
        /// </summary>
        const string MULTIVALUE_SEPARATOR = " || ";

        #region Builtin Upload Options

        #region Setting Names

        /// <summary>
        /// Setting keys shared by SettingDefinitions and FieldReader.ReadSettings. Both must use
        /// the same key for a checked box to reach UploadProperties.
        /// </summary>
        const string UPDATE_EXISTING_DOCUMENT = "UpdateExistingDocuments";
        const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
        const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
        const string REMOVE_OFFICIAL_BEFORE_UPDATE = "RemoveOfficialBeforeUpdate";

        #endregion Setting Names

        #region Upload Fields

        #region Field Names

        /// <summary>
        /// Built-in field names. ReadFields compares incoming field names with these exactly, so
        /// changing a constant changes which field is read into which property.
        /// </summary>
        const string UPLOAD_FIELD_DOCUMENT_OR_FOLDER = "Document/Folder";
        /// <summary>
        /// This name has no case of its own in ReadFields. Its value falls to the default branch,
        /// where GetCustomFieldType classes it as the name of sub folder level 1, exactly as a
        /// typed SubFolder1 field would be.
        /// </summary>
        const string UPLOAD_FIELD_SUB_FOLDER1 = "SubFolder1";
        const string UPLOAD_FIELD_DESCRIPTION = "Description";
        const string UPLOAD_FIELD_NICKNAME = "Nickname";
        const string UPLOAD_FIELD_TITLE = "Title";
        const string UPLOAD_FIELD_WORKFLOW = "WorkflowMap";
        const string UPLOAD_FIELD_CATEGORY = "Category";
        const string UPLOAD_FIELD_CLASSIFICATION = "Classification";
        const string UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS = "SupplementalMarkings";
        const string UPLOAD_FIELD_SECURITY_LEVEL = "SecurityLevel";
        const string UPLOAD_FIELD_RM_RECORD_DATE = "Record Date";
        const string UPLOAD_FIELD_RM_OFFICIAL = "MarkOfficial";
        const string UPLOAD_FIELD_RM_ACCESSION = "RMAccession";
        const string UPLOAD_FIELD_RM_ADDRESSEE = "RMAddressee";
        const string UPLOAD_FIELD_RM_CYCLE_PERIOD = "RMCyclePeriod";
        const string UPLOAD_FIELD_RM_ESSENTIAL = "RMEssential";
        const string UPLOAD_FIELD_RM_ESTABLISHMENT = "RMEstablishment";
        const string UPLOAD_FIELD_RM_LAST_REVIEW_DATE = "RMLastReviewDate";
        const string UPLOAD_FIELD_RM_NEXT_REVIEW_DATE = "RMNextReviewDate";
        const string UPLOAD_FIELD_RM_ORIGINATOR = "RMOriginator";
        const string UPLOAD_FIELD_RM_RECEVIED_DATE = "RMReceivedDate";
        const string UPLOAD_FIELD_RM_RSI = "RMRSI";
        const string UPLOAD_FIELD_RM_SENT_TO = "RMSentTo";
        const string UPLOAD_FIELD_RM_STATUS = "RMStatus";
        const string UPLOAD_FIELD_RM_STATUS_DATE = "RMStatusDate";
        const string UPLOAD_FIELD_RM_STORAGE = "RMStorage";
        const string UPLOAD_FIELD_RM_SUBJECT = "RMSubject";
        const string UPLOAD_FIELD_INHERIT_CATEGORIES = "InheritCategories";
        #endregion

        #region Available Field Types

        /// <summary>
        /// Type names stored as a field's SelectedType. ConvertTypeNameToEnum maps each back to an
        /// AttributeTypes value, so a new name here also needs a case there, or it is read as a
        /// plain string.
        /// </summary>
        const string UPLOAD_DATA_TYPE_BOOL = "Boolean";
        const string UPLOAD_DATA_TYPE_DATE = "Date";
        const string UPLOAD_DATA_TYPE_DATEPOPUP = "Date (Popup)";
        const string UPLOAD_DATA_TYPE_INT = "Integer";
        const string UPLOAD_DATA_TYPE_INTPOPUP = "Integer (Popup)";
        const string UPLOAD_DATA_TYPE_STRFIELD = "String";
        const string UPLOAD_DATA_TYPE_STRMULTI = "String (Multi-Line)";
        const string UPLOAD_DATA_TYPE_STRPOPUP = "String (Popup)";
        const string UPLOAD_DATA_TYPE_USER = "User";

        /// <summary>
        /// One-type lists restrict the matching built-in fields. FIELD_TYPES lets custom fields and
        /// attribute set rows take any of the nine type names.
        /// </summary>
        readonly string[] DATE_FIELD_TYPES = { UPLOAD_DATA_TYPE_DATE };
        readonly string[] INTEGER_FIELD_TYPES = { UPLOAD_DATA_TYPE_INT };
        readonly string[] STRING_FIELD_TYPES = { UPLOAD_DATA_TYPE_STRFIELD };
        readonly string[] FIELD_TYPES = { UPLOAD_DATA_TYPE_BOOL,
            UPLOAD_DATA_TYPE_DATE, UPLOAD_DATA_TYPE_DATEPOPUP
            , UPLOAD_DATA_TYPE_INT, UPLOAD_DATA_TYPE_INTPOPUP
            , UPLOAD_DATA_TYPE_STRFIELD, UPLOAD_DATA_TYPE_STRMULTI, UPLOAD_DATA_TYPE_STRPOPUP
            , UPLOAD_DATA_TYPE_USER  };

        #endregion

        #endregion

        #region Field Sets

        /// <summary>
        /// Template names that ReadFields and AppendCategoryAttributeSet test with an exact,
        /// case-sensitive comparison. A top-level field set must use the first name and each of its
        /// rows the second.
        /// </summary>
        const string ATTRIBUTE_SET_TEMPLATE = "Attribute Set";
        const string ATTRIBUTE_SET_ROW_TEMPLATE = "Attribute Set Row";

        #endregion

        #endregion

        public UploadDocument(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Declares the four check boxes that FieldReader.ReadSettings later reads by the same
        /// keys. Create Missing Folders is the only one passed defaultChecked: true, so new uploads
        /// create absent sub folders unless the user clears it. Always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(UPDATE_EXISTING_DOCUMENT,
                "Update Existing Documents",
                "Allows the upload to add a new version to an existing document with the same name when uploading to a folder.");
            setting_definitions.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD,
                "Bypass Document Upload",
                "When set to Yes the document upload will be bypassed allowing this Upload to only create a sub folder structure.");
            setting_definitions.AddCheckBoxSetting(CREATE_MISSING_FOLDERS,
                "Create Missing Folders",
                "Set this option to No to prevent upload from creating missing sub folders.",
                defaultChecked: true);
            setting_definitions.AddCheckBoxSetting(REMOVE_OFFICIAL_BEFORE_UPDATE,
                "Remove Official Before Update",
                "If the target document has been marked official, remove official before updating the document.");
            return true;
        }

        /// <summary>
        /// Declares the fixed fields, the attribute set templates and the type names users may
        /// pick, then returns OK. Title and Document/Folder are required on their default type.
        /// Records management fields carry date, integer or string types that match the
        /// StringConverter calls ReadFields makes on them.
        /// </summary>
        public ClientAction.ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AddField(UPLOAD_FIELD_TITLE, "new document",
                required: true, types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, requiredType: ValueRequiredTypes.OnDefaultType);
            // The value is a serialised object handle. It is the form BrowseStaticFieldValue
            // writes when a node is picked and the form ReadFields deserialises into ParentNode.
            upload_field_set.AddField(UPLOAD_FIELD_DOCUMENT_OR_FOLDER, "2000||-2000",
                required: true, types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 50, length: 50, requiredType: ValueRequiredTypes.OnDefaultType, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_SUB_FOLDER1, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_DESCRIPTION, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_NICKNAME, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_WORKFLOW, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_CATEGORY, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_CLASSIFICATION, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RECORD_DATE, "",
                types: DATE_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_DATE,
                size: 255, length: 255, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_RM_OFFICIAL, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_BOOL,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ACCESSION, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ADDRESSEE, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_CYCLE_PERIOD, "",
                types: INTEGER_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_INT,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ESSENTIAL, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ESTABLISHMENT, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_LAST_REVIEW_DATE, "",
                types: DATE_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_DATE,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_NEXT_REVIEW_DATE, "",
                types: DATE_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_DATE,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ORIGINATOR, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RECEVIED_DATE, "",
                types: DATE_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_DATE,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RSI, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_SENT_TO, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STATUS, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STATUS_DATE, "",
                types: DATE_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_DATE,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STORAGE, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_SUBJECT, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: false);
            upload_field_set.AddField(UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_SECURITY_LEVEL, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_STRFIELD,
                size: 255, length: 255, allowBrowse: true);
            upload_field_set.AddField(UPLOAD_FIELD_INHERIT_CATEGORIES, "",
                types: STRING_FIELD_TYPES, defaultType: UPLOAD_DATA_TYPE_BOOL,
                size: 255, length: 255, allowBrowse: false);
            // The row template is added through the Templates of the object returned by the first
            // AddFieldSet. This matches AppendCategoryAttributeSet, which expects rows as child
            // field sets of each Attribute Set.
            upload_field_set.Templates.AddFieldSet(ATTRIBUTE_SET_TEMPLATE, Array.Empty<string>(),
                    validateTemplateName: true, requiredType: ValueRequiredTypes.Never)
                  .Templates.AddFieldSet(ATTRIBUTE_SET_ROW_TEMPLATE, FIELD_TYPES,
                    validateTemplateName: true, requiredType: ValueRequiredTypes.Never);
            // Free names let users type fields such as SubFolder2, [SubFolder1]Nickname or
            // 123::0::Colour, which GetCustomFieldType recognises during the read.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            return ActionResult.OK;
        }

        /// <summary>
        /// Reads the Category field, fetches that category at version 0 and adds one custom field
        /// per attribute, named CategoryId::0::DisplayName. For category 123 with an attribute
        /// Colour the field is 123::0::Colour, which GetCustomFieldType classes as a document
        /// attribute. A name already present is logged and skipped, so running this twice adds no
        /// duplicates.
        /// </summary>
        public async Task<ClientAction.ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            try
            {
                var client_result = await _connector.CreateClientAsync(context, connection_settings).ConfigureAwait(false);
                if (client_result.Result != ClientAction.ActionResult.OK)
                    return client_result.Result;
                var client = client_result.Content;

                // The category is held as a serialised object handle from the category picker. An
                // empty value leaves nothing to fetch, so the user is asked to set it and the
                // result is Error.
                var category_type = current_field_set.BuiltinFields[UPLOAD_FIELD_CATEGORY].Value;
                if (string.IsNullOrEmpty(category_type))
                {
                    context.LogUserErrorMessage("Unable to populate custom fields");
                    context.LogUserErrorMessage("Please specify the Category and then try again.");
                    return ClientAction.ActionResult.Error;
                }
                else
                {
                    var category_object_handle = ObjectHandle.Deserialise(category_type);
                    context.Logger.LogInformation($"Fetching category info: CategoryId={category_object_handle.NodeId}");

                    var category_result = await client.GetCategoryAsync(category_object_handle.VolumeId, category_object_handle.NodeId, version: 0).ConfigureAwait(false);
                    if (!category_result.Success)
                    {
                        context.LogUserErrorMessage(category_result.ErrorMessage);
                        return ClientAction.ActionResult.Error;
                    }

                    var category = category_result.Value;
                    if (category.Attributes != null)
                    {
                        foreach (var attribute in category.Attributes)
                        {
                            string type_name = "";
                            var is_popup = false;
                            // Size stays 0 except for string fields. StringField takes the
                            // attribute length, and StringMulti takes rows times columns, so 5
                            // rows of 80 columns give 400.
                            var field_size = 0;
                            // Attribute types with no case here keep an empty type name, size 0
                            // and no popup flag.
                            switch (attribute.Type)
                            {
                                case AttributeTypes.Boolean:
                                case AttributeTypes.User:
                                    type_name = attribute.Type == AttributeTypes.Boolean ? UPLOAD_DATA_TYPE_BOOL : UPLOAD_DATA_TYPE_USER;
                                    break;
                                case AttributeTypes.Date:
                                    type_name = UPLOAD_DATA_TYPE_DATE;
                                    break;
                                case AttributeTypes.DatePopup:
                                    type_name = UPLOAD_DATA_TYPE_DATEPOPUP;
                                    is_popup = true;
                                    break;
                                case AttributeTypes.Integer:
                                    type_name = UPLOAD_DATA_TYPE_INT;
                                    break;
                                case AttributeTypes.IntegerPopup:
                                    type_name = UPLOAD_DATA_TYPE_INTPOPUP;
                                    is_popup = true;
                                    break;
                                case AttributeTypes.StringField:
                                    type_name = UPLOAD_DATA_TYPE_STRFIELD;
                                    field_size = attribute.Length;
                                    break;
                                case AttributeTypes.StringMulti:
                                    type_name = UPLOAD_DATA_TYPE_STRMULTI;
                                    field_size = attribute.Rows * attribute.Columns;
                                    break;
                                case AttributeTypes.StringPopup:
                                    type_name = UPLOAD_DATA_TYPE_STRPOPUP;
                                    is_popup = true;
                                    break;
                            }

                            // The version part is fixed at 0, matching the version passed to
                            // GetCategoryAsync above.
                            var field_name = $"{category.Id}::0::{attribute.DisplayName}";
                            if (custom_fields.Contains(field_name))
                            {
                                context.Logger.LogInformation("Skipping attribute, a custom field with the same name already exists. Name='" + field_name + "'");
                            }
                            else
                            {
                                // Required category attributes become always-required fields; all
                                // others are never required.
                                var required_type = attribute.Required ? ValueRequiredTypes.Always : ValueRequiredTypes.Never;
                                custom_fields.AddField(field_name, "", false, FIELD_TYPES, type_name, 0, field_size, required_type, is_popup);
                            }
                        }
                    }

                    return ClientAction.ActionResult.OK;
                }
            }
            catch (Exception ex)
            {
                // Any failure, from client creation to AddField, is logged with its stack and
                // shown by message, and the result is Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ClientAction.ActionResult.Error;
            }
        }

        /// <summary>
        /// Opens the picker that fits field_name and writes the choice into field_value, in the
        /// text form FieldReader later parses. It returns OK only when a dialog closes with OK. A
        /// dismissed dialog, or a custom field whose type has no picker, leaves field_value
        /// unchanged and returns Cancel.
        /// </summary>
        public ClientAction.ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // The client task is awaited by blocking because this method is synchronous: C#
                // does not allow a ref parameter on an async method.
                var client_result = _connector.CreateClientAsync(context, connection_settings).GetAwaiter().GetResult();
                if (client_result.Result != ClientAction.ActionResult.OK)
                    return client_result.Result;
                var client = client_result.Content;

                switch (field_name)
                {
                    // Documents, compound documents, folders and shortcuts can all be picked. A
                    // node whose SubType is Document makes UploadDocumentAsync add a version to
                    // it; any other node becomes the parent of the new document.
                    case UPLOAD_FIELD_DOCUMENT_OR_FOLDER:
                        {
                            var browse_settings = new BrowseFolders_Form.BrowseSettings();
                            browse_settings.ShowHiddenItems = true;
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.Document);
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.CompoundDocument);
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.Folder);
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.Shortcut);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Document);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.CompoundDocument);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                            browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);
                            browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.PersonalWorkspace);
                            using (var browse = new BrowseFolders_Form(context.Logger, client, browse_settings))
                            {
                                if (browse.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var selected_node = browse.SelectedNode;
                                    // Node id and volume id are serialised together so ReadFields
                                    // can rebuild the handle that GetNodeAsync needs.
                                    field_value = new ObjectHandle(selected_node.ID, selected_node.VolumeId).Serialise();
                                    return ClientAction.ActionResult.OK;
                                }
                            }
                            break;
                        }
                    // Only workflow maps can be picked. Folders and shortcuts are visible but not
                    // selectable, and only the enterprise workspace is offered as a root.
                    case UPLOAD_FIELD_WORKFLOW:
                        {
                            var browse_settings = new BrowseFolders_Form.BrowseSettings();
                            browse_settings.ShowHiddenItems = true;
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.WorkflowMap);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.WorkflowMap);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                            browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);
                            using (var browse = new BrowseFolders_Form(context.Logger, client, browse_settings))
                            {
                                if (browse.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var selected_node = browse.SelectedNode;
                                    field_value = new ObjectHandle(selected_node.ID, selected_node.VolumeId).Serialise();
                                    return ClientAction.ActionResult.OK;
                                }
                            }
                            break;
                        }
                    // The handle written here is the one GetCustomUploadFieldsAsync deserialises
                    // to fetch the category's attributes.
                    case UPLOAD_FIELD_CATEGORY:
                        {
                            var browse_settings = new BrowseFolders_Form.BrowseSettings();
                            browse_settings.ShowHiddenItems = true;
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.Category);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Category);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.CategoryFolder);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                            browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.CategoryWorkspace);
                            using (var browse = new BrowseFolders_Form(context.Logger, client, browse_settings))
                            {
                                if (browse.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var selected_node = browse.SelectedNode;
                                    field_value = new ObjectHandle(selected_node.ID, selected_node.VolumeId).Serialise();
                                    return ClientAction.ActionResult.OK;
                                }
                            }
                            break;
                        }
                    case UPLOAD_FIELD_CLASSIFICATION:
                        {
                            using (var browse = new BrowseClassifications_Form(context.Logger, client.CreateRecordsManagementClient()))
                            {
                                if (browse.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var selected_classification = browse.SelectedClassification;
                                    // One id is written. ReadFields splits this field on commas,
                                    // so a hand-typed list such as 12,34 is also accepted.
                                    field_value = selected_classification.Id.ToString();
                                    return ClientAction.ActionResult.OK;
                                }
                            }
                            break;
                        }
                    case UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS:
                        {
                            using (var form = new ChooseFromList_Form(context, client))
                            {
                                if (form.ShowDialog(ChooseFromList_Form.LookupType.SupplementalMarkings,
                                        title: "Supplemental Markings - Lookup List") == DialogResult.OK)
                                {
                                    // Markings are joined with commas and no spaces, so A and B
                                    // give 'A,B', which ReadFields splits back into a list.
                                    field_value = "";
                                    foreach (var supp_marking in form.SelectedSuppMarkings)
                                    {
                                        field_value += (string.IsNullOrEmpty(field_value) ?
                                            supp_marking.SuppMark : $",{supp_marking.SuppMark}");
                                    }

                                    return ClientAction.ActionResult.OK;
                                }
                            }
                            break;
                        }
                    case UPLOAD_FIELD_SECURITY_LEVEL:
                        {
                            using (var form = new ChooseFromList_Form(context, client))
                            {
                                if (form.ShowDialog(ChooseFromList_Form.LookupType.SecurityLevels,
                                        title: "Security Levels") == DialogResult.OK)
                                {
                                    // Stored as the numeric level so ReadFields can parse it with
                                    // Int32.Parse.
                                    field_value = form.SelectedSecurityLevel.Level.ToString();
                                    return ClientAction.ActionResult.OK;
                                }
                            }
                            break;
                        }
                    default:
                        {
                            // Any other field is treated as a category attribute. Its chosen type
                            // decides which picker opens, and its name is parsed in the :: form to
                            // find the category, version and attribute for the lookup.
                            var selected_type = ConvertTypeNameToEnum(current_field_set.Fields[field_name].SelectedType);
                            var attribute = CategoryValueBuilder.ParseAttributeInfoString(field_name, "::", selected_type);

                            var title = $"{attribute.Name} - Lookup List";
                            switch (selected_type)
                            {
                                case AttributeTypes.StringPopup:
                                case AttributeTypes.IntegerPopup:
                                case AttributeTypes.DatePopup:
                                    {
                                        using (var browse = new ChooseFromList_Form(context, client))
                                        {
                                            browse.AttributeName = attribute.Name;
                                            browse.CategoryId = attribute.CategoryId;
                                            browse.CategoryVersion = attribute.CategoryVersion;

                                            if (browse.ShowDialog(ChooseFromList_Form.LookupType.AttributeValues,
                                                    title: title, OnlyTableValues: true) == DialogResult.OK)
                                            {
                                                // The picked table value is stored as text.
                                                // ReadFields splits it later only if it contains the
                                                // multi-value separator.
                                                field_value = browse.SelectedAttributeValue;
                                                return ClientAction.ActionResult.OK;
                                            }
                                        }
                                        break;
                                    }
                                case AttributeTypes.User:
                                    {
                                        using (var browse = new ChooseFromList_Form(context, client))
                                        {
                                            if (browse.ShowDialog(ChooseFromList_Form.LookupType.Users,
                                                    title: title, OnlyTableValues: true) == DialogResult.OK)
                                            {
                                                // User fields store the numeric user id, not the
                                                // user's name.
                                                field_value = browse.SelectedUser.ID.ToString();
                                                return ClientAction.ActionResult.OK;
                                            }
                                        }
                                        break;
                                    }
                            }


                            break;
                        }
                }

                // Reached when a dialog was dismissed or when no picker applies to the field.
                return ClientAction.ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ClientAction.ActionResult.Error;
            }
        }

        /// <summary>
        /// Maps a stored type name back to AttributeTypes. An unknown or null name falls back to
        /// StringField, so such values are sent as plain strings.
        /// </summary>
        private static AttributeTypes ConvertTypeNameToEnum(string type_name)
        {
            switch (type_name)
            {
                case UPLOAD_DATA_TYPE_BOOL:
                    return AttributeTypes.Boolean;
                case UPLOAD_DATA_TYPE_DATE:
                    return AttributeTypes.Date;
                case UPLOAD_DATA_TYPE_DATEPOPUP:
                    return AttributeTypes.DatePopup;
                case UPLOAD_DATA_TYPE_INT:
                    return AttributeTypes.Integer;
                case UPLOAD_DATA_TYPE_INTPOPUP:
                    return AttributeTypes.IntegerPopup;
                case UPLOAD_DATA_TYPE_STRFIELD:
                    return AttributeTypes.StringField;
                case UPLOAD_DATA_TYPE_STRMULTI:
                    return AttributeTypes.StringMulti;
                case UPLOAD_DATA_TYPE_STRPOPUP:
                    return AttributeTypes.StringPopup;
                case UPLOAD_DATA_TYPE_USER:
                    return AttributeTypes.User;
            }

            return AttributeTypes.StringField;
        }

        /// <summary>
        /// Runs one upload in this order: read properties, fetch the parent, build the sub folder
        /// path, check for a name clash, then add a version or create a document. Path building and
        /// the name check happen only when the parent is not itself a document. With a document
        /// parent, and no bypass, the file becomes a new version of that document.
        /// </summary>
        public async Task<ClientAction.ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                var client_result = await _connector.CreateClientAsync(context, connection_settings).ConfigureAwait(false);
                if (client_result.Result != ClientAction.ActionResult.OK)
                    return client_result.Result;
                var client = client_result.Content;

                // The progress item starts with a maximum of 2. The using block disposes it
                // whenever the method leaves, on success or failure.
                using (var upload_status = context.ProgressItems.CreateItem("Uploading to " + _connector.DisplayName, "", 2, 0))
                {
                    context.Logger.LogInformation("Gathering Upload Field Values");
                    // Parse failures here throw into the catch below and end as Error before the
                    // parent node is fetched. Examples are a non-numeric classification id and an
                    // unknown custom field name.
                    UploadProperties upload_properties = new FieldReader(context.Logger).Read(upload_settings, upload_field_set);

                    var parent_node_result = await client.GetNodeAsync(upload_properties.ParentNode.VolumeId, upload_properties.ParentNode.NodeId).ConfigureAwait(false);
                    if (!parent_node_result.Success)
                    {
                        context.LogUserErrorMessage("Get parent document or folder failed. Error = " + parent_node_result.ErrorMessage);
                        return ClientAction.ActionResult.Error;
                    }

                    var parent_node = parent_node_result.Value;
                    context.Logger.LogInformation($"Retrieved parent node information. Id:{parent_node.ID}");

                    // Only container parents get sub folders and a duplicate-name check. A
                    // document parent skips straight to the version upload further down.
                    if (parent_node.SubType != NodeTypes.Document)
                    {
                        //Update upload progress item count only when there is going to be an action triggered.
                        if (upload_properties.SubFolders != null && upload_properties.SubFolders.Any())
                            upload_status.StatusMax += 1;
                        if (upload_properties.ClassificationIds != null && upload_properties.ClassificationIds.Any())
                            upload_status.StatusMax += 1;
                        if (upload_properties.MarkOfficial != null)
                            upload_status.StatusMax += 1;
                        if (upload_properties.SupplementalMarkings != null && upload_properties.SupplementalMarkings.Any())
                            upload_status.StatusMax += 1;
                        if (upload_properties.SecurityLevel != null)
                            upload_status.StatusMax += 1;
                        if (upload_properties.WorkflowMap != null)
                            upload_status.StatusMax += 1;
                        if (!string.IsNullOrEmpty(upload_properties.Nickname))
                            upload_status.StatusMax += 1;

                        if (upload_properties.SubFolders != null && upload_properties.SubFolders.Any())
                        {
                            context.Logger.LogInformation("Searching for existing SubFolder(s)");
                            upload_status.Update  ("Searching for existing SubFolder(s)", upload_status.StatusValue + 1);

                            // The returned node is the deepest level of the path and replaces the
                            // parent, so the document lands at the end of the path.
                            var path_result = await BuildSubFolderPathAsync(context.Logger, client, upload_properties, parent_node).ConfigureAwait(false);
                            parent_node = path_result.Value;
                            if (!path_result.Success)
                            {
                                context.LogUserErrorMessage(path_result.ErrorMessage);
                                return ClientAction.ActionResult.Error;
                            }
                        }

                        if (!upload_properties.BypassDocumentUpload)
                        {
                            context.Logger.LogInformation("Checking if a document with the same name already exists");
                            // The name search runs in the final parent, after the path is built.
                            // With UpdateExistingDocument set, a match becomes the target of a new
                            // version; without it the upload stops with Error. A failed search is
                            // handled like no match.
                            var result_get_by_name = await client.GetNodeByNameAsync(parent_node, upload_properties.DocumentName).ConfigureAwait(false);
                            var found_node = result_get_by_name.Value;
                            if (result_get_by_name.Success && found_node != null)
                            {
                                if (upload_properties.UpdateExistingDocument)
                                {
                                    context.Logger.LogInformation($"Found document with same name. ID:{found_node.ID}");
                                    parent_node = found_node;
                                }
                                else
                                {
                                    upload_status.Complete("Upload document failed");
                                    context.Logger.LogWarning("Unable to upload new document. Duplicate document name detected in upload folder.");
                                    context.LogUserErrorMessage("Unable to upload new document. Duplicate document name detected in upload folder.");
                                    return ClientAction.ActionResult.Error;
                                }
                            }
                        }
                    }

                    // This check comes after the path step, so a bypassed upload can still create
                    // the folder structure but writes no file.
                    if (upload_properties.BypassDocumentUpload)
                    {
                        context.Logger.LogInformation("Bypass document upload detected. Exiting upload");
                        return ClientAction.ActionResult.OK;
                    }

                    var file = new FileInfo(document_path);
                    // SubType decides between a new version and a new document. The parent is a
                    // document either because one was picked or because a same-named node was
                    // found above.
                    if (parent_node.SubType == NodeTypes.Document)
                        return await UploadNewVersionAsync(context, client, file, upload_properties, parent_node, upload_status, document_references).ConfigureAwait(false);

                    return await UploadNewDocumentAsync(context, client, file, upload_properties, parent_node, upload_status, document_references).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ClientAction.ActionResult.Error;
            }
        }

        /// <summary>
        /// Walks SubFolders in order, each time looking for a child with the level's name under the
        /// current node. An existing child is reused as it is. A missing one is created, fetched
        /// again, and given its nickname, classification and official mark. With levels Projects
        /// and Alpha where only Projects exists, Projects is reused, Alpha is created inside it,
        /// and the Alpha node is returned.
        /// </summary>
        private static async Task<Library.ClientResult<NodeInfo>> BuildSubFolderPathAsync(ILogger logger, IContentServerClient client, UploadProperties upload_properties, NodeInfo parent_node)
        {
            foreach (var sub_folder in upload_properties.SubFolders)
            {
                logger.LogInformation($"Searching for node '{sub_folder.DisplayName}' in parent node '{parent_node.Name}'");
                var container_type = sub_folder.ContainerType;

                var result_get_sub_folder = await client.GetNodeByNameAsync(parent_node, sub_folder.DisplayName).ConfigureAwait(false);
                var found_node = result_get_sub_folder.Value;
                // A failed lookup is treated as not found, so the walk tries to create the level
                // instead of stopping.
                if (result_get_sub_folder.Success && found_node != null)
                {
                    logger.LogInformation($"Using existing node '{found_node.Name}' ID:{found_node.ID}");
                    parent_node = found_node;
                    continue;
                }

                long new_node_id;
                switch (container_type)
                {
                    // Only folders obey CreateMissingFolders; a missing compound document is
                    // created whatever that setting says.
                    case ContainerTypes.Folder:
                        {
                            if (!upload_properties.CreateMissingFolders)
                            {
                                logger.LogWarning("Sub folder '" + sub_folder.DisplayName + "' was not found.");
                                return ClientResult.Error<NodeInfo>("Sub folder '" + sub_folder.DisplayName + "' was not found.");
                            }
                            
                            logger.LogInformation($"Sub folder '{sub_folder.DisplayName}' was not found. Attempting to create sub folder");

                            // The level's category values are applied as part of creation, not
                            // afterwards.
                            var result_create_folder = await client.CreateFolderAsync(parent_node, sub_folder.DisplayName, sub_folder.CategoryValues).ConfigureAwait(false);
                            new_node_id = result_create_folder.Value;

                            if (!result_create_folder.Success)
                            {
                                logger.LogWarning("Create sub folder failed. Error = " + result_create_folder.ErrorMessage + ".");
                                return ClientResult.Error<NodeInfo>("Create sub folder failed. Error = " + result_create_folder.ErrorMessage + ".");
                            }
                        }
                        break;
                    default:
                        {
                            logger.LogInformation($"Compound document '{sub_folder.DisplayName}' was not found. Attempting to create compound document");

                            // The compound document is created with volume 0 and the parent's id,
                            // whereas the folder call above takes the parent node itself.
                            var result_create_compound = await client.CreateCompoundDocumentAsync(0, parent_node.ID, sub_folder.DisplayName, sub_folder.CategoryValues).ConfigureAwait(false);
                            new_node_id = result_create_compound.Value;

                            if (!result_create_compound.Success)
                            {
                                logger.LogWarning("Create compound document failed. Error = " + result_create_compound.ErrorMessage + ".");
                                return ClientResult.Error<NodeInfo>("Create compound document failed. Error = " + result_create_compound.ErrorMessage + ".");
                            }
                        }
                        break;
                }

                logger.LogInformation($"Created node '{sub_folder.DisplayName}' Id:{new_node_id}");

                // The new node is fetched by id so the next level has a full NodeInfo to search
                // under, and so the nickname call has a volume id.
                result_get_sub_folder = await client.GetNodeAsync(0, new_node_id).ConfigureAwait(false);
                found_node = result_get_sub_folder.Value;
                if (!result_get_sub_folder.Success)
                {
                    logger.LogWarning("Fetch node failed. Error = " + result_get_sub_folder.ErrorMessage + ".");
                    return ClientResult.Error<NodeInfo>("Fetch node failed. Error = " + result_get_sub_folder.ErrorMessage + ".");
                }

                if (!string.IsNullOrEmpty(sub_folder.Nickname))
                {
                    logger.LogInformation("Updating node nickname to '" + sub_folder.Nickname + "'");
                    var result_update_nickname = await client.UpdateNicknameAsync(found_node.VolumeId, found_node.ID, sub_folder.Nickname).ConfigureAwait(false);
                    if (!result_update_nickname.Success)
                    {
                        logger.LogWarning("Update nickname failed. Error = " + result_update_nickname.ErrorMessage + ".");
                        return ClientResult.Error<NodeInfo>("Update nickname failed. Error = " + result_update_nickname.ErrorMessage + ".");
                    }
                }

                // Classification and official mark are applied only when the session uses records
                // management. Otherwise these level settings are skipped without a message.
                if (client.Session.SessionParameters.UseRecordsManagement)
                {
                    if (sub_folder.ClassificationId != null)
                    {
                        logger.LogInformation("Assigning classification to node '" + sub_folder.DisplayName + "'");
                        // Containers get an empty ClassifyInfo; the records management field
                        // values go only to the uploaded document.
                        var result_classify = await client.CreateRecordsManagementClient().ClassifyAsync(found_node.ID, (long)sub_folder.ClassificationId, new ClassifyInfo()).ConfigureAwait(false);
                        if (!result_classify.Success)
                        {
                            logger.LogWarning("Assign classification failed. Error = " + result_classify.ErrorMessage + ".");
                            return ClientResult.Error<NodeInfo>("Update classification failed. Error = " + result_classify.ErrorMessage + ".");
                        }
                    }

                    if (sub_folder.MarkOffical == true)
                    {
                        logger.LogInformation("Marking node '" + sub_folder.DisplayName + "' as official");
                        var result_mark_offical = await client.CreateRecordsManagementClient().MarkOfficialAsync(found_node.ID).ConfigureAwait(false);
                        if (!result_mark_offical.Success)
                        {
                            logger.LogWarning("Mark official failed. Error = " + result_mark_offical.ErrorMessage + ".");
                            return ClientResult.Error<NodeInfo>("Mark official failed. Error = " + result_mark_offical.ErrorMessage + ".");
                        }
                    }
                }

                // The level becomes the parent for the next level, or the method's result after
                // the last one.
                parent_node = found_node;
            }

            // With an empty path the original parent comes back unchanged.
            return ClientResult.Ok(parent_node);
        }

        /// <summary>
        /// Turns the upload's settings, fields and field sets into a new UploadProperties. One
        /// reader is made per upload and holds only the logger.
        /// </summary>
        private class FieldReader
        {
            private readonly ILogger _logger;
            public FieldReader(ILogger logger)
            {
                _logger = logger;
            }

            /// <summary>
            /// Captures the upload DocumentInfo field values for use later
            /// </summary>
            /// <param name="upload_settings">The upload settings</param>
            /// <param name="upload_field_set">The set of fields that upload sent to the plugin</param>
            public UploadProperties Read(ISettings upload_settings, IFieldSet upload_field_set)
            {
                UploadProperties upload_properties = new UploadProperties();
                ReadSettings(upload_properties, upload_settings);
                ReadFields(upload_properties, upload_field_set.Fields, upload_field_set.CustomFieldSets);
                return upload_properties;
            }

            private void ReadSettings(UploadProperties upload_properties, ISettings upload_settings)
            {
                // Each box is looked up by the key declared in SettingDefinitions; an unchecked
                // box gives false.
                upload_properties.UpdateExistingDocument = upload_settings[UPDATE_EXISTING_DOCUMENT].Checked;
                upload_properties.BypassDocumentUpload = upload_settings[BYPASS_DOCUMENT_UPLOAD].Checked;
                upload_properties.CreateMissingFolders = upload_settings[CREATE_MISSING_FOLDERS].Checked;
                upload_properties.RemoveOfficialBeforeUpdate = upload_settings[REMOVE_OFFICIAL_BEFORE_UPDATE].Checked;
            }

            private void ReadFields(UploadProperties upload_properties, IEnumerable<ITargetField> fields, IEnumerable<IFieldSet> custom_field_sets)
            {
                // These three are created before the loop so values can be added to them whatever
                // order the fields arrive in.
                upload_properties.CategoryValues = new List<CategoryValue>();
                upload_properties.RecordsManagementFields = new ClassifyInfo();
                upload_properties.SubFolders = new List<ContainerProperties>();

                foreach (var field in fields)
                {
                    // Empty fields are skipped entirely: they are not logged, parsed or checked.
                    // An empty custom field with an unknown name therefore does not throw.
                    if (!string.IsNullOrEmpty(field.Value))
                    {
                        _logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                        switch (field.Name)
                        {
                            case UPLOAD_FIELD_TITLE:
                                upload_properties.DocumentName = field.Value;
                                break;
                            case UPLOAD_FIELD_CLASSIFICATION:
                                // Empty entries are dropped, so '12,,34' gives 12 and 34.
                                // long.Parse accepts surrounding spaces by default but throws on
                                // any entry that is not a whole number.
                                string[] classification_ids = field.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                upload_properties.ClassificationIds = classification_ids.Select(classification_id => long.Parse(classification_id)).ToList();
                                break;
                            case UPLOAD_FIELD_DOCUMENT_OR_FOLDER:
                                upload_properties.ParentNode = ObjectHandle.Deserialise(field.Value);
                                break;
                            case UPLOAD_FIELD_DESCRIPTION:
                                upload_properties.Description = field.Value;
                                break;
                            case UPLOAD_FIELD_NICKNAME:
                                upload_properties.Nickname = field.Value;
                                break;
                            case UPLOAD_FIELD_SECURITY_LEVEL:
                                // Int32.Parse throws on non-numeric text. A parsed value of 0 or
                                // below is kept, but ApplyPostDocumentSaveOperations sets no level
                                // for it.
                                upload_properties.SecurityLevel = Int32.Parse(field.Value);
                                break;
                            case UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS:
                                // Entries are kept as written, including any spaces; only empty
                                // entries are dropped.
                                upload_properties.SupplementalMarkings = field.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                break;
                            case UPLOAD_FIELD_RM_RECORD_DATE:
                                upload_properties.RecordsManagementFields.DocDate = StringConverter.ConvertToDate(field.Value);
                                break;
                            case UPLOAD_FIELD_RM_OFFICIAL:
                                upload_properties.MarkOfficial = StringConverter.ConvertToBoolean(field.Value);
                                break;
                            case UPLOAD_FIELD_RM_ACCESSION:
                                upload_properties.RecordsManagementFields.Accession = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_ADDRESSEE:
                                upload_properties.RecordsManagementFields.Addressee = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_CYCLE_PERIOD:
                                upload_properties.RecordsManagementFields.CyclePeriod = StringConverter.ConvertToInteger(field.Value);
                                break;
                            case UPLOAD_FIELD_RM_ESSENTIAL:
                                upload_properties.RecordsManagementFields.Essential = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_ESTABLISHMENT:
                                upload_properties.RecordsManagementFields.Establishment = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_LAST_REVIEW_DATE:
                                upload_properties.RecordsManagementFields.LastReviewDate = StringConverter.ConvertToDate(field.Value);
                                break;
                            case UPLOAD_FIELD_RM_NEXT_REVIEW_DATE:
                                upload_properties.RecordsManagementFields.NextReviewDate = StringConverter.ConvertToDate(field.Value);
                                break;
                            case UPLOAD_FIELD_RM_ORIGINATOR:
                                upload_properties.RecordsManagementFields.Originator = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_RECEVIED_DATE:
                                upload_properties.RecordsManagementFields.ReceivedDate = StringConverter.ConvertToDate(field.Value);
                                break;
                            case UPLOAD_FIELD_RM_RSI:
                                upload_properties.RecordsManagementFields.RSI = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_SENT_TO:
                                upload_properties.RecordsManagementFields.SentTo = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_STATUS:
                                upload_properties.RecordsManagementFields.Status = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_STATUS_DATE:
                                upload_properties.RecordsManagementFields.StatusDate = StringConverter.ConvertToDate(field.Value);
                                break;
                            case UPLOAD_FIELD_RM_STORAGE:
                                upload_properties.RecordsManagementFields.Storage = field.Value;
                                break;
                            case UPLOAD_FIELD_RM_SUBJECT:
                                upload_properties.RecordsManagementFields.Subject = field.Value;
                                break;
                            case UPLOAD_FIELD_WORKFLOW:
                                upload_properties.WorkflowMap = ObjectHandle.Deserialise(field.Value);
                                break;
                            // The category only feeds GetCustomUploadFieldsAsync. Its attributes
                            // reach the upload through their own custom fields, so this value is
                            // ignored here.
                            case UPLOAD_FIELD_CATEGORY:
                                break;
                            case UPLOAD_FIELD_INHERIT_CATEGORIES:
                                // Accepts y, yes, t, true or 1 in any letter case. Every other
                                // value gives false, including ' yes' with a leading space.
                                upload_properties.InheritCategories = Regex.IsMatch(field.Value, "^(y(es)?|t(rue)?|1)$", RegexOptions.IgnoreCase);
                                break;
                            default:
                                {
                                    // Any other name must match one of the custom patterns, or the
                                    // whole upload fails.
                                    switch (GetCustomFieldType(field.Name))
                                    {
                                        case CustomFieldTypes.DocumentAttribute:
                                            {
                                                AppendCategoryAttributeValue(upload_properties.CategoryValues, field.Name, field.SelectedType, field.Value);
                                                break;
                                            }
                                        case CustomFieldTypes.SubFolderName:
                                        case CustomFieldTypes.SubFolderNickname:
                                        case CustomFieldTypes.SubFolderClassification:
                                        case CustomFieldTypes.SubFolderMarkOfficial:
                                        case CustomFieldTypes.SubFolderAttribute:
                                            {
                                                //Ensure that we have a ContainerProperties initialised for the SubFolder/CompoundDocument
                                                var sub_folder_number = Regex.Replace(field.Name, @"^\[?(SubFolder|CompoundDocument)([0-9]{1,2}).*$", "$2", RegexOptions.IgnoreCase);
                                                // For '[SubFolder2]Nickname' the first replace
                                                // leaves '2' and this one leaves 'Nickname'. For
                                                // '[CompoundDocument1]123::0::Colour' this one
                                                // leaves '123::0::Colour', the attribute name used
                                                // below.
                                                var attribute_field_name = Regex.Replace(field.Name, @"^\[?(SubFolder|CompoundDocument)[0-9]{1,2}\]?", "", RegexOptions.IgnoreCase);
                                                // Only the name field copies this type into the
                                                // container, so a level's kind follows its
                                                // SubFolderN or CompoundDocumentN name field.
                                                var sub_folder_type = Regex.IsMatch(field.Name, "SubFolder", RegexOptions.IgnoreCase) ? ContainerTypes.Folder : ContainerTypes.CompoundDocument;

                                                // Numbers start at 1, so SubFolder1 fills slot 0.
                                                // SubFolder0 gives -1, and the list indexer below
                                                // then throws, failing the upload.
                                                var sub_folder_index = Int32.Parse(sub_folder_number) - 1;
                                                // Pads the list so that fields may arrive in any
                                                // order. For example, "[SubFolder3]Nickname" read
                                                // first creates three empty containers, and the
                                                // later "SubFolder1" and "SubFolder2" fields fill
                                                // slots 0 and 1. Containers left with a null
                                                // DisplayName are dropped after the fields are read.
                                                var required_count = Math.Max(sub_folder_index + 1, upload_properties.SubFolders.Count);
                                                while (upload_properties.SubFolders.Count < required_count)
                                                {
                                                    upload_properties.SubFolders.Add(new ContainerProperties
                                                    {
                                                        CategoryValues = new List<CategoryValue>()
                                                    });
                                                }

                                                var sub_folder = upload_properties.SubFolders[sub_folder_index];
                                                // The type is worked out again to choose which
                                                // property of the slot this field sets.
                                                switch (GetCustomFieldType(field.Name))
                                                {
                                                    case CustomFieldTypes.SubFolderName:
                                                        sub_folder.DisplayName = field.Value;
                                                        sub_folder.ContainerType = sub_folder_type;
                                                        break;
                                                    case CustomFieldTypes.SubFolderClassification:
                                                        // long.Parse throws on a non-numeric classification
                                                        // id, which fails the upload.
                                                        sub_folder.ClassificationId = long.Parse(field.Value);
                                                        break;
                                                    case CustomFieldTypes.SubFolderMarkOfficial:
                                                        sub_folder.MarkOffical = Regex.IsMatch(field.Value, "^(y(es)?|t(rue)?|1)$", RegexOptions.IgnoreCase);
                                                        break;
                                                    case CustomFieldTypes.SubFolderNickname:
                                                        sub_folder.Nickname = field.Value;
                                                        break;
                                                    case CustomFieldTypes.SubFolderAttribute:
                                                        // The bracket prefix has already been removed, so
                                                        // the attribute name is in the same :: form as a
                                                        // document attribute field.
                                                        AppendCategoryAttributeValue(sub_folder.CategoryValues, attribute_field_name, field.SelectedType, field.Value);
                                                        break;
                                                }

                                                break;
                                            }
                                        case CustomFieldTypes.Unknown:
                                        default:
                                            // A name that fits no pattern throws, and
                                            // UploadDocumentAsync shows the message as an error.
                                            throw new Exception($"Unknown field detected - {field.Name}");
                                    }

                                    break;
                                }
                        }
                    }
                }

                // Levels that never received a name are dropped, so the path holds only named
                // sub folders in index order.
                upload_properties.SubFolders.RemoveAll(sub_folder => string.IsNullOrEmpty(sub_folder.DisplayName));

                //Process field sets
                foreach(var field_set in custom_field_sets)
                {
                    // Ignored field sets are skipped. Any other set must use the Attribute Set
                    // template, or a NotSupportedException ends the upload.
                    if (!field_set.IsIgnored)
                    {
                        if (string.Equals(field_set.Definition.TemplateName, ATTRIBUTE_SET_TEMPLATE))
                        {
                            _logger.LogInformation("Processing attribute set '{SetName}'", field_set.Name);
                            AppendCategoryAttributeSet(upload_properties.CategoryValues, field_set);
                        }
                        else
                        {
                            throw new NotSupportedException($"Field set '{field_set.Name}' has an unsupported template '{field_set.Definition.TemplateName}'");
                        }
                    }
                }
            }

            /// <summary>
            /// Adds one attribute value to the category entry it belongs to, creating that entry on
            /// first use. GetCustomUploadFieldsAsync names fields like 123::0::Colour, the form
            /// named in the error below. A parsed category id of 0 means the name gave no category,
            /// and the upload fails.
            /// </summary>
            private void AppendCategoryAttributeValue(List<CategoryValue> category_values, string field_name, string selected_type, string field_value)
            {
                var type = ConvertTypeNameToEnum(selected_type);
                var attribute = CategoryValueBuilder.ParseAttributeInfoString(field_name, "::", type);
                if (attribute.CategoryId == 0)
                    throw new Exception("Custom upload field name is invalid! Should be in format '[CategoryID]::[Version]::[AttributeName]'");

                var category = GetOrCreateCategoryById(category_values, attribute.CategoryId, attribute.CategoryVersion);
                var values = ParseAttributeFieldValue(type, field_value);
                CategoryValueBuilder.UpdateCategoryWithAttributeValue(category, attribute.SetName, attribute.RowIndex, attribute.Name, attribute.Type, values);
            }

            /// <summary>
            /// Reads the set's own name as the :: address of a set attribute and each non-ignored
            /// child as one row of it. Rows are numbered from 0 in order, and ignored rows do not
            /// take a number. If the first of three rows is ignored, the other two become rows 0
            /// and 1.
            /// </summary>
            private void AppendCategoryAttributeSet(List<CategoryValue> category_values, IFieldSet field_set)
            {
                var attribute_set = CategoryValueBuilder.ParseAttributeInfoString(field_set.Name, "::", AttributeTypes.Set);
                if (attribute_set.CategoryId == 0)
                    throw new Exception("Custom upload field set name '" + field_set.Name + "' is invalid! Should be in format '[CategoryID]::[Version]::[AttributeName]'");

                var category = GetOrCreateCategoryById(category_values, attribute_set.CategoryId, attribute_set.CategoryVersion);
                var row_index = 0;
                foreach (var row_field_set in field_set.FieldSets)
                {
                    if (!row_field_set.IsIgnored)
                    {
                        if (string.Equals(row_field_set.Definition.TemplateName, ATTRIBUTE_SET_ROW_TEMPLATE))
                        {
                            _logger.LogInformation("Processing attribute set row '{RowName}'. CategoryId={CategoryId}, SetName='{SetName}', RowIndex='{RowIndex}'",
                                row_field_set.Name, category.Id, attribute_set.Name, row_index);
                            AppendCategoryAttributeSetRow(category, attribute_set.Name, row_index++, row_field_set);
                        }
                        else
                        {
                            throw new Exception("Field set '" + row_field_set.Name + "' is not an attribute set row");
                        }
                    }
                }
            }

            /// <summary>
            /// Field names in a row are plain attribute names. The category, set name and row index
            /// come from the enclosing set. Ignored fields and empty values are skipped.
            /// </summary>
            private void AppendCategoryAttributeSetRow(CategoryValue category, string set_name, int row_index, IFieldSet row_field_set)
            {
                foreach (var field in row_field_set.Fields)
                {
                    if (!field.IsIgnored)
                    {
                        if (!string.IsNullOrEmpty(field.Value))
                        {
                            _logger.LogInformation("Setting attribute '{AttributeName}' = '{AttributeValue}'. CategoryId={CategoryId}, SetName='{SetName}', RowIndex='{RowIndex}'",
                                field.Name, field.Value, category.Id, set_name, row_index);

                            var type = ConvertTypeNameToEnum(field.SelectedType);
                            var values = ParseAttributeFieldValue(type, field.Value);
                            CategoryValueBuilder.UpdateCategoryWithAttributeValue(category, set_name, row_index, field.Name, type, values);
                        }
                    }
                }
            }

            /// <summary>
            /// Matches on id only, so all values for one category share a single entry. The version
            /// comes from the first field naming the category: 123::0::A followed by 123::2::B
            /// gives one entry with version 0.
            /// </summary>
            private CategoryValue GetOrCreateCategoryById(List<CategoryValue> categories, long category_id, int category_version)
            {
                var category = categories.FirstOrDefault(c => c.Id == category_id);
                if (category == null)
                {
                    _logger.LogInformation("Adding category: ID={CategoryId} (Version={Version}", category_id, category_version);
                    category = new CategoryValue
                    {
                        Id = category_id,
                        Version = category_version
                    };
                    categories.Add(category);
                }

                return category;
            }

            /// <summary>
            /// Converts the field value into an array, splitting the value if it is not a string or if multiple values have been supplied.
            /// The value separator used is the system multi-value separator
            /// </summary>
            private string[] ParseAttributeFieldValue(AttributeTypes type, string value)
            {
                // Only String (Multi-Line) values are never split; every other type, plain strings
                // included, is split at the separator. 'A || B || C' gives three values.
                // StringSplitOptions.None keeps empty parts, so 'A || ' gives 'A' and an empty
                // string.
                if (type != AttributeTypes.StringMulti && !string.IsNullOrEmpty(value) && value.Contains(MULTIVALUE_SEPARATOR))
                {
                    _logger.LogInformation("Detected multi-value separator, splitting field value: " + value);
                    return value.Split(new string[] { MULTIVALUE_SEPARATOR }, StringSplitOptions.None);
                }

                return new string[] { value };
            }

            /// <summary>
            /// Tests the patterns in order, ignoring case. A document attribute needs a category id
            /// of 1 to 12 digits and a version of 1 to 3 digits before the second ::.
            /// 123::0::Colour is a document attribute, SubFolder2 a level name,
            /// [CompoundDocument1]Nickname a nickname and [SubFolder1]123::0::Colour a level
            /// attribute. Folder2 and SubFolder100 are Unknown, because level numbers allow only
            /// one or two digits.
            /// </summary>
            private static CustomFieldTypes GetCustomFieldType(string field_name)
            {
                if (Regex.IsMatch(field_name, @"^[0-9]{1,12}::[0-9]{1,3}::.*$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.DocumentAttribute;
                }
                else if (Regex.IsMatch(field_name, @"^(SubFolder|CompoundDocument)[0-9]{1,2}$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderName;
                }
                else if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\]Classification$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderClassification;
                }
                else if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\]Nickname$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderNickname;
                }
                else if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\]MarkOfficial$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderMarkOfficial;
                }
                else if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\][0-9]{1,12}::[0-9]{1,3}::.*$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderAttribute;
                }

                return CustomFieldTypes.Unknown;
            }
        }

        /// <summary>
        /// Adds the file as a new version of parent_node, optionally removing its official mark
        /// first, then runs the post-save steps on that document. Nothing is undone if a later step
        /// fails: the new version stays and the result is Error. The document and volume ids are
        /// recorded only after every step succeeds.
        /// </summary>
        private async static Task<ClientAction.ActionResult> UploadNewVersionAsync(IContext context, IContentServerClient client, FileInfo file,
            UploadProperties properties, NodeInfo parent_node, IProgressItem upload_status, IDocumentReferenceCollection document_references)
        {
            try
            {
                // The official mark is removed before the version is added, so a failure here
                // returns before the document is changed.
                if (properties.RemoveOfficialBeforeUpdate)
                {
                    var result_remove_official = await client.CreateRecordsManagementClient().RemoveOfficialAsync(parent_node.ID).ConfigureAwait(false);
                    if (!result_remove_official.Success)
                    {
                        upload_status.Complete("Remove official from existing document failed");
                        context.LogUserErrorMessage("Remove official from existing document failed. Error = " + result_remove_official.ErrorMessage);
                        return ClientAction.ActionResult.Error;
                    }
                }

                context.Logger.LogInformation($"Adding new version to existing document '{parent_node.ID}'");
                upload_status.Update("Adding version to existing document", upload_status.StatusValue + 1);

                var result_add_version = await client.AddVersionAsync(parent_node, file, properties.CategoryValues,
                    properties.Description, true, properties.InheritCategories).ConfigureAwait(false);
                if (!result_add_version.Success)
                {
                    upload_status.Complete("Add version to existing document failed");
                    context.LogUserErrorMessage("Add version failed. Error = " + result_add_version.ErrorMessage);
                    return ClientAction.ActionResult.Error;
                }
                context.Logger.LogInformation("Add new version to existing document completed");
                upload_status.Update("Add version completed", upload_status.StatusValue + 1);

                var result = await ApplyPostDocumentSaveOperations(context, client, properties, parent_node.ID, upload_status).ConfigureAwait(false);
                if (result != ClientAction.ActionResult.OK)
                    return result;

                document_references.AddDocumentId(parent_node.ID);
                document_references.AddVolumeId(parent_node.VolumeId);

                upload_status.Complete("Upload completed");
                return ClientAction.ActionResult.OK;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ClientAction.ActionResult.Error;
            }
        }

        /// <summary>
        /// Creates the document inside parent_node, then runs the post-save steps. If those steps
        /// do not finish with OK, or anything in the inner block throws, the new document is
        /// deleted again. The document and volume ids are recorded only when every step succeeded.
        /// </summary>
        private async static Task<ClientAction.ActionResult> UploadNewDocumentAsync(IContext context, IContentServerClient client, FileInfo file,
            UploadProperties properties, NodeInfo parent_node, IProgressItem upload_status, IDocumentReferenceCollection document_references)
        {
            try
            {
                context.Logger.LogInformation("Uploading new document.");
                upload_status.Update("Uploading new document.", upload_status.StatusValue + 1);

                context.Logger.LogDebug($"Inherit Categories: {properties.InheritCategories}");
                var result_create_document = await client.CreateDocumentAsync(0, parent_node.ID, properties.DocumentName, file, properties.CategoryValues, properties.Description, false, properties.InheritCategories).ConfigureAwait(false);
                if (!result_create_document.Success)
                {
                    upload_status.Complete("Upload document failed");
                    context.LogUserErrorMessage("Upload document failed. Error = " + result_create_document.ErrorMessage);
                    return ClientAction.ActionResult.Error;
                }

                context.Logger.LogInformation($"Successfully upload document: Id={result_create_document.Value}");
                long new_document_id = result_create_document.Value;

                // Set only after the post-save steps succeed. While it is false, the finally block
                // deletes the document, whether the try ended by an early return or by an
                // exception.
                var keep_document = false;
                try
                {
                    var result = await ApplyPostDocumentSaveOperations(context, client, properties, new_document_id, upload_status).ConfigureAwait(false);
                    if (result != ClientAction.ActionResult.OK)
                        return result;

                    keep_document = true;
                    document_references.AddDocumentId(new_document_id);
                    document_references.AddVolumeId(parent_node.VolumeId);

                    upload_status.Complete("Upload completed");
                    return ClientAction.ActionResult.OK;
                }
                finally
                {
                    if (!keep_document)
                    {
                        // An id of 0 or below means no usable id came back, so there is nothing to
                        // delete.
                        if (new_document_id > 0)
                        {
                            context.Logger.LogInformation("Attempting to delete incomplete document");

                            // A failed delete goes unreported; the user is told only when the
                            // delete worked.
                            var result_delete = await client.DeleteNodeAsync(0, new_document_id).ConfigureAwait(false);
                            if (result_delete.Success)
                            {
                                context.LogUserErrorMessage("The uploaded document has been deleted from the server.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ClientAction.ActionResult.Error;
            }
        }

        /// <summary>
        /// Applies the metadata set after the document exists, in a fixed order: nickname first.
        /// Classifications and official mark follow when the session uses records management, then
        /// security level and supplemental markings when it uses security clearance, and the
        /// workflow last. The first failure completes the progress item and returns Error, so later
        /// steps are not tried. A failure before the last step therefore returns before any
        /// workflow starts.
        /// </summary>
        private async static Task<ClientAction.ActionResult> ApplyPostDocumentSaveOperations(IContext context, IContentServerClient client,
            UploadProperties properties, long document_id, IProgressItem upload_status)
        {
            try
            {
                if (!string.IsNullOrEmpty(properties.Nickname))
                {
                    context.Logger.LogInformation("Updating document nickname to '" + properties.Nickname + "'");
                    upload_status.Update("Updating document nickname", upload_status.StatusValue + 1);

                    // The document is addressed by volume 0 and its id.
                    var result_update_nickname = await client.UpdateNicknameAsync(0, document_id, properties.Nickname).ConfigureAwait(false);
                    if (!result_update_nickname.Success)
                    {
                        upload_status.Complete("Update nickname failed");
                        context.LogUserErrorMessage("Update nickname failed. Error = " + result_update_nickname.ErrorMessage);
                        return ClientAction.ActionResult.Error;
                    }
                }

                if (client.Session.SessionParameters.UseRecordsManagement)
                {
                    var records_management_client = client.CreateRecordsManagementClient();

                    // Classifications given while records management is off are not applied, and
                    // no error is raised.
                    if (properties.ClassificationIds != null && properties.ClassificationIds.Any())
                    {
                        context.Logger.LogInformation("Adding classification(s) to uploaded document");
                        upload_status.Update("Adding classification(s) to uploaded document", upload_status.StatusValue + 1);

                        foreach (var classificationId in properties.ClassificationIds)
                        {
                            // The same RecordsManagementFields, such as record date and status, go
                            // with each classification id.
                            var result_classify = await records_management_client.ClassifyAsync(document_id, classificationId, properties.RecordsManagementFields).ConfigureAwait(false);
                            if (!result_classify.Success)
                            {
                                upload_status.Complete("Apply classification failed");
                                context.LogUserErrorMessage("Apply classification failed. Error = " + result_classify.ErrorMessage);
                                return ClientAction.ActionResult.Error;
                            }
                        }
                    }

                    // Only an explicit true MarkOfficial marks the document as official. Null and
                    // false both leave it unmarked.
                    if (properties.MarkOfficial == true)
                    {
                        context.Logger.LogInformation("Marking uploaded document as official");
                        upload_status.Update("Marking uploaded document as official", upload_status.StatusValue + 1);

                        var result_mark_official = await records_management_client.MarkOfficialAsync(document_id).ConfigureAwait(false);
                        if (!result_mark_official.Success)
                        {
                            upload_status.Complete("Mark document as official failed");
                            context.LogUserErrorMessage("Mark document as official failed. Error = " + result_mark_official.ErrorMessage);
                            return ClientAction.ActionResult.Error;
                        }
                    }
                }

                if (client.Session.SessionParameters.UseSecurityClearance)
                {
                    var security_clearance_client = client.CreateSecurityClearanceClient();

                    //Note: a level of 0 is 'None' - no need to set this on a node as this is never stored in AlraVia, 
                    // it's actually NULL or not a value if the node does not have a security clearance.
                    if (properties.SecurityLevel != null)
                    {
                        // The test is greater than zero, so negative levels are skipped along with
                        // zero.
                        if (properties.SecurityLevel > 0)
                        {
                            context.Logger.LogInformation("Setting security level on uploaded document");
                            upload_status.Update("Setting security level on uploaded document", upload_status.StatusValue + 1);

                            var result_security_level = await security_clearance_client.SetSecurityLevelOnDocumentAsync(document_id, (int)properties.SecurityLevel).ConfigureAwait(false);
                            if (!result_security_level.Success)
                            {
                                upload_status.Complete("Set document security level failed");
                                context.LogUserErrorMessage("Set document security level failed. Error = " + result_security_level.ErrorMessage);
                                return ClientAction.ActionResult.Error;
                            }
                        }
                    }

                    if (properties.SupplementalMarkings != null && properties.SupplementalMarkings.Any())
                    {
                        context.Logger.LogInformation("Adding supplemental marking(s) to uploaded document");
                        upload_status.Update("Adding supplemental marking(s) to uploaded document", upload_status.StatusValue + 1);

                        var result_supp_marking = await security_clearance_client.SetSupplementalMarkingsOnDocumentAsync(document_id, properties.SupplementalMarkings).ConfigureAwait(false);
                        if (!result_supp_marking.Success)
                        {
                            upload_status.Complete("Apply supplemental markings to document failed");
                            context.LogUserErrorMessage("Apply supplemental markings to document failed. Error = " + result_supp_marking.ErrorMessage);
                            return ClientAction.ActionResult.Error;
                        }
                    }
                }

                if (properties.WorkflowMap != null)
                {
                    context.Logger.LogInformation($"Starting workflow map ID:{properties.WorkflowMap.NodeId}");
                    upload_status.Update("Initiating document workflow", upload_status.StatusValue + 1);

                    // The workflow map handle and the document id are passed. The id of the
                    // started process is only logged.
                    var result_start_workflow = await client.StartWorkflowAsync(properties.WorkflowMap.VolumeId, properties.WorkflowMap.NodeId, document_id).ConfigureAwait(false);
                    if (result_start_workflow.Success)
                    {
                        context.Logger.LogInformation($"Workflow instance started. Process ID={result_start_workflow.Value}");
                    }
                    else
                    {
                        upload_status.Complete("Start workflow failed");
                        context.LogUserErrorMessage("Start workflow failed. Error = " + result_start_workflow.ErrorMessage);
                        return ClientAction.ActionResult.Error;
                    }
                }

                return ClientAction.ActionResult.OK;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ClientAction.ActionResult.Error;
            }
        }
    }
}
