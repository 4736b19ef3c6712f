/*
 * Implements the Laserfiche upload action for the connector SDK. It declares the upload settings,
 * offers a fixed set of built-in string fields plus custom fields taken from a template, and
 * performs the upload. UploadDocumentAsync reads the built-in field values into a
 * CreateDocumentOptions and a target, given as a path or an entry ID. It then collects custom
 * field values and resolves the target entry. Finally it either creates a new document in a folder
 * or revises, replaces, appends to or prepends to an existing document. Each public action opens
 * its own pooled connection and turns exceptions into ActionResult status codes rather than
 * letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Client.Entities;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using Microsoft.Extensions.Logging;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace PriraTor.Connectors.Laserfiche.Service.Actions
{
    /// <summary>
    /// Holds no per-call state beyond the connector reference and constant arrays; every action
    /// gets its connection from _connector for the duration of one call.
    /// </summary>
    internal class DocumentUploadProvider : IUpload
    {
        /// <summary>
        /// These strings are both the names of the built-in fields and the case labels in
        /// UploadDocumentAsync, so the two stay in step through these constants.
        /// </summary>
        private const string DOCUMENT_NAME_FIELD_NAME = "Document Name";

        /// <summary>
        /// Parent Folder/Document and the three document target fields accept either an all-digit
        /// entry ID or a path (see ParseEntryFieldValue); Parent Entry ID must be digits only.
        /// </summary>
        private const string PARENT_FIELD_NAME = "Parent Folder/Document";
        private const string PARENT_ENTRY_ID_FIELD_NAME = "Parent Entry ID";
        private const string APPEND_DOCUMENT_FIELD_NAME = "Document To Append To";
        private const string PREPEND_DOCUMENT_FIELD_NAME = "Document To Prepend To";
        private const string REPLACE_DOCUMENT_FIELD_NAME = "Document To Replace";

        private const string VOLUME_FIELD_NAME = "Volume";
        private const string TEMPLATE_FIELD_NAME = "Template";
        private const string TAGS_FIELD_NAME = "Tags";

        private const string LINK_TYPE_FIELD_NAME = "Link Type";
        private const string LINK_TO_FIELD_NAME = "Link To";

        /// <summary>
        /// For both flags, a value starting with Y, T or 1 counts as true; anything else is false.
        /// </summary>
        private const string IS_ELECTRONIC_FILE_FIELD_NAME = "Is Electronic File";
        private const string GENERATE_SEARCHABLE_TEXT_FIELD_NAME = "Generate Searchable Text";

        private const string OCR_DECOLUMNISE = "Decolumnise the OCR layout";
        private const string OCR_PERFORMANCE = "OCR Performance";

        /// <summary>
        /// Setting key; its stored value must be exactly one of the two labels below, or
        /// NamingConflictActionFromName throws.
        /// </summary>
        private const string NAMING_CONFLICT_ACTION = "NamingConflictAction";
        private const string NAMING_CONFLICT_ACTION_NEW_VERSION = "New Version";
        private const string NAMING_CONFLICT_ACTION_AUTO_RENAME = "Auto Rename";

        /// <summary>
        /// Type names offered for fields; TemplateFieldTypeToName and TemplateFieldTypeFromName map
        /// these to TemplateFieldTypes and back, so a new type needs both switches and
        /// CUSTOM_FIELD_TYPES updated together.
        /// </summary>
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_DATETIME = "Date/Time";
        private const string FIELD_TYPE_LIST = "List";
        private const string FIELD_TYPE_LONG = "Long";
        private const string FIELD_TYPE_NUMBER = "Number";
        private const string FIELD_TYPE_SHORT = "Short";
        private const string FIELD_TYPE_TIME = "Time";
        private const string FIELD_TYPE_DATA = "Data";
        private const string FIELD_TYPE_UNKNOWN = "Unknown";

        /// <summary>
        /// Chosen by which target field is filled. NewDocument is the starting value, and when
        /// several target fields are filled, the last one in BuiltinFields order decides.
        /// </summary>
        private enum DocumentUploadMethods
        {
            NewDocument,
            AppendDocument,
            PrependDocument,
            ReplaceDocument
        }

        private enum NamingConflictActions
        {
            NewVersion,
            AutoRename
        }

        /// <summary>
        /// Choices for the naming conflict list setting, in display order; New Version is passed as
        /// the default in SettingDefinitions.
        /// </summary>
        private readonly string[] NAMING_CONFLICT_ACTIONS = new[]
        { 
            NAMING_CONFLICT_ACTION_NEW_VERSION,
            NAMING_CONFLICT_ACTION_AUTO_RENAME
        };

        /// <summary>
        /// Built-in fields may only be typed as String.
        /// </summary>
        private readonly string[] BUILTIN_FIELD_TYPES = new[]
        {
            FIELD_TYPE_STRING
        };

        /// <summary>
        /// Every type a custom or arbitrarily named field may take.
        /// </summary>
        private readonly string[] CUSTOM_FIELD_TYPES = new[]
        {
            FIELD_TYPE_STRING, FIELD_TYPE_DATA, FIELD_TYPE_DATE, FIELD_TYPE_DATETIME, FIELD_TYPE_LIST, FIELD_TYPE_LONG,
            FIELD_TYPE_NUMBER, FIELD_TYPE_SHORT, FIELD_TYPE_TIME, FIELD_TYPE_UNKNOWN
        };

        /// <summary>
        /// Source of pooled connections; GetOrCreateConnection is called once per action with that
        /// call's connection settings.
        /// </summary>
        private readonly Connector _connector;

        public DocumentUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers three upload settings that UploadDocumentAsync later reads by the same keys:
        /// the naming conflict list, which defaults to New Version; the decolumnise checkbox, which
        /// stores "true"/"false" and starts unchecked; and the OCR performance list, which defaults
        /// to "Default" and takes its choices from OcrOptions.OCR_OPTIONS.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddListSetting(NAMING_CONFLICT_ACTION, "Naming Conflict Action",
                "Select the action to use for document naming conflicts. Use New Version to upload a new version to the existing document, or Auto Rename to auto rename the upload document.",
                NAMING_CONFLICT_ACTION_NEW_VERSION, NAMING_CONFLICT_ACTIONS);

            upload_settings.AddCheckBoxSetting(OCR_DECOLUMNISE, "OCR Decolumnise",
                "Enable this option to make the Laserfiche OCR engine to remove column layout during OCR.", "true",
                "false", false);
            upload_settings.AddListSetting(OCR_PERFORMANCE, OCR_PERFORMANCE,
                "Select the Performance option for the Laserfiche OCR engine.", "Default",
                OcrOptions.OCR_OPTIONS);

            return true;
        }

        /// <summary>
        /// Publishes the fixed built-in fields and completes synchronously through Task.FromResult.
        /// Arbitrary field names are allowed and may use any type in CUSTOM_FIELD_TYPES, while the
        /// built-ins are string-only. At upload, any built-in whose value is empty is ignored.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES.ToList();
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            upload_field_set.AddField(DOCUMENT_NAME_FIELD_NAME, "", true, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0);

            // Target fields; at upload, the last of these that has a value sets the upload method.
            upload_field_set.AddField(PARENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0);
            upload_field_set.AddField(PARENT_ENTRY_ID_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(APPEND_DOCUMENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0,
                0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(PREPEND_DOCUMENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0,
                0,
                ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(REPLACE_DOCUMENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0,
                0,
                ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(VOLUME_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(TEMPLATE_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(TAGS_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(LINK_TYPE_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(LINK_TO_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(IS_ELECTRONIC_FILE_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0,
                0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(GENERATE_SEARCHABLE_TEXT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES,
                FIELD_TYPE_STRING, 0, 0,
                ValueRequiredTypes.NotRequired);

            return Task.FromResult(new ActionResult(StatusCodes.Ok));
        }

        /// <summary>
        /// Adds the fields of the template named by the current Template value, and returns
        /// BadRequest when that value is null or empty. Fields whose names are already present in
        /// custom_fields are skipped, so repeated calls don't add duplicates.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            try
            {
                // The using declaration disposes the connection when the method exits, whether by
                // return or by exception.
                using var pooled_connection = _connector.GetOrCreateConnection(context.Logger, connection_settings);
                var template = current_field_set.Fields[TEMPLATE_FIELD_NAME].Value;

                if (string.IsNullOrEmpty(template))
                {
                    context.Logger.LogWarning("Template name is required to get custom fields");
                    return new ActionResult(StatusCodes.BadRequest, "Template name is required to get custom fields");
                }

                var fields = pooled_connection.Instance.GetTemplateFields(template);

                foreach (var field in fields)
                {
                    if (custom_fields.Contains(field.Name)) continue;

                    // Template-required fields become RequiredAllowEmpty and the others
                    // NotRequired. Precision is always 0, while the template field's size is
                    // passed through.
                    var required = field.Required ? ValueRequiredTypes.RequiredAllowEmpty : ValueRequiredTypes.NotRequired;
                    var precision = 0;

                    // The preselected type comes from the template field's own type;
                    // TemplateFieldTypeToName throws for an unmapped value, which the general
                    // catch turns into BadRequest.
                    custom_fields.AddField(field.Name, "", false, CUSTOM_FIELD_TYPES,
                        TemplateFieldTypeToName(field.Type), precision, field.Size, required);
                }

                return new ActionResult(StatusCodes.Ok);
            }
            catch (RuntimeNotFoundException runtimeException)
            {
                // Not-found runtime errors become BadRequest without logging, authentication
                // failures become Unauthorized, and any other exception is logged in full and
                // returned as BadRequest.
                return new ActionResult(StatusCodes.BadRequest, runtimeException.Message);
            }
            catch (AuthenticationException authException)
            {
                return new ActionResult(StatusCodes.Unauthorized, authException.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.BadRequest, ex.Message);
            }
        }

        /// <summary>
        /// Works in four stages: read the built-in fields into options and a target, gather custom
        /// field values, resolve the target entry, then dispatch by entry type and upload method.
        /// On success the new entry's ID is added to document_references as DOCID. A failed upload
        /// returns BadRequest with the reason.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                using var pooled_connection = _connector.GetOrCreateConnection(context.Logger, connection_settings);

                // The target is held either as a path in parent or as an ID in entry_id; a
                // non-empty path wins in the lookup further down.
                var parent = "";
                var volume = "";

                // Native integer type of entry ID is Int32.
                var entry_id = 0;

                // Link Type is only used when Link To is also filled.
                var link_type = "";
                var link_to = "";

                var options = new CreateDocumentOptions();
                var upload_method = DocumentUploadMethods.NewDocument;

                // An unrecognised stored label makes NamingConflictActionFromName throw
                // ArgumentException, which the general catch returns as BadRequest before anything
                // is uploaded.
                var naming_conflict_action_name = upload_settings[NAMING_CONFLICT_ACTION].Value;

                var naming_conflict_action = NamingConflictActionFromName(naming_conflict_action_name);

                foreach (var upload_field in upload_field_set.BuiltinFields)
                {
                    // Empty values are skipped, so an empty target field never changes the upload
                    // method or the target.
                    if (string.IsNullOrEmpty(upload_field.Value)) continue;

                    switch (upload_field.Name)
                    {
                        case DOCUMENT_NAME_FIELD_NAME:
                            options.DocumentName = upload_field.Value;
                            break;

                        // Both parent fields keep NewDocument and let AutoRename follow the
                        // setting; the three document target fields below force AutoRename off.
                        case PARENT_FIELD_NAME:
                            upload_method = DocumentUploadMethods.NewDocument;
                            options.AutoRename = naming_conflict_action == NamingConflictActions.AutoRename;
                            ParseEntryFieldValue(upload_field.Value, out parent, out entry_id);
                            break;

                        case PARENT_ENTRY_ID_FIELD_NAME:
                            upload_method = DocumentUploadMethods.NewDocument;
                            options.AutoRename = naming_conflict_action == NamingConflictActions.AutoRename;
                            // Non-numeric text throws FormatException and values beyond Int32
                            // throw OverflowException; both end as BadRequest. parent is not
                            // cleared here, so a path set by Parent Folder/Document still takes
                            // precedence over this ID.
                            entry_id = int.Parse(upload_field.Value);
                            break;

                        case APPEND_DOCUMENT_FIELD_NAME:
                            upload_method = DocumentUploadMethods.AppendDocument;
                            options.AutoRename = false;
                            ParseEntryFieldValue(upload_field.Value, out parent, out entry_id);
                            break;

                        case PREPEND_DOCUMENT_FIELD_NAME:
                            upload_method = DocumentUploadMethods.PrependDocument;
                            options.AutoRename = false;
                            ParseEntryFieldValue(upload_field.Value, out parent, out entry_id);
                            break;

                        case REPLACE_DOCUMENT_FIELD_NAME:
                            upload_method = DocumentUploadMethods.ReplaceDocument;
                            options.AutoRename = false;
                            ParseEntryFieldValue(upload_field.Value, out parent, out entry_id);
                            break;

                        case VOLUME_FIELD_NAME:
                            options.VolumeName = upload_field.Value;
                            break;

                        case TEMPLATE_FIELD_NAME:
                            options.TemplateName = upload_field.Value;
                            break;

                        case TAGS_FIELD_NAME:
                            // Splits on commas and drops empty entries, without trimming: "a,
                            // b,,c" gives "a", " b" and "c".
                            options.TagNames = upload_field.Value.Split(new string[] { "," },
                                StringSplitOptions.RemoveEmptyEntries);
                            break;

                        case LINK_TYPE_FIELD_NAME:
                            link_type = upload_field.Value;
                            break;

                        case LINK_TO_FIELD_NAME:
                            link_to = upload_field.Value;
                            break;

                        case IS_ELECTRONIC_FILE_FIELD_NAME:
                            // A case-sensitive prefix test: "Yes", "True" and "1" give true, while
                            // "yes" or "false" give false.
                            options.ImportAsElectronicFile = upload_field.Value.StartsWith("Y")
                                                         || upload_field.Value.StartsWith("T")
                                                         || upload_field.Value.StartsWith("1");
                            break;

                        case GENERATE_SEARCHABLE_TEXT_FIELD_NAME:
                            options.OcrPages = upload_field.Value.StartsWith("Y") || upload_field.Value.StartsWith("T")
                                                                                  || upload_field.Value.StartsWith("1");
                            break;
                    }
                }

                // Keeps any OcrOptions already present on options and writes the two OCR upload
                // settings onto it.
                var ocrOptions = options.OcrOptions ?? new OcrOptions();
                ocrOptions.Performance = OcrOptions.PerformanceNameToEnum(
                    upload_settings[OCR_PERFORMANCE].Value);
                ocrOptions.Decolumnise = upload_settings[OCR_DECOLUMNISE].Checked;
                options.OcrOptions = ocrOptions;

                var fields = new List<FieldValue>();

                foreach (var upload_field in upload_field_set.CustomFields)
                {
                    if (string.IsNullOrEmpty(upload_field.Value)) continue;

                    // The selected type name goes through TemplateFieldTypeFromName, which throws
                    // for a name outside the field type constants. Each value is split on "||",
                    // absorbing at most one space on each side, so "a || b||c" becomes "a", "b"
                    // and "c".
                    fields.Add(new FieldValue() {
                        Name = upload_field.Name,
                        Type = TemplateFieldTypeFromName(upload_field.SelectedType),
                        StringValues = System.Text.RegularExpressions.Regex.Split(upload_field.Value, " ?\\|\\| ?")
                    });
                }

                // Falls back to the document's file name without its extension; for example
                // "scan/invoice.pdf" becomes "invoice".
                if (string.IsNullOrWhiteSpace(options.DocumentName))
                {
                    options.DocumentName = System.IO.Path.GetFileNameWithoutExtension(document_path);
                }

                // A single link is created only when Link To is filled; its type is the Link Type
                // value, or empty if none was given.
                if (!string.IsNullOrEmpty(link_to))
                {
                    var links = new List<LinkValue>();
                    links.Add(new LinkValue() {
                        LinkTo = link_to,
                        LinkType = link_type
                    });
                    options.Links = links;
                }

                // Custom field values are validated against the template and attached only when a
                // template is named; without one, the collected list is not sent.
                if (!string.IsNullOrEmpty(options.TemplateName))
                {
                    pooled_connection.Instance.ValidateFieldValues(options.TemplateName, fields);
                    options.FieldValues = fields;
                }

                EntryInfo parent_entry_info = null;
                // With no path, the lookup is by ID; if no target field was filled, this is the
                // initial ID 0.
                if (!string.IsNullOrEmpty(parent))
                {
                    parent_entry_info = pooled_connection.Instance.GetEntryByPath(parent, true);
                }
                else
                {
                    parent_entry_info = pooled_connection.Instance.GetEntryById(entry_id);
                }

                // A folder target is swapped for an existing child document of the same name in
                // two cases: always for append, prepend and replace, and for a new document only
                // under New Version. Example: Document To Append To names a folder and Document
                // Name is "report"; if the folder holds "report" the upload appends to it,
                // otherwise the folder stays the target and a new document is created.
                if (parent_entry_info.EntryType == EntryTypes.Folder)
                {
                    // If we are trying to add a document into a parent folder:
                    // 1. Add as a new document if naming conflict action is auto rename; or
                    // 2. Add as a new revision if document already exists.
                    if ((upload_method != DocumentUploadMethods.NewDocument) ||
                        (naming_conflict_action == NamingConflictActions.NewVersion))
                    {
                        // Without a same-named child, the folder remains the target and the upload
                        // falls through to CreateDocument.
                        if (pooled_connection.Instance.ChildEntryExists(
                            parent_entry_info.ID, options.DocumentName))
                        {
                            parent_entry_info = pooled_connection
                                .Instance.GetEntryByName(parent_entry_info.ID,
                                    options.DocumentName);
                        }
                    }
                }
                // Dispatches on the resolved entry: a document takes an upload of the kind chosen
                // by upload_method, a folder gets a new document, and any other entry type is
                // rejected.
                switch (parent_entry_info.EntryType)
                {
                    case EntryTypes.Document:
                        var uploaded = false;
                        EntryInfo new_revision = null;
                        var failure_reason = "";

                        switch (upload_method)
                        {
                            // NewDocument reaching a document means the target was an existing
                            // document, or a same-named child found under New Version, so a new
                            // revision is uploaded.
                            case DocumentUploadMethods.NewDocument:
                                uploaded = pooled_connection.Instance.UploadRevision(
                                    parent_entry_info.ID, document_path, options,
                                    out new_revision, out failure_reason);
                                break;

                            case DocumentUploadMethods.ReplaceDocument:
                                uploaded = pooled_connection.Instance.ReplaceDocument(
                                    parent_entry_info.ID, document_path, options,
                                    out new_revision, out failure_reason);
                                break;

                            // Append and prepend get an IDocumentCombiner from the context, which
                            // is passed along with the upload and the existing document.
                            case DocumentUploadMethods.AppendDocument:
                                uploaded = pooled_connection.Instance.AppendDocument(
                                    parent_entry_info.ID, document_path, options, context.GetService<IDocumentCombiner>(),
                                    out new_revision, out failure_reason);
                                break;

                            case DocumentUploadMethods.PrependDocument:
                                uploaded = pooled_connection.Instance.PrependDocument(
                                    parent_entry_info.ID, document_path, options, context.GetService<IDocumentCombiner>(),
                                    out new_revision, out failure_reason);
                                break;
                        }

                        if (uploaded)
                        {
                            context.Logger.LogInformation("Uploaded successfully to Laserfiche");
                            // The resulting entry's ID is recorded as the DOCID reference, with
                            // the same string in all three value slots.
                            document_references.Add(
                                nameof(StandardReferences.DOCID),
                                "Document ID",
                                new_revision.ID.ToString(), new_revision.ID.ToString(),
                                new_revision.ID.ToString(), DocumentReferenceTypes.Document);

                            return new ActionResult(StatusCodes.Ok);
                        }

                        context.Logger.LogWarning("Create document failed - " + failure_reason);
                        return new ActionResult(StatusCodes.BadRequest, failure_reason);

                    case EntryTypes.Folder:
                        // AutoRename is true here only when a parent target field was used under
                        // Auto Rename; it is false for the document target fields.
                        if (pooled_connection.Instance.CreateDocument(
                            parent_entry_info.ID, document_path, options,
                            out var entry_info, out var failure_reason2))
                        {
                            context.Logger.LogInformation("Uploaded successfully to Laserfiche");
                            document_references.Add(
                                nameof(StandardReferences.DOCID),
                                "Document ID",
                                entry_info.ID.ToString(), entry_info.ID.ToString(),
                                entry_info.ID.ToString(), DocumentReferenceTypes.Document);

                            return new ActionResult(StatusCodes.Ok);
                        }

                        context.Logger.LogWarning("Create document failed - " + failure_reason2);
                        return new ActionResult(StatusCodes.BadRequest, failure_reason2);

                    default:
                        // Reached for every entry type other than Document and Folder.
                        context.Logger.LogWarning("Cannot upload into entry of type Series or Shortcut");
                        return new ActionResult(StatusCodes.BadRequest, "Cannot upload into entry of type Series or Shortcut");
                }
            }
            catch (RuntimeNotFoundException runtimeException)
            {
                return new ActionResult(StatusCodes.BadRequest, runtimeException.Message);
            }
            catch (AuthenticationException authException)
            {
                return new ActionResult(StatusCodes.Unauthorized, authException.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.BadRequest, ex.Message);
            }
        }

        /// <summary>
        /// Maps a template field type to its display name for GetCustomUploadFieldsAsync; any enum
        /// value not listed throws ArgumentException.
        /// </summary>
        private static string TemplateFieldTypeToName(TemplateFieldTypes field_type)
        {
            switch (field_type)
            {
                case TemplateFieldTypes.Data:
                    return FIELD_TYPE_DATA;
                case TemplateFieldTypes.Date:
                    return FIELD_TYPE_DATE;
                case TemplateFieldTypes.DateTime:
                    return FIELD_TYPE_DATETIME;
                case TemplateFieldTypes.List:
                    return FIELD_TYPE_LIST;
                case TemplateFieldTypes.Long:
                    return FIELD_TYPE_LONG;
                case TemplateFieldTypes.Number:
                    return FIELD_TYPE_NUMBER;
                case TemplateFieldTypes.Short:
                    return FIELD_TYPE_SHORT;
                case TemplateFieldTypes.String:
                    return FIELD_TYPE_STRING;
                case TemplateFieldTypes.Time:
                    return FIELD_TYPE_TIME;
                case TemplateFieldTypes.Unknown:
                    return FIELD_TYPE_UNKNOWN;
            }

            throw new ArgumentException($"Template field type '{field_type}' is not valid");
        }

        /// <summary>
        /// Inverse of TemplateFieldTypeToName, used for custom field values at upload; names must
        /// match exactly, including case, and an unknown name throws ArgumentException.
        /// </summary>
        private static TemplateFieldTypes TemplateFieldTypeFromName(string field_type)
        {
            switch (field_type)
            {
                case FIELD_TYPE_DATA:
                    return TemplateFieldTypes.Data;
                case FIELD_TYPE_DATE:
                    return TemplateFieldTypes.Date;
                case FIELD_TYPE_DATETIME:
                    return TemplateFieldTypes.DateTime;
                case FIELD_TYPE_LIST:
                    return TemplateFieldTypes.List;
                case FIELD_TYPE_LONG:
                    return TemplateFieldTypes.Long;
                case FIELD_TYPE_NUMBER:
                    return TemplateFieldTypes.Number;
                case FIELD_TYPE_SHORT:
                    return TemplateFieldTypes.Short;
                case FIELD_TYPE_STRING:
                    return TemplateFieldTypes.String;
                case FIELD_TYPE_TIME:
                    return TemplateFieldTypes.Time;
                case FIELD_TYPE_UNKNOWN:
                    return TemplateFieldTypes.Unknown;
            }

            throw new ArgumentException("Template field type name '" + field_type + "' is not valid");
        }

        /// <summary>
        /// Turns the stored setting label into the enum; only the two exact labels are accepted,
        /// and anything else throws.
        /// </summary>
        private static NamingConflictActions NamingConflictActionFromName(string naming_conflict_action)
        {
            switch (naming_conflict_action)
            {
                case NAMING_CONFLICT_ACTION_AUTO_RENAME:
                    return NamingConflictActions.AutoRename;
                case NAMING_CONFLICT_ACTION_NEW_VERSION:
                    return NamingConflictActions.NewVersion;
            }

            throw new ArgumentException("Naming conflict action name '" + naming_conflict_action + "' is not valid");
        }

        /// <summary>
        /// Treats a target value made only of ASCII digits as an entry ID and anything else as a
        /// path, setting the other output to "" or 0. For example, "1234" gives ID 1234 with path
        /// "", while "Inbox/Scans" gives that path with ID 0. A digit string beyond Int32 range
        /// throws OverflowException from int.Parse.
        /// </summary>
        private static void ParseEntryFieldValue(string field_value, out string entry_path, out int entry_id)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(field_value, "^[0-9]+$"))
            {
                entry_id = int.Parse(field_value);
                entry_path = "";
            }
            else
            {
                entry_path = field_value;
                entry_id = 0;
            }
        }
    }
}
