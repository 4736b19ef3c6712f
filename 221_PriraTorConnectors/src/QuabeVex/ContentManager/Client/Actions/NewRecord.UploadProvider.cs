/*
 * Creates a new record in a content-manager service from a local document and describes the upload
 * fields that drive it. GetBuiltinUploadFields declares the fixed fields. BrowseStaticFieldValue
 * lets the user pick a record type. GetCustomUploadFieldsAsync adds the chosen record type's own
 * fields. UploadDocumentAsync maps the filled-in fields onto a Record, posts the file, then posts
 * the record and returns its number and URI as document references. Each service-calling method
 * opens and disposes its own client through the shared connector, and record types travel between
 * methods as a combined name-and-URI string built by ObjectReference.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions.Uploads;
using PriraTor.Connectors.QuabeVex.ContentManager.Common;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions;

internal class NewRecordUploadProvider : IAsyncUploadDocument
{
    /// <summary>
    /// These names are used both to declare the built-in fields and as case labels in
    /// UploadDocumentAsync, so a change to one must keep the two in step or the field is silently
    /// ignored on upload.
    /// </summary>
    private const string CONTAINER = "Container";
    private const string GENERATED_TITLE = "Title (Structured Part)";
    private const string RECORD_TYPE = "Record Type";
    private const string TITLE = "Title";
    private const string FINALISE = "Finalise";
    private const string ASSIGNEE_LOCATION = "AssigneeLoc";
    private const string SECURITY_CAVEAT = "Security Caveat";
    private const string SECURITY_LEVEL = "Security Level";

    /// <summary>
    /// Used only to create a service client per call; no client is kept between calls.
    /// </summary>
    private readonly Connector _connector;

    public NewRecordUploadProvider(Connector connector)
    {
        _connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    /// <inheritdoc />
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        try
        {
            // Only Record Type has a browser; any other field name returns Success and leaves
            // field_value unchanged.
            if (field_name == RECORD_TYPE)
            {
                using var client = _connector.CreateServiceClient(context, connection_settings);

                // Blocks on the async call because this interface method is synchronous.
                var result = client.GetRecordTypesAsync().GetAwaiter().GetResult();
                var items = result.Results.ToArray();

                var names = items
                    .Select(i => i.Name.Value)
                    .ToArray();

                // names is built from items in the same order, so a selected index maps straight
                // back to its item; if the form does not return Success, field_value keeps its old
                // value and the method still returns Success.
                if (context.GetService<IFormTools>().ShowChooseFromListForm("Record Types", "Select a record type",
                        names, [], false, out var selections, owner_window_handle: context.OwnerWindowHandle) == ActionResult.Success)
                {
                    // Only the first selected index is used.
                    var selected_item = items[selections.First()];
                    var obj = new ObjectReference(selected_item.Name.Value, selected_item.Uri);
                    // Storing both name and URI lets later parsing prefer the URI over the display
                    // name.
                    field_value = obj.ToNameAndUriString();
                }
            }

            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, while the user sees only its message.
            context.Logger.LogError(ex, $"{ex}");
            context.LogUserErrorMessage($"Browse field failed. Error = {ex.Message}");

            return ActionResult.Failed;
        }
    }

    /// <inheritdoc />
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        // Record Type defaults to "Document", so an upload can still resolve a type by name when
        // the user never browses.
        upload_field_set.AddField(TITLE, "", false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.Yes);
        upload_field_set.AddField(GENERATED_TITLE, "", false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.Not);
        upload_field_set.AddField(RECORD_TYPE, "Document", true, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.YesWithoutDefault, true);
        upload_field_set.AddField(CONTAINER, "", false, UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number", 0, 0, ValueRequiredTypes.Not, true);
        upload_field_set.AddField(FINALISE, "", false, UploadFieldTypes.BOOLEAN_FIELD_TYPES, "Boolean", 0, 0, ValueRequiredTypes.Not);
        upload_field_set.AddField(ASSIGNEE_LOCATION, "", false, UploadFieldTypes.LOCATION_TYPES, "Location", 0, 0, ValueRequiredTypes.Not);
        upload_field_set.AddField(SECURITY_CAVEAT, string.Empty, false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.Not);
        upload_field_set.AddField(SECURITY_LEVEL, string.Empty, false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.Not);

        // Lets users add fields beyond the eight built-ins, of any field type.
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        upload_field_set.AvailableFieldTypes = UploadFieldTypes.ALL_FIELD_TYPES;

        return ActionResult.Success;
    }

    /// <inheritdoc />
    public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        try
        {
            using var client = _connector.CreateServiceClient(context, connection_settings);

            // An empty value means no record type has been chosen yet, and custom fields cannot be
            // looked up without one.
            var record_type_path = current_field_set.BuiltinFields[RECORD_TYPE].Value;

            if (string.IsNullOrEmpty(record_type_path))
            {
                context.LogUserErrorMessage("A valid record type is required to get custom fields");

                return ActionResult.Failed;
            }

            // Reduces the stored name-and-URI string to the single identifier the field-definition
            // lookup is given.
            var record_type = ObjectReference.Parse(record_type_path).GetUriOrName();
            var custom_field_definitions = await client.GetAllFieldDefinitionsForRecordTypeAsync(record_type).ConfigureAwait(false);

            foreach (var field_definition in custom_field_definitions)
            {
                // Fields already present are skipped, so repeated calls neither duplicate entries
                // nor replace existing definitions.
                if (!custom_fields.Contains(field_definition.Name.Value))
                {
                    // Maps the service's field format to an upload data type; Currency and Decimal
                    // both become "Decimal", Object becomes "Record Number", and any other format
                    // falls back to "String".
                    var data_type = field_definition.Format.Value switch
                    {
                        UserFieldFormats.Boolean => "Boolean",
                        UserFieldFormats.Number => "Integer",
                        UserFieldFormats.BigNumber => "Long",
                        UserFieldFormats.Currency => "Decimal",
                        UserFieldFormats.Decimal => "Decimal",
                        UserFieldFormats.Date => "Date",
                        UserFieldFormats.Datetime => "DateTime",
                        UserFieldFormats.Object => "Record Number",
                        _ => "String"
                    };

                    // A definition without a Length is added with a length of 0.
                    custom_fields.AddField(field_definition.Name.Value, string.Empty, false, UploadFieldTypes.CUSTOM_FIELD_TYPES, data_type, 0, field_definition.Length?.Value ?? 0, ValueRequiredTypes.Not);
                }
            }

            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            context.Logger.LogError(ex, $"{ex}");
            context.LogUserErrorMessage($"Get custom fields failed. Error = {ex.Message}");

            return ActionResult.Failed;
        }
    }

    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // No extra settings are defined; returning true reports success.
        return true;
    }

    /// <inheritdoc />
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
    {
        try
        {
            using var client = _connector.CreateServiceClient(context, connection_settings);

            // Returns null for ignored fields, so the Finalise check below treats an ignored field
            // the same as an empty one.
            string GetBuiltInFieldValue(string field_name) => upload_field_set.BuiltinFields[field_name].IsIgnored ? null : upload_field_set.BuiltinFields[field_name].Value;

            var record = new Record();

            // The builder wraps this same record, so security settings it applies through the
            // client land on the object that is posted later.
            var record_builder = new RecordBuilder(record, client, context.Logger);

            foreach (var upload_field in upload_field_set.BuiltinFields)
            {
                // Ignored or empty fields are skipped, so a field's default value only takes
                // effect when it is actually filled in.
                if (upload_field.IsIgnored || string.IsNullOrEmpty(upload_field.Value))
                {
                    continue;
                }

                context.Logger.LogInformation($"Setting '{upload_field.Name}' = '{upload_field.Value}'");

                switch (upload_field.Name)
                {
                    case TITLE:
                    {
                        record.Title = upload_field.Value;

                        break;
                    }

                    case GENERATED_TITLE:
                    {
                        record.GeneratedTitle = upload_field.Value;

                        break;
                    }

                    case RECORD_TYPE:
                    {
                        // A record type that cannot be found aborts the whole upload before any
                        // file is sent.
                        var (result, reference) = ResolveRecordTypeField(context, client, upload_field);

                        if (result != ActionResult.Success)
                        {
                            return result;
                        }

                        record.RecordType = reference;

                        break;
                    }

                    case CONTAINER:
                    {
                        // The container is resolved to an existing record; every resolution error
                        // is shown to the user before failing.
                        var result = await new UploadHelper(context.Logger, client)
                            .ResolveRecordField(upload_field, new GetRecordOptions(), cancellation_token).ConfigureAwait(false);

                        if (result.IsSuccess)
                        {
                            record.Container = result.Value.ToRef();
                        }
                        else
                        {
                            foreach (var error in result.Errors)
                            {
                                context.LogUserErrorMessage(error.Message);
                            }

                            return ActionResult.Failed;
                        }

                        break;
                    }

                    case ASSIGNEE_LOCATION:
                    {
                        if (string.IsNullOrEmpty(upload_field.Value))
                        {
                            continue;
                        }

                        // Only the parsed URI is sent as the new assignee location.
                        var location = LocationReference.Parse(upload_field.Value);

                        context.Logger.LogDebug("Setting Assignee = {Reference}", location);
                        record.SetAssignee = new SetAssignee
                        {
                            AssigneeType = AssigneeType.Location,
                            NewAssignee = new LocationRef
                            {
                                Uri = location.Uri.Value
                            }
                        };

                        break;
                    }

                    case SECURITY_CAVEAT:
                    {
                        // Several caveats share one value, separated by "|||"; for example "A |||
                        // B |||" becomes ["A", "B"] after trimming and dropping empty pieces.
                        var field_value = upload_field.Value?.Split(["|||"], StringSplitOptions.None)
                            .Select(s => s.Trim())
                            .Where(s => !string.IsNullOrEmpty(s))
                            .ToArray();

                        // When every piece is blank, continue moves on to the next field without
                        // setting caveats.
                        if (field_value?.Length == 0)
                        {
                            continue;
                        }

                        record_builder.SetSecurityCaveatsByName(field_value);

                        break;
                    }

                    case SECURITY_LEVEL:
                    {
                        record_builder.SetSecurityLevelByName(upload_field.Value);

                        break;
                    }
                }
            }

            context.Logger.LogInformation("Parsing custom fields");

            // Runs after the loop because parsing uses record.RecordType, which is only set once
            // the Record Type field has been processed; if that field was skipped, the record type
            // passed here is null.
            record.Fields = UploadHelper.ParseCustomFields(context.Logger, client, record.RecordType, upload_field_set.CustomFields);

            // Finalise has no case in the switch above; it is handled here, and only a value that
            // converts to true marks the record as final.
            if (!string.IsNullOrEmpty(GetBuiltInFieldValue(FINALISE)))
            {
                var field_value = GetBuiltInFieldValue(FINALISE);

                if (StringConverter.ConvertToBoolean(field_value))
                {
                    context.Logger.LogInformation("Setting as final");
                    record.SetAsFinal = new SetAsFinal();
                }
            }

            context.Logger.LogInformation($"Opening file stream '{document_path}'");
            // The file is posted first, and the server-side path it returns is put on the record
            // so the record post can refer to the uploaded content.
            using var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read, FileShare.Read);

            context.Logger.LogInformation("Uploading file: FileSize={Length}", file_stream.Length);
            var document_response = await client.PostFileAsync(file_stream, Path.GetFileName(document_path), cancellation_token).ConfigureAwait(false);
            record.FilePath = document_response.FilePath;

            context.Logger.LogInformation("Creating new record: TrimPath={FilePath}", document_response.FilePath);
            var record_response = await client.PostRecordAsync(record, cancellation_token).ConfigureAwait(false);

            // Success means the error list is null or empty; the created record is read from the
            // first result.
            if (record_response.UpdateErrorResults == null || !record_response.UpdateErrorResults.Any())
            {
                context.Logger.LogInformation("Create record was successful");
                var created_record = record_response.Results[0];
                var record_number = created_record.Number?.Value;
                var record_uri = created_record.Uri.ToString();

                // The record number is recorded as an exported reference and the URI as an
                // internal one.
                document_references.Add("RecordNumber", "Record Number", record_number, record_number, record_number, DocumentReferenceTypes.Exported);
                document_references.Add("Uri", "Record URI", record_uri.ToString(), record_uri.ToString(), record_uri.ToString(), DocumentReferenceTypes.Internal);

                return ActionResult.Success;
            }

            // Failure reports each service error with its code, then falls through to the Failed
            // return at the end of the method.
            context.Logger.LogWarning("Create record failed");

            context.LogUserErrorMessage("Create record failed");

            record_response.UpdateErrorResults.ForEach(e =>
            {
                context.Logger.LogWarning($"[{e.ErrorCode}] {e.Message}");
                context.LogUserErrorMessage($"[{e.ErrorCode}] {e.Message}");
            });
        }
        catch (ServiceStack.WebServiceException ex)
        {
            context.Logger.LogWarning(ex.ErrorMessage);
            context.LogUserErrorMessage($"Create record failed, Error={ex.ErrorMessage}");

            return ActionResult.Failed;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning("Create record failed. Error={ex}", ex);
            context.LogUserErrorMessage($"Create record failed, Error={ex.Message}");

            return ActionResult.Failed;
        }

        return ActionResult.Failed;
    }

    /// <summary>
    /// Looks up a record type by the URI or name taken from the field value; zero results fail with
    /// a user message, otherwise only the URI of the first match is kept in the returned reference.
    /// </summary>
    private static (ActionResult Result, RecordTypeRef RecordTypeRef) ResolveRecordTypeField(IContext context, TrimClient client, ITargetField upload_field)
    {
        var record_type_uri = ObjectReference.Parse(upload_field.Value).GetUriOrName();
        var response = client.GetRecordTypeByUriOrName(record_type_uri).GetAwaiter().GetResult();

        if (response.TotalResults == 0)
        {
            context.Logger.LogWarning($"Could not find record type '{record_type_uri}'");
            context.LogUserErrorMessage($"Could not find record type '{record_type_uri}'.");

            return (ActionResult.Failed, null);
        }

        return (ActionResult.Success, new RecordTypeRef
        {
            Uri = response.Results.First().Uri
        });
    }
}
