/*
 * Creates a new record in a records service from an uploaded document. The builtin upload fields
 * are declared first, and the custom fields come from the chosen record type. At upload time, each
 * field value is copied onto an in-memory Record, the file is posted, and then the record is
 * posted with the returned file path. The new record's number and URI are added as document
 * references. Every action creates its own service client from the connector and disposes it
 * before returning, so no client state is shared between calls. Custom field discovery reads the
 * Record Type value, so that field has to be set before custom fields are requested.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using ServiceStack;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Common;
using PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions
{
    /// <summary>
    /// Implements the SDK upload action contract. The host calls it to describe the upload fields,
    /// to list the custom fields and to upload each document.
    /// </summary>
    class NewRecordUploadProvider : Sdk.Service.Actions.IUpload
    {
        /// <summary>
        /// These names are matched by string against the field names in the upload switch and in
        /// GetUploadFieldValue, so renaming one here changes which incoming field the switch
        /// handles.
        /// </summary>
        private const string CONTAINER = "Container";
        private const string GENERATED_TITLE = "Title (Structured Part)";
        private const string RECORD_TYPE = "Record Type";
        private const string TITLE = "Title";
        private const string FINALISE = "Finalise";
        private const string ASSIGNEE_LOCATION = "AssigneeLoc";
        private const string SECURITY_CAVEAT = "Security Caveat";
        private const string SECURITY_LEVEL = "Security Level";

        private readonly Connector _connector;

        /// <summary>
        /// Keeps the connector, which is the only source of service clients for every action in
        /// this provider.
        /// </summary>
        public NewRecordUploadProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Declares no extra settings and reports success unconditionally.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, Sdk.Service.Actions.Upload.IFieldSetDefinition upload_field_set,
            CancellationToken cancellation_token)
        {
            // Title must be non-empty, while the structured-part title is optional; both are plain
            // strings copied onto the record.
            upload_field_set.AddField(TITLE, string.Empty, isIgnored: false, UploadFieldTypes.STRING_FIELD_TYPES, "String", valueRequired: Sdk.Service.Actions.Upload.ValueRequiredTypes.RequireNotEmpty);
            upload_field_set.AddField(GENERATED_TITLE, string.Empty, isIgnored: false, UploadFieldTypes.STRING_FIELD_TYPES, "String", valueRequired: Sdk.Service.Actions.Upload.ValueRequiredTypes.None);
            // Record Type starts enabled with the default "Document", so the upload loop sets the
            // record type unless the field is ignored.
            upload_field_set.AddField(RECORD_TYPE, "Document", isIgnored: false, UploadFieldTypes.STRING_FIELD_TYPES, "String", valueRequired: Sdk.Service.Actions.Upload.ValueRequiredTypes.RequireNotNull);
            // Container takes a record identifier, which is resolved to an existing record during
            // upload rather than used as text.
            upload_field_set.AddField(CONTAINER, string.Empty, isIgnored: false, UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number", valueRequired: Sdk.Service.Actions.Upload.ValueRequiredTypes.None);
            // Finalise has no case in the upload switch; it is read separately after the loop
            // through GetUploadFieldValue.
            upload_field_set.AddField(FINALISE, string.Empty, isIgnored: false, UploadFieldTypes.BOOLEAN_FIELD_TYPES, "Boolean");
            upload_field_set.AddField(ASSIGNEE_LOCATION, string.Empty, isIgnored: false, UploadFieldTypes.LOCATION_TYPES, "Location");
            upload_field_set.AddField(SECURITY_CAVEAT, string.Empty, isIgnored: false, UploadFieldTypes.STRING_FIELD_TYPES, "String");
            upload_field_set.AddField(SECURITY_LEVEL, string.Empty, isIgnored: false, UploadFieldTypes.STRING_FIELD_TYPES, "String");

            // Lets users map to field names that are not declared here, with any field type, so
            // the custom fields listed later are not the only ones accepted.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.ALL_FIELD_TYPES;

            return Task.FromResult(new ActionResult(StatusCodes.OK));
        }

        /// <summary>
        /// Adds the field definitions of the selected record type as custom fields. It depends on
        /// the Record Type value already chosen in the current field set.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings,
            Sdk.Service.Actions.Upload.IFieldSet current_field_set, Sdk.Service.Actions.Upload.ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                using (var client = _connector.CreateServiceClient(context, connection_settings))
                {
                    // The indexer looks the field up by name; an empty value stops the call before
                    // any service request is made.
                    var record_type = current_field_set.BuiltinFields[RECORD_TYPE].Value;
                    if (string.IsNullOrEmpty(record_type))
                    {
                        return new ActionResult(StatusCodes.Error, "A valid record type is required to get custom fields");
                    }
                    // The field value may hold either a URI or a name, and the parsed reference
                    // supplies whichever one the service lookup expects.
                    var object_ref = ObjectReference.Parse(record_type);
                    var uri_or_name = object_ref.GetUriOrName();

                    var field_definitions = await client.GetAllFieldDefinitionsForRecordTypeAsync(uri_or_name, whichGroups: null, cancellation_token).ConfigureAwait(false);
                    foreach (var field_definition in field_definitions)
                    {
                        // Skips names that are already present, so calling this again for the same
                        // record type does not add duplicates.
                        if (!custom_fields.Contains(field_definition.Name.Value))
                        {
                            var field_type = GetFieldType(field_definition);
                            // A definition without a length is reported with length 0.
                            int field_length = field_definition.Length?.Value ?? 0;

                            custom_fields.AddField(
                                field_definition.Name.Value,
                                string.Empty,
                                isIgnored: false,
                                UploadFieldTypes.CUSTOM_FIELD_TYPES,
                                FieldType: field_type,
                                valueRequired: Sdk.Service.Actions.Upload.ValueRequiredTypes.None,
                                FieldLength: field_length
                            );
                        }
                    }
                    return new ActionResult(StatusCodes.OK);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a client that cannot be created, is logged in full and
                // turned into an error result instead of being thrown.
                context.Logger.LogError(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, "Get custom fields failed. Error = " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the record from the field values, uploads the file, creates the record and
        /// reports its references. Any failed lookup returns early, before the file is read or
        /// posted.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, Sdk.Service.Actions.Upload.IFieldSet upload_field_set,
            string document_path, string index_file_path, Sdk.Core.IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                using (var client = _connector.CreateServiceClient(context, connection_settings))
                {
                    var record = new Record();
                    // RecordBuilder wraps the same record instance, so the security settings it
                    // applies end up on the record that is posted.
                    var record_builder = new RecordBuilder(record, client, context.Logger);

                    // Record Type is resolved inside this loop, and record.RecordType is read
                    // after the loop for custom field parsing. If Record Type is ignored or empty,
                    // the custom fields are parsed with a null record type.
                    foreach (var upload_field in upload_field_set.BuiltinFields)
                    {
                        // Ignored fields and empty values are skipped entirely, so no field is
                        // ever cleared on the record.
                        if (!upload_field.IsIgnored && !string.IsNullOrEmpty(upload_field.Value))
                        {
                            context.Logger.LogInformation($"Setting '{upload_field.Name}' = '{upload_field.Value}'");

                            switch (upload_field.Name)
                            {
                                case TITLE:
                                    record.Title = upload_field.Value;
                                    break;
                                case GENERATED_TITLE:
                                    record.GeneratedTitle = upload_field.Value;
                                    break;
                                case RECORD_TYPE:
                                    // A record type that cannot be found returns its error result
                                    // straight away and ends the upload.
                                    var (result_1, record_type) = await ResolveRecordTypeField(context, client, upload_field, cancellation_token).ConfigureAwait(false);
                                    if (result_1.Status != StatusCodes.OK)
                                    {
                                        return result_1;
                                    }
                                    record.RecordType = record_type;
                                    break;
                                case CONTAINER:
                                    var uploadHelper = new UploadHelper(context.Logger, client);
                                    // The container must resolve to an existing record; if it does
                                    // not, every resolver error message is returned and nothing is
                                    // uploaded.
                                    var result_2 = await uploadHelper.ResolveRecordField(upload_field, new GetRecordOptions(), cancellation_token).ConfigureAwait(false);
                                    if (result_2.IsSuccess)
                                    {
                                        record.Container = result_2.Value.ToRef();
                                    }
                                    else
                                    {
                                        return new ActionResult(StatusCodes.Error, result_2.Errors.Select(x => x.Message)); ;
                                    }
                                    break;
                                case ASSIGNEE_LOCATION:
                                    if (string.IsNullOrEmpty(upload_field.Value))
                                        break;

                                    // Only the URI of the parsed location reference is sent as the
                                    // new assignee.
                                    var location_ref = LocationReference.Parse(upload_field.Value);
                                    context.Logger.LogDebug("Setting Assignee = {Reference}", location_ref);
                                    record.SetAssignee = new SetAssignee
                                    {
                                        AssigneeType = AssigneeType.Location,
                                        NewAssignee = new LocationRef
                                        {
                                            Uri = location_ref.Uri.Value
                                        }
                                    };
                                    break;
                                case SECURITY_CAVEAT:
                                    // Several caveats are separated by "|||". For example, "Secret
                                    // ||| Legal|||" splits into "Secret ", " Legal" and "", then
                                    // is trimmed and filtered to ["Secret", "Legal"].
                                    var caveat_values = upload_field.Value?
                                        .Split(["|||"], StringSplitOptions.None)
                                        .Select(s => s.Trim())
                                        .Where(s => !string.IsNullOrEmpty(s))
                                        .ToArray();
                                    // A value made only of separators and spaces leaves no
                                    // caveats, so none are set.
                                    if (caveat_values.Length == 0)
                                        break;
                                    record_builder.SetSecurityCaveatsByName(caveat_values);
                                    break;
                                case SECURITY_LEVEL:
                                    // The security level is passed by name, and the builder
                                    // resolves it.
                                    record_builder.SetSecurityLevelByName(upload_field.Value);
                                    break;
                            }
                        }
                    }

                    context.Logger.LogInformation("Parsing custom fields");
                    // Custom field values are converted using the resolved record type, which is
                    // why this step follows the builtin loop.
                    record.Fields = await UploadHelper.ParseCustomFieldsAsync(context.Logger, client, record.RecordType, upload_field_set.CustomFields, cancellation_token).ConfigureAwait(false);

                    // The local function returns null when Finalise is ignored, so an ignored or
                    // empty Finalise never marks the record as final.
                    var finalise = GetUploadFieldValue(FINALISE);
                    if (!string.IsNullOrEmpty(finalise) && finalise.ConvertToBoolean())
                    {
                        context.Logger.LogInformation("Setting as final");
                        record.SetAsFinal = new SetAsFinal();
                    }

                    context.Logger.LogInformation($"Opening file stream '{document_path}'");
                    // The file is opened read-only and shared for reading, and only after every
                    // field lookup has succeeded.
                    using (var stream = new FileStream(document_path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        context.Logger.LogInformation("Uploading file: FileSize={Length}", stream.Length);

                        // The file is posted first; the service returns a path, and the record
                        // refers to the file through that path when it is created.
                        var post_file_response = await client.PostFileAsync(stream, Path.GetFileName(document_path), cancellation_token).ConfigureAwait(false);

                        record.FilePath = post_file_response.FilePath;

                        context.Logger.LogInformation("Creating new record: TrimPath={FilePath}", post_file_response.FilePath);

                        var post_record_response = await client.PostRecordAsync(record, cancellation_token).ConfigureAwait(false);
                        // A non-empty error list means the record was not created, and each entry
                        // is logged and returned as "[code] message".
                        if (post_record_response.UpdateErrorResults != null && post_record_response.UpdateErrorResults.Any())
                        {
                            context.Logger.LogWarning("Create record failed");

                            post_record_response.UpdateErrorResults.ForEach(e => context.Logger.LogWarning($"[{e.ErrorCode}] {e.Message}"));

                            return new ActionResult(StatusCodes.Error, post_record_response.UpdateErrorResults.Select(error => $"[{error.ErrorCode}] {error.Message}"));
                        }
                        else
                        {
                            context.Logger.LogInformation("Create record was successful");

                            // One record is posted, so only the first result is read for the
                            // number and URI.
                            var result = post_record_response.Results[0];

                            var record_number = result.Number?.Value;
                            var uri = result.Uri.ToString();
                            // The record number is added as the primary reference and the URI as
                            // the secondary one; the number may be null if the result carries
                            // none.
                            document_references.Add("RecordNumber", "Record Number", record_number, record_number, record_number, Sdk.Core.DocumentReferenceTypes.Primary);
                            document_references.Add("Uri", "Record URI", uri, uri, uri, Sdk.Core.DocumentReferenceTypes.Secondary);

                            return new ActionResult(StatusCodes.OK);
                        }
                    }
                }
            }
            catch (ServiceStack.WebServiceException ex)
            {
                context.Logger.LogWarning(ex.ErrorMessage);
                return new ActionResult(StatusCodes.Error, $"Create record failed, Error={ex.ErrorMessage}");
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning("Create record failed. Error={ex}", ex);
                return new ActionResult(StatusCodes.Error, $"Create record failed, Error={ex.Message}");
            }


            // Reads a builtin field through the upload_field_set captured from the enclosing
            // method, returning null when the field is ignored.
            string GetUploadFieldValue(string field_name)
            {
                if (!upload_field_set.BuiltinFields[field_name].IsIgnored)
                {
                    return upload_field_set.BuiltinFields[field_name].Value;
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up the record type by URI or name and pairs the outcome with a reference. When
        /// nothing is found, the result is an error with a null reference; otherwise the reference
        /// carries the URI of the first match.
        /// </summary>
        private static async Task<(ActionResult, RecordTypeRef)> ResolveRecordTypeField(IContext context, TrimClient client, Sdk.Service.Actions.Upload.ITargetField upload_field, CancellationToken cancellation_token)
        {
            var object_ref = ObjectReference.Parse(upload_field.Value);
            var uri_or_name = object_ref.GetUriOrName();
            var response = await client.GetRecordTypeByUriOrName(uri_or_name, cancellation_token).ConfigureAwait(false);
            if (response.TotalResults == 0)
            {
                context.Logger.LogWarning($"Could not find record type '{uri_or_name}'");
                return (new ActionResult(StatusCodes.Error, $"Could not find record type '{uri_or_name}'."), null);
            }
            return (new ActionResult(StatusCodes.OK), new RecordTypeRef { Uri = response.Results.First().Uri });
        }


        /// <summary>
        /// Converts the service's user field format into the field type names used by the upload
        /// fields. CurrencyFloat and Float both become Decimal, and any format not listed becomes
        /// String.
        /// </summary>
        private static string GetFieldType(FieldDefinition field_definition)
        {
            switch (field_definition.Format.Value)
            {
                case UserFieldFormats.YesNo:
                    return "Boolean";
                case UserFieldFormats.Integer:
                    return "Integer";
                case UserFieldFormats.CurrencyLong:
                    return "Long";
                case UserFieldFormats.CurrencyFloat:
                    return "Decimal";
                case UserFieldFormats.Float:
                    return "Decimal";
                case UserFieldFormats.Date:
                    return "Date";
                case UserFieldFormats.DateTime:
                    return "DateTime";
                case UserFieldFormats.TrimRecord:
                    return "Record Number";
                default:
                    return "String";
            }
        }
    }
}
