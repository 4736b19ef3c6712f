/*
 * Registers the builtin upload fields and settings for an Objective ECM connector, fills custom
 * fields from catalogues, and uploads a file or electronic object. UploadDocumentAsync works in
 * two stages. First it reads every non-empty builtin field into locals and requires a parent. Then
 * it branches on the parent id: a document parent gets a version, a replacement, an append or a
 * metadata update; any other parent is found or created, checked against the duplicate-name
 * policy, and receives a new object chosen by its root definition. Both branches then create
 * aliases, an OBR file and a workflow, in that order, and stop at the first failure. Each call
 * builds its own API client through the factory and shares it with every repository, resolver and
 * processor it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using System.Net;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Integrations.Authentication.Abstractions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions
{
    /// <summary>
    /// Holds only the client factory as instance state; everything else an upload needs is local to
    /// one call, so a single instance can serve calls one after another without carrying values
    /// between them.
    /// </summary>
    class DocumentUpload : IUpload
    {
        /// <summary>
        /// These names are registered as builtin fields and are also the keys the upload switch and
        /// the BuiltinFields indexer look up, so a field registered under one name and read under
        /// another would never be matched.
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
        private const string UPLOAD_FIELD_PARENT_DOCUMENT_OR_FOLDER = "Parent Document/Parent Folder";
        private const string UPLOAD_FIELD_PARENT_FOLDER = "Parent Folder";
        private const string UPLOAD_FIELD_PARENT_FOLDER_NEW = "Parent Folder New";
        private const string UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS = "Parent Folder New Fields";
        private const string UPLOAD_FIELD_PARENT_FILE_NEW = "Parent File New";
        private const string UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS = "Parent File New Fields";
        private const string UPLOAD_FIELD_PARENT_FILE_NUMBER = "Parent File Number";
        private const string UPLOAD_FIELD_PARENT_FILE_NUMBER_OR_FOLDER = "Parent File Number/Parent Folder";
        private const string UPLOAD_FIELD_REASON_FOR_CHANGE = "Reason For Change";
        private const string UPLOAD_FIELD_RUN_WORKFLOW = "Run Workflow";
        private const string UPLOAD_FIELD_STATUS = "Status";
        private const string UPLOAD_FIELD_OBR_FILENAME = "OBR File Name";
        private const string UPLOAD_FIELD_OBR_PATH = "OBR Output Path";
        private const string UPLOAD_FIELD_ALIAS_PARENT_FOLDER = "Alias Parent Folder";
        private const string UPLOAD_FIELD_ALIAS_NAME = "Alias Name";

        /// <summary>
        /// Setting names are registered in SettingDefinitions and read back by the same name from
        /// upload_settings in UploadDocumentAsync.
        /// </summary>
        private const string UPLOAD_PARAM_DUPLICATE_NAMES = "Duplicate Names";
        private const string UPLOAD_PARAM_BYPASS_DOCUMENT = "Bypass Document Upload";
        private const string UPLOAD_PARAM_CREATE_MISSING_FOLDER = "Create Missing Folder/File";

        /// <summary>
        /// The upload compares the Duplicate Names value with these strings using ordinal equality,
        /// so case must match exactly; only Keep Original and Add Version have branches, and Ignore
        /// or any other value falls through to creating a new object.
        /// </summary>
        private const string DUPLICATE_NAMES_OPTION_IGNORE = "Ignore";
        private const string DUPLICATE_NAMES_OPTION_KEEP_ORIGINAL = "Keep Original";
        private const string DUPLICATE_NAMES_OPTION_ADD_VERSION = "Add Version";

        private const string CUSTOM_UPLOAD_FIELD_DELIMITER = "||";
        /// <summary>
        /// The spaces are part of the delimiter: "A || B" splits into "A" and "B", while "A||B"
        /// stays one entry.
        /// </summary>
        private const string MULTIVALUE_DELIMITER = " || ";
        /// <summary>
        /// Used at the start of each async operation to build a fresh API client for the given
        /// connection settings and authorisation.
        /// </summary>
        private readonly IApiClientFactory _clientFactory;

        /// <summary>
        /// Feeds the list setting in SettingDefinitions; Ignore is passed there separately as the
        /// default.
        /// </summary>
        public static IList<string> DUPLICATE_NAMES_OPTIONS
        {
            get
            {
                // A new three-item array is built on every read, so a caller that overwrites an
                // element does not change what later callers receive.
                return new[] { DUPLICATE_NAMES_OPTION_IGNORE, DUPLICATE_NAMES_OPTION_KEEP_ORIGINAL, DUPLICATE_NAMES_OPTION_ADD_VERSION };
            }
        }

        /// <summary>
        /// No argument check is made here; the factory is first used inside the try blocks of the
        /// async methods.
        /// </summary>
        public DocumentUpload(IApiClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        /// <summary>
        /// Resolves a catalogue from an id or a name, with a fallback. Empty input with default "X"
        /// looks up id "X"; empty input and empty default yield a completed task holding null;
        /// input that ObjectIdentifiers recognises as a catalogue id is looked up by id, and
        /// anything else by name. The repository task is returned without awaiting it, so its
        /// exceptions reach whoever awaits the result.
        /// </summary>
        private static Task<ResponseCatalogue> GetCatalogueForCustomField(CatalogueRepository catalogue_repository, string catalogue_name_or_id, string default_catalogue_id)
        {
            // Empty and null are treated alike, so a blank field value selects the default
            // catalogue.
            if (string.IsNullOrEmpty(catalogue_name_or_id))
            {
                if (!string.IsNullOrEmpty(default_catalogue_id))
                {
                    return catalogue_repository.GetCatalogueById(default_catalogue_id);
                }

                return Task.FromResult<ResponseCatalogue>(null);
            }

            // Checked before the name lookup, so a catalogue whose name has the form of a
            // catalogue id can only be reached by id.
            if (ObjectIdentifiers.IsCatalogue(catalogue_name_or_id))
            {
                return catalogue_repository.GetCatalogueById(catalogue_name_or_id);
            }

            return catalogue_repository.GetCatalogueByName(catalogue_name_or_id);
        }

        /// <summary>
        /// Synchronous despite the Task signature: the fixed field list is added to the caller's
        /// definition and an already-completed Success result is returned, with no API call and no
        /// failure path.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Only Name and Document Type are registered as required, with the non-empty defaults
            // "New Document" and "document"; every other field is optional with an empty default
            // and String type, except Update Metadata Only, which is Boolean.
            upload_field_set.AddField(UPLOAD_FIELD_NAME, "New Document", false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Required);
            upload_field_set.AddField(UPLOAD_FIELD_DOCUMENT_TYPE, "document", true, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Required);
            upload_field_set.AddField(UPLOAD_FIELD_CATALOGUE_ID, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_CLASSIFICATION, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_COMMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_CORPORATE_VALUE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_CREATE_SUB_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_CREATE_SUB_FILE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_CREATE_FILE_SUB_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_FILE_SERIES_ID, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_NOTE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_DOCUMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_UPDATE_METADATA_ONLY, string.Empty, false, UploadFieldTypes.All, "Boolean", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_REPLACE_DOCUMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_APPEND_DOCUMENT, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_DOCUMENT_OR_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FOLDER_NEW, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NEW, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NUMBER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_PARENT_FILE_NUMBER_OR_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_REASON_FOR_CHANGE, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_RUN_WORKFLOW, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_STATUS, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_OBR_FILENAME, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_OBR_PATH, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_ALIAS_PARENT_FOLDER, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField(UPLOAD_FIELD_ALIAS_NAME, string.Empty, false, UploadFieldTypes.All, "String", 0, 0, ValueRequiredTypes.Optional);

            // Both properties are set after all builtin fields are added, on the same field set
            // object the caller passed in.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.All;

            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        /// <summary>
        /// Builds custom fields from catalogue definitions. A non-empty Catalogue ID takes
        /// precedence: only that catalogue is used and Document Type is ignored. Otherwise the
        /// named document type's catalogues are all used, and with neither value an Error is
        /// returned. Every failure, thrown or reported, comes back as an ActionResult rather than
        /// an exception.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                // The factory returns its status and hands the client out through the out
                // parameter; a non-success result is returned unchanged, so the caller sees the
                // factory's own message.
                var client_factory_result = _clientFactory.CreateApiClient(context, connection_settings, client_authorisation, out var objective_client);

                if (client_factory_result.Status != StatusCodes.Success)
                    return client_factory_result;

                // Read raw from the current field set, unlike the upload path, which first passes
                // this value through SplitObjectIdString.
                var catalogue_id = current_field_set.BuiltinFields[UPLOAD_FIELD_CATALOGUE_ID].Value;

                var document_type_name = current_field_set.BuiltinFields[UPLOAD_FIELD_DOCUMENT_TYPE].Value;
                if (!string.IsNullOrEmpty(catalogue_id))
                {
                    var catalogue_repository = new CatalogueRepository(objective_client);

                    var fields_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);

                    var custom_fields_appender = new CustomFieldsAppender(custom_fields);

                    // The appender wraps the caller's custom_fields collection, so whatever the
                    // manager produces is written straight into the caller's set.
                    await fields_manager.PopulateCustomFieldsFromCatalogue(catalogue_id, custom_fields_appender).ConfigureAwait(false);

                    return new ActionResult(StatusCodes.Success);
                }
                else if (!string.IsNullOrEmpty(document_type_name))
                {
                    var document_type_definition_repository = new TypeDefinitionRepository(objective_client);
                    // The OrNull lookup returns null for an unknown type name, which the next
                    // check turns into an Error result rather than an exception.
                    var document_type_definition = await document_type_definition_repository.GetDefinitionByNameOrNull(document_type_name).ConfigureAwait(false);

                    if (document_type_definition == null)
                    {
                        context.Logger.LogWarning("Could not find document type '{DocumentTypeName}'", document_type_name);
                        return new ActionResult(StatusCodes.Error, $"Could not find document type '{document_type_name}'");
                    }

                    var catalogue_repository = new CatalogueRepository(objective_client);

                    var fields_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);

                    var custom_fields_appender = new CustomFieldsAppender(custom_fields);

                    // Fetches every catalogue attached to the definition, expanding the name; the
                    // definition's Id, not the user-entered name, drives this request.
                    var catalogues = await objective_client.GetDefinitionsAllcataloguesByIdAsync(document_type_definition.Id, new ExpandOptions("name")).ConfigureAwait(false);

                    // A null or empty catalogue list is not an error: the method still reports
                    // Success with no fields added.
                    if (catalogues != null && catalogues.Any())
                    {
                        // Catalogues are processed one at a time, in order, into the same
                        // appender, so fields from several catalogues accumulate in one
                        // collection.
                        foreach (var catalogue in catalogues)
                        {
                            await fields_manager.PopulateCustomFieldsFromCatalogue(catalogue.Id, custom_fields_appender).ConfigureAwait(false);
                        }
                    }

                    return new ActionResult(StatusCodes.Success);
                }
                else
                {
                    context.Logger.LogWarning("A valid Catalogue ID or Document Type is required to auto populate fields");
                    return new ActionResult(StatusCodes.Error, "A valid Catalogue ID or Document Type is required to auto populate fields");
                }
            }
            catch (Exception ex)
            {
                // Any exception from client creation, lookups or population is logged at warning
                // level with its full text and returned as an Error result carrying the message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, $"Get custom upload fields failed. Ex={ex.Message}");
            }
        }
               
        /// <summary>
        /// Declares three upload settings: Duplicate Names defaults to Ignore, Bypass Document
        /// Upload defaults to unchecked, and Create Missing Folder/File defaults to checked. It
        /// always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddListSetting(UPLOAD_PARAM_DUPLICATE_NAMES, UPLOAD_PARAM_DUPLICATE_NAMES, "Use this to set the policy that should apply when a duplicate document name is detected in the upload folder/file", DUPLICATE_NAMES_OPTION_IGNORE, DUPLICATE_NAMES_OPTIONS);

            setting_definitions.AddCheckBoxSetting(UPLOAD_PARAM_BYPASS_DOCUMENT, UPLOAD_PARAM_BYPASS_DOCUMENT, "Set this option to Yes to not upload the document. This option is intended for chaining together Uploads for creating sub folders", "Yes", "No", false);
            setting_definitions.AddCheckBoxSetting(UPLOAD_PARAM_CREATE_MISSING_FOLDER, UPLOAD_PARAM_CREATE_MISSING_FOLDER, "Set this option to No to prevent upload from creating a new folder/file when 'Parent Folder New' or 'Parent File New' fails to find a match", "Yes", "No", true);

            return true;
        }

        /// <summary>
        /// Runs the whole upload and returns an ActionResult in every case: an Unauthorized
        /// ApiException maps to Unauthorised, and any other exception maps to Error. References to
        /// the created or matched object are added to document_references as the steps succeed.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                // Same client creation as the custom field lookup; one client is then shared by
                // every repository and helper built below.
                var client_factory_result = _clientFactory.CreateApiClient(context, connection_settings, client_authorisation, out var objective_client);

                if (client_factory_result.Status != StatusCodes.Success)
                    return client_factory_result;

                // Both repositories are handed to the resolver and processor as well, so every API
                // request in this upload goes through the single objective_client.
                var catalogue_repository = new CatalogueRepository(objective_client);
                var type_definition_repository = new TypeDefinitionRepository(objective_client);

                // These locals hold the defaults used when a builtin field is empty or absent:
                // classification 0, corporate_value null (left unset in requests), status Draft,
                // no workflow, no aliases and no parent.
                var document_name = string.Empty;

                var definition_id = string.Empty;
                var type_name = string.Empty;
                var parent_id = string.Empty;
                var catalogue_id = string.Empty;
                var classification = 0;
                bool? corporate_value = null;
                var comment = string.Empty;
                var note = string.Empty;
                var reason_for_change = string.Empty;
                CreateWorkflowSlipOptions run_workflow_options = null;
                var parent_container_options = new ParentContainerOptions();
                var has_parent = false;
                var parent_version_id = string.Empty;
                var document_id = string.Empty;
                var update_metadata_only = false;
                var uploading_new_version = false;
                var uploading_appended_version = false;
                // Only Publish changes a new document's Publish flag below; every other mapped
                // status creates it unpublished, although the status is passed through on updates
                // of existing documents.
                var status = DocumentStates.Draft;
                var obr_filename = string.Empty;
                var obr_path = string.Empty;
                // Stays null unless Alias Parent Folder has a value; null and empty both mean no
                // alias step is run.
                List<string> parent_folders = null;
                var alias_name = string.Empty;

                context.Logger.LogInformation("Extracting upload parameter values");

                // The setting value is kept as text and compared with the DUPLICATE_NAMES_OPTION
                // constants later.
                var duplicate_names_factor = upload_settings[UPLOAD_PARAM_DUPLICATE_NAMES].Value;
                var bypass_document_upload = upload_settings[UPLOAD_PARAM_BYPASS_DOCUMENT].Checked;
                // Whether the resolver may create a folder or file that Parent Folder New or
                // Parent File New fails to match comes straight from the checkbox setting.
                var target_container_resolver = new TargetContainerResolver(context.Logger, objective_client, catalogue_repository, type_definition_repository)
                {
                    CreateMissingFilesOrFolders = upload_settings[UPLOAD_PARAM_CREATE_MISSING_FOLDER].Checked
                };

                // Each non-empty builtin field is applied in the enumeration order of
                // BuiltinFields. Several parent-type fields all write parent_id, so the last one
                // with a value wins, and has_parent is never reset to false once any of them sets
                // it.
                foreach (var file_upload_option in upload_field_set.BuiltinFields)
                {
                    // An empty field is skipped entirely, so it leaves the default above in place
                    // rather than clearing it.
                    if (!string.IsNullOrEmpty(file_upload_option.Value))
                    {
                        // Every applied value is written to the information log, including
                        // free-text fields such as Comment and Note.
                        context.Logger.LogInformation($"Setting '{file_upload_option.Name}' = '{file_upload_option.Value}'");

                        switch (file_upload_option.Name)
                        {
                            case UPLOAD_FIELD_CLASSIFICATION:
                                context.Logger.LogDebug("Parsing classification id to integer");
                                // TryParse leaves classification at 0 on failure, but the upload
                                // aborts anyway: "12" gives 12, while "abc" returns an Error
                                // before anything is created.
                                var parse_result = int.TryParse(file_upload_option.Value, out classification);
                                if (!parse_result)
                                {
                                    context.Logger.LogWarning($"Classification '{file_upload_option.Value}' is not a valid number");
                                    return new ActionResult(StatusCodes.Error, $"Classification '{file_upload_option.Value}' is not a valid number");
                                }
                                break;
                            case UPLOAD_FIELD_COMMENT:
                                comment = file_upload_option.Value;
                                break;
                            case UPLOAD_FIELD_CORPORATE_VALUE:
                                corporate_value = StringConverter.ConvertToBoolean(file_upload_option.Value);
                                break;
                            case UPLOAD_FIELD_DOCUMENT_TYPE:
                                // Splits the value into a type name and a definition id; later a
                                // non-empty definition id is looked up directly, and an empty one
                                // falls back to a lookup by type name.
                                ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out type_name, out definition_id);
                                break;
                            case UPLOAD_FIELD_NAME:
                                document_name = file_upload_option.Value;
                                break;
                            case UPLOAD_FIELD_CATALOGUE_ID:
                                ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out _, out catalogue_id);
                                break;
                            case UPLOAD_FIELD_CREATE_SUB_FOLDER:
                                // Values are trimmed before parsing; sub-folders accept several
                                // entries through ParseMany, while the sub-file and file
                                // sub-folder accept one each.
                                parent_container_options.SubFolders = new CreateSubFolderOptionsParser().ParseMany(file_upload_option.Value.Trim());
                                break;
                            case UPLOAD_FIELD_CREATE_SUB_FILE:
                                parent_container_options.SubFile = new CreateSubFileOptionsParser().Parse(file_upload_option.Value.Trim());
                                break;
                            case UPLOAD_FIELD_CREATE_FILE_SUB_FOLDER:
                                parent_container_options.SubFileFolder = new CreateSubFolderOptionsParser().Parse(file_upload_option.Value.Trim());
                                break;
                            case UPLOAD_FIELD_FILE_SERIES_ID:
                                parent_container_options.FileSeriesId = file_upload_option.Value;
                                break;
                            case UPLOAD_FIELD_NOTE:
                                note = file_upload_option.Value ?? string.Empty;
                                break;
                            case UPLOAD_FIELD_REASON_FOR_CHANGE:
                                reason_for_change = file_upload_option.Value;
                                break;
                            case UPLOAD_FIELD_RUN_WORKFLOW:
                                var workflow_options_serialiser = new CreateWorkflowSlipOptionsSerialiser();
                                // A non-null result means a workflow is started on the uploaded
                                // object after aliases and the OBR file.
                                run_workflow_options = workflow_options_serialiser.Deserialise(file_upload_option.Value);
                                break;
                            case UPLOAD_FIELD_STATUS:
                                status = new DocumentStatesMapper().Map(file_upload_option.Value);
                                break;
                            case UPLOAD_FIELD_UPDATE_METADATA_ONLY:
                                // Consulted only when the parent is a document and neither Append
                                // To Document nor Replace Document applies.
                                update_metadata_only = StringConverter.ConvertToBoolean(file_upload_option.Value);
                                break;
                            case UPLOAD_FIELD_PARENT_DOCUMENT:                            
                                context.Logger.LogInformation("Checking 'Parent Document' field has a valid value");
                                // The three-part split also yields a version id, which triggers
                                // the revision check before the document is changed. Setting
                                // uploading_new_version to false means that a Parent Document
                                // value enumerated after Replace Document turns the replace back
                                // into an added version.
                                ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out var _, out parent_id, out parent_version_id);
                                uploading_new_version = false;

                                if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) == ObjectTypeEnum.ObjectTypeDocument)
                                    has_parent = true;
                                else
                                {
                                    context.Logger.LogWarning("The specified parent Document is invalid");
                                    return new ActionResult(StatusCodes.Error, "The specified parent Document is invalid");
                                }
                                break;
                            case UPLOAD_FIELD_REPLACE_DOCUMENT:
                                context.Logger.LogInformation("Checking 'Replace Document' field has a valid value");
                                // The two-part split leaves parent_version_id untouched, so a
                                // version id from a parent field read earlier still applies to the
                                // revision check.
                                ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out _, out parent_id);
                                uploading_new_version = true;
                                if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) == ObjectTypeEnum.ObjectTypeDocument)
                                    has_parent = true;
                                else
                                {
                                    context.Logger.LogWarning("The specified parent Document is invalid");
                                    return new ActionResult(StatusCodes.Error, "The specified parent Document is invalid");
                                }
                                break;
                            case UPLOAD_FIELD_APPEND_DOCUMENT:
                                context.Logger.LogInformation("Checking 'Append Document' field has a valid value");
                                ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out _, out parent_id, out parent_version_id);
                                // In the document branch, append is tested before replace and
                                // metadata-only, so it wins whenever this flag is set.
                                uploading_appended_version = true;
                                if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) == ObjectTypeEnum.ObjectTypeDocument)
                                    has_parent = true;
                                else
                                {
                                    context.Logger.LogWarning("The specified parent Document is invalid");
                                    return new ActionResult(StatusCodes.Error, "The specified parent Document is invalid");
                                }
                                break;
                            case UPLOAD_FIELD_PARENT_DOCUMENT_OR_FOLDER:
                                context.Logger.LogInformation("Checking 'Parent Document/Parent Folder' field has a valid value");
                                ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out _, out parent_id, out parent_version_id);
                                // Accepts document, group, folder and file ids: a document id
                                // routes to the version branch below, and the other three go
                                // through container resolution.
                                var object_type_folder_document = ObjectiveHelper.GetObjectTypeFromObjectId(parent_id);
                                if (object_type_folder_document == ObjectTypeEnum.ObjectTypeDocument || object_type_folder_document == ObjectTypeEnum.ObjectTypeGroup || object_type_folder_document == ObjectTypeEnum.ObjectTypeFolder || object_type_folder_document == ObjectTypeEnum.ObjectTypeFile)
                                    has_parent = true;
                                else
                                {
                                    context.Logger.LogWarning("The specified parent object is invalid");
                                    return new ActionResult(StatusCodes.Error, "The specified parent object is invalid");
                                }
                                break;
                            case UPLOAD_FIELD_PARENT_FOLDER:
                                context.Logger.LogInformation("Checking 'Parent Folder' field has a valid value");
                                ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out var _, out parent_id);
                                // Only folder or file ids are accepted here; any other object type
                                // aborts the upload before anything is created.
                                switch (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id))
                                {
                                    case ObjectTypeEnum.ObjectTypeFolder:
                                    case ObjectTypeEnum.ObjectTypeFile:
                                        has_parent = true;
                                        break;
                                    default:
                                        context.Logger.LogWarning("The specified parent Folder/File is invalid");
                                        return new ActionResult(StatusCodes.Error, "The specified parent Folder/File is invalid");
                                }
                                break;
                            case UPLOAD_FIELD_PARENT_FILE_NUMBER:
                                // The number is not validated here and parent_id is left as it
                                // was, possibly empty; container resolution later works from
                                // FileNumber.
                                parent_container_options.FileNumber = file_upload_option.Value;
                                has_parent = true;
                                break;
                            case UPLOAD_FIELD_PARENT_FILE_NUMBER_OR_FOLDER:
                                context.Logger.LogInformation("Checking 'Parent File Number/Parent Folder' field has a valid value");
                                // A value that looks like an object id must be a folder or file
                                // id; anything else is treated as a file number, so a plain number
                                // string goes to FileNumber.
                                if (ObjectiveHelper.IsObjectIdString(file_upload_option.Value))
                                {
                                    ObjectiveHelper.SplitObjectIdString(context.Logger, file_upload_option.Value, out _, out parent_id);
                                    switch (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id))
                                    {
                                        case ObjectTypeEnum.ObjectTypeFolder:
                                        case ObjectTypeEnum.ObjectTypeFile:
                                            has_parent = true;
                                            break;
                                        default:
                                            context.Logger.LogWarning($"Invalid parent folder specified for upload field {file_upload_option.Name}");
                                            return new ActionResult(StatusCodes.Error, $"Invalid parent folder specified for upload field {file_upload_option.Name}");
                                    }
                                }
                                else
                                {
                                    parent_container_options.FileNumber = file_upload_option.Value;
                                    has_parent = true;
                                }
                                break;
                            case UPLOAD_FIELD_PARENT_FOLDER_NEW:
                                // This case leaves has_parent unchanged, so the parent check below
                                // passes only if another parent field also had a value.
                                parent_container_options.ParentFolder = new CreateParentFolderOptionsParser().Parse(file_upload_option.Value);

                                // The companion Fields value is read directly from the field set
                                // rather than through this loop, which has no case for it, so it
                                // applies whatever its position in the enumeration.
                                if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS].Value))
                                {
                                    var fields = upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FOLDER_NEW_FIELDS].Value;
                                    
                                    // The with expression yields a copy of the parsed options with
                                    // only CatalogueFieldValues replaced; the file variant below
                                    // does the same.
                                    parent_container_options.ParentFolder = parent_container_options.ParentFolder with { CatalogueFieldValues = new CatalogueFieldValueParser().ParseMany(fields) };
                                }
                                break;
                            case UPLOAD_FIELD_PARENT_FILE_NEW:                            
                                parent_container_options.ParentFile = new CreateParentFileOptionsParser().Parse(file_upload_option.Value);
                                
                                if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS].Value))
                                {
                                    var fields = upload_field_set.BuiltinFields[UPLOAD_FIELD_PARENT_FILE_NEW_FIELDS].Value;

                                    parent_container_options.ParentFile = parent_container_options.ParentFile with { CatalogueFieldValues = new CatalogueFieldValueParser().ParseMany(fields) };
                                }
                                break;
                            case UPLOAD_FIELD_OBR_FILENAME:
                                obr_filename = file_upload_option.Value;
                                break;
                            case UPLOAD_FIELD_OBR_PATH:
                                obr_path = file_upload_option.Value;
                                break;
                            case UPLOAD_FIELD_ALIAS_PARENT_FOLDER:
                                // Empty pieces are dropped, and each remaining piece is reduced to
                                // its object id; "A || B" yields two entries. Each non-empty value
                                // replaces the whole list.
                                var aliases_multi = file_upload_option.Value.Split(new[] { MULTIVALUE_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
                                parent_folders = new List<string>();
                                foreach (var alias in aliases_multi)
                                {
                                    ObjectiveHelper.SplitObjectIdString(context.Logger, alias, out _, out var resolved_alias);
                                    parent_folders.Add(resolved_alias);
                                }
                                break;
                            case UPLOAD_FIELD_ALIAS_NAME:
                                alias_name = file_upload_option.Value;
                                break;
                        }
                    }
                }

                // Without a parent the upload stops here, before any document, folder or object is
                // created.
                if (!has_parent)
                {
                    context.Logger.LogError("Unable to upload document. No parent document, folder, or file has been specified.");
                    return new ActionResult(StatusCodes.Error, "Unable to upload document. No parent document, folder, or file has been specified.");
                }

                var field_custom_uploads = upload_field_set.CustomFields;

                // Custom fields are wrapped once and materialised into an array, so both branches
                // reuse the same adapters.
                var custom_fields = field_custom_uploads.Select(f => new ReadOnlyCustomFieldAdapter(f)).ToArray();

                var upload_processor = new DocumentUploadProcessor(context.Logger, objective_client, catalogue_repository, target_container_resolver);

                // The branch depends on the final parent_id only. An empty id, as left by a bare
                // Parent File Number, is not a document id and so takes the container route.
                if (ObjectiveHelper.GetObjectTypeFromObjectId(parent_id) == ObjectTypeEnum.ObjectTypeDocument)
                {
                    #region Add new version

                    // In the document branch, bypass returns Success without touching the document
                    // and without adding any references.
                    if (bypass_document_upload)
                    {
                        context.Logger.LogInformation("Ignore Document mode detected. Exiting upload");
                        return new ActionResult(StatusCodes.Success);
                    }               

                    document_id = parent_id;

                    var declared_version_id = parent_version_id;

                    // Versions are expanded because the optional revision check below walks them.
                    var document = await objective_client.GetDocumentsByIdAsync(document_id, new ExpandOptions("definition", "versions")).ConfigureAwait(false);

                    // Optimistic check: the declared version must equal the highest Revision among
                    // the document's versions. With revisions 1, 3 and 2, a declared "3" continues
                    // and "2" aborts; the comparison is on text, so "03" does not match 3.
                    if (!string.IsNullOrEmpty(declared_version_id))
                    {
                        context.Logger.LogInformation($"Getting current version number of document {document_id}");
                        ResponseDocumentVersion current_version = null;

                        // Each version is fetched individually to read its Revision; the -1 seed
                        // lets a revision of 0 be selected.
                        foreach (var current_version_ref in document.Versions)
                        {
                            var document_version = await objective_client.GetDocumentversionsByIdAsync(current_version_ref.Id).ConfigureAwait(false);
                            if (document_version.Revision > (current_version?.Revision ?? -1))
                            {
                                current_version = document_version;
                            }
                        }

                        var actual_version_id = $"{current_version.Revision}";

                        if (declared_version_id != actual_version_id)
                        {
                            context.Logger.LogWarning($"Current document version '{actual_version_id}' does not match target version '{declared_version_id}', aborting upload");
                            return new ActionResult(StatusCodes.Error, $"Current document version '{actual_version_id}' does not match target version '{declared_version_id}', aborting upload");
                        }
                        current_version = null;
                    }

                    context.Logger.LogInformation($"Resolving document type id and name for document {document_id}");

                    var document_updater = new DocumentUpdater(context.Logger, objective_client, catalogue_repository);

                    // Catalogue values are built from the custom fields for the existing document
                    // identified by parent_id.
                    var catalogues = await upload_processor.BuildCatalogueFieldValuesForExistingDocument(parent_id, custom_fields).ConfigureAwait(false);

                    var update_document_options = new UpdateDocumentOptions
                    {
                        CatalogueFields = catalogues,
                        Comment = comment,
                        CorporateValue = corporate_value,
                        NewName = document_name,
                        Note = note,
                        ReasonForChange = reason_for_change,
                        Status = status
                    };

                    ResponseDocumentVersion new_revision = null;

                    // Only one change is made, in priority order: append, then replace, then
                    // metadata only, then a new version by default. Only append and new-version
                    // return a revision, so replace and metadata-only add no version references.
                    if (uploading_appended_version)
                    {
                        // The combiner comes from the context's services and is passed to the
                        // updater with the new file path.
                        var document_combiner = context.GetService<IDocumentCombiner>();
                        var add_country_result = await document_updater.AppendDocument(document_combiner, document_path, parent_id, update_document_options).ConfigureAwait(false);
                        if (add_country_result.Item1)
                        {
                            new_revision = add_country_result.Item2;
                        }
                        else
                            return new ActionResult(StatusCodes.Error, $"Append document failed. Error = {add_country_result.Item3}");
                    }
                    else if (uploading_new_version)
                    {
                        var replace_document_result = await document_updater.ReplaceDocument(document_path, document_id, update_document_options).ConfigureAwait(false);

                        if(!replace_document_result.Item1)                    
                            return new ActionResult(StatusCodes.Error, $"Replace document failed. Error = {replace_document_result.Item2}");
                    }
                    else if (update_metadata_only)
                    {
                        var update_metadata_result = await document_updater.UpdateDocumentMetadata(document_id, update_document_options).ConfigureAwait(false);

                        if (!update_metadata_result.Item1)                    
                            return new ActionResult(StatusCodes.Error, $"Update document metadata failed. Error = {update_metadata_result.Item2}");                    
                    }
                    else
                    {
                        var add_new_version_result = await document_updater.AddNewVersion(document_path, document_id, update_document_options).ConfigureAwait(false);

                        if (add_new_version_result.Item1)                    
                            new_revision = add_new_version_result.Item2;                    
                        else                    
                            return new ActionResult(StatusCodes.Error, $"Add new document version failed. Error = {add_new_version_result.Item3}");                    
                    }

                    // The DocumentId reference is added after any successful change, before
                    // aliases, OBR and workflow run, so it stays even if one of those later steps
                    // fails.
                    document_references.Add("DocumentId", "Document Id", document_id, document_id, document_id, DocumentReferenceTypes.ObjectId);

                    if (new_revision != null)
                    {
                        document_references.Add("VersionId", "Version ID", new_revision.Id, new_revision.Id, new_revision.Id);
                        document_references.Add("VersionLabel", "Version Label", new_revision.VersionLabel, new_revision.VersionLabel, new_revision.VersionLabel);
                    }

                    #region Upload Aliases

                    // Aliases, OBR and workflow run in that order; the first failure returns its
                    // mapped result, and earlier steps are not undone.
                    if (parent_folders?.Any() == true)
                    {
                        UploadResult upload_alias_result = await upload_processor.CreateAliases(document_id, parent_folders, alias_name, cancellation_token).ConfigureAwait(false);
                        if (!upload_alias_result.Succeeded)
                        {
                            return MapUploadResulToActionResult(upload_alias_result);
                        }
                    }

                    #endregion

                    #region Upload OBR

                    // The OBR file is created only when both the output path and the file name
                    // were supplied.
                    if (!string.IsNullOrEmpty(obr_path) && !string.IsNullOrEmpty(obr_filename) && !string.IsNullOrEmpty(document_id))
                    {
                        var upload_obr_result = await upload_processor.CreateObrFile(document_id, obr_path, obr_filename, default, context.Logger).ConfigureAwait(false);
                        if (!upload_obr_result.Succeeded)
                        {
                            return MapUploadResulToActionResult(upload_obr_result);
                        }
                    }

                    #endregion

                    #region Run workflow

                    if (run_workflow_options != null)
                    {
                        var create_workflow_result = await upload_processor.RunWorkflow(run_workflow_options, document_id).ConfigureAwait(false);

                        if (!create_workflow_result.Succeeded)
                        {
                            return MapUploadResulToActionResult(create_workflow_result);
                        }
                    }

                    #endregion                

                    return new ActionResult(StatusCodes.Success);

                    #endregion
                }

                context.Logger.LogInformation("Performing tasks for parent folder/parent file upload method");
                
                #region Determine parent id

                // The resolved parent id, if any, is handed to the processor alongside the folder,
                // file and file-number options collected above.
                parent_container_options.ParentId = parent_id;

                // On success, the value returned replaces parent_id, so everything below uses the
                // found or created container; a failure is mapped to an ActionResult.
                var find_parent_id_result = await upload_processor.FindOrCreateParentContainer(parent_container_options, cancellation_token).ConfigureAwait(false);

                if (find_parent_id_result.Succeeded)
                {
                    parent_id = find_parent_id_result.Value;
                }
                else
                {
                    return MapUploadResulToActionResult(find_parent_id_result);
                }
                #endregion

                #region Upload document

                // Bypass is checked after container resolution, so folders and files are still
                // found or created before the upload exits with Success and no references.
                if (bypass_document_upload)
                {
                    context.Logger.LogInformation("Ignore Document mode detected. Exiting upload");
                    return new ActionResult(StatusCodes.Success);
                }

                // Catalogue values are built against the resolved parent, not the id originally
                // entered.
                var catalogues2 = await upload_processor.BuildCatalogueFieldValues(parent_id, custom_fields).ConfigureAwait(false);

                var catalogue_field_values = catalogues2;

                context.Logger.LogInformation($"Attempting to add document to parent '{parent_id}'");
                context.Logger.LogDebug($"Duplicate Names Policy set to: {duplicate_names_factor}");

                #region Check for existing name, check for existing

                // Keep Original: a case-insensitive name match among the parent's children returns
                // Success with the existing item's id as reference. No upload, alias, OBR or
                // workflow step runs.
                if (duplicate_names_factor == DUPLICATE_NAMES_OPTION_KEEP_ORIGINAL)
                {
                    var folder_children = await objective_client.GetFoldersChildrenByIdAsync(parent_id).ConfigureAwait(false);
                    if (folder_children.Exists(item => string.Compare(item.Name, document_name, true) == 0))
                    {
                        var matchingItem = folder_children.FirstOrDefault(item =>
                            string.Compare(item.Name, document_name, true) == 0);
                        document_references.Add("DocumentId", "Document ID", matchingItem.Id, matchingItem.Id, matchingItem.Id, DocumentReferenceTypes.ObjectId);
                        return new ActionResult(StatusCodes.Success);
                    }
                    context.Logger.LogInformation($"No matching items found in target folder");
                }

                // Add Version: on a name match the existing item's id is referenced immediately,
                // and each outcome below adds the same reference again. Without a match, control
                // falls through to creating a new object.
                if (duplicate_names_factor == DUPLICATE_NAMES_OPTION_ADD_VERSION)
                {
                    var folder_children = await objective_client.GetFoldersChildrenByIdAsync(parent_id).ConfigureAwait(false);
                    var matching_item = new ResponseFolderItem();

                    if (folder_children.Exists(item => string.Compare(item.Name, document_name, true) == 0))
                    {
                        matching_item = folder_children.FirstOrDefault(item => string.Compare(item.Name, document_name, true) == 0);
                        document_references.Add("DocumentId", "Document ID", matching_item.Id, matching_item.Id, matching_item.Id, DocumentReferenceTypes.ObjectId);
                    }
                    else
                    {
                        matching_item = null;
                    }

                    if (matching_item != null)
                    {
                        context.Logger.LogInformation($"Found duplicate document name in upload file/folder");

                        document_id = matching_item.Id;

                        // The definition's super type is used when present, otherwise the
                        // definition id itself. This check uses the direct super type, whereas the
                        // creation switch below uses the root definition.
                        var document2 = await objective_client.GetDocumentsByIdAsync(document_id, new ExpandOptions("definition")).ConfigureAwait(false);

                        var type_id = document2?.Definition?.Id;

                        definition_id = type_id;

                        var type2 = await objective_client.GetDefinitionsByIdAsync(definition_id, new ExpandOptions("superType")).ConfigureAwait(false);

                        var super_type_id = type2?.SuperType?.Id;

                        super_type_id = !string.IsNullOrEmpty(super_type_id) ? super_type_id : definition_id;

                        // A match on the literal id compared here adds a new version of the file;
                        // any other type is treated as an electronic object whose catalogue values
                        // are updated.
                        if (super_type_id == "dotdA9")
                        {
                            var update_document_options = new UpdateDocumentOptions
                            {
                                CatalogueFields = catalogue_field_values?.ToArray(),
                                Comment = comment,
                                CorporateValue = corporate_value,
                                NewName = document_name,
                                Note = note,
                                ReasonForChange = reason_for_change,
                                Status = status
                            };
                            var updater = new DocumentUpdater(context.Logger, objective_client, catalogue_repository);

                            var added_version_result = await updater.AddNewVersion(document_path, document_id, update_document_options).ConfigureAwait(false);

                            if (added_version_result.Item1)
                            { 
                                // Item2 of the tuple result is cast to the version type so its Id
                                // and VersionLabel can be recorded.
                                var version = (ResponseDocumentVersion)added_version_result.Item2;

                                document_references.Add("DocumentId", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.ObjectId);
                                document_references.Add("VersionId", "Version ID", version.Id, version.Id, version.Id);
                                document_references.Add("VersionLabel", "Version Label", version.VersionLabel, version.VersionLabel, version.VersionLabel);
                            }
                            else
                            {                            
                                return new ActionResult(StatusCodes.Error, $"Add new document version failed. Error = {added_version_result.Item3}");                            
                            }

                            return new ActionResult(StatusCodes.Success);
                        }

                        context.Logger.LogInformation($"Updating catalogue fields of existing electronic object {document_id}");

                        var electronic_object = await objective_client.GetElectronicobjectsByIdAsync(document_id, new ExpandOptions("parent")).ConfigureAwait(false);
                        parent_id = electronic_object?.Parent?.Id;

                        // Values are written only when there is at least one; otherwise the
                        // existing object is left unchanged and only the reference is added.
                        if (catalogue_field_values?.Any() == true)
                        {
                            context.Logger.LogInformation("Applying catalogue values to electronic object {ObjectId}", document_id);

                            await objective_client.UpdateElectronicObjectCatalogueValuesAsync(document_id, true, catalogue_field_values).ConfigureAwait(false);
                        }
                        document_references.Add("DocumentId", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.ObjectId);
                        return new ActionResult(StatusCodes.Success);
                    }
                }

                #endregion

                #region Get Definition Id

                ResponseObjectType definition;

                // A definition id from Document Type takes precedence, and the name is then taken
                // from the definition; only when no id was given is the type looked up by name.
                if (!string.IsNullOrEmpty(definition_id))
                {
                    definition = await type_definition_repository.GetDefinitionById(definition_id).ConfigureAwait(false);
                    type_name = definition.Name;
                }
                else
                {
                    definition = await type_definition_repository.GetDefinitionByName(type_name).ConfigureAwait(false);
                    definition_id = definition.Id;
                }

                // A definition without a root definition counts as its own root, so the switch
                // below tests its own id.
                var root_definition_id = definition.RootDefinition?.Id ?? definition_id;
                #endregion
                
                #region Create Electronic Object

                ResponseEDocument new_document = null;

                // Only two root definition ids are supported. Any other returns an Error, although
                // a parent container may already have been created by this point.
                switch (root_definition_id)
                {
                    case "dotdA9":
                        context.Logger.LogInformation($"Opening read-only file stream '{document_path}'");

                        // The file is opened read-only and stays open only while CreateDocument
                        // runs; the stream is disposed as the using block ends.
                        using (var file_stream = File.OpenRead(document_path))
                        {
                            var request_document = new RequestDocument
                            {
                                Name = document_name,
                                Catalogues = catalogue_field_values,
                                Classification = classification,
                                CorporateValue = corporate_value,
                                Comment = comment,
                                Content = file_stream,
                                DefinitionId = definition_id,
                                FileName = Path.GetFileName(document_path),
                                ParentId = parent_id,
                                Publish = status == DocumentStates.Publish ? true : false
                            };

                            context.Logger.LogInformation($"Creating new document. FileLength={Shared.Core.Environment.ByteFormatter.FormatValue((int)file_stream.Length, Shared.Core.Environment.ByteFormats.Auto, "#,##0", "#,##0.0")}");

                            new_document = await objective_client.CreateDocument(request_document).ConfigureAwait(false);
                        }

                        document_id = new_document.Id;
                        break;

                    case "dotdA81":
                        // Electronic objects are created without file content or corporate value,
                        // so document_path is not read on this path.
                        var electro_obj_creation_options = new RequestElectronicObject
                        {
                            Name = document_name,
                            Catalogue = catalogue_field_values,
                            Classification = classification,
                            Comment = comment,
                            DefinitionId = definition_id,
                            ParentId = parent_id
                        };

                        var electronic_object = await objective_client.PostElectronicobjectsAsync(electro_obj_creation_options).ConfigureAwait(false);

                        document_id = electronic_object.Id;
                        break;

                    default:
                        context.Logger.LogWarning("Document type is not supported");
                        return new ActionResult(StatusCodes.Error, "Document type is not supported");
                }
                #endregion

                #region Upload Aliases

                // The same alias, OBR and workflow sequence as in the document branch; here the
                // DocumentId reference is added only after all three succeed, so a failure in one
                // returns without a reference to the object already created.
                if (parent_folders?.Any() == true)
                {
                    UploadResult upload_alias_result = await upload_processor.CreateAliases(document_id, parent_folders, alias_name, cancellation_token).ConfigureAwait(false);
                    if (!upload_alias_result.Succeeded)
                    {
                        return MapUploadResulToActionResult(upload_alias_result);
                    }
                }

                #endregion

                #region Upload OBR

                if (!string.IsNullOrEmpty(obr_path) && !string.IsNullOrEmpty(obr_filename) && !string.IsNullOrEmpty(document_id))
                {
                    var upload_obr_result = await upload_processor.CreateObrFile(document_id, obr_path, obr_filename, default, context.Logger).ConfigureAwait(false);
                    if (!upload_obr_result.Succeeded)
                    {
                        return MapUploadResulToActionResult(upload_obr_result);
                    }
                }

                #endregion

                #region Run workflow

                if (run_workflow_options != null)
                {
                    var create_workflow_result = await upload_processor.RunWorkflow(run_workflow_options, document_id).ConfigureAwait(false);

                    if (!create_workflow_result.Succeeded)
                    {                    
                        return MapUploadResulToActionResult(create_workflow_result);
                    }
                }

                #endregion

                document_references.Add("DocumentId", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.ObjectId);            
                return new ActionResult(StatusCodes.Success);

                #endregion
            }
            catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Unauthorised, $"Upload new version failed. Error={ex.Message}");
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, $"Upload new version failed. Error={ex.Message}");
            }
        }

        #region Helper methods

        /// <summary>
        /// Maps an UploadResult status onto an ActionResult: Success and Unauthorised map directly,
        /// and every other status becomes Error. The result carries only the status; no message
        /// from the UploadResult is copied over.
        /// </summary>
        private static ActionResult MapUploadResulToActionResult(UploadResult result)
        {
            ActionResult action_result;
            switch (result.Status)
            {
                case UploadStatus.Success:
                    action_result = new ActionResult(StatusCodes.Success);
                    break;
                case UploadStatus.Unauthorised:
                    action_result = new ActionResult(StatusCodes.Unauthorised);
                    break;
                default:
                    action_result = new ActionResult(StatusCodes.Error);
                    break;
            }
            return action_result;
        }
        #endregion        
    }
}
