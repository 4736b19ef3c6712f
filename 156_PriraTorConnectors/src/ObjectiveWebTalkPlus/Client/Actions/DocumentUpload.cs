/*
 * Connects the connector SDK's upload action to an Objective ECM server. It declares the built-in
 * upload fields and settings, opens pickers so the user can fill field values, lists custom
 * catalogue fields, and performs the upload. The browse, custom-field and upload methods each
 * start by asking the injected client factory for an EcmHttpClient, and they pass back any
 * non-Success result from that call unchanged. UploadDocumentAsync turns the non-empty built-in
 * fields into local options, optionally runs the Ralrotro handler, requires a parent, and then
 * branches on the parent's object type. A document parent gets an append, replace, metadata update
 * or new version; any other parent is found or created and receives a new object. Aliases, OBR
 * output and a workflow follow in either branch, and exceptions in these three methods are logged
 * and returned as Failure.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.Authentication.Abstractions;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IFormTools = PriraTor.Connectors.Sdk.UI.IFormTools;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Forms;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;
using CheckBox = System.Windows.Controls.CheckBox;
using PriraTor.Connectors.Shared.UI;
using PriraTor.ObjectiveEcmApi.Repositories;
using PriraTor.Connectors.Sdk.UI.Options;
using System.Threading.Channels;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    /// <summary>
    /// Keeps no per-upload state. Its only fields are the client factory and the Ralrotro feature
    /// flag, so every call builds its own client, repositories, parsers and dialog services and
    /// discards them when it returns.
    /// </summary>
    internal class DocumentUpload : IAsyncUploadDocument
    {
        #region Constants

        /// <summary>
        /// Built-in field names. Each string is registered in GetBuiltinUploadFields, used as a key
        /// into IFieldSet.BuiltinFields, and used as a case label in the browse and upload
        /// switches, so all three uses must agree on the same text.
        /// </summary>
        private const string UPLOAD_FIELD_NAME = "Name";
        private const string UPLOAD_FIELD_DOCUMENT_TYPE = "Document Type";
        private const string UPLOAD_FIELD_CATALOGUE_ID = "Catalogue ID";
        private const string UPLOAD_FIELD_CLASSIFICATION = "Classification";
        private const string UPLOAD_FIELD_COMMENT = "Comment";
        private const string UPLOAD_FIELD_CORPORATE_VALUE = "Corporate Value";
        private const string UPLOAD_FIELD_CREATE_SUB_FOLDER = "Create Sub Folder";
        private const string UPLOAD_FIELD_CREATE_SUB_FILE = "Create Sub File";
        private const string UPLOAD_FIELD_CREATE_FILE_SUB_FOLDER = "Create File Sub Folder";
        private const string UPLOAD_FIELD_FILE_SERIES_ID = "File Series ID";
        private const string UPLOAD_FIELD_NOTE = "Note";
        private const string UPLOAD_FIELD_PARENT_DOCUMENT = "Parent Document";
        private const string UPLOAD_FIELD_UPDATE_METADATA_ONLY = "Update Metadata Only";
        private const string UPLOAD_FIELD_REPLACE_DOCUMENT = "Replace Document";
        private const string UPLOAD_FIELD_APPEND_DOCUMENT = "Append To Document";
        /// <summary>
        /// Unlike Parent Document, this field accepts a document, a folder or a file id. The type
        /// of the chosen object decides which branch of UploadDocumentAsync runs.
        /// </summary>
        private const string UPLOAD_FIELD_PARENT_DOCUMENT_OR_FOLDER = "Parent Document/Parent Folder";
        private const string UPLOAD_FIELD_PARENT_FOLDER = "Parent Folder";
        private const string UPLOAD_FIELD_PARENT_FOLDER_NEW = "Parent Folder New";
        /// <summary>
        /// UploadDocumentAsync never reads this field on its own. Its value is parsed only while
        /// the Parent Folder New field is being handled, and only when that field is non-empty.
        /// </summary>
        private const string UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS = "Parent Folder New Fields";
        private const string UPLOAD_FIELD_PARENT_FILE_NEW = "Parent File New";
        /// <summary>
        /// Read only together with Parent File New, in the same way that the folder fields are read
        /// together.
        /// </summary>
        private const string UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS = "Parent File New Fields";
        private const string UPLOAD_FIELD_PARENT_FILE_NUMBER = "Parent File Number";
        /// <summary>
        /// Takes either an object id of a folder or file, or any other text. Text that is not
        /// recognised as an object id is treated as a file number.
        /// </summary>
        private const string UPLOAD_FIELD_PARENT_FILE_NUMBER_OR_FOLDER = "Parent File Number/Parent Folder";
        private const string UPLOAD_FIELD_REASON_FOR_CHANGE = "Reason For Change";
        private const string UPLOAD_FIELD_RUN_WORKFLOW = "Run Workflow";
        private const string UPLOAD_FIELD_STATUS = "Status";
        private const string UPLOAD_FIELD_OBR_FILENAME = "OBR File Name";
        private const string UPLOAD_FIELD_OBR_PATH = "OBR Output Path";
        private const string UPLOAD_FIELD_ALIAS_PARENT_FOLDER = "Alias Parent Folder";
        private const string UPLOAD_FIELD_ALIAS_NAME = "Alias Name";
        /// <summary>
        /// These five fields are added to the field set only when the Ralrotro feature is enabled.
        /// Their values feed the RalrotroUploadOptions built during the upload.
        /// </summary>
        private const string UPLOAD_FIELD_RALROTRO_DOCUMENT_TYPE = "RALROTRO DOCUMENT TYPE";
        private const string UPLOAD_FIELD_RALROTRO_SCANNER_BATCH = "RALROTRO SCANNER BATCH";
        private const string UPLOAD_FIELD_ELRILIO_CENTRAL = "ELRILIO CENTRAL";
        private const string UPLOAD_FIELD_ELRILIO_DMB = "ELRILIO DMB";
        private const string UPLOAD_FIELD_ELRILIO_FILE = "ELRILIO FILE";

        /// <summary>
        /// Setting names read back from upload_settings by ItemByName. They must match the names
        /// registered in SettingDefinitions, or the lookups in UploadDocumentAsync will not find
        /// the settings.
        /// </summary>
        private const string UPLOAD_PARAM_DUPLICATE_NAMES = "Duplicate Names";
        private const string UPLOAD_PARAM_BYPASS_DOCUMENT = "Bypass Document Upload";
        private const string UPLOAD_PARAM_CREATE_MISSING_FOLDER = "Create Missing Folder/File";
        /// <summary>
        /// Duplicate-name policies for uploads into a folder or file. Keep Original returns the
        /// existing item, Add Version updates it, and any other value, Ignore included, skips the
        /// duplicate check entirely.
        /// </summary>
        private const string DUPLICATE_NAMES_OPTION_IGNORE = "Ignore";
        private const string DUPLICATE_NAMES_OPTION_KEEP_ORIGINAL = "Keep Original";
        private const string DUPLICATE_NAMES_OPTION_ADD_VERSION = "Add Version";
        /// <summary>
        /// Separates a catalogue name or id from a field name in custom field names. For example,
        /// 'Staff||Grade' splits into catalogue 'Staff' and field 'Grade'. The same format builds
        /// the Document Type field that the Ralrotro step adds.
        /// </summary>
        private const string CUSTOM_UPLOAD_FIELD_DELIMITER = "||";
        /// <summary>
        /// Joins several chosen list values and splits several alias parent folders. The spaces are
        /// part of the delimiter, so 'A || B' yields two entries while 'A||B' stays a single entry.
        /// </summary>
        private const string MULTIVALUE_DELIMITER = " || ";

        #endregion

        #region Construction

        /// <summary>
        /// Used by the browse, custom-field and upload methods to open a connection from the
        /// connection settings.
        /// </summary>
        private readonly IApiClientFactory _clientFactory;
        /// <summary>
        /// Gates the five Ralrotro-related built-in fields and the handler step in
        /// UploadDocumentAsync.
        /// </summary>
        private readonly RalrotroFeature _ralrotroFeature;

        public DocumentUpload(IApiClientFactory client_factory, RalrotroFeature ralrotro_feature)
        {
            _clientFactory = client_factory;
            _ralrotroFeature = ralrotro_feature;
        }

        /// <summary>
        /// Returns a new array on every read, so changes made to one returned list do not show up
        /// in later reads. The array order is the order of the choices offered by the Duplicate
        /// Names list setting.
        /// </summary>
        public static IList<string> DUPLICATE_NAMES_OPTIONS => new[] { DUPLICATE_NAMES_OPTION_IGNORE, DUPLICATE_NAMES_OPTION_KEEP_ORIGINAL, DUPLICATE_NAMES_OPTION_ADD_VERSION };
        #endregion

        #region IAsyncBrowseUploadField Implementation

        /// <summary>
        /// Opens a picker that suits field_name. The chosen text is written to field_value only
        /// when the picker returns Success; on cancel or failure, field_value keeps the value it
        /// was passed. Known built-in names get fixed dialogs, and every other name goes to
        /// BrowseCustomField.
        /// </summary>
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
                // connect to Objective Client
                // try to connect to Objective
                var action_result = _clientFactory.CreateApiClient(context, connection_settings, out EcmHttpClient objective_client, out var error);
                if (action_result != ActionResult.Success)
                {
                    return action_result;
                }

                var result_string = "";
                // Starts as Cancelled so that a branch which never assigns a result reports
                // Cancelled. An example is the local folder dialog closed without OK.
                var result = ActionResult.Cancelled;

                // Both values are read before the switch, whatever field is being browsed. The
                // workflow picker filters by document type, and custom fields fall back to the
                // catalogue id; GetBuiltinUploadFields always registers both of these fields.
                var document_type = current_field_set.BuiltinFields[UPLOAD_FIELD_DOCUMENT_TYPE].Value;
                var catalogueId = current_field_set.BuiltinFields[UPLOAD_FIELD_CATALOGUE_ID].Value;
               
                // check the field name for supported fields
                switch (field_name)
                {
                    // Document types come back as a name string. UploadDocumentAsync later
                    // resolves the id by name when it needs one.
                    case UPLOAD_FIELD_DOCUMENT_TYPE:
                        var doc_type_view_model = new DocTypeBrowseFormSettings
                        {
                            BrowseMode = DocumentTypeBrowseModes.DocumentTypes,
                            FormPosition = new WindowPosition()
                        };
                        (result, result_string) = ObjectiveHelper.ShowDocumentTypesForm(context, objective_client, doc_type_view_model, ReturnValueTypeEnum.ObjectNameString);
                        break;
                    // Catalogue types come back as an id string. GetCatalogueForCustomField and
                    // GetCustomUploadFieldsAsync pass that id to GetCatalogueById.
                    case UPLOAD_FIELD_CATALOGUE_ID:
                        var cat_type_view_model = new DocTypeBrowseFormSettings
                        {
                            BrowseMode = DocumentTypeBrowseModes.CatalogueTypes,
                            FormPosition = new WindowPosition()
                        };
                        (result, result_string) = ObjectiveHelper.ShowDocumentTypesForm(context, objective_client, cat_type_view_model, ReturnValueTypeEnum.ObjectIdString);
                        break;

                    // All four document-target fields share one browser that also shows documents.
                    // It returns an id-and-name string, which UploadDocumentAsync splits with
                    // SplitObjectIdString and then checks against the object types that field
                    // allows.
                    case UPLOAD_FIELD_PARENT_DOCUMENT:
                    case UPLOAD_FIELD_REPLACE_DOCUMENT:
                    case UPLOAD_FIELD_APPEND_DOCUMENT:
                    case UPLOAD_FIELD_PARENT_DOCUMENT_OR_FOLDER:
                        var document_search_service = CreateSearchDialogService(context, objective_client);

                        var search_view_model = new FolderBrowseFormSettings()
                        {
                            DisplayDocuments = true,
                            FormPosition = new WindowPosition()
                        };

                        (result, result_string) = ObjectiveHelper.ShowObjectiveFolderBrowseForm(context, objective_client, search_view_model, document_search_service, ReturnValueTypeEnum.ObjectIdNameString);
                        break;
                    // Folder-only browse, with documents hidden, for the main parent and for alias
                    // parents. Picking several alias folders is joined elsewhere with
                    // MULTIVALUE_DELIMITER.
                    case UPLOAD_FIELD_PARENT_FOLDER:
                    case UPLOAD_FIELD_ALIAS_PARENT_FOLDER:
                        var folder_search_service = CreateSearchDialogService(context, objective_client);
                        
                        var browse_folder_settings = new FolderBrowseFormSettings
                        {
                            DisplayDocuments = false,
                            FormPosition = new WindowPosition()
                        };

                        (result, result_string) = ObjectiveHelper.ShowObjectiveFolderBrowseForm(context, objective_client, browse_folder_settings, folder_search_service, ReturnValueTypeEnum.ObjectIdNameString);
                        break;
                    // Limits the workflow slip picker to the current Document Type value. An empty
                    // type still produces a one-element array that holds the empty string.
                    case UPLOAD_FIELD_RUN_WORKFLOW:
                        var workflow_view_model = new WorkflowBrowseFormSettings()
                        {
                            FormPosition = new WindowPosition(),
                            WorkflowObjectTypes = new string[] {document_type}
                        };

                        (result, result_string) = ObjectiveHelper.ShowObjectiveWorkflowSlipForm(context, objective_client, workflow_view_model);
                        break;
                    // A local Windows folder picker. It yields a file system path for OBR output,
                    // not an Objective object id.
                    case UPLOAD_FIELD_OBR_PATH:
                        using (FolderBrowserDialog browser = new FolderBrowserDialog())
                        {
                            browser.Description = "Select a destination folder";

                            if (browser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // Display the result set
                                result_string = browser.SelectedPath;
                                result = ActionResult.Success;
                            }
                        }
                        break;
                    // Any name that is not a built-in picker field is treated as a custom
                    // catalogue field name of the form 'catalogue||field' or 'field'.
                    default:
                        (result, result_string) = BrowseCustomField(context, objective_client, catalogueId, field_name);
                        break;
                }

                if (result == ActionResult.Success)
                {
                    field_value = result_string;
                }
                
                return result;
            }
            catch (Exception ex)
            {
                // Reports a short message to the user and logs the full exception separately as a
                // warning, then returns Failure instead of rethrowing.
                context.LogUserErrorMessage("Browse static field value failed. Ex=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());

                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Resolves a custom field name to a catalogue field view, then prompts for a value: a
        /// fixed list of values gets a choose-from-list form, and a field with a base object type
        /// gets an object search. The browse method is synchronous and takes a ref parameter, so
        /// the async repository calls are waited on with GetAwaiter().GetResult().
        /// </summary>
        private static (ActionResult, string) BrowseCustomField(IContext context, EcmHttpClient objective_client, string default_catalogue_id, string field_name)
        {
            // For example, 'Staff||Grade' gives ('Staff', 'Grade'). 'Grade' alone gives (null,
            // 'Grade'), and the catalogue then comes from the Catalogue ID field value.
            var (catalogue_name_or_id, catalogue_field_name) = SplitCustomUploadFieldName(field_name);

            var catalogue_repository = new CatalogueRepository(objective_client);
            
            // first get the catalogue from either from the name, specified document type, or existing parent id
            var catalogue = GetCatalogueForCustomField(catalogue_repository, catalogue_name_or_id, default_catalogue_id).GetAwaiter().GetResult();

            // Only the field part is logged. The catalogue has already been resolved by name, by
            // id or from the default Catalogue ID.
            context.Logger.LogInformation("Searching for field definition '{Name}' in catalogue", catalogue_field_name);

            // then find the specific catalogue field
            var field_view = catalogue
                .FieldViews
                .FirstOrDefault(f => f.Name.Equals(catalogue_field_name, StringComparison.CurrentCultureIgnoreCase));

            // The field is matched by name, ignoring case under the current culture. If several
            // field views share that name, the first one wins.
            if(field_view == null)
            {
                context.LogUserErrorMessage($"Could not find field view with name '{catalogue_field_name}'");

                return (ActionResult.Failure, default!);
            }

            // this is not ideal - we are specifying the catalogue by name (and optionally by document type), effectively making the field unique
            // but when we prompt the user to enter the value, we perform a contextual search on any valid values, which may result in duplicates
            // before for now, we will just include the catalogue name as the prefix in the field name, but move on
            if (field_view.ListValues != null && field_view.ListValues.Any())
            {
                // List values are turned into strings once. The indexes the form returns are
                // mapped back through this same array, so the order must stay fixed between
                // showing the form and reading the selection.
                var valid_values = field_view.ListValues.Select(v => v.ToString()).ToArray();
                // No items are preselected when the list form opens.
                var defaults = Enumerable.Empty<int>();

                // Multivalue fields let the user select several items; other fields allow one. The
                // form is parented to the context's owner window.
                var show_result = context.GetService<IFormTools>().ShowChooseFromListForm(
                    "Valid Values",
                    "Select an Item",
                    valid_values,
                    defaults,
                    field_view.Multivalue,
                    out var selected,
                    ownerWindowHandle: context.OwnerWindowHandle);
                if (show_result == ActionResult.Success)
                {
                    // convert the selected to value
                    var selected_values = selected.Select(i => valid_values[i]);
                    // For example, picking indexes 0 and 2 of ['Red', 'Green', 'Blue'] gives 'Red
                    // || Blue'. A single pick carries no delimiter.
                    var selected_value = string.Join(MULTIVALUE_DELIMITER, selected_values);
                    return (show_result, selected_value);
                }
                else
                {
                    // A non-Success result with no text, so the caller leaves field_value as it
                    // was.
                    return (show_result, default!);
                }
            }
            else
            {
                // Object-valued fields hold a reference to another Objective object. The search
                // dialog is limited to the field's base object type.
                if (ObjectIdentifiers.IsAny(field_view.BaseObjectType))
                {
                    var type_definition_repository = new TypeDefinitionRepository(objective_client);
                    // Turns the base type id into its definition, because the search dialog
                    // options take type names rather than ids.
                    var base_type = type_definition_repository.GetDefinitionById(field_view.BaseObjectType!).GetAwaiter().GetResult();

                    var search_dialog_service = CreateSearchDialogService(context, objective_client);

                    // The only searchable type is the base type, which is also the default type,
                    // so the user cannot search other types.
                    var search_dialog_options = new SearchObjectsDialogOptions
                    {
                        DefaultObjectType = base_type.Name,
                        SearchableObjectTypes = new[] { base_type.Name }
                    };

                    var (result, collection) = search_dialog_service.ShowDialog(search_dialog_options, context.OwnerWindowHandle);
                    if (result == ActionResult.Success)
                    {
                        // Formatted as an id-and-name string, the same format the other object
                        // pickers return.
                        var complete_id = ObjectiveHelper.FormatObjectIdsResult(collection, ReturnValueTypeEnum.ObjectIdNameString, context.Logger);
                        return (ActionResult.Success, complete_id);
                    }
                    else
                    {
                        // Returns the dialog's own result with an empty string. The caller writes
                        // field values only on Success.
                        return (result, string.Empty);
                    }
                }
            }

            // Reached when the field view has neither list values nor a base object type. No
            // dialog is shown, and the tuple's default value is returned.
            return default!;
        }

        /// <summary>
        /// Builds a new object search dialog service for each use. It is placed through the
        /// context's IWindowManager with a default WindowPosition and given the
        /// NullSavedSearchStore instance as its saved search store.
        /// </summary>
        private static SearchObjectsDialogService CreateSearchDialogService(IContext context, EcmHttpClient objective_client)
        {
            var window_manager = context.GetService<IWindowManager>();
            var window_positioner_factory = new DefaultWindowPositionerFactory(new WindowPosition(),
                window_manager,
                context.Logger);
            var document_search_service = new SearchObjectsDialogService(objective_client, window_positioner_factory, NullSavedSearchStore.Instance, context.Logger);
            return document_search_service;
        }

        /// <summary>
        /// Picks the catalogue in this order: an explicit catalogue id, an explicit catalogue name,
        /// then the Catalogue ID field value. For example, ('', 'X') fetches X by id, while
        /// ('Staff', anything) is checked as an id and otherwise fetched by name.
        /// </summary>
        private static Task<ResponseCatalogue> GetCatalogueForCustomField(CatalogueRepository catalogue_repository, string catalogue_name_or_id, string default_catalogue_id)
        {
            // An empty catalogue part, as produced by a field name with no '||', falls back to the
            // default id. If that is empty too, the task completes with null.
            if(string.IsNullOrEmpty(catalogue_name_or_id))
            {
                // no catalogue specified, so try to use the specified one from the 'Catalogue ID' field
                if(!string.IsNullOrEmpty(default_catalogue_id))
                {
                    return catalogue_repository.GetCatalogueById(default_catalogue_id);
                }
                else
                {
                    // do nothing
                    return Task.FromResult<ResponseCatalogue>(null!);
                }
            }
            else if(ObjectIdentifiers.IsCatalogue(catalogue_name_or_id))
            {
                // A value recognised as a catalogue object id is fetched by id. Any other text is
                // treated as a catalogue name.
                return catalogue_repository.GetCatalogueById(catalogue_name_or_id);
            }
            else
            {
                return catalogue_repository.GetCatalogueByName(catalogue_name_or_id);
            }
        }

        #endregion

        #region IAsyncBrowseUploadFields Implementation

        /// <summary>
        /// Registers the fixed built-in field list. Name defaults to 'New Document', Document Type
        /// defaults to 'document', and all the others start empty. The positional arguments of
        /// AddField are passed the same way for each field apart from the values that differ here.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSetDefinition upload_field_set)
        {
            // create the fixed list of for ObjectiveWebTalk Upload
            upload_field_set.AddField(UPLOAD_FIELD_NAME, "New Document", false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.TextValue, false);
            // Document Type is the only field whose third argument is true, and it has a non-empty
            // default value.
            upload_field_set.AddField(UPLOAD_FIELD_DOCUMENT_TYPE, "document", true, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.TextValue, true);
            upload_field_set.AddField(UPLOAD_FIELD_CATALOGUE_ID, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_CLASSIFICATION, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_COMMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_CORPORATE_VALUE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_CREATE_SUB_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_CREATE_SUB_FILE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_CREATE_FILE_SUB_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_FILE_SERIES_ID, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_NOTE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_DOCUMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            // Update Metadata Only is the only field typed Boolean. UploadDocumentAsync reads it
            // with ConvertToBoolean.
            upload_field_set.AddField(UPLOAD_FIELD_UPDATE_METADATA_ONLY, string.Empty, false, UploadFieldTypes.All, "Boolean", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_REPLACE_DOCUMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_APPEND_DOCUMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_DOCUMENT_OR_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FOLDER_NEW, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NEW, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NUMBER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NUMBER_OR_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_REASON_FOR_CHANGE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_RUN_WORKFLOW, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_STATUS, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_OBR_FILENAME, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            upload_field_set.AddField(UPLOAD_FIELD_OBR_PATH, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_ALIAS_PARENT_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, true);
            upload_field_set.AddField(UPLOAD_FIELD_ALIAS_NAME, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Custom, false);
            // The Ralrotro and Elrilio fields are limited to string-only field types. Without the
            // feature these names are not registered at all.
            if (_ralrotroFeature.IsEnabled)
            {
                upload_field_set.AddField(UPLOAD_FIELD_RALROTRO_DOCUMENT_TYPE, string.Empty, false, UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Custom, false);
                upload_field_set.AddField(UPLOAD_FIELD_RALROTRO_SCANNER_BATCH, string.Empty, false, UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Custom, false);
                upload_field_set.AddField(UPLOAD_FIELD_ELRILIO_CENTRAL, string.Empty, false, UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Custom, false);
                upload_field_set.AddField(UPLOAD_FIELD_ELRILIO_DMB, string.Empty, false, UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Custom, false);
                upload_field_set.AddField(UPLOAD_FIELD_ELRILIO_FILE, string.Empty, false, UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Custom, false);
            }

            // Allow users to enter any valid Property/Field/List name at runtime
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // overwrite the available field type setting
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.All;

            // Always succeeds. Nothing here contacts the server.
            return ActionResult.Success;
        }

        /// <summary>
        /// Fills custom_fields from catalogue definitions. A Catalogue ID selects a single
        /// catalogue; otherwise the Document Type name is looked up and every catalogue linked to
        /// that type is read into one shared appender. When both values are empty, the method
        /// returns Cancelled rather than Failure.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet current_field_set,
            ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            try
            {
                // try to connect to Objective
                var action_result = _clientFactory.CreateApiClient(context, connection_settings, out var objective_client, out _);
                if (action_result != ActionResult.Success)
                {
                    return action_result;
                }

                // Holds the Catalogue ID field value, not a document id, and is passed straight to
                // PopulateCustomFieldsFromCatalogue as a catalogue id.
                var document_id = current_field_set.BuiltinFields[UPLOAD_FIELD_CATALOGUE_ID].Value;
                var document_type_name = current_field_set.BuiltinFields[UPLOAD_FIELD_DOCUMENT_TYPE].Value;

                // try catalogue id first
                if (!string.IsNullOrEmpty(document_id))
                {
                    // When a Catalogue ID is given, the Document Type value is not consulted at
                    // all.
                    var catalogue_repository = new CatalogueRepository(objective_client);
                    var fields_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);

                    // Wraps custom_fields so the fields manager can add entries to it.
                    var custom_fields_appender = new CustomFieldsAppender(custom_fields);

                    // Awaited with ConfigureAwait(false), so any code after this point does not
                    // depend on resuming on the calling thread.
                    await fields_manager.PopulateCustomFieldsFromCatalogue(document_id, custom_fields_appender).ConfigureAwait(false);

                }
                else if (!string.IsNullOrEmpty(document_type_name))
                {
                    var type_definition_repository = new TypeDefinitionRepository(objective_client);

                    // The OrNull lookup lets an unknown type name become a user message and
                    // Failure instead of an exception.
                    var document_type_definition = await type_definition_repository.GetDefinitionByNameOrNull(document_type_name).ConfigureAwait(false);
                    if (document_type_definition == null)
                    {
                        context.LogUserErrorMessage($"Could not find document type '{document_type_name}'");
                        context.Logger.LogWarning("Could not find document type '{DocumentTypeName}'", document_type_name);

                        return ActionResult.Failure;
                    }

                    var catalogue_repository = new CatalogueRepository(objective_client);
                    var fields_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);

                    // One appender serves every catalogue, so the fields of each are added to the
                    // same collection in the order the server lists the catalogues.
                    var custom_fields_appender = new CustomFieldsAppender(custom_fields);

                    // get IDs of all catalogs
                    var document_type_id = document_type_definition.Id;
                    // Lists all catalogues defined for the document type, with their names
                    // expanded.
                    var all_catalogues = await objective_client.GetDefinitionsAllcataloguesByIdAsync(document_type_id, new ExpandOptions("name")).ConfigureAwait(false);
                    // A null or empty list adds nothing, and the method still returns Success.
                    if (all_catalogues != null && all_catalogues.Any())
                    {
                        foreach (var catalogue_def in all_catalogues)
                        {
                            await fields_manager.PopulateCustomFieldsFromCatalogue(catalogue_def.Id, custom_fields_appender).ConfigureAwait(false);
                        }
                    }
                }
                else
                {
                    // The same text goes to the user and to the log. Cancelled tells the caller
                    // that no fields were loaded, without marking the attempt as a failure.
                    context.LogUserErrorMessage($"A valid Catalogue ID or Document Type is required to auto populate fields");
                    context.Logger.LogWarning($"A valid Catalogue ID or Document Type is required to auto populate fields");

                    return ActionResult.Cancelled;
                }
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage($"Get custom upload fields failed. Ex={ex.Message}");
                context.Logger.LogWarning(ex, ex.ToString());

                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
        #endregion

        #region IParameterisable Implementation

        /// <summary>
        /// Declares the three upload settings: Duplicate Names defaults to Ignore, Bypass Document
        /// Upload defaults to No, and Create Missing Folder/File defaults to Yes. Always returns
        /// true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Built-in upload settings
            setting_definitions.AddListSetting(UPLOAD_PARAM_DUPLICATE_NAMES,
                UPLOAD_PARAM_DUPLICATE_NAMES,
                $"Use this to set the policy that should apply when a duplicate document name is detected in the upload folder/file",
                ConnectorEditModes.Global,
                DUPLICATE_NAMES_OPTION_IGNORE,
                DUPLICATE_NAMES_OPTIONS);

            setting_definitions.AddCheckBoxSetting(UPLOAD_PARAM_BYPASS_DOCUMENT,
                UPLOAD_PARAM_BYPASS_DOCUMENT,
                $"Set this option to Yes to not upload the document. This option is intended for chaining together Uploads for creating sub folders",
                "Yes", "No", false);

            setting_definitions.AddCheckBoxSetting(UPLOAD_PARAM_CREATE_MISSING_FOLDER,
                UPLOAD_PARAM_CREATE_MISSING_FOLDER,
                $"Set this option to No to prevent upload from creating a new folder/file when 'Parent Folder New' or 'Parent File New' fails to find a match",
                "Yes", "No", true);

            return true;
        }
        #endregion

        #region IAsyncUploadDocument Implementation

        /// <summary>
        /// Works in stages: connect and read the current user; read settings; turn each non-empty
        /// built-in field into local options; apply the Ralrotro handler; require a parent; act by
        /// parent object type; then add aliases, OBR output and a workflow. References to the
        /// resulting document are added to document_references.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(
           IContext context,
           ISettings connection_settings,
           ISettings upload_settings,
           IFieldSet upload_field_set,
           string document_path,
           string? index_file_path,
           IDocumentReferenceCollection document_references,
           IDocumentInfo? document_info,
           CancellationToken cancellation_token)
        {
            try
            {
                // try to connect to Objective
                var action_result = _clientFactory.CreateApiClient(context, connection_settings, out var objective_client, out var error);
                if (action_result != ActionResult.Success)
                {
                    return action_result;
                }

                // The current user's id is part of the ConnectionInfo given to the service
                // collection.
                var currentUser = await objective_client.GetCurrentUserAsync().ConfigureAwait(false);

                var connection_info = new ConnectionInfo(objective_client.BaseAddress, currentUser.Id);

                // Built from the logger, the client and the connection info, it supplies the
                // repositories and the Ralrotro handler used below. The using declaration disposes
                // it on every return path, including the catch.
                using var service_provider_params = new ServiceCollection(context.Logger, objective_client, connection_info);
                // create the repository for the given document type and catalogue id
                var catalogueRepository = service_provider_params.CatalogueRepository;
                // Repositories are taken from the service collection and shared by the resolver,
                // the processor and the updaters.
                var typeDefinitionRepository = service_provider_params.TypeDefinitionRepository;

                // Defaults for upload options. Each is overwritten only when its built-in field is
                // non-empty, so blank fields leave empty strings, classification 0, corporate
                // value null and status Draft.
                var document_name = "";
                var document_type = "";
                var document_type_id = "";
                var parent_id = "";
                var parent_catalogue_id = "";
                var classification_id = 0;
                bool? corporate_value = null;
                var comment = "";
                var document_status = DocumentStates.Draft;
                var version_label = "";
                var note = "";
                var reason_for_change = "";
                CreateWorkflowSlipOptions? run_workflow_options = null;
                var parent_options = new ParentContainerOptions();
                RalrotroUploadOptions? ralrotro_upload_options = null;
                // Set by any field that names a target: the parent fields, file numbers and
                // Elrilio fields. It is also set by a parent returned from the Ralrotro handler,
                // and it is checked before any write to the server.
                var has_at_least_one_parent_option = false;
                var obr_filename = "";
                var obr_path = "";
                var alias = "";
                // Set to true by Replace Document and back to false by Parent Document. For a
                // document parent it selects the replace branch. It is separate from the Bypass
                // Document Upload setting held in bypass_document_checked.
                var bypass_document = false;
                var update_metadata_only = false;
                // Set by Append To Document. It selects the append branch, which is checked before
                // replace and before metadata-only.
                var parent_folder_is_document = false;
                // Starts empty, so the alias step is skipped unless Alias Parent Folder has at
                // least one value.
                var alias_parent_ids = new List<string>();

                context.Logger.LogInformation("Extracting upload parameter values");

                // extract and validate builtin upload parameter values
                var duplicate_names = upload_settings.ItemByName(UPLOAD_PARAM_DUPLICATE_NAMES).Value;
                // When checked, the upload stops with Success before the document is written,
                // after any parent container has been resolved or created.
                var bypass_document_checked = upload_settings.ItemByName(UPLOAD_PARAM_BYPASS_DOCUMENT).Checked;

                // CreateMissingFilesOrFolders comes from the Create Missing Folder/File setting.
                // It decides whether Parent Folder New and Parent File New may create a container
                // when no match is found.
                var container_resolver = new TargetContainerResolver(context.Logger, objective_client,
                    catalogueRepository, typeDefinitionRepository)
                {
                    CreateMissingFilesOrFolders = upload_settings.ItemByName(UPLOAD_PARAM_CREATE_MISSING_FOLDER).Checked
                };

                // Fields are handled in the field set's order. Several cases write the same
                // parent_id and version_label, so when more than one parent field is filled, the
                // last one handled decides the target.
                foreach (var field in upload_field_set.BuiltinFields)
                {
                    // validate all the fields
                    if (!string.IsNullOrEmpty(field.Value))
                    {
                        // Logs each non-empty built-in value before parsing it. Empty values are
                        // skipped and keep the defaults set above.
                        context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                        switch (field.Name)
                        {
                            case UPLOAD_FIELD_CLASSIFICATION:
                                context.Logger.LogDebug("Parsing classification id to integer");
                                // TryParse uses the default integer style, so ' 12 ' parses to 12
                                // and '12a' fails. On failure the whole upload returns Failure
                                // before anything is sent.
                                if (int.TryParse(field.Value, out classification_id) == false)
                                {
                                    context.Logger.LogWarning($"Classification '{field.Value}' is not a valid number");
                                    context.LogUserErrorMessage($"Classification '{field.Value}' is not a valid number");

                                    return ActionResult.Failure;
                                }
                                break;

                            case UPLOAD_FIELD_COMMENT:
                                comment = field.Value;
                                break;
                            case UPLOAD_FIELD_CORPORATE_VALUE:
                                corporate_value = field.Value.ConvertToBoolean();
                                break;

                            case UPLOAD_FIELD_DOCUMENT_TYPE:
                                // note only document type name is returned via metadata browsing
                                // so we need to figure out the ID if one is not specified
                                ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out document_type, out document_type_id);
                                break;

                            case UPLOAD_FIELD_NAME:
                                document_name = field.Value;
                                break;

                            case UPLOAD_FIELD_CATALOGUE_ID:
                                // Only the id part is kept. The name part is discarded.
                                ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out string? catalogue_name, out parent_catalogue_id);
                                break;

                            case UPLOAD_FIELD_CREATE_SUB_FOLDER:
                                // Create Sub Folder may describe several folders and is parsed
                                // with ParseMany. Create Sub File and Create File Sub Folder are
                                // each parsed as a single item.
                                parent_options.SubFolders = new CreateSubFolderOptionsParser().ParseMany(field.Value.Trim());
                                break;
                            case UPLOAD_FIELD_CREATE_SUB_FILE:
                                parent_options.SubFile = new CreateSubFileOptionsParser().Parse(field.Value.Trim());
                                break;
                           
                            case UPLOAD_FIELD_CREATE_FILE_SUB_FOLDER:
                                parent_options.SubFileFolder = new CreateSubFolderOptionsParser().Parse(field.Value.Trim());
                                break;
                            case UPLOAD_FIELD_FILE_SERIES_ID:
                                // Stored on the same ParentContainerOptions that
                                // FindOrCreateParentContainer receives later.
                                parent_options.FileSeriesId = field.Value;
                                break;

                            case UPLOAD_FIELD_NOTE:
                                note = field.Value ?? string.Empty;
                                break;

                            case UPLOAD_FIELD_REASON_FOR_CHANGE:
                                reason_for_change = field.Value;
                                break;

                            case UPLOAD_FIELD_RUN_WORKFLOW:
                                var slip_options = new CreateWorkflowSlipOptionsSerialiser();
                                // The field holds a serialised workflow slip. After the document
                                // exists, it is run through RunWorkflow.
                                run_workflow_options = slip_options.Deserialise(field.Value);
                                break;

                            case UPLOAD_FIELD_STATUS:
                                // Maps the status text. Only the Publish state sets the Publish
                                // flag on a newly created document.
                                document_status = new DocumentStatesMapper().Map(field.Value);
                                break;

                            case UPLOAD_FIELD_UPDATE_METADATA_ONLY:
                                update_metadata_only = field.Value.ConvertToBoolean();
                                break;
                            case UPLOAD_FIELD_PARENT_DOCUMENT:
                                context.Logger.LogInformation($"Checking 'Parent Document' field has a valid value");

                                // The three-part split also captures a version label. That label
                                // is later compared with the document's highest revision before
                                // the document is updated.
                                ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out _, out parent_id, out version_label);

                                // Clears any replace mode set by an earlier Replace Document
                                // field, so Parent Document targets a new version rather than a
                                // replace.
                                bypass_document = false;
                                if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) != ObjectTypeEnum.ObjectTypeDocument)
                                {
                                    context.Logger.LogWarning($"The specified parent Document is invalid");
                                    context.LogUserErrorMessage($"The specified parent Document is invalid");
                                    return ActionResult.Failure;
                                }
                                else
                                {
                                    has_at_least_one_parent_option = true;
                                }
                                break;
                            case UPLOAD_FIELD_REPLACE_DOCUMENT:
                                context.Logger.LogInformation($"Checking 'Replace Document' field has a valid value");

                                // The two-part split leaves any version label from an earlier
                                // field unchanged. Replace does not check versions itself.
                                ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out _, out parent_id);

                                // Replace uploads the file over the document through
                                // DocumentUpdater.ReplaceDocument instead of adding a version.
                                bypass_document = true;

                                if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) != ObjectTypeEnum.ObjectTypeDocument)
                                {
                                    context.Logger.LogWarning($"The specified parent Document is invalid");
                                    context.LogUserErrorMessage($"The specified parent Document is invalid");
                                    return ActionResult.Failure;
                                }
                                else
                                {
                                    has_at_least_one_parent_option = true;
                                }
                                break;
                            case UPLOAD_FIELD_APPEND_DOCUMENT:
                                context.Logger.LogInformation($"Checking 'Append Document' field has a valid value");

                                // Also captures a version label, so an append can be guarded by
                                // the current revision check.
                                ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out _, out parent_id, out version_label);

                                parent_folder_is_document = true;

                                if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) != ObjectTypeEnum.ObjectTypeDocument)
                                {
                                    context.Logger.LogWarning($"The specified parent Document is invalid");
                                    context.LogUserErrorMessage($"The specified parent Document is invalid");
                                    return ActionResult.Failure;
                                }
                                else
                                {
                                    has_at_least_one_parent_option = true;
                                }
                                break;
                            case UPLOAD_FIELD_PARENT_DOCUMENT_OR_FOLDER:
                                context.Logger.LogInformation($"Checking 'Parent Document/Parent Folder' field has a valid value");

                                ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out _, out parent_id, out version_label);

                                // A document id goes to the document branch. A folder or file id
                                // goes to the container branch. Any other type fails at once.
                                var object_type = ObjectiveHelper.GetObjectTypeFromObjectId(parent_id);
                                if (object_type == ObjectTypeEnum.ObjectTypeDocument
                                    || object_type == ObjectTypeEnum.ObjectTypeFolder
                                    || object_type == ObjectTypeEnum.ObjectTypeFile)
                                {
                                    has_at_least_one_parent_option = true;
                                }
                                else
                                {
                                    context.Logger.LogWarning($"The specified parent object is invalid");
                                    context.LogUserErrorMessage($"The specified parent object is invalid");
                                    return ActionResult.Failure;
                                }
                                break;
                            case UPLOAD_FIELD_PARENT_FOLDER:
                                context.Logger.LogInformation($"Checking 'Parent Folder' field has a valid value");

                                ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out _, out parent_id);

                                // A folder or a file is accepted. A document or any other id
                                // fails, unlike Parent Document/Parent Folder, which accepts
                                // documents.
                                switch (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id))
                                {
                                    case ObjectTypeEnum.ObjectTypeFolder:
                                        has_at_least_one_parent_option = true;
                                        break;
                                    case ObjectTypeEnum.ObjectTypeFile:
                                        has_at_least_one_parent_option = true;
                                        break;
                                    default:
                                        context.Logger.LogWarning($"The specified parent Folder/File is invalid");
                                        context.LogUserErrorMessage($"The specified parent Folder/File is invalid");
                                        return ActionResult.Failure;
                                }

                                break;

                            case UPLOAD_FIELD_PARENT_FILE_NUMBER:
                                // A file number leaves parent_id unchanged. It is only used to
                                // target a file when no parent id is set by the time the object
                                // type is chosen.
                                parent_options.FileNumber = field.Value;
                                has_at_least_one_parent_option = true;
                                break;

                            case UPLOAD_FIELD_PARENT_FILE_NUMBER_OR_FOLDER:
                                context.Logger.LogInformation($"Checking 'Parent File Number/Parent Folder' field has a valid value");

                                // first check if the field is an object id (ie we are searching into an existing folder)
                                if (ObjectiveHelper.IsObjectIdString(field.Value))
                                {
                                    ObjectiveHelper.SplitObjectIdString(context.Logger, field.Value, out _, out parent_id);
                                    if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) == ObjectTypeEnum.ObjectTypeFolder
                                        || ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) == ObjectTypeEnum.ObjectTypeFile)
                                    {
                                        has_at_least_one_parent_option = true;
                                        // This break leaves the switch case, so a recognised
                                        // folder or file id skips the file-number assignment
                                        // below.
                                        break;
                                    }
                                    else
                                    {
                                        context.Logger.LogWarning($"Invalid parent folder specified for upload field {field.Name}");
                                        context.LogUserErrorMessage($"Invalid parent folder specified for upload field {field.Name}");
                                        return ActionResult.Failure;
                                    }
                                }

                                // otherwise treat it as a File Number
                                parent_options.FileNumber = field.Value;
                                // Text that is not an object id, for example 'ABC-15', was stored
                                // as FileNumber on the line above and still counts as a parent
                                // option.
                                has_at_least_one_parent_option = true;
                                break;

                            case UPLOAD_FIELD_PARENT_FOLDER_NEW:
                                // Parent Folder New does not count as a parent option by itself.
                                // It describes a folder that FindOrCreateParentContainer will look
                                // up or create.
                                parent_options.ParentFolder = new CreateParentFolderOptionsParser().Parse(field.Value);

                                // populate the optional catalogue fields
                                if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS].Value))
                                {
                                    // The companion Fields value is read directly by name. The
                                    // `with` expression copies the parsed record and replaces only
                                    // its CatalogueFieldValues.
                                    var fieldValue = upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS].Value;
                                    var catalogueFieldValues = new CatalogueFieldValueParser().ParseMany(fieldValue);
                                    parent_options.ParentFolder = parent_options.ParentFolder with
                                    {
                                        CatalogueFieldValues = catalogueFieldValues
                                    };
                                }

                                break;

                            case UPLOAD_FIELD_PARENT_FILE_NEW:
                                var file_options = new CreateParentFileOptionsParser().Parse(field.Value);
                                // Parsed and assigned first, then replaced by a copy that carries
                                // catalogue values when Parent File New Fields is filled.
                                parent_options.ParentFile = file_options;

                                // populate the optional catalogue fields
                                if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS].Value))
                                {
                                    var fieldValue = upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS].Value;
                                    var catalogueFieldValues = new CatalogueFieldValueParser().ParseMany(fieldValue);
                                    parent_options.ParentFile = parent_options.ParentFile with
                                    {
                                        CatalogueFieldValues = catalogueFieldValues
                                    };
                                }

                                break;

                            case UPLOAD_FIELD_OBR_FILENAME:
                                // An OBR file is produced only when both the file name and the
                                // output path are non-empty.
                                obr_filename = field.Value;
                                break;

                            case UPLOAD_FIELD_OBR_PATH:
                                obr_path = field.Value;
                                break;
                            case UPLOAD_FIELD_ALIAS_PARENT_FOLDER:
                                // A value such as 'X || Y' yields two entries, and empty entries
                                // are dropped. Each entry is split with SplitObjectIdString so
                                // that only its id is kept.
                                var alias_folder_ids = field.Value.Split(new string[] { MULTIVALUE_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
                                alias_parent_ids = new List<string>();
                                foreach (var id in alias_folder_ids)
                                {
                                    ObjectiveHelper.SplitObjectIdString(context.Logger, id, out _, out string? folder_id);
                                    alias_parent_ids.Add(folder_id);
                                }
                                break;
                            case UPLOAD_FIELD_ALIAS_NAME:
                                // Passed to CreateAliases along with the alias parent ids.
                                alias = field.Value;
                                break;

                            case UPLOAD_FIELD_RALROTRO_DOCUMENT_TYPE:
                                // Created by the first Ralrotro or Elrilio field that needs it.
                                // Later fields add to the same instance.
                                if (ralrotro_upload_options == null)
                                {
                                    ralrotro_upload_options = new RalrotroUploadOptions();
                                }

                                ralrotro_upload_options.DocumentTypeName = field.Value;
                                break;
                            case UPLOAD_FIELD_RALROTRO_SCANNER_BATCH:
                                if (ralrotro_upload_options == null)
                                {
                                    ralrotro_upload_options = new RalrotroUploadOptions();
                                }

                                // Trim removes parentheses only at the ends, so '(Batch 7)'
                                // becomes 'Batch 7'.
                                ralrotro_upload_options.ScannerBatchName = field.Value.Trim(new[] { '(', ')' });
                                break;
                            case UPLOAD_FIELD_ELRILIO_CENTRAL:
                                context.Logger.LogInformation("Using ELRILIO workgroup distribution '{FieldValue}'", field.Value);
                                if (ralrotro_upload_options == null)
                                {
                                    ralrotro_upload_options = new RalrotroUploadOptions();
                                }

                                ralrotro_upload_options.WorkgroupName = field.Value;
                                // Overwrites any scanner batch set by an earlier field. A later
                                // Elrilio field can overwrite it in turn.
                                ralrotro_upload_options.ScannerBatchName = "Central";
                                has_at_least_one_parent_option = true;
                                break;
                            case UPLOAD_FIELD_ELRILIO_DMB:
                                context.Logger.LogInformation("Using ELRILIO file distribution '{FieldValue}'", field.Value);
                                if (ralrotro_upload_options == null)
                                {
                                    ralrotro_upload_options = new RalrotroUploadOptions();
                                }

                                ralrotro_upload_options.TransactionReference = field.Value;
                                // Like the central case, this sets the scanner batch to a fixed
                                // value and counts as a parent option without setting parent_id.
                                ralrotro_upload_options.ScannerBatchName = "DMB";
                                has_at_least_one_parent_option = true;
                                break;

                            case UPLOAD_FIELD_ELRILIO_FILE:
                                context.Logger.LogInformation("Parsing ELRILIO file number and folder '{FieldValue}'", field.Value);
                                if (ralrotro_upload_options == null)
                                {
                                    ralrotro_upload_options = new RalrotroUploadOptions();
                                }

                                // The file number is parsed into Elrilio search options. Like the
                                // other distribution fields, it relies on the handler to produce a
                                // parent.
                                ralrotro_upload_options.FileNumber = ElrilioFileSearchOptions.Parse(field.Value);
                                has_at_least_one_parent_option = true;
                                break;
                        }
                    }
                }

                // Custom fields carry catalogue values in 'catalogue||field' form. They are turned
                // into catalogue field values once the target is known.
                var targetFields = upload_field_set.CustomFields;

                // Copied into a mutable list of read-only adapters so that the Ralrotro step can
                // append an extra Document Type field.
                var customfieldList = targetFields.Select<ITargetField, IReadOnlyCustomField>(f => new ReadOnlyCustomFieldAdapter(f)).ToList();

                // With the feature on, the handler always runs, even when no Ralrotro field was
                // filled. Its document name replaces the Name field, and a parent it returns
                // replaces any parent id given.
                if (_ralrotroFeature.IsEnabled)
                {
                    // fall back to ralrotro upload options
                    if (ralrotro_upload_options == null)
                    {
                        // Options are created even when no Ralrotro or Elrilio field was filled,
                        // so the handler always receives an instance.
                        ralrotro_upload_options = new RalrotroUploadOptions();
                    }

                    // The Name field value is passed to the handler as free text.
                    ralrotro_upload_options.DocumentNameFreeText = document_name;

                    var ralrotro_result = await service_provider_params.RalrotroUploadHandler.Execute(ralrotro_upload_options, default).ConfigureAwait(false);

                    document_name = ralrotro_result.DocumentName;
                    if (ralrotro_result.Parent != null)
                    {
                        parent_id = ralrotro_result.Parent.Id;
                        has_at_least_one_parent_option = true;
                    }

                    if (ralrotro_result.DocumentType != null)
                    {
                        // The catalogue is the type catalogue of the upload's own document type,
                        // found by id when one was split out and otherwise by name.
                        var type_definition = await GetTypeDefinitionByIdOrName(typeDefinitionRepository, document_type_id, document_type).ConfigureAwait(false);
                        
                        var catalogue_definition = await catalogueRepository.GetCatalogueById(type_definition.TypeCatalogue.Id).ConfigureAwait(false);

                        // For a catalogue named 'Scans', this adds 'Scans||Document Type' as an
                        // Object field whose value is the handler's document type in id-and-name
                        // form.
                        customfieldList.Add(new ReadOnlyCustomField
                        {
                            Name = $"{catalogue_definition.Name}||Document Type",
                            SelectedType = "Object",
                            Value = ObjectiveHelper.BuildObjectIdString(context.Logger, ReturnValueTypeEnum.ObjectIdNameString, ralrotro_result.DocumentType.Name, ralrotro_result.DocumentType.Id)
                        });
                    }
                }

                // Every upload path needs a parent. This can be a parent field, a file number, a
                // distribution field, or a parent found by the Ralrotro handler.
                if (!has_at_least_one_parent_option)
                {
                    // The same message goes to the error log and to the user. No container or
                    // document has been created at this point.
                    context.Logger.LogError($"Unable to upload document. No parent document, folder, or file has been specified.");
                    context.LogUserErrorMessage($"Unable to upload document. No parent document, folder, or file has been specified.");
                    return ActionResult.Failure;
                }

                // Create the upload processor
                var document_upload_processor = new DocumentUploadProcessor(context.Logger, objective_client, catalogueRepository, container_resolver);

                // try determining target object type
                ObjectTypeEnum parent_object_type;
                // A file number with no parent id targets a file. Otherwise the type is read from
                // parent_id, so a file number given alongside a parent id is not used to choose
                // the type.
                if (has_at_least_one_parent_option && string.IsNullOrEmpty(parent_id) && !string.IsNullOrEmpty(parent_options.FileNumber))
                {
                    // try to create and/or find the file with the given file number
                    parent_object_type = ObjectTypeEnum.ObjectTypeFile;
                }
                else
                {
                    parent_object_type = ObjectiveHelper.GetObjectTypeFromObjectId(parent_id);
                }

                // Document parents are updated in place. Every other type, folder and file
                // included, goes to the container branch.
                switch (parent_object_type)
                {
                    case ObjectTypeEnum.ObjectTypeDocument:
                        // The bypass setting is checked before any change, so an existing document
                        // is left untouched.
                        if (bypass_document_checked)
                        {
                            context.Logger.LogInformation("Ignore Document mode detected. Exiting upload");
                            return ActionResult.Success;
                        }

                        // get the version number of the document when the target version is specified
                        var document_id = parent_id;

                        // Fetches the document with its definition and version list for the
                        // revision check that follows.
                        var electronic_object = await objective_client.GetDocumentsByIdAsync(document_id, new ExpandOptions("definition", "versions")).ConfigureAwait(false);

                        if (!string.IsNullOrEmpty(version_label))
                        {
                            context.Logger.LogInformation($"Getting current version number of document {document_id}");
                            ResponseDocumentVersion? current_version = null;

                            foreach (var version in electronic_object.Versions)
                            {
                                var version_details = await objective_client.GetDocumentversionsByIdAsync(version.Id).ConfigureAwait(false);
                                // Each version's details are fetched one by one, and the highest
                                // Revision is kept. Starting from -1 lets the first version win.
                                // For example, revisions 1, 3 and 2 leave 3, so a label of '2'
                                // aborts the upload.
                                if (version_details.Revision > (current_version?.Revision ?? -1))
                                {
                                    current_version = version_details;
                                }
                            }

                            var current_revision = $"{current_version.Revision}";
                            // An exact string comparison: '3' matches revision 3, but '3.0' or '
                            // 3' do not.
                            if (version_label != current_revision)
                            {
                                context.Logger.LogWarning($"Current document version '{current_revision}' does not match target version '{version_label}', aborting upload");
                                context.LogUserErrorMessage($"Current document version '{current_revision}' does not match target version '{version_label}', aborting upload");

                                return ActionResult.Failure;
                            }
                        }

                        context.Logger.LogInformation($"Resolving document type id and name for document {document_id}");
                        // Catalogue values are built against the existing document, so custom
                        // fields are matched to that document's catalogues.
                        var document_updater = new DocumentUpdater(context.Logger, objective_client, catalogueRepository);
                        // Get the catalogue values, if provided
                        var catalogue_fields =
                            await document_upload_processor.BuildCatalogueFieldValuesForExistingDocument(parent_id, customfieldList)
                            .ConfigureAwait(false);

                        // Group together the update options
                        var update_options = new UpdateDocumentOptions()
                        {
                            CatalogueFields = catalogue_fields,
                            Comment = comment,
                            CorporateValue = corporate_value,
                            NewName = document_name,
                            Note = note,
                            ReasonForChange = reason_for_change,
                            Status = document_status
                        };

                        // Set only by append and new version. Replace and metadata-only produce no
                        // version reference.
                        ResponseDocumentVersion? result_version = null;

                        // The checks run in order: append, replace, metadata only, new version.
                        // Append wins over the other two, and Update Metadata Only matters only
                        // when neither append nor replace is set.
                        if (parent_folder_is_document)
                        {
                            // The combiner is taken from the context's services and merges the
                            // uploaded file into the existing document.
                            var document_combiner = context.GetService<IDocumentCombiner>();
                            var (success, version_details, error_message) = await document_updater.AppendDocument(document_combiner, document_path, parent_id, update_options).ConfigureAwait(false);
                            if (!success)
                            {
                                context.LogUserErrorMessage($"Append document failed. Error = {error_message}");
                                return ActionResult.Failure;
                            }
                            result_version = version_details;
                        }
                        else if (bypass_document)
                        {
                            var (success, error_message) = await document_updater.ReplaceDocument(document_path, parent_id, update_options).ConfigureAwait(false);
                            if (!success)
                            {
                                context.LogUserErrorMessage($"Replace document failed. Error = {error_message}");
                                return ActionResult.Failure;
                            }
                        }
                        else if (update_metadata_only)
                        {
                            var (success, error_message) = await document_updater.UpdateDocumentMetadata(parent_id, update_options).ConfigureAwait(false);
                            if (!success)
                            {
                                context.LogUserErrorMessage($"Update document metadata failed. Error = {error_message}");
                                return ActionResult.Failure;
                            }
                        }
                        else
                        {
                            var (success, version_details, error_message) = await document_updater.AddNewVersion(document_path, parent_id, update_options).ConfigureAwait(false);
                            if (success)
                            {
                                result_version = version_details;
                            }
                            else
                            {
                                context.LogUserErrorMessage($"Add new document version failed. Error = {error_message}");
                                return ActionResult.Failure;
                            }
                        }

                        // The document id is added for every successful document update. Version
                        // id and label are added only when a version was returned.
                        document_references.Add("DocumentId", "Document Id", parent_id, parent_id, parent_id, DocumentReferenceTypes.Document);
                        if (result_version != null)
                        {
                            document_references.Add("VersionId", "Version ID", result_version.Id, result_version.Id, result_version.Id);
                            document_references.Add("VersionLabel", "Version Label", result_version.VersionLabel, result_version.VersionLabel, result_version.VersionLabel);
                        }

                        // Aliases, OBR output and the workflow run in that order. The first
                        // failure returns at once, and the changes already made to the document
                        // are not undone here.
                        if (alias_parent_ids?.Any() == true)
                        {
                            var alias_result = await document_upload_processor.CreateAliases(parent_id, alias_parent_ids, alias, cancellation_token).ConfigureAwait(false);

                            if (!alias_result.Succeeded)
                            {
                                return HandleUploadResult(context, alias_result);
                            }
                        }

                        // Needs both OBR values and a parent id. A missing path or file name
                        // silently skips the step.
                        if (!string.IsNullOrEmpty(obr_path) && !string.IsNullOrEmpty(obr_filename) && !string.IsNullOrEmpty(parent_id))
                        {
                            var obr_result = await document_upload_processor.CreateObrFile(parent_id, obr_path, obr_filename, cancellation_token, context.Logger).ConfigureAwait(false);

                            if (!obr_result.Succeeded)
                            {
                                return HandleUploadResult(context, obr_result);
                            }
                        }

                        // The workflow is run on the updated document.
                        if (run_workflow_options is not null)
                        {
                            var workflow_result = await document_upload_processor.RunWorkflow(run_workflow_options, parent_id, cancellation_token).ConfigureAwait(false);
                            if (!workflow_result.Succeeded)
                            {
                                return HandleUploadResult(context, workflow_result);
                            }
                        }

                        break;

                    // Folder, file and file-number targets all go through
                    // FindOrCreateParentContainer, which also handles new parent folders and files
                    // and sub folders.
                    default:
                        context.Logger.LogInformation("Performing tasks for parent folder/parent file upload method");

                        // use ParentFolder upload result to handle the response as it is the default target
                        parent_options.ParentId = parent_id;
                        // On Success, its Value becomes the container the document is added to.
                        // Any other status is mapped by HandleUploadResult.
                        var upload_result = await document_upload_processor.FindOrCreateParentContainer(parent_options, cancellation_token).ConfigureAwait(false);
                        if(upload_result.Status == UploadStatus.Success)
                        {
                            parent_id = upload_result.Value;
                        }
                        else
                        {
                            return HandleUploadResult(context, upload_result);
                        }

                        // The container is resolved or created before this check, so bypass can
                        // still be used to create folder structures without uploading a document.
                        if (bypass_document_checked)
                        {
                            context.Logger.LogInformation($"Ignore Document mode detected. Exiting upload");
                            return ActionResult.Success;
                        }

                        // Custom field values are built for the target container.
                        var catalogues = await document_upload_processor.BuildCatalogueFieldValues(parent_id, customfieldList).ConfigureAwait(false);

                        var include_catalogues = catalogues;

                        // Upload the new object
                        context.Logger.LogInformation($"Attempting to add document to parent '{parent_id}'");
                        context.Logger.LogDebug($"Duplicate Names Policy set to: {duplicate_names}");

                        // Names are compared ignoring case. The first matching child's id is
                        // returned as the document reference, and nothing is uploaded.
                        if (duplicate_names == DUPLICATE_NAMES_OPTION_KEEP_ORIGINAL)
                        {
                            var children = await objective_client.GetFoldersChildrenByIdAsync(parent_id).ConfigureAwait(false);
                            if (children.Exists(item => (string.Compare(item.Name, document_name, true) == 0)))
                            {
                                var item = children.FirstOrDefault(item => (string.Compare(item.Name, document_name, true) == 0));
                                document_references.Add("DocumentId", "Document ID", item.Id, item.Id, item.Id, DocumentReferenceTypes.Document);
                                return ActionResult.Success;
                            }
                            context.Logger.LogInformation($"No matching items found in target folder");
                        }

                        if (duplicate_names == DUPLICATE_NAMES_OPTION_ADD_VERSION)
                        {
                            var children = await objective_client.GetFoldersChildrenByIdAsync(parent_id).ConfigureAwait(false);
                            // Starts as an empty item and is replaced by the first child whose
                            // name matches, ignoring case. If no name matches, the upload
                            // continues as a new document.
                            ResponseFolderItem document = new ResponseFolderItem();
                            var duplicate_found = false;
                            if (children.Exists(item => (string.Compare(item.Name, document_name, true) == 0)))
                            {
                                document = children.FirstOrDefault(item => (string.Compare(item.Name, document_name, true) == 0));
                                document_references.Add("DocumentId", "Document ID", document.Id, document.Id, document.Id, DocumentReferenceTypes.Document);
                                duplicate_found = true;
                            }

                            if (duplicate_found)
                            {
                                context.Logger.LogInformation($"Found duplicate document name in upload file/folder");

                                //replace the upload_document_id with the document found
                                document_id = document.Id;
                                // The type of the existing item is re-read from the server,
                                // because the upload's Document Type field may differ from it.
                                electronic_object = await objective_client.GetDocumentsByIdAsync(document_id, new ExpandOptions("definition")).ConfigureAwait(false);
                                document_type_id = electronic_object?.Definition?.Id;

                                var document_definition = await objective_client.GetDefinitionsByIdAsync(document_type_id, new ExpandOptions("superType")).ConfigureAwait(false);
                                var document_supertype_id = document_definition?.SuperType?.Id;
                                // Falls back to the item's own type id when it has no super type.
                                document_supertype_id = !string.IsNullOrEmpty(document_supertype_id) ? document_supertype_id : document_type_id;

                                // Only an item whose super type, or own type when it has none,
                                // equals 'dotdA9' gets a new content version. Any other duplicate
                                // only has its catalogue values updated.
                                if (document_supertype_id == "dotdA9")
                                {
                                    //custom replace here
                                    var version_update_options = new UpdateDocumentOptions()
                                    {
                                        CatalogueFields = include_catalogues?.ToArray(),
                                        Comment = comment,
                                        CorporateValue = corporate_value,
                                        NewName = document_name,
                                        Note = note,
                                        ReasonForChange = reason_for_change,
                                        Status = document_status
                                    };

                                    // A new version is added to the duplicate with the same
                                    // options a new document would get. Its document, version id
                                    // and version label references are returned.
                                    var (success, version_details, error_message) = await new DocumentUpdater(context.Logger, objective_client, catalogueRepository).AddNewVersion(document_path, document_id, version_update_options).ConfigureAwait(false);
                                    if (success)
                                    {
                                        document_references.Add("DocumentId", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.Document);
                                        document_references.Add("VersionId", "Version ID", version_details.Id, version_details.Id, version_details.Id);
                                        document_references.Add("VersionLabel", "Version Label", version_details.VersionLabel, version_details.VersionLabel, version_details.VersionLabel);
                                        return ActionResult.Success;
                                    }
                                    else
                                    {
                                        context.LogUserErrorMessage($"Add new document version failed. Error = {error_message}");
                                        return ActionResult.Failure;
                                    }
                                }
                                else
                                {
                                    context.Logger.LogInformation($"Updating catalogue fields of existing electronic object {document_id}");
                                    var parent_id_main_object = await objective_client.GetElectronicobjectsByIdAsync(document_id, new ExpandOptions("parent")).ConfigureAwait(false);
                                    parent_id = parent_id_main_object?.Parent?.Id;
                                    // Catalogue values are sent only when at least one was built.
                                    // Otherwise the duplicate is returned unchanged.
                                    if (include_catalogues?.Any() == true)
                                    {
                                        context.Logger.LogInformation("Applying catalogue values to electronic object {ObjectId}", document_id);
                                        await objective_client.UpdateElectronicObjectCatalogueValuesAsync(document_id, true, catalogues).ConfigureAwait(false);
                                    }
                                    document_references.Add("DocumentId", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.Document);
                                    return ActionResult.Success;
                                }
                            }
                        }

                        // The type is resolved by id when one was split from the field, otherwise
                        // by name. Both the id and the name are then replaced with the server's
                        // values.
                        var type_definition_entry = await GetTypeDefinitionByIdOrName(typeDefinitionRepository, document_type_id, document_type).ConfigureAwait(false);

                        document_type_id = type_definition_entry.Id;
                        document_type = type_definition_entry.Name;

                        // check the canvas definition - it also defines which type object to create

                        var canvas_type_id = type_definition_entry.RootDefinition?.Id ?? document_type_id;

                        // The root definition id, or the type's own id when it has no root, picks
                        // the request. 'dotdA9' streams the file content, 'dotdA81' posts metadata
                        // only, and any other value fails before anything is created.
                        switch (canvas_type_id)
                        {
                            case "dotdA9":

                                context.Logger.LogInformation($"Opening read-only file stream '{document_path}'");
                                // Opened read-only and closed once CreateDocument returns or
                                // throws.
                                using (var document_stream = File.OpenRead(document_path))
                                {
                                    // FileName is the local file name without its folder. Publish
                                    // is true only when the Status field mapped to Publish.
                                    var document_request = new RequestDocument()
                                    {
                                        Name = document_name,
                                        Catalogues = include_catalogues,
                                        Classification = classification_id,
                                        CorporateValue = corporate_value,
                                        Comment = comment,
                                        Content = document_stream,
                                        DefinitionId = document_type_id,
                                        FileName = Path.GetFileName(document_path),
                                        ParentId = parent_id,
                                        Publish = document_status == DocumentStates.Publish
                                    };

                                    // The stream length is formatted only for the log.
                                    context.Logger.LogInformation($"Creating new document. FileLength={ByteFormatter.FormatValue((int)document_stream.Length, ByteFormats.Auto, "#,##0", "#,##0.0")}");

                                    var doc = await objective_client.CreateDocument(document_request).ConfigureAwait(false);
                                    document_id = doc.Id;
                                }
                                break;

                            case "dotdA81":

                                // No file content is sent in this branch. Only the name, catalogue
                                // values, classification, comment, type and parent are posted.
                                var electronic_object_request = new RequestElectronicObject()
                                {
                                    Name = document_name,
                                    Catalogue = include_catalogues,
                                    Classification = classification_id,
                                    Comment = comment,
                                    DefinitionId = document_type_id,
                                    ParentId = parent_id
                                };

                                var electronic_object_result = await objective_client.PostElectronicobjectsAsync(electronic_object_request).ConfigureAwait(false);

                                document_id = electronic_object_result.Id;
                                break;

                            default:
                                context.Logger.LogWarning($"Document type is not supported");
                                context.LogUserErrorMessage($"Document type is not supported");
                                return ActionResult.Failure;
                        }

                        // The same follow-up steps as in the document branch, applied to the newly
                        // created object's id.
                        if (alias_parent_ids?.Any() == true)
                        {
                            var alias_result = await document_upload_processor.CreateAliases(document_id, alias_parent_ids, alias, cancellation_token).ConfigureAwait(false);

                            if (!alias_result.Succeeded)
                            {
                                return HandleUploadResult(context, alias_result);
                            }
                        }

                        if (!string.IsNullOrEmpty(obr_path) && !string.IsNullOrEmpty(obr_filename) && !string.IsNullOrEmpty(document_id))
                        {
                            var obr_result = await document_upload_processor.CreateObrFile(document_id, obr_path, obr_filename, cancellation_token, context.Logger).ConfigureAwait(false);

                            if (!obr_result.Succeeded)
                            {
                                return HandleUploadResult(context, obr_result);
                            }
                        }

                        if (run_workflow_options is not null)
                        {
                            var workflow_result = await document_upload_processor.RunWorkflow(run_workflow_options, document_id, cancellation_token).ConfigureAwait(false);
                            if (!workflow_result.Succeeded)
                            {
                                return HandleUploadResult(context, workflow_result);
                            }
                        }

                        // Added last, so a failed alias, OBR or workflow step returns without a
                        // document reference even though the object was created.
                        document_references.Add("DocumentId", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.Document);
                        break;
                }

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // A short message goes to the user and the full exception to the log as a warning.
                context.LogUserErrorMessage($"Upload document failed. Error={ex.Message}");
                context.Logger.LogWarning(ex, ex.ToString());

                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// A non-empty id wins, and the name is used only when the id is empty.
        /// </summary>
        private static async Task<ResponseObjectType> GetTypeDefinitionByIdOrName(TypeDefinitionRepository type_definition_repository, string document_type_id, string document_type_name)
        {
            if(!string.IsNullOrEmpty(document_type_id))
            {
                return await type_definition_repository.GetDefinitionById(document_type_id).ConfigureAwait(false);
            }
            else
            {
                return await type_definition_repository.GetDefinitionByName(document_type_name).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Converts a processor UploadResult into the SDK result. Unauthorised becomes LoginFailed.
        /// Success and Cancelled log nothing, while all other statuses log their error message for
        /// the user.
        /// </summary>
        private static ActionResult HandleUploadResult(IContext context, UploadResult result)
        {
            switch (result.Status)
            {
                case UploadStatus.Success:
                    return ActionResult.Success;
                case UploadStatus.Cancelled:
                    return ActionResult.Cancelled;
                case UploadStatus.Unauthorised:
                    context.LogUserErrorMessage(result.ErrorMessage);
                    return ActionResult.LoginFailed;
                default:
                    context.LogUserErrorMessage(result.ErrorMessage);
                    return ActionResult.Failure;
            }
        }

        /// <summary>
        /// For example, 'A' gives (null, 'A') and 'A||B' gives ('A', 'B'). 'A||B||C' throws, and an
        /// empty name throws ArgumentNullException.
        /// </summary>
        private static (string? customFieldDefinitionName, string fieldName) SplitCustomUploadFieldName(string input_value)
        {
            if (string.IsNullOrEmpty(input_value))
            {
                throw new ArgumentNullException(nameof(input_value));
            }

            // StringSplitOptions.None keeps empty parts, so '||B' gives ('', 'B'), and
            // GetCatalogueForCustomField treats the empty catalogue part as not given.
            var values = input_value.Split(new[] { CUSTOM_UPLOAD_FIELD_DELIMITER }, StringSplitOptions.None);

            switch (values.Length)
            {
                case 1:
                    // name only (no definition name)
                    return (null, values[0]);
                case 2:
                    return (values[0], values[1]);
                default:
                    throw new Exception($"Unable to split custom upload field name. Invalid number of parts found. FieldName='{input_value}'");
            }
        }
        #endregion
    }
}
