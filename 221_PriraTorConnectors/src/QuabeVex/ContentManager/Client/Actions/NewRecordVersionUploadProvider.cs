/*
 * Adds a new revision to an existing record from an uploaded file. GetBuiltinUploadFields offers a
 * required Record field and optional Comments and Finalise fields, and UploadDocumentAsync reads
 * them back at upload time. That method resolves the target record through UploadHelper and builds
 * a Record request that carries the existing Uri with makeNewRevision set. It copies comments,
 * parsed custom fields and the final flag onto that request, streams the file with PostFileAsync,
 * then posts the request with the returned FilePath. On success it reports the record number and
 * URI as document references; errors are shown to the user and returned as ActionResult.Failed,
 * not thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions.Uploads;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions
{
    internal class NewRecordVersionUploadProvider : IAsyncUploadDocument
    {
        /// <summary>
        /// These names are declared by GetBuiltinUploadFields and used again as BuiltinFields keys
        /// in UploadDocumentAsync, so renaming one side alone breaks the lookup.
        /// </summary>
        private const string RECORD = "Record";
        private const string COMMENTS = "Comments";
        private const string FINALISE = "Finalise";

        /// <summary>
        /// Creates the TrimClient used by each upload; that client is disposed when
        /// UploadDocumentAsync finishes.
        /// </summary>
        private readonly Connector _connector;

        public NewRecordVersionUploadProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// No static values are browsed; field_value is left as given and success is reported.
        /// </summary>
        public ActionResult
            BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings,
                IFieldSet current_field_set, string field_name, ref string field_value)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Record is marked required and takes any record identifier type, while Comments and
        /// Finalise are optional string and boolean fields.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // 'Record' field
            upload_field_set.AddField(RECORD, "", true, UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number"
                , 0, 0, ValueRequiredTypes.Required);

            // 'Comments' field
            upload_field_set.AddField(COMMENTS, "", false, UploadFieldTypes.STRING_FIELD_TYPES, "String");

            // 'Finalise' field
            upload_field_set.AddField(FINALISE, "", false, UploadFieldTypes.BOOLEAN_FIELD_TYPES, "Boolean");

            // Arbitrary names let users add custom fields by name; UploadHelper.ParseCustomFields
            // later resolves them against the record's type.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            // The selectable types are the custom field types followed by the record identifier
            // types, which are the same types the Record field accepts.
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CUSTOM_FIELD_TYPES
                .Concat(UploadFieldTypes.RECORD_IDENTIFIER_TYPES).ToList();

            return ActionResult.Success;
        }

        /// <summary>
        /// Custom fields are not listed from the service, so NotSupported is returned.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.NotSupported);
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, IDocumentInfo document_info,
            CancellationToken cancellation_token)
        {
            // Any exception below, including file and service errors, reaches the catch block and
            // becomes Failed instead of propagating.
            try
            {
                using TrimClient client = _connector.CreateServiceClient(context, connection_settings);

                // -------------------------------------------------------------
                // Get record and validate
                // -------------------------------------------------------------
                var uploadHelper = new UploadHelper(context.Logger, client);
                // The Record field is looked up by the same constant that GetBuiltinUploadFields
                // declared.
                var recordField = upload_field_set.BuiltinFields[RECORD];
                var recordResult = await uploadHelper.GetTargetRecord(recordField, cancellation_token)
                    .ConfigureAwait(false);
                // When the record cannot be resolved, every error reason is shown to the user and
                // nothing is uploaded.
                if (recordResult.IsFailed)
                {
                    foreach (var reason in recordResult.Errors)
                    {
                        context.LogUserErrorMessage(reason.Message);
                    }

                    return ActionResult.Failed;
                }

                var record = recordResult.Value;
                var recordUri = record.Uri;
                
                // -------------------------------------------------------------
                // 1. Create empty version request
                // -------------------------------------------------------------
                var version_request = new HP.HPTRIM.ServiceModel.Record();
                // The Uri points at the existing record, and makeNewRevision below asks for a
                // revision of it rather than a new record.
                version_request.Uri = recordUri; // existing record to version

                // -------------------------------------------------------------
                // Apply metadata from Upload Fields
                // -------------------------------------------------------------
                version_request.makeNewRevision = true;

                var fields = upload_field_set.BuiltinFields;
                // Only Comments is copied in this loop. Record was already used by GetTargetRecord
                // and Finalise is read through FieldValue below, so other entries, like ignored
                // ones, pass through unchanged.
                foreach (var field in fields)
                {
                    if (field.IsIgnored)
                    {
                        continue;
                    }

                    if (field.Name == COMMENTS)
                    {
                        context.Logger.LogInformation($"Setting 'Comments' = '{field.Value}'");
                        version_request.comments = field.Value;
                        continue;
                    }
                }

                // Parse the valid custom fields
                context.Logger.LogInformation("Parsing custom fields");
                // Custom fields are parsed against the existing record's RecordType, because the
                // revision stays on that record.
                version_request.Fields =
                    UploadHelper.ParseCustomFields(context.Logger, client, record.RecordType, upload_field_set.CustomFields);

                // Returns null for an ignored field, so an ignored Finalise counts as not set.
                string FieldValue(string field_name)
                {
                    if (upload_field_set.BuiltinFields[field_name].IsIgnored)
                    {
                        return null;
                    }

                    return upload_field_set.BuiltinFields[field_name].Value;
                }

                var final = FieldValue(FINALISE);
                // A null or empty value skips conversion. A Finalise value that StringConverter
                // reads as true attaches an empty SetAsFinal to the request; any other value
                // leaves it unset.
                if (!string.IsNullOrEmpty(final) && StringConverter.ConvertToBoolean(final))
                {
                    context.Logger.LogInformation("Setting as final");
                    version_request.SetAsFinal = new SetAsFinal();
                }

                // -------------------------------------------------------------
                // 2. Open the file stream
                // -------------------------------------------------------------
                context.Logger.LogInformation("Opening file stream '{Path}'", document_path);
                // FileShare.Read lets other readers open the document during the upload, and the
                // stream stays open until the version request has completed or failed.
                using (var stream = new FileStream(
                           document_path,
                           FileMode.Open,
                           FileAccess.Read,
                           FileShare.Read)
                      )
                {
                    context.Logger.LogInformation("Uploading file: FileSize={Length}", stream.Length);

                    // upload file to TRIM workspace (returns temporary TrimPath)
                    var uploadResponse = await client.PostFileAsync(
                        stream,
                        Path.GetFileName(document_path),
                        cancellation_token
                    ).ConfigureAwait(false);

                    // attach the workspace file
                    version_request.FilePath = uploadResponse.FilePath;

                    // -------------------------------------------------------------
                    // 3. Create new version of the record
                    // -------------------------------------------------------------
                    context.Logger.LogInformation("Creating new version of record: Uri={Uri} TrimPath={FilePath}",
                        recordUri, uploadResponse.FilePath);

                    // Must follow PostFileAsync, because the request refers to the uploaded
                    // content only through the FilePath set above.
                    var createResponse = await client.PostRecordAsync(version_request, cancellation_token)
                        .ConfigureAwait(false);

                    // A null or empty UpdateErrorResults is treated as success.
                    if (createResponse.UpdateErrorResults == null || !createResponse.UpdateErrorResults.Any())
                    {
                        context.Logger.LogInformation("Create new version was successful");
                        // The first entry in Results is read as the new revision's record; if that
                        // read throws, the catch below reports a failure.
                        var newRecord = createResponse.Results[0];
                        
                        // Add Record Number
                        if (newRecord.Number != null && newRecord.Number.Value != null)
                        {
                            string recordNumber = newRecord.Number.Value;
                            // The record number is added only when the response includes one, and
                            // the same string fills the value, display and link slots.
                            document_references.Add("RecordNumber", "Record Number",
                                recordNumber, recordNumber, recordNumber, DocumentReferenceTypes.Record);
                        }
                        
                        // Add Record URI
                        document_references.Add("Uri", "Record URI",
                            recordUri.ToString(), recordUri.ToString(), recordUri.ToString(), DocumentReferenceTypes.Link);
                        
                        return ActionResult.Success;
                    }
                    else
                    {
                        context.Logger.LogWarning("Create new version failed");
                        context.LogUserErrorMessage("Create new version failed");
                        // Each error is written to the log and to the user messages in the form
                        // "[code] message".
                        createResponse.UpdateErrorResults.ForEach(e =>
                        {
                            context.Logger.LogWarning("[{Code}] {Message}", e.ErrorCode, e.Message);
                            context.LogUserErrorMessage("[" + e.ErrorCode + "] " + e.Message);
                        });
                        return ActionResult.Failed;
                    }
                }
            }
            catch (Exception e)
            {
                // The full exception text is logged, but the user sees only its Message.
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage("Create record version failed, Error=" + e.Message);
                return ActionResult.Failed;
            }
        }
    }
}
