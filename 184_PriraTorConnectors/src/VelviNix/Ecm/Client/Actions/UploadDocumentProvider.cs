/*
 * Implements the upload action of an ECM connector. It declares the action's settings and the
 * fields a user can map, opens pickers for some field values, and at run time turns the mapped
 * values into either a new document or a revision. The host describes the action through
 * SettingDefinitions and GetBuiltinUploadFields, and GetCustomUploadFields adds fields built from
 * the ECM field definitions. UploadDocument reads the settings through LoadSettings, creates a
 * client through the shared connector, and hands the mapped fields to the nested
 * UploadFieldsParser. The parser's result chooses between UploadRevision and CreateDocument and
 * lists the tasks to create afterwards. The field-name constants are the same strings that the
 * parser and BrowseStaticFieldValue switch on, so they tie the steps together.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;
using PriraTor.Connectors.VelviNix.Ecm.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    /// <summary>
    /// Holds only the connector it was given. Every action method creates its own ECM client from
    /// the connection settings on each call, so no client is kept between calls.
    /// </summary>
    internal class UploadDocumentProvider : IUploadDocument
    {
        #region STATIC FIELDS

        /// <summary>
        /// Choices for the chunk size setting. LoadSettings turns the chosen text into a size with
        /// GetUploadChunkSizeFromParameters, so each entry has to be text that method accepts.
        /// </summary>
        private static readonly string[] UPLOAD_CHUNK_SIZES =
        {
            "256 KB",
            "512 KB",
            "1 MB",
            "2 MB"
        };

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Registers the three action settings under the keys that LoadSettings reads back. The
        /// keys, not the labels, link the two methods, so a key changed here must be changed there
        /// as well. Returns true once they are added.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // Checked by default. The flag only reaches CreateDocument; the revision path in
            // UploadDocument does not pass it.
            upload_settings.AddCheckBoxSetting(ATTACH_FILE_TO_DOCUMENT,
                "Attach File To Document",
                "Uncheck this option to create a new document in ECM without attaching the upload file.",
                "true", "false", true);

            // A read-only list whose default is "512 KB"; its value is always one of
            // UPLOAD_CHUNK_SIZES.
            upload_settings.AddListSetting(UPLOAD_CHUNK_SIZE, "Upload Chunk Size",
                "The upload chunk size to use when uploading files to ECM using the CMIS connector.",
                ConnectorEditModes.ReadOnly, "512 KB",
                UPLOAD_CHUNK_SIZES);

            // Defaults to the "Document" reference type. After a successful upload, the chosen
            // name and both new IDs are passed unchanged to document_references.Populate.
            upload_settings.AddListSetting(RETURN_ID, "Return ID",
                "Specify the type of ID that should be used to populate the <<DOCID>> placeholder.",
                ConnectorEditModes.ReadOnly, FIELD_NAME_DOCUMENT,
                DocumentReferenceTypeNames.All());

            return true;
        }

        /// <summary>
        /// Copies the settings into a typed object once per upload. The chunk size text, such as
        /// the default "512 KB", is converted with GetUploadChunkSizeFromParameters. The return ID
        /// is kept as the raw list text.
        /// </summary>
        private static UploadDocumentProviderSettings LoadSettings(ISettings action_settings)
        {
            return new UploadDocumentProviderSettings
            {
                AttachFileToDocument = action_settings[ATTACH_FILE_TO_DOCUMENT].Checked,
                UploadChunkSize = action_settings[UPLOAD_CHUNK_SIZE].Value.GetUploadChunkSizeFromParameters(),
                ReturnDocumentReferenceType = action_settings[RETURN_ID].Value
            };
        }

        #endregion

        #region INSTANCE FIELDS

        /// <summary>
        /// Names of the builtin upload fields. UploadFieldsParser.Parse and BrowseStaticFieldValue
        /// switch on these exact strings, so each name is both the label a user maps and the key
        /// that routes its value.
        /// </summary>
        private const string FIELD_NAME_PRECIS = "Precis";
        private const string FIELD_NAME_CLASS_NAME = "Class Name";
        private const string FIELD_NAME_DOCUMENT_INDEXES = "Document Indexes";

        /// <summary>
        /// Offered as a builtin field only when the connector is a CmisConnector. The parser
        /// resolves each entry to a document ID through the ECM client.
        /// </summary>
        private const string RELATED_DOCUMENT_SETS = "Related Document Sets";
        private const string FIELD_NAME_DOCDATE = "Document Date";
        private const string FIELD_NAME_AUTHOR = "Author";
        private const string FIELD_NAME_CREATE_TASK = "Create Task";
        private const string FIELD_NAME_LOCK_DOCUMENT = "Lock Document";
        private const string FIELD_NAME_DOCUMENT = "Document";
        private const string FIELD_NAME_DOCUMENT_SET = "Document Set";
        private const string FIELD_NAME_NOTE_TITLE = "Note Title";
        private const string FIELD_NAME_NOTE_TEXT = "Note Text";
        private const string FIELD_NAME_PARENT_COMPOUND_DOC = "Parent Compound Document";
        private const string FIELD_NAME_PARENT_COMPOUND_DOC_SET = "Parent Compound Document Set";
        /// <summary>
        /// Type names that a mapped field can select. The parser's inner switch on
        /// field.SelectedType compares against these. Boolean has no case there, so a Boolean-typed
        /// custom value is kept as text.
        /// </summary>
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_NUMBER = "Number";
        private const string FIELD_TYPE_BOOLEAN = "Boolean";
        private const string FIELD_TYPE_CUSTOM = "Custom";
        /// <summary>
        /// Setting keys shared by SettingDefinitions and LoadSettings.
        /// </summary>
        private const string ATTACH_FILE_TO_DOCUMENT = "AttachFileToDocument";
        private const string UPLOAD_CHUNK_SIZE = "UploadChunkSize";
        private const string RETURN_ID = "ReturnId";

        /// <summary>
        /// Supplies the ECM client and document schema for each call. It is also tested by type to
        /// decide whether Related Document Sets is offered.
        /// </summary>
        private readonly IClientConnector _connector;

        /// <summary>
        /// Every type name, spelled the same as the FIELD_TYPE_ constants. It is used as the
        /// allowed types for the field set and for each custom field.
        /// </summary>
        private readonly string[] UPLOAD_FIELD_TYPES =
        {
            "String",
            "Date",
            "Number",
            "Boolean",
            "Custom"
        };

        /// <summary>
        /// Single-type lists that lock a builtin field to one type.
        /// </summary>
        private readonly string[] STRING_FIELD_TYPES =
        {
            "String"
        };

        private readonly string[] DATE_FIELD_TYPES =
        {
            "Date"
        };

        private readonly string[] BOOLEAN_FIELD_TYPES =
        {
            "Boolean"
        };

        #endregion

        /// <summary>
        /// Only stores the connector. A client is created later, inside each action method.
        /// </summary>
        public UploadDocumentProvider(IClientConnector connector)
        {
            _connector = connector;
        }


        /// <summary>
        /// Declares the fixed fields. The trailing true appears on Class Name, Document Indexes,
        /// Create Task and Related Document Sets. These are the same names for which
        /// BrowseStaticFieldValue opens a picker directly by name. Class Name and Document Indexes
        /// are the only fields marked Required.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = UPLOAD_FIELD_TYPES;
            // Lets users type field names not listed here. The parser's default branch handles
            // them: names starting with "Document Indexes" or "Create Task" are treated like those
            // fields, and any other name is matched to an ECM field definition.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            upload_field_set.AddField(FIELD_NAME_PRECIS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                255, 255, ValueRequiredTypes.NotRequired);
          

            upload_field_set.AddField(FIELD_NAME_CLASS_NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                255, 255, ValueRequiredTypes.Required, true);

            upload_field_set.AddField(FIELD_NAME_DOCUMENT_INDEXES, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
               0, 0, ValueRequiredTypes.Required, true);

            // Document Date is restricted to the Date type. The parser reads it with
            // DateTime.Parse, which uses the current culture.
            upload_field_set.AddField(FIELD_NAME_DOCDATE, "", false, DATE_FIELD_TYPES, FIELD_TYPE_DATE,
                255, 255, ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(FIELD_NAME_AUTHOR, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                255, 255, ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(FIELD_NAME_CREATE_TASK, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.NotRequired, true);

            // Lock Document is Boolean-typed here, but the parser reads its text with a regex
            // rather than by its type.
            upload_field_set.AddField(FIELD_NAME_LOCK_DOCUMENT, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN,
                255, 255, ValueRequiredTypes.NotRequired);

            // Document and Document Set hold numeric IDs of an existing document. A value in
            // either one sends the upload down the revision path.
            upload_field_set.AddField(FIELD_NAME_DOCUMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                255, 255, ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(FIELD_NAME_DOCUMENT_SET, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                255, 255, ValueRequiredTypes.NotRequired);

            // Note Title and Note Text can each hold several entries separated by "||". The parser
            // pairs titles and texts by position.
            upload_field_set.AddField(FIELD_NAME_NOTE_TITLE, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(FIELD_NAME_NOTE_TEXT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.NotRequired);

            // Parent compound document IDs go into the create request. Unlike Document and
            // Document Set, they do not switch the upload to a revision.
            upload_field_set.AddField(FIELD_NAME_PARENT_COMPOUND_DOC, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.NotRequired);

            upload_field_set.AddField(FIELD_NAME_PARENT_COMPOUND_DOC_SET, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.NotRequired);

            // Only a CmisConnector gets Related Document Sets in the builtin list. A user can
            // still reach its browse and parse cases by typing the name, because arbitrary names
            // are allowed.
            if (_connector is CmisConnector)
            {
                upload_field_set.AddField(RELATED_DOCUMENT_SETS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
                    0, 0, ValueRequiredTypes.NotRequired, true);
            }

            return ActionResult.OK;
        }

        /// <summary>
        /// Adds a field for each ECM field definition not already covered. Definitions whose Field
        /// is Precis, Class, DocumentDate or Author are skipped because builtin fields carry them.
        /// A DisplayName already present in custom_fields is also skipped, so a repeated definition
        /// adds nothing. Mandatory definitions become required fields, lookups become Custom-typed
        /// and pass IsLookup as the final flag, and the maximum length comes from the definition.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet current_field_set, ICustomFields custom_fields)
        {
            // Maps an ECM data type to one of the FIELD_TYPE_ names; any unlisted value falls back
            // to String.
            string SetFieldType(DocumentFieldTypes document_field_types)
            {
                switch (document_field_types)
                {
                    case DocumentFieldTypes.Boolean:
                        return FIELD_TYPE_BOOLEAN;
                    case DocumentFieldTypes.Custom:
                        return FIELD_TYPE_CUSTOM;
                    case DocumentFieldTypes.Date:
                        return FIELD_TYPE_DATE;
                    case DocumentFieldTypes.Number:
                        return FIELD_TYPE_NUMBER;
                    case DocumentFieldTypes.String:
                        return FIELD_TYPE_STRING;
                    default:
                        return FIELD_TYPE_STRING;
                }
            }

            var ecm_client = default(IEcmClient);

            try
            {
               

                // When client creation fails, Error is returned without a message being logged
                // here.
                if (!_connector.CreateClient(context, connection_settings, out ecm_client))
                {
                    return ActionResult.Error;
                }

                var ecm_settings = _connector.LoadDocumentSchemaOrNull(connection_settings);
                // A failed lookup is not thrown. Its ErrorMessage is shown to the user after the
                // if block, and Error is returned.
                var document_fields_result = ecm_client.GetDocumentFieldDefinitions(ecm_settings);

                // ECM fields already covered by builtin upload fields. No other system field is
                // excluded.
                var builtin_field_tags = new List<SystemDocumentFields>();
                builtin_field_tags.Add(SystemDocumentFields.Precis);
                builtin_field_tags.Add(SystemDocumentFields.Class);


                builtin_field_tags.Add(SystemDocumentFields.DocumentDate);
                builtin_field_tags.Add(SystemDocumentFields.Author);


                if (document_fields_result.Success)
                {
                    var document_fields = document_fields_result.Value;
                    foreach (var document_field in document_fields)
                    {
                        var required =
                            document_field.IsMandatory ? ValueRequiredTypes.Required : ValueRequiredTypes.NotRequired;
                        var type = document_field.IsLookup ? FIELD_TYPE_CUSTOM : SetFieldType(document_field.DataType);

                        // The display name is used as it is, both as the field name and for the
                        // duplicate check.
                        var sanitized_name = document_field.DisplayName;

                        if (builtin_field_tags.Contains(document_field.Field) ||
                            custom_fields.Contains(sanitized_name))
                        {
                            continue;
                        }

                        custom_fields.AddField(sanitized_name, "", false, UPLOAD_FIELD_TYPES, type,
                            0, document_field.MaxLength, required, document_field.IsLookup);

                        context.Logger.LogInformation("Added custom field: " + sanitized_name);
                    }

                    // The count covers every field in custom_fields after the loop, including any
                    // present beforehand, not only those added now.
                    context.Logger.LogInformation($"Processed {custom_fields.Count} document fields");
                    return ActionResult.OK;
                }

                context.LogUserErrorMessage(document_fields_result.ErrorMessage);
                return ActionResult.Error;
            }
            catch (Exception ex)
            {
                // Any exception becomes Error. The full exception text goes to the log, and only
                // the message is shown to the user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($@"GetCustomUploadFields Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Opens a picker for one field and writes the choice into field_value. Fields known by
        /// name are handled first. Otherwise the name is matched against the ECM field definitions,
        /// and the picker is chosen by the definition's system field. Returns OK when a value is
        /// chosen. Returns Cancelled when the dialog is closed, no picker applies, or nothing
        /// matches. Returns Error when the client cannot be created or an exception occurs.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out var ecm_client))
                {
                    return ActionResult.Error;
                }

                
                switch (field_name)
                {
                    // The current value is split into index strings and passed to the dialog. On
                    // OK, the selection is joined back into one string.
                    case FIELD_NAME_DOCUMENT_INDEXES:
                    {
                        var document_indexes =
                           field_value.SplitDocumentIndexesString();

                        using (var form = new SearchIndexes_Form(ecm_client, context))
                        {
                            // No default view and an enabled view list, so any view can be
                            // searched, unlike Related Document Sets below.
                            form.DefaultViewName = "";
                            form.AllowMultiSelect = true;
                            form.DisableViewCombo = false;

                            if (form.ShowDialog(document_indexes, null, false,
                                    context.OwnerWindowHandle, null) ==
                                DialogResult.OK)
                            {
                                field_value = form.SelectedIndexes.JoinDocumentIndexStrings();
                                return ActionResult.OK;
                            }
                        }

                        return ActionResult.Cancelled;
                    }

                    // Uses the same dialog, but locked to the client's DocumentViewName with the
                    // view list disabled.
                    case RELATED_DOCUMENT_SETS:
                    {
                        var document_indexes =
                            field_value.SplitDocumentIndexesString();

                        using (var form = new SearchIndexes_Form(ecm_client, context))
                        {
                            form.DefaultViewName = ecm_client.DocumentViewName;
                            form.AllowMultiSelect = true;
                            form.DisableViewCombo = true;

                            if (form.ShowDialog(document_indexes, null, false,
                                    context.OwnerWindowHandle, null) ==
                                DialogResult.OK)
                            {
                                field_value = form.SelectedIndexes.JoinDocumentIndexStrings();
                                return ActionResult.OK;
                            }
                        }

                        return ActionResult.Cancelled;
                    }

                    // Class Name is browsed by name here. The Class case in the definitions loop
                    // below is therefore reached only for a field whose name is not "Class Name"
                    // but matches a Class definition.
                    case FIELD_NAME_CLASS_NAME:
                    {
                        context.Logger.LogInformation("Calling BrowseClassifications");

                        var heading = $"Choose {field_name} From List";
                        var result = Utilities.BrowseClassifications(context, ecm_client, heading,
                            context.OwnerWindowHandle);

                        if (result.Success)
                        {
                            field_value = result.Value;
                        }

                        return result.Success ? ActionResult.OK : ActionResult.Cancelled;
                    }

                    // The current value is passed to the task form; on success, the form's result
                    // replaces it.
                    case FIELD_NAME_CREATE_TASK:
                    {
                        context.Logger.LogInformation("Calling ShowCreateTaskForm");

                        var result =
                            Utilities.ShowCreateTaskForm(context, ecm_client, field_value, context.OwnerWindowHandle);
                        if (result.Success)
                        {
                            field_value = result.Value;
                        }

                        return result.Success ? ActionResult.OK : ActionResult.Cancelled;
                    }
                }

                // Reached only for field names not handled by the switch above.
                var ecm_settings = _connector.LoadDocumentSchemaOrNull(connection_settings);
                context.Logger.LogInformation("Getting document field definitions");

                foreach (var document_field in ecm_client.GetDocumentFieldDefinitions(ecm_settings).Value)
                {
                    // Matches by Name or DisplayName, ignoring case under the current culture. The
                    // first matching definition decides the outcome, because every path after a
                    // match returns.
                    if (!string.Equals(field_name, document_field.Name, StringComparison.CurrentCultureIgnoreCase) &&
                        !string.Equals(field_name, document_field.DisplayName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    var heading = $"Choose {field_name} From List";

                    EcmClientResult<string> fetch_result = null;
                    // Only these five system fields have a picker. Any other matched definition
                    // leaves fetch_result null, and Cancelled is returned.
                    switch (document_field.Field)
                    {
                        case SystemDocumentFields.Class:
                            context.Logger.LogInformation("Executing BrowseClassifications");
                            fetch_result = Utilities.BrowseClassifications(context, ecm_client, heading,
                                context.OwnerWindowHandle);
                            break;
                        case SystemDocumentFields.ResponsibleOfficer:
                            context.Logger.LogInformation("Executing BrowseUserGroups");
                            fetch_result = Utilities.BrowseMembers(context, ecm_client, heading, null,
                                context.OwnerWindowHandle);
                            break;
                        case SystemDocumentFields.CallSite:
                            context.Logger.LogInformation("Executing BrowseCallSites");
                            fetch_result = Utilities.BrowseCallSites(context, ecm_client, heading,
                                context.OwnerWindowHandle);
                            break;
                        case SystemDocumentFields.CallType:
                            context.Logger.LogInformation("Executing BrowseCallTypes");
                            fetch_result = Utilities.BrowseCallTypes(context, ecm_client, heading,
                                context.OwnerWindowHandle);
                            break;
                        case SystemDocumentFields.QuickAddProfile:
                            context.Logger.LogInformation("Executing BrowseQuickAddProfiles");
                            fetch_result = Utilities.BrowseQuickAddProfiles(context, ecm_client, heading,
                                context.OwnerWindowHandle);
                            break;
                    }

                    if (fetch_result is null)
                    {
                        return ActionResult.Cancelled;
                    }

                    if (fetch_result.Success)
                    {
                        field_value = fetch_result.Value;
                    }

                    return fetch_result.Success ? ActionResult.OK : ActionResult.Cancelled;
                }

                // No definition matched the field name.
                return ActionResult.Cancelled;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($@"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Runs one upload: load settings, create the client, parse the fields, upload a revision
        /// or a new document, then create any tasks. Document references are filled as soon as the
        /// upload succeeds, before tasks run, so a failed task returns Error after the document
        /// already exists. A failed step logs a user message and returns Error. An exception is
        /// caught below and also returns Error; this includes a FormatException from parsing a
        /// number or date in a field value.
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings,
            IFieldSet upload_field_set,
            string document_path, string index_file_path, IDocumentReferenceCollection document_references,
            IDocumentInfo document_info)
        {
            try
            {
                // Settings are loaded first. The chunk size is used by both upload calls; the
                // attach flag is used only by CreateDocument.
                var action_settings = LoadSettings(upload_settings);

                if (!_connector.CreateClient(context, connection_settings, out var ecm_client))
                {
                    return ActionResult.Error;
                }

                var ecm_settings = _connector.LoadDocumentSchemaOrNull(connection_settings);
                var parse_result =
                    UploadFieldsParser.Parse(context.Logger, upload_field_set, ecm_client, ecm_settings);
                if (!parse_result.Success)
                {
                    context.LogUserErrorMessage(parse_result.ErrorMessage);
                    return ActionResult.Error;
                }

                EcmClientResult<DocumentLink> upload_result = null;
                // A Document or Document Set value makes ParentDocument non-null, and the file is
                // then uploaded as a revision of that document.
                if (parse_result.ParentDocument != null)
                {
                    context.Logger.LogInformation("Executing UploadRevision");
                    // A missing half of the link is sent as 0. For example, Document=42 with no
                    // Document Set sends document 42 with set 0.
                    var parent_document_id = parse_result.ParentDocument.DocumentId ?? 0;
                    var parent_document_set_id = parse_result.ParentDocument.DocumentSetId ?? 0;
                    upload_result = ecm_client.UploadRevision(parent_document_id, action_settings.UploadChunkSize,
                        parse_result.CreateInfo, parent_document_set_id, document_path);
                    if (upload_result.Success)
                    {
                        context.Logger.LogInformation("UploadRevision was successful");
                        context.Logger.LogInformation(
                            $"Updating document reference. DocID={upload_result.Value.DocumentId}, DocSetID={upload_result.Value.DocumentSetId}");
                        // Both IDs are nullable and converted with ToString, which gives an empty
                        // string for an ID that has no value.
                        document_references.Populate(action_settings.ReturnDocumentReferenceType,
                            upload_result.Value.DocumentId.ToString(), upload_result.Value.DocumentSetId.ToString());
                    }
                    else
                    {
                        context.LogUserErrorMessage($"Upload revision failed - {upload_result.ErrorMessage}");
                        return ActionResult.Error;
                    }
                }
                else
                {
                    context.Logger.LogInformation("Executing CreateDocument");
                    // Only this call receives the attach flag from the settings.
                    upload_result = ecm_client.CreateDocument(document_path, action_settings.AttachFileToDocument,
                        action_settings.UploadChunkSize, parse_result.CreateInfo);

                    if (upload_result.Success)
                    {
                        context.Logger.LogInformation("CreateDocument was successful");
                        context.Logger.LogInformation(
                            $"Updating document reference. DocID={upload_result.Value.DocumentId}, DocSetID={upload_result.Value.DocumentSetId}");
                        document_references.Populate(action_settings.ReturnDocumentReferenceType,
                            upload_result.Value.DocumentId.ToString(), upload_result.Value.DocumentSetId.ToString());
                    }
                    else
                    {
                        context.LogUserErrorMessage($"Create document failed - {upload_result.ErrorMessage}");
                        return ActionResult.Error;
                    }
                }

                // Tasks run only after the upload has succeeded, because each one needs the new
                // document's ID. The loop stops at the first failing task, and tasks created
                // before it remain.
                foreach (var task_options in parse_result.CreateTasks)
                {
                    context.Logger.LogInformation("Executing CreateTask");
                    // DocumentId is nullable. Calling .Value throws InvalidOperationException when
                    // it has no value, and the catch below turns that into Error.
                    var result = ecm_client.CreateTask(upload_result.Value.DocumentId.Value, task_options);
                    context.Logger.LogInformation($"CreateTask Success = {result.Success}");
                    if (!result.Success)
                    {
                        context.LogUserErrorMessage(result.ErrorMessage);
                        return ActionResult.Error;
                    }
                }

                return ActionResult.OK;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($@"UploadDocument Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        #region INSTANCE METHODS

        /// <summary>
        /// Turns the mapped field values into three things: a create request, an optional existing
        /// document to revise, and a list of tasks. It does not send the document. It calls the
        /// client only to read the current user and the field definitions, and to resolve
        /// related-set entries to document IDs.
        /// </summary>
        private static class UploadFieldsParser
        {
            #region STATIC METHODS

            /// <summary>
            /// Walks the fields in field_set order and skips null or empty values. Placeholders in
            /// each value are replaced for the current user first. A failed definition lookup or
            /// related-set lookup returns Success=false with the client's message. Parse errors in
            /// numbers, IDs or dates throw out of this method.
            /// </summary>
            public static UploadFieldsParserResult Parse(ILogger logger, IFieldSet field_set,
                IEcmClient client,
                EcmSettings ecm_settings)
            {
                DocumentLink container_document = null;
                // The create request collects values from all fields. container_document stays
                // null unless Document or Document Set has a value.
                var doc = new CreateDocInfo();
                var create_tasks = new List<CreateTaskOptions>();
                logger.LogDebug("Getting ECM user info");
                // Read once, then reused for placeholder replacement in every field.
                var current_user = client.CurrentUser;
                var get_fields = client.GetDocumentFieldDefinitions(ecm_settings);
                if (!get_fields.Success)
                {
                    return new UploadFieldsParserResult
                    {
                        Success = false,
                        ErrorMessage = get_fields.ErrorMessage
                    };
                }

                var document_fields = get_fields.Value;
                foreach (var field in field_set.Fields)
                {
                    if (string.IsNullOrEmpty(field.Value))
                    {
                        continue;
                    }

                    var processed_value = Utilities.ReplacePlaceholders(field.Value, current_user);
                    // A switch on a string is case-sensitive, so only exact builtin names land in
                    // these cases. "Document Indexes" has no case of its own and is handled in
                    // default by its prefix.
                    switch (field.Name)
                    {
                        case FIELD_NAME_PRECIS:
                        {
                            doc.Precis = processed_value;
                            break;
                        }
                        case FIELD_NAME_CLASS_NAME:
                        {
                            doc.ClassID = processed_value.GetIdFromObjectReferenceOrNull();
                            break;
                        }
                        case FIELD_NAME_AUTHOR:
                        {
                            doc.Author = processed_value;
                            break;
                        }
                        case FIELD_NAME_DOCDATE:
                        {
                            logger.LogInformation("Parsing Document Date value");
                            // DateTime.Parse uses the current culture and throws FormatException
                            // on text it cannot read. That exception leaves Parse and is caught in
                            // UploadDocument.
                            doc.DocumentDate = DateTime.Parse(processed_value);
                            break;
                        }
                        case FIELD_NAME_CREATE_TASK:
                        {
                            logger.LogInformation("Parsing Create Task value(s)");
                            // A null or empty result adds nothing. Tasks from several fields
                            // accumulate in create_tasks in field order.
                            var create_task_options = processed_value.GetCreateTaskOptionsFromString();

                            if (create_task_options is null || !create_task_options.Any())
                            {
                                break;
                            }

                            create_tasks.AddRange(create_task_options);

                            break;
                        }
                        case FIELD_NAME_LOCK_DOCUMENT:
                        {
                            // The pattern is anchored only at the start and ignores case, so any
                            // value beginning with T, Y or 1 locks the document. "true", "Yes",
                            // "1" and "10" give true; "false", "No" and "0" give false.
                            doc.LockDocument = Regex.IsMatch(processed_value, @"^(T(rue)?|Y(es)?|1)",
                                RegexOptions.IgnoreCase);
                            break;
                        }
                        case FIELD_NAME_DOCUMENT:
                        {
                            // Document and Document Set share one link, created by whichever field
                            // appears first, so both IDs end up on it in either order. int.Parse
                            // throws on non-numeric text.
                            container_document ??= new DocumentLink();
                            container_document.DocumentId = int.Parse(processed_value);
                            break;
                        }
                        case FIELD_NAME_DOCUMENT_SET:
                        {
                            container_document ??= new DocumentLink();
                            container_document.DocumentSetId = int.Parse(processed_value);
                            break;
                        }
                        case FIELD_NAME_PARENT_COMPOUND_DOC:
                        {
                            // The parent compound link is built the same way, but it goes into the
                            // create request and does not switch the upload to a revision.
                            doc.ParentCompoundDocument ??= new DocumentLink();
                            doc.ParentCompoundDocument.DocumentId = int.Parse(processed_value);
                            break;
                        }
                        case FIELD_NAME_PARENT_COMPOUND_DOC_SET:
                        {
                            doc.ParentCompoundDocument ??= new DocumentLink();
                            doc.ParentCompoundDocument.DocumentSetId = int.Parse(processed_value);
                            break;
                        }
                        case FIELD_NAME_NOTE_TITLE:
                        {
                            // Splits on "||", removing at most one space on each side, so "First
                            // || Second||Third" gives three titles. A new note is appended
                            // whenever the index reaches the current count, so titles and texts
                            // fill the same notes whichever field comes first.
                            var titles = Regex.Split(processed_value, @" ?[|]{2} ?");
                            for (var index = 0; index < titles.Length; index++)
                            {
                                if (index == doc.Notes.Count)
                                {
                                    doc.Notes.Add(new DocumentNote());
                                }

                                doc.Notes[index].Title = titles[index];
                            }

                            break;
                        }
                        case FIELD_NAME_NOTE_TEXT:
                        {
                            // Uses the same split as titles. If there are more texts than titles,
                            // the extra notes get text only. Texts are unescaped with
                            // NotesCode.UnescapeText; titles are not.
                            var note_texts = Regex.Split(processed_value, @" ?[|]{2} ?");
                            for (var index = 0; index < note_texts.Length; index++)
                            {
                                if (index == doc.Notes.Count)
                                {
                                    doc.Notes.Add(new DocumentNote());
                                }

                                doc.Notes[index].Text = NotesCode.UnescapeText(note_texts[index]);
                            }

                            break;
                        }
                        case RELATED_DOCUMENT_SETS:
                        {
                            logger.LogInformation("Splitting related document set entries");
                            var document_indexes =
                                processed_value.SplitDocumentIndexesString();
                            // A null split adds no related documents.
                            if (document_indexes is null)
                            {
                                break;
                            }

                            foreach (var document_index in document_indexes)
                            {
                                // Each entry is converted with GetIdFromDocumentIndexString and
                                // resolved to a document ID by the client. The first failed lookup
                                // abandons the whole parse and returns the client's message.
                                var entry = document_index.GetIdFromDocumentIndexString();

                                logger.LogDebug($"Getting related document id for index '{entry}'");
                                var get_result = client.DocumentIdFromIndexString(entry);
                                if (!get_result.Success)
                                {
                                    return new UploadFieldsParserResult
                                    {
                                        Success = false,
                                        ErrorMessage = get_result.ErrorMessage
                                    };
                                }

                                doc.RelatedDocuments.Add(get_result.Value);
                            }

                            break;
                        }
                        default:
                        {
                            // Prefix match ignoring case, so "Document Indexes" itself and typed
                            // names such as "Document Indexes 2" are both read as index lists.
                            // Indexes from several such fields are appended in field order.
                            if (IsDocumentIndexesUploadField(field))
                            {
                                logger.LogInformation($"Extracting indexes from field: {field.Name}");
                                var document_indexes = processed_value.SplitDocumentIndexesString();
                                if (document_indexes is null)
                                {
                                    break;
                                }

                                for (var i = 0; i < document_indexes.Length; i++)
                                {
                                    logger.LogDebug($"Processing index string: {document_indexes[i]}");
                                    var index = document_indexes[i].GetIdFromDocumentIndexString();
                                    logger.LogInformation($"Appending document index: {index}");
                                    doc.Indexes.Add(index);
                                }
                            }
                            else if (IsCreateTaskUploadField(field))
                            {
                                // Reached for names that start with "Create Task" but are not
                                // exactly that name, such as "Create Task 2", since the exact name
                                // has its own case above.
                                logger.LogInformation("Extracting tasks from field: " + field.Name);
                                var create_task_options = processed_value.GetCreateTaskOptionsFromString();

                                if (create_task_options != null && create_task_options.Any())
                                {
                                    create_tasks.AddRange(create_task_options);
                                }
                            }
                            else
                            {
                                // Any other name becomes a FieldValue holding the caption, the
                                // matching definition if there is one, and the value converted by
                                // the field's selected type.
                                logger.LogInformation(
                                    "Parsing " + field.Name + " value as type " + field.SelectedType);
                                var document_field = default(FieldValue);
                                document_field.Caption = field.Name;

                                // The loop stops at the first definition that matches by Name or
                                // DisplayName. If none match, Defintion stays at its default
                                // value.
                                foreach (var def in document_fields)
                                {
                                    if (string.Equals(field.Name, def.Name, StringComparison.CurrentCultureIgnoreCase) ||
                                        string.Equals(field.Name, def.DisplayName,
                                            StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        logger.LogDebug("Located field defintion for upload field: " + field.Name);
                                        document_field.Defintion = def;
                                        break;
                                    }
                                }

                                // Number becomes a long and Date a DateTime; both throw on
                                // unreadable text. Custom keeps the result of
                                // GetIdFromObjectReference. String, Boolean and any unlisted type
                                // keep the text.
                                switch (field.SelectedType)
                                {
                                    case FIELD_TYPE_STRING:
                                    {
                                        document_field.Value = processed_value;
                                        break;
                                    }
                                    case FIELD_TYPE_NUMBER:
                                    {
                                        document_field.Value = long.Parse(processed_value);
                                        break;
                                    }
                                    case FIELD_TYPE_DATE:
                                    {
                                        document_field.Value = DateTime.Parse(processed_value);
                                        break;
                                    }
                                    case FIELD_TYPE_CUSTOM:
                                    {
                                        document_field.Value = processed_value.GetIdFromObjectReference();
                                        break;
                                    }
                                    default:
                                    {
                                        document_field.Value = processed_value;
                                        break;
                                    }
                                }

                                // Added even when no definition matched.
                                doc.Fields.Add(document_field);
                            }

                            break;
                        }
                    }
                }

                // ParentDocument is null when neither Document nor Document Set had a value, which
                // sends UploadDocument to CreateDocument.
                return new UploadFieldsParserResult
                {
                    Success = true,
                    ParentDocument = container_document,
                    CreateInfo = doc,
                    CreateTasks = create_tasks
                };
            }

            /// <summary>
            /// Lower-cases both sides with the current culture, then checks the prefix; "document
            /// indexes extra" matches.
            /// </summary>
            private static bool IsDocumentIndexesUploadField(ITargetField field)
            {
                return field.Name.ToLower().StartsWith(FIELD_NAME_DOCUMENT_INDEXES.ToLower());
            }

            /// <summary>
            /// Uses the same prefix rule for Create Task, so "CREATE TASK 3" matches.
            /// </summary>
            private static bool IsCreateTaskUploadField(ITargetField field)
            {
                return field.Name.ToLower().StartsWith(FIELD_NAME_CREATE_TASK.ToLower());
            }

            #endregion
        }

        #endregion

        
    }
}
