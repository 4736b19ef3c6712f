/*
 * Uploads a file into an iManage Work store in one of three ways: as a new document in a resolved
 * folder, as a new version of an existing document, or as a replacement of one. SettingDefinitions
 * and GetBuiltinUploadFields describe the settings and fields. BrowseStaticFieldValue fills one
 * field through a picker window, and UploadDocumentAsync performs the upload. Each call reads the
 * settings and fields again into DocumentUploadSettings and DocumentUploadFields and opens a REST
 * client through the shared Connector. It then builds a profile whose values can be typed, copied
 * from another document, or taken from the parent folder when a field starts with
 * INHERIT_FROM_FOLDER. The stored document's Id goes back to the host as a DOCID reference.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Connectors.iManageWork.Common;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.iManageWork.Library.Exceptions;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using Task = System.Threading.Tasks.Task;
using CancellationToken = System.Threading.CancellationToken;

namespace PriraTor.Connectors.iManageWork.Client.Actions;

/// <summary>
/// Keeps no per-upload state: every public entry point rebuilds its settings, fields and REST
/// client from its arguments, so the only field kept across calls is the connector.
/// </summary>
internal class DocumentUpload : IAsyncUploadDocument
{
    // --- Worksite Document Building Block Fields ---
    // Standard Fields
    private static readonly string[] STRING_FIELD_TYPES = { FIELD_TYPE_STRING };

    // Custom Worksite Document Profile Fields
    private static readonly string[] CUSTOM_FIELD_TYPES =
    {
        FIELD_TYPE_STRING,
        FIELD_TYPE_BOOLEAN,
        FIELD_TYPE_CURRENCY,
        FIELD_TYPE_DATE,
        FIELD_TYPE_NUMBER,
    };

    // --- Constants ---
    // Standard Field Names
    private const string CUSTOM_FIELD_PREFIX = "Custom";
    /// <summary>
    /// Bounds the Custom1 to Custom30 fields offered by GetBuiltinUploadFields and the index range
    /// 1 to 30 walked when copying custom values from a document or from a parent folder.
    /// </summary>
    private const int MAX_WORKSITE_CUSTOM_FIELDS = 30;
    /// <summary>
    /// These names are used as the labels added to the field set, as the keys LoadFields looks up
    /// and as the switch cases in BrowseStaticFieldValue, so a name must stay identical in all
    /// three places.
    /// </summary>
    private const string FIELD_NAME_DESCRIPTION = "Description";
    private const string FIELD_NAME_AUTHOR = "Author";
    private const string FIELD_NAME_CLASS = "Class";
    private const string FIELD_NAME_COMMENTS = "Comments";
    private const string FIELD_NAME_DATABASE = "Database";
    private const string FIELD_NAME_DECLARE_AS_RECORD = "Declare As Record";
    private const string FIELD_NAME_FOLDER = "Folder";
    private const string FIELD_NAME_LOCATION = "Location";
    private const string FIELD_NAME_OPERATOR = "Operator";
    private const string FIELD_NAME_POPULATE_CLIENT_USING_MATTER = "Populate Client Using Matter";
    private const string FIELD_NAME_PRIVATE_SEARCH_FOLDER = "Private Search Folder";
    private const string FIELD_NAME_PUBLIC_SEARCH_FOLDER = "Public Search Folder";
    private const string FIELD_NAME_PARENT_DOCUMENT_NEW_VERSION = "Parent Document New Version";
    private const string FIELD_NAME_PARENT_DOCUMENT_REPLACE_VERSION = "Parent Document Replace Version";
    private const string FIELD_NAME_SECURITY_DEFAULT_VISIBILITY = "Security Default Visibility";
    private const string FIELD_NAME_SECUIRTY_INCLUDE_EXTERNAL_MEMBERS = "Security Include External Users/Groups";
    private const string FIELD_NAME_SECURITY_INHERITED = "Security Inherited";
    private const string FIELD_NAME_SECURITY_USER_ACL = "Security User ACL";
    private const string FIELD_NAME_SECURITY_GROUP_ACL = "Security Group ACL";
    private const string FIELD_NAME_SHAREDAS = "SharedAs";
    private const string FIELD_NAME_SUBCLASS = "SubClass";
    private const string FIELD_NAME_SUB_FOLDER = "Sub Folder";
    private const string FIELD_NAME_WORKSPACE_TAB = "Workspace Tab";
    private const string FIELD_NAME_TYPE = "Type";
    private const string FIELD_NAME_WORKSPACE_BY_CUSTOM_PROPERTY = "Workspace By Custom Property";
    private const string FIELD_NAME_WORKSPACE_BY_DESCRIPTION = "Workspace By Description";
    private const string FIELD_NAME_WORKSPACE_BY_ID = "Workspace By Id";
    private const string FIELD_NAME_WORKSPACE_BY_NAME = "Workspace By Name";
    private const string FIELD_NAME_COPY_PROFILE_FROM_DOCUMENT = "Copy Profile From Document";
    private const string FIELD_NAME_COPY_SECURITY_FROM_DOCUMENT = "Copy Security From Document";

    // Standard Field Data Types
    private const string FIELD_TYPE_STRING = "String";
    private const string FIELD_TYPE_BOOLEAN = "Boolean";
    private const string FIELD_TYPE_CURRENCY = "Currency";
    private const string FIELD_TYPE_DATE = "Date";
    private const string FIELD_TYPE_NUMBER = "Number";

    // Setting Parameters
    private const string PARAM_ID_CLIENT_ATTRIBUTE = "ClientAttribute";
    /// <summary>
    /// Setting ids shared by SettingDefinitions, which registers them, and LoadSettings, which
    /// reads them back by the same key.
    /// </summary>
    private const string PARAM_ID_MATTER_ATTRIBUTE = "MatterAttribute";
    private const string PARAM_ID_CREATE_MISSING_FOLDERS = "CreateMissingFolders";
    private const string PARAM_UPLOAD_PARAM_BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
    private const string AUTO_SEARCH = "AutoSearch";
    private const string MAX_RESULTS = "MaxResults";
    private const string SUPERVISED_IMPORT_MODE = "SupervisedImportMode";

    /// <summary>
    /// Supplies a new REST client on each call through CreateClient; no client is cached in this
    /// class.
    /// </summary>
    private readonly Connector _connector;

    public DocumentUpload(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Registers the seven action settings. The text defaults 1, 2 and 200 match the fallbacks
    /// LoadSettings passes to ValueAsInt32. Always returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddTextSetting(PARAM_ID_CLIENT_ATTRIBUTE, "Client Attribute", "The WorkSite Client Attribute. Default is 1", ConnectorTextBoxValidations.Numeric, "1", null, null);
        upload_settings.AddTextSetting(PARAM_ID_MATTER_ATTRIBUTE, "Matter Attribute", "The WorkSite Matter Attribute. Default is 2", ConnectorTextBoxValidations.Numeric, "2", null, null);
        upload_settings.AddCheckBoxSetting(PARAM_ID_CREATE_MISSING_FOLDERS, "Create Missing Folders And Tabs", "Check this option to automatically create missing sub folders/tab, or leave unchecked to force the upload to fail when a sub folder/tab is missing");
        upload_settings.AddCheckBoxSetting(PARAM_UPLOAD_PARAM_BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Set this option to not upload the document. This option is intended for chaining together Uploads for creating sub folders");
        upload_settings.AddCheckBoxSetting(AUTO_SEARCH, "Auto Search", "Check this option to automatically run a search when this field is browsed", "true", "false", true);
        upload_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", ConnectorTextBoxValidations.Numeric, "200", null, null);
        upload_settings.AddCheckBoxSetting(SUPERVISED_IMPORT_MODE, "Supervised Import Mode", "Upload document to folder in supervised import mode. Allows readonly properties such as Operator to be overriden. The authenticated user must have NRTADMIN access permission to use this feature.");
        return true;
    }

    /// <summary>
    /// Publishes thirty built-in profile fields, each limited to the String type, followed by
    /// Custom1 to Custom30, which may take any type in CUSTOM_FIELD_TYPES. Arbitrary names are
    /// allowed too, and any such field named like a custom field is still picked up by
    /// ParseCustomPropertyFields.
    /// </summary>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        upload_field_set.AddField(FIELD_NAME_DESCRIPTION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_AUTHOR, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        // Class is the only field given a default value, DOC. The trailing true is passed here and
        // on ten other fields, exactly the eleven names BrowseStaticFieldValue has a picker case
        // for; keep the two lists in step when adding a browsable field.
        upload_field_set.AddField(FIELD_NAME_CLASS, "DOC", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_COMMENTS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_DATABASE, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_DECLARE_AS_RECORD, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_LOCATION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_OPERATOR, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_PARENT_DOCUMENT_NEW_VERSION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_PARENT_DOCUMENT_REPLACE_VERSION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_POPULATE_CLIENT_USING_MATTER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_PRIVATE_SEARCH_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_PUBLIC_SEARCH_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_SECURITY_DEFAULT_VISIBILITY, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_SECUIRTY_INCLUDE_EXTERNAL_MEMBERS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_SECURITY_INHERITED, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_SECURITY_USER_ACL, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_SECURITY_GROUP_ACL, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_SHAREDAS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_SUBCLASS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_SUB_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_WORKSPACE_TAB, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_TYPE, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_WORKSPACE_BY_CUSTOM_PROPERTY, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_WORKSPACE_BY_DESCRIPTION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_WORKSPACE_BY_ID, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_WORKSPACE_BY_NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        upload_field_set.AddField(FIELD_NAME_COPY_PROFILE_FROM_DOCUMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);
        upload_field_set.AddField(FIELD_NAME_COPY_SECURITY_FROM_DOCUMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal, true);

        // Add custom fields
        foreach (int x in Enumerable.Range(1, MAX_WORKSITE_CUSTOM_FIELDS))
        {
            // Builds the names Custom1 through Custom30, all of which match the pattern
            // ParseCustomPropertyFields uses to pick custom values out of the field set.
            string name = $"{CUSTOM_FIELD_PREFIX}{x}";
            upload_field_set.AddField(name, "", false, CUSTOM_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Normal);
        }

        return ActionResult.Success;
    }

    /// <summary>
    /// Adds no custom fields and returns ActionResult.None at once, already completed.
    /// </summary>
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.None);
    }

    /// <summary>
    /// Opens a picker for one field and writes the chosen item into field_value. Settings and
    /// current field values are read first because the client needs MaxResults and the Database
    /// field, and the SubClass picker needs the Class field. Search windows report acceptance as a
    /// bool?, where only true counts. Browse windows return null when nothing is chosen. Any
    /// exception is logged and returns Error.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        try
        {
            DocumentUploadSettings settings = LoadSettings(upload_settings);
            DocumentUploadFields fields = LoadFields(current_field_set);

            // The Database field is passed so the pickers search the same database the upload
            // passes to CreateClient. A failed client creation returns Error before any window is
            // shown.
            if (!_connector.CreateClient(context, connection_settings, out IRestClient client, settings.MaxResults, fields.Database))
            {
                return ActionResult.Error;
            }

            switch (field_name)
            {
                // Class, SubClass, Folder, the document fields, Operator and the matter picker
                // store text from ReturnFormatter, while Type and Workspace By Id below store the
                // raw Id.
                case FIELD_NAME_CLASS:
                {
                    using ClassesSearchWindow window = new(context, client, autoSearch: settings.AutoSearch);
                    bool? result = DialogUtil.ShowSearchWindow(window, context, null, out Class class_result);

                    if (result == true)
                    {
                        field_value = DialogUtil.ReturnFormatter.Format(class_result);
                    }

                    return result == true ? ActionResult.Success : ActionResult.Cancel;
                }

                // The window is given the Class value already in the field set, so the subclass
                // search depends on it; an empty Class arrives as null because GetFieldValue maps
                // empty to null.
                case FIELD_NAME_SUBCLASS:
                {
                    using SubClassesSearchWindow window = new(context, client, fields.Class, autoSearch: settings.AutoSearch);
                    bool? result = DialogUtil.ShowSearchWindow(window, context, null, out Class class_result);

                    if (result == true)
                    {
                        field_value = DialogUtil.ReturnFormatter.Format(class_result);
                    }

                    return result == true ? ActionResult.Success : ActionResult.Cancel;
                }

                case FIELD_NAME_FOLDER:
                    {
                        // The browse window returns the chosen Folder, or null when the user
                        // cancels, which maps to Cancel.
                        iManageBrowseWindowMediator mediator = new(context, client, null, BrowseTypes.FOLDER);

                        Folder result = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, Folder>(
                            context, mediator, null);

                        if (result != null)
                        {
                            field_value = DialogUtil.ReturnFormatter.Format(result);
                        }

                        return result != null ? ActionResult.Success : ActionResult.Cancel;
                    }

                // All four document-reference fields share one document picker, so each stores the
                // same formatted text for a chosen document.
                case FIELD_NAME_PARENT_DOCUMENT_NEW_VERSION:
                case FIELD_NAME_COPY_SECURITY_FROM_DOCUMENT:
                case FIELD_NAME_PARENT_DOCUMENT_REPLACE_VERSION:
                case FIELD_NAME_COPY_PROFILE_FROM_DOCUMENT:
                    {
                        iManageBrowseWindowMediator mediator = new(context, client, null, BrowseTypes.DOCUMENT);

                        Document result = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, Document>(
                            context, mediator, null);

                        if (result != null)
                        {
                            field_value = DialogUtil.ReturnFormatter.Format(result);
                        }

                        return result != null ? ActionResult.Success : ActionResult.Cancel;
                    }


                // Picks a user for Operator. At upload time this value becomes the profile
                // Operator, and in supervised mode also LastUser and the history user.
                case FIELD_NAME_OPERATOR:
                {
                    using UsersSearchWindow window = new UsersSearchWindow(context, client, autoSearch: settings.AutoSearch);
                    bool? result = DialogUtil.ShowSearchWindow(window, context, null, out User user_result);

                    if (result == true)
                    {
                        field_value = DialogUtil.ReturnFormatter.Format(user_result);
                    }

                    return result == true ? ActionResult.Success : ActionResult.Cancel;
                }


                // Searches custom values of the attribute number held in the Matter Attribute
                // setting, default 2, not the client attribute.
                case FIELD_NAME_POPULATE_CLIENT_USING_MATTER:
                {
                    using CustomsSearchWindow window = new(context, client, settings.MatterAttribute, autoSearch: settings.AutoSearch);
                    bool? result = DialogUtil.ShowSearchWindow(window, context, null, out Custom class_result);

                    if (result == true)
                    {
                        field_value = DialogUtil.ReturnFormatter.Format(class_result);
                    }

                    return result == true ? ActionResult.Success : ActionResult.Cancel;
                }

                // Stores only the type's Id, not a formatted string, and returns from inside the
                // if.
                case FIELD_NAME_TYPE:
                {
                    using DocumentTypesSearchWindow window = new(context, client, autoSearch: settings.AutoSearch);
                    bool? result = DialogUtil.ShowSearchWindow(window, context, null, out DocumentType type_result);

                    if (result == true)
                    {
                        field_value = type_result.Id;
                        return ActionResult.Success;
                    }

                    return ActionResult.Cancel;

                }

                // As with Type, the raw workspace Id is stored.
                case FIELD_NAME_WORKSPACE_BY_ID:
                    {
                        iManageBrowseWindowMediator mediator = new(context, client, null, BrowseTypes.WORKSPACE);

                        Workspace result = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, Workspace>(
                            context, mediator, null);
                        if (result != null)
                        {
                            field_value = result.Id;
                            return ActionResult.Success;
                        }

                        return ActionResult.Cancel;
                    }

                // Other names, including Custom fields and free-text fields such as Description,
                // have no picker here.
                default:
                    return ActionResult.None;
            }
        }
        catch (Exception ex)
        {
            // Logs the full exception for diagnostics and a shorter message for the user; the
            // exception is not rethrown.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Public entry for one upload. It delegates to UploadDocumentAsyncCore and turns any exception
    /// into ActionResult.Error after logging it. ApiException is caught first so that each of its
    /// AdditionalMessages is logged and shown to the user as well; any other exception yields one
    /// message only.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references,
        IDocumentInfo document_info, CancellationToken cancellation_token)
    {
        try
        {
            return await UploadDocumentAsyncCore(context, connection_settings, upload_settings, upload_field_set,
                document_path, index_file_path, document_references, document_info).ConfigureAwait(false);
        }
        catch (ApiException e)
        {
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("UploadDocumentAsync Ex: " + e.Message);

            foreach (string error_message in e.AdditionalMessages)
            {
                context.Logger.LogWarning(error_message);
                context.LogUserErrorMessage(error_message);
            }

            return ActionResult.Error;
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("UploadDocumentAsync Ex: " + e.Message);
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Chooses among three paths: revise when Parent Document New Version is set, replace when
    /// Parent Document Replace Version is set, otherwise create in a resolved folder. Settings,
    /// fields and modifiers are all loaded before the client is opened, so an exception while
    /// reading any field ends the upload before the client is created.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsyncCore(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references,
        IDocumentInfo document_info)
    {
        DocumentUploadSettings settings = LoadSettings(upload_settings);
        DocumentUploadFields fields = LoadFields(upload_field_set);

        UploadDocumentModifiers modifiers = LoadUploadModifiers(settings, fields);

        // A target counts as set only when its field is non-empty; LoadFields has already turned
        // empty entries into null.
        bool document_replace = !string.IsNullOrEmpty(modifiers.DocumentForReplacement);
        bool document_revise = !string.IsNullOrEmpty(modifiers.DocumentForIncrement);
        IShortcut parent = null;

        // Unlike the browse path, MaxResults is not passed here; only the Database field is.
        if (!_connector.CreateClient(context, connection_settings, out IRestClient client, database: fields.Database))
        {
            return ActionResult.Error;
        }

        // Folder resolution is needed only for a new document. Revise and replace address an
        // existing document by id, so parent stays null on those paths.
        if (!document_revise && !document_replace)
        {
            // Options are built from the settings and fields together. The resolver returns either
            // a parents result or null together with a message that is shown to the user.
            UploadFolderOptionsBuilder upload_options_builder = new(context.Logger);
            UploadFolderOptions upload_options = upload_options_builder.BuildFromFields(settings, fields);

            UploadFolderResolver folder_resolver = new(context.Logger, client);
            (UploadDocumentParents result, string error_message) = await folder_resolver.ResolveAsync(upload_options).ConfigureAwait(false);

            if (result == null)
            {
                context.LogUserErrorMessage(error_message);
                return ActionResult.Error;
            }

            // Only the Folder of the resolved parents is used from here on, both as the upload
            // target and as the source for inherited metadata and security.
            parent = result.Folder;
        }

        // Checked after folder resolution, so in create mode the resolver still runs and a failure
        // there still ends with Error. On revise or replace it returns before any request other
        // than client creation. In both cases no file is read and no document reference is added.
        if (settings.BypassDocumentUpload)
        {
            context.Logger.LogInformation("Ignore Document mode detected. Exiting upload");
            return ActionResult.Success;
        }

        using RestFile upload_file = UploadDocumentManager.GetUploadFile(context, document_path);

        // The upload file is opened once and disposed when this method ends, after whichever
        // request below has used it.
        Document result_document;
        // Revise is tested before replace, so it wins when both targets are set.
        if (document_revise)
        {
            result_document = await ReviseDocumentAsync(context.Logger, client, fields, modifiers, upload_file).ConfigureAwait(false);
        }
        else
        {
            if (document_replace)
            {
                result_document = await ReplaceDocumentAsync(client, modifiers, upload_file).ConfigureAwait(false);
            }
            else
            {
                result_document = await CreateDocumentAsync(context.Logger, client, fields, modifiers, upload_file, parent).ConfigureAwait(false);
            }
        }

        // Every path returns the stored document. Its Id is given to the host under the DOCID key
        // and is used here for all three value arguments.
        context.Logger.LogDebug("Adding document reference: DocumentId=" + result_document.Id);
        document_references.Add(
            "DOCID",
            "Document ID",
            result_document.Id,
            result_document.Id,
            result_document.Id
        );

        return ActionResult.Success;
    }

    /// <summary>
    /// Builds the profile in three layers, each overriding the one before: typed field values, then
    /// selected properties copied from Copy Profile From Document, then parent folder values for
    /// fields marked INHERIT_FROM_FOLDER. For example, Author set to the marker with a copy
    /// document given ends up with the folder's author, not the copied one. Name, Database, Type
    /// and DefaultSecurity are never overwritten by the later layers.
    /// </summary>
    private async Task<DocumentProfile> CreateDocumentProfileRequestAsync(ILogger logger, IRestClient client, DocumentUploadFields fields, UploadDocumentModifiers modifiers, string parent_folder_id)
    {
        DocumentProfile document_profile = CreateDocumentProfileRequestCore(fields);
        DocumentProfileInheritFlags inherit_metadata = LoadUploadInheritFlags(fields);

        // Only logged; the profile keeps the blank value.
        if (string.IsNullOrWhiteSpace(document_profile.Database))
        {
            logger.LogInformation("Database upload field is blank, using Database client setting instead");
        }

        // The copy replaces Class, SubClass, Author, Comment, Location, Operator and all thirty
        // custom slots, including values the user typed, with whatever the source document holds.
        if (!string.IsNullOrEmpty(modifiers.CopyProfileFromDocument))
        {
            Document from_document = (await client.GetDocumentAsync(modifiers.CopyProfileFromDocument).ConfigureAwait(false)).Data;

            document_profile.Class = from_document.Class;
            document_profile.SubClass = from_document.SubClass;
            document_profile.Author = from_document.Author;
            document_profile.Comment = from_document.Comment;
            document_profile.Location = from_document.Location;
            document_profile.Operator = from_document.Operator;

            foreach (int x in Enumerable.Range(1, MAX_WORKSITE_CUSTOM_FIELDS))
            {
                document_profile.Customs[x] = from_document.Customs[x];
            }
        }

        // The parent folder is fetched only when at least one inherit flag is set and a parent
        // folder is known (none on the revise path), which saves a call for ordinary uploads.
        if (UploadDocumentManager.IsInheritMetadataSet(inherit_metadata) && parent_folder_id != null)
        {
            Folder parent_folder = (await client.GetFolderAsync(parent_folder_id).ConfigureAwait(false)).Data;

            // Author, Class and SubClass come from the folder profile and become null when the
            // folder has no profile; Operator instead comes from the folder's Owner.
            if (inherit_metadata.Author)
            {
                document_profile.Author = parent_folder.Profile?.Author;
            }

            if (inherit_metadata.Class)
            {
                document_profile.Class = parent_folder.Profile?.Class;
            }

            if (inherit_metadata.Operator)
            {
                document_profile.Operator = parent_folder.Owner;
            }

            if (inherit_metadata.SubClass)
            {
                document_profile.SubClass = parent_folder.Profile?.SubClass;
            }

            // Custom slots are taken only when a profile exists, so a marked custom field on a
            // folder without a profile keeps whatever the earlier layers left in it.
            if (parent_folder.Profile != null)
            {
                foreach (int x in Enumerable.Range(1, MAX_WORKSITE_CUSTOM_FIELDS))
                {
                    if (inherit_metadata.Customs[x])
                    {
                        document_profile.Customs[x] = parent_folder.Profile.Customs[x];
                    }
                }
            }
        }

        return document_profile;
    }

    /// <summary>
    /// The parent is passed for inheritance only when Security Inherited is true, which is also its
    /// value when that field is empty, because LoadFields defaults it to True. The copy-from
    /// document and the group and user ACLs are passed as parsed, possibly null.
    /// </summary>
    private async Task<DocumentSecurityTrustees> BuildDocumentSecurityTrustees(ILogger logger, IRestClient client, DocumentUploadFields fields, IShortcut parent)
    {
        DocumentSecurityBuilderOptions builder_options = new()
        {
            InheritFromParent = fields.SecurityInherited ? parent : null,
            CopyFromDocument = fields.CopySecurityFromDocument,
            AppendGroupTrustees = fields.SecurityGroupAcls,
            AppendUserTrustees = fields.SecurityUserAcls,
        };

        DocumentSecurityBuilder builder = new(logger, client, builder_options);
        return await builder.BuildAsync();
    }

    /// <summary>
    /// Creates a new document under parent_container. The profile is built before anything else, so
    /// an Operator inherited from the folder owner is already set when supervised mode copies it
    /// into LastUser and the history entry.
    /// </summary>
    private async Task<Document> CreateDocumentAsync(ILogger logger, IRestClient client, DocumentUploadFields fields, UploadDocumentModifiers modifiers, RestFile upload_file, IShortcut parent_container)
    {
        DocumentProfile document_profile = await CreateDocumentProfileRequestAsync(logger, client, fields, modifiers, parent_container.Id).ConfigureAwait(false);
        DocumentSecurityTrustees document_security_trustees = await BuildDocumentSecurityTrustees(logger, client, fields, parent_container).ConfigureAwait(false);

        // Supervised mode sets creation and edit dates to one shared local time and LastUser to
        // the profile's Operator. It adds one history entry by that same user at that same time.
        if (modifiers.SupervisedImportMode)
        {
            DateTime now = DateTime.Now;

            string user_identifier = document_profile.Operator;

            document_profile.CreateDate = now;
            document_profile.EditDate = now;
            document_profile.LastUser = user_identifier;

            SupervisedImport supervised_import = new()
            {
                SupervisedImportType = SupervisedImportTypes.NewProfile,
                DocumentProfile = document_profile,
                GroupTrustees = document_security_trustees.GroupTrustees?.ToArray(),
                UserTrustees = document_security_trustees.UserTrustees?.ToArray(),
                WarningsForRequiredAndDisabledFields = true,
                SupervisedHistory = new[]
                {
                    new SupervisedHistory
                    {
                        Activity = "new_version",
                        ActivityCode = 6,
                        ActivityDate = now,
                        ApplicationName = "PriraTor",
                        Comments = "Imported from PriraTor in supervised mode",
                        Duration = 0,
                        User = user_identifier,
                    }
                },
            };

            // The create paths pass true here; revise and replace pass false.
            UploadDocumentManager.SetUploadSettingsProfileFile(supervised_import, upload_file, true);

            return (await client.SupervisedImportAsync(parent_container.Id, supervised_import, upload_file).ConfigureAwait(false)).Data;
        }
        else
        {
            // Normal creation sends the same profile and trustees, without dates, LastUser or
            // history.
            UploadDocument upload = new()
            {
                DocumentProfile = document_profile,
                GroupTrustees = document_security_trustees.GroupTrustees?.ToArray(),
                UserTrustees = document_security_trustees.UserTrustees?.ToArray(),
                WarningsForRequiredAndDisabledFields = true,
            };

            UploadDocumentManager.SetUploadSettingsProfileFile(upload, upload_file, true);

            return (await client.CreateDocumentAsync(parent_container.Id, upload, upload_file).ConfigureAwait(false)).Data;
        }
    }

    /// <summary>
    /// Revises an existing document. The profile is built with no parent folder id, so
    /// INHERIT_FROM_FOLDER markers leave those properties empty and nothing is looked up. No
    /// security trustees are sent.
    /// </summary>
    private async Task<Document> ReviseDocumentAsync(ILogger logger, IRestClient client, DocumentUploadFields fields, UploadDocumentModifiers modifiers, RestFile upload_file)
    {
        DocumentProfile document_profile = await CreateDocumentProfileRequestAsync(logger, client, fields, modifiers, null).ConfigureAwait(false);

        UploadDocument upload_document = new()
        {
            DocumentProfile = document_profile,
            WarningsForRequiredAndDisabledFields = true,
        };

        UploadDocumentManager.SetUploadSettingsProfileFile(upload_document, upload_file, false);

        return (await client.ReviseDocumentAsync(modifiers.DocumentForIncrement, upload_document, upload_file).ConfigureAwait(false)).Data;
    }

    /// <summary>
    /// Replaces the file of an existing document with an empty profile, so no profile field from
    /// the upload affects the request; only the replace target and the Database used for the client
    /// matter.
    /// </summary>
    private async Task<Document> ReplaceDocumentAsync(IRestClient client, UploadDocumentModifiers modifiers, RestFile upload_file)
    {
        UploadDocument upload_document = new()
        {
            DocumentProfile = new DocumentProfile(),
        };

        UploadDocumentManager.SetUploadSettingsProfileFile(upload_document, upload_file, false);


        return (await client.ReplaceDocumentAsync(modifiers.DocumentForReplacement, upload_document, upload_file).ConfigureAwait(false)).Data;
    }

    /// <summary>
    /// Returns the field's value, or default_value when it is null or empty; a value of only spaces
    /// is kept as it is.
    /// </summary>
    private static string GetFieldValue(IFieldSet upload_fieldset, string field_name, string default_value = null)
    {
        string value = upload_fieldset.Fields[field_name].Value;

        if (string.IsNullOrEmpty(value))
        {
            value = default_value;
        }

        return value;
    }

    /// <summary>
    /// Strips every character except digits, dots and minus signs before parsing, so "$1,234.50"
    /// becomes 1234.50. Input left empty after stripping, such as "$", makes Decimal.Parse throw.
    /// </summary>
    private static decimal ConvertCurrencyString(string input_value)
    {
        return Decimal.Parse(Regex.Replace(input_value, @"[^\d\.-]", ""));
    }

    /// <summary>
    /// The switch compares the field's Name with the type names Boolean, Currency, Date and Number.
    /// For any other name a non-empty value is returned unchanged and an empty one gives null.
    /// </summary>
    private static string ConvertUploadFieldValue(ITargetField upload_field)
    {
        switch (upload_field.Name)
        {
            case FIELD_TYPE_BOOLEAN:
                return StringConverter.ConvertToBoolean(upload_field.Value).ToString();
            case FIELD_TYPE_CURRENCY:
                return ConvertCurrencyString(upload_field.Value).ToString();
            case FIELD_TYPE_DATE:
                return StringConverter.ConvertToDate(upload_field.Value).ToString();
            case FIELD_TYPE_NUMBER:
                return StringConverter.ConvertToInteger(upload_field.Value).ToString();
            default:
                if (!string.IsNullOrEmpty(upload_field.Value))
                {
                    return upload_field.Value.ToString();
                }
                break;
        }

        return null;
    }

    /// <summary>
    /// True for any text that begins with INHERIT_FROM_FOLDER in any letter case under the current
    /// culture, so text after the marker is ignored. Null, empty or blank input gives false.
    /// </summary>
    private static bool ShouldInheritValueFromFolder(string value_to_test)
    {
        return !string.IsNullOrWhiteSpace(value_to_test) &&
            value_to_test.StartsWith("INHERIT_FROM_FOLDER", StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Reads each setting once; the integer fallbacks 1, 2 and 200 mirror the defaults registered
    /// in SettingDefinitions.
    /// </summary>
    private static DocumentUploadSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentUploadSettings
        {
            AutoSearch = action_settings[AUTO_SEARCH].Checked,
            ClientAttribute = action_settings[PARAM_ID_CLIENT_ATTRIBUTE].ValueAsInt32(1),
            MatterAttribute = action_settings[PARAM_ID_MATTER_ATTRIBUTE].ValueAsInt32(2),
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
            CreateMissingFolders = action_settings[PARAM_ID_CREATE_MISSING_FOLDERS].Checked,
            BypassDocumentUpload = action_settings[PARAM_UPLOAD_PARAM_BYPASS_DOCUMENT_UPLOAD].Checked,
            SupervisedImportMode = action_settings[SUPERVISED_IMPORT_MODE].Checked,
        };
    }

    /// <summary>
    /// Reads every built-in field by name through GetFieldValue, so empty entries become null.
    /// Flags go through StringConverter.ConvertToBoolean, and only Security Inherited falls back to
    /// True when empty. Security visibility and ACL texts are parsed here, once per call.
    /// </summary>
    private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
    {
        return new DocumentUploadFields
        {
            // Standard Fields
            Description = GetFieldValue(action_field_set, FIELD_NAME_DESCRIPTION),
            Author = GetFieldValue(action_field_set, FIELD_NAME_AUTHOR),
            Class = GetFieldValue(action_field_set, FIELD_NAME_CLASS),
            Comments = GetFieldValue(action_field_set, FIELD_NAME_COMMENTS),
            Database = GetFieldValue(action_field_set, FIELD_NAME_DATABASE),
            DeclareAsRecord = StringConverter.ConvertToBoolean(GetFieldValue(action_field_set, FIELD_NAME_DECLARE_AS_RECORD)),
            Folder = GetFieldValue(action_field_set, FIELD_NAME_FOLDER),
            Location = GetFieldValue(action_field_set, FIELD_NAME_LOCATION),
            Operator = GetFieldValue(action_field_set, FIELD_NAME_OPERATOR),
            PopulateClientUsingMatter = GetFieldValue(action_field_set, FIELD_NAME_POPULATE_CLIENT_USING_MATTER),
            PrivateSearchFolder = GetFieldValue(action_field_set, FIELD_NAME_PRIVATE_SEARCH_FOLDER),
            PublicSearchFolder = GetFieldValue(action_field_set, FIELD_NAME_PUBLIC_SEARCH_FOLDER),
            ParentDocumentNewVersion = GetFieldValue(action_field_set, FIELD_NAME_PARENT_DOCUMENT_NEW_VERSION),
            ParentDocumentReplaceVersion = GetFieldValue(action_field_set, FIELD_NAME_PARENT_DOCUMENT_REPLACE_VERSION),
            SecurityDefaultVisibility = DefaultSecurityParser.ParseOrNull(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_DEFAULT_VISIBILITY)),
            SecurityIncludeExternalMembers = StringConverter.ConvertToBoolean(GetFieldValue(action_field_set, FIELD_NAME_SECUIRTY_INCLUDE_EXTERNAL_MEMBERS)),
            SecurityInherited = StringConverter.ConvertToBoolean(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_INHERITED, "True")),
            SecurityUserAcls = SecurityAclsParser.ParseOrNull(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_USER_ACL)),
            SecurityGroupAcls = SecurityAclsParser.ParseOrNull(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_GROUP_ACL)),
            SharedAs = GetFieldValue(action_field_set, FIELD_NAME_SHAREDAS),
            SubClass = GetFieldValue(action_field_set, FIELD_NAME_SUBCLASS),
            SubFolder = GetFieldValue(action_field_set, FIELD_NAME_SUB_FOLDER),
            WorkspaceTab = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_TAB),
            Type = GetFieldValue(action_field_set, FIELD_NAME_TYPE),
            WorkspaceByCustomProperty = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_BY_CUSTOM_PROPERTY),
            WorkspaceByDescription = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_BY_DESCRIPTION),
            WorkspaceById = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_BY_ID),
            WorkspaceByName = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_BY_NAME),
            CopyProfileFromDocument = GetFieldValue(action_field_set, FIELD_NAME_COPY_PROFILE_FROM_DOCUMENT),
            CopySecurityFromDocument = GetFieldValue(action_field_set, FIELD_NAME_COPY_SECURITY_FROM_DOCUMENT),
            CustomProperties = ParseCustomPropertyFields(action_field_set),
        };
    }

    /// <summary>
    /// Collects custom values from every field whose name is Custom followed by one or two digits,
    /// in any case, skipping empty values. For example, custom7 holding INHERIT_FROM_FOLDER yields
    /// number 7 marked to inherit with no value, and Custom12 holding abc yields 12 with value abc.
    /// Dictionary.Add throws on a repeated number, as Custom7 and Custom07 would give.
    /// </summary>
    private static IReadOnlyDictionary<int, CustomPropertyValue> ParseCustomPropertyFields(IFieldSet field_set)
    {
        Regex ptn = new Regex(@"^Custom(?<number>[0-9]{1,2})$", RegexOptions.IgnoreCase);
        Dictionary<int, CustomPropertyValue> custom_profile_properties = [];

        foreach (var field in field_set.Fields)
        {
            if (!string.IsNullOrEmpty(field.Value))
            {
                Match match = ptn.Match(field.Name);

                if (match.Success)
                {
                    int custom_number = int.Parse(match.Groups["number"].Value);

                    if (ShouldInheritValueFromFolder(field.Value))
                    {
                        custom_profile_properties.Add(custom_number, new CustomPropertyValue
                        {
                            PropertyNumber = custom_number,
                            InheritFromFolder = true,
                            Value = null,
                        });
                    }
                    else
                    {
                        custom_profile_properties.Add(custom_number, new CustomPropertyValue
                        {
                            PropertyNumber = custom_number,
                            InheritFromFolder = false,
                            Value = ConvertUploadFieldValue(field),
                        });
                    }
                }
            }
        }
        return custom_profile_properties;
    }

    /// <summary>
    /// Gathers the settings and fields that steer the upload path into one object. The two
    /// parent-document fields become the revise and replace targets that UploadDocumentAsyncCore
    /// tests.
    /// </summary>
    private static UploadDocumentModifiers LoadUploadModifiers(DocumentUploadSettings document_upload_settings, DocumentUploadFields document_upload_fields)
    {
        return new UploadDocumentModifiers
        {
            ClientAttributeNumber = document_upload_settings.ClientAttribute,
            MatterAttributeNumber = document_upload_settings.MatterAttribute,
            CreateMissingFolders = document_upload_settings.CreateMissingFolders,
            SupervisedImportMode = document_upload_settings.SupervisedImportMode,
            DeclareAsRecord = document_upload_fields.DeclareAsRecord,
            PopulateClientUsingMatter = document_upload_fields.PopulateClientUsingMatter,
            DocumentForIncrement = document_upload_fields.ParentDocumentNewVersion,
            DocumentForReplacement = document_upload_fields.ParentDocumentReplaceVersion,
            CopyProfileFromDocument = document_upload_fields.CopyProfileFromDocument,
        };
    }
    /// <summary>
    /// Maps the typed fields onto a new profile. Author, Class, Operator and SubClass are left null
    /// when they hold the inherit marker, and custom values are written only for numbers not marked
    /// to inherit. LoadUploadInheritFlags makes the opposite choice for the same fields, so each
    /// one is handled by exactly one of the two.
    /// </summary>
    private static DocumentProfile CreateDocumentProfileRequestCore(DocumentUploadFields document_upload_fields)
    {
        DocumentProfile document_profile = new()
        {
            Name = document_upload_fields.Description,
            Author = ShouldInheritValueFromFolder(document_upload_fields.Author) ? null : document_upload_fields.Author,
            Class = ShouldInheritValueFromFolder(document_upload_fields.Class) ? null : document_upload_fields.Class,
            Comment = document_upload_fields.Comments,
            Database = document_upload_fields.Database,
            DefaultSecurity = document_upload_fields.SecurityDefaultVisibility,
            Location = document_upload_fields.Location,
            Operator = ShouldInheritValueFromFolder(document_upload_fields.Operator) ? null : document_upload_fields.Operator,
            SubClass = ShouldInheritValueFromFolder(document_upload_fields.SubClass) ? null : document_upload_fields.SubClass,
            Type = document_upload_fields.Type,
        };

        foreach (CustomPropertyValue i in document_upload_fields.CustomProperties.Values)
        {
            if (i.InheritFromFolder == false)
            {
                document_profile.Customs[i.PropertyNumber] = i.Value;
            }
        }

        return document_profile;
    }

    /// <summary>
    /// Sets a flag for Author, Class, Operator and SubClass, and for each custom number, whose
    /// value carries the inherit marker. These flags drive the parent folder lookup in
    /// CreateDocumentProfileRequestAsync.
    /// </summary>
    private static DocumentProfileInheritFlags LoadUploadInheritFlags(DocumentUploadFields document_upload_fields)
    {
        DocumentProfileInheritFlags document_profile_inherit_flags = new()
        {
            Author = ShouldInheritValueFromFolder(document_upload_fields.Author),
            Class = ShouldInheritValueFromFolder(document_upload_fields.Class),
            Operator = ShouldInheritValueFromFolder(document_upload_fields.Operator),
            SubClass = ShouldInheritValueFromFolder(document_upload_fields.SubClass),
        };

        foreach (CustomPropertyValue i in document_upload_fields.CustomProperties.Values)
        {
            if (i.InheritFromFolder == true)
            {
                document_profile_inherit_flags.Customs[i.PropertyNumber] = true;
            }
        }

        return document_profile_inherit_flags;
    }
}
