/*
 * Updates the metadata of an existing record rather than storing a new document. The built-in
 * fields ask for a required record identifier, optional undo-checkout flag and comments, and a
 * finalise flag, and the user may also add arbitrary custom fields. UploadDocumentAsync finds the
 * target record through UploadHelper and builds a sparse Record that carries only the URI and the
 * requested changes. It posts that record and, on success, adds the record number and URI to the
 * document references. Lookup failures, server-side update errors and exceptions are all returned
 * as ActionError results.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads;
using PriraTor.Connectors.Shared.Core;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions
{
    /// <summary>
    /// Creates no record itself; each upload needs an existing record, resolved from the Record
    /// field.
    /// </summary>
    internal class UpdateRecordMetadataUploadProvider : IUpload
    {
        // Field configuration
        private const string RECORD = "Record";
        /// <summary>
        /// Each constant is both the display name of a built-in field and the key used to read it
        /// from BuiltinFields, so renaming one changes both.
        /// </summary>
        private const string FINALISE = "Finalise";
        private const string UNDO_CHECKOUT = "Undo Checkout";
        private const string UNDO_CHECKOUT_COMMENTS = "Undo Checkout Comments";


        // TRIM Connector
        private readonly Connector _connector;


        // Constructor
        public UpdateRecordMetadataUploadProvider(Connector connector)
        {
            // Validate
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }


        // Init settings provided by this action handler
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Declares no extra settings; everything this action needs comes from the upload
            // fields.
            return true;
        }


        // Init built-in upload fields
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // The Record field is the only built-in field marked Always required, and it accepts
            // either a record number or a record URI.
            upload_field_set.AddField(RECORD, "", true, UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number", required: ValueRequiredTypes.Always);
            upload_field_set.AddField(UNDO_CHECKOUT, "", false, UploadFieldTypes.BOOLEAN_FIELD_TYPES, "Boolean");
            upload_field_set.AddField(UNDO_CHECKOUT_COMMENTS, "", false, UploadFieldTypes.STRING_FIELD_TYPES, "String");
            upload_field_set.AddField(FINALISE, "", false, UploadFieldTypes.BOOLEAN_FIELD_TYPES, "Boolean");
            // Arbitrary field names let users add custom fields, which UploadDocumentAsync later
            // parses against the target record's type.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            // Location appears in neither list, so a custom field cannot be given that type here.
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CUSTOM_FIELD_TYPES.Concat(UploadFieldTypes.RECORD_IDENTIFIER_TYPES).ToList();
            return Task.FromResult(new ActionResult(StatusCodes.ActionSuccess));
        }


        // Init custom upload fields
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // Adds no custom fields; the arbitrary entry enabled in GetBuiltinUploadFieldsAsync
            // covers them.
            return Task.FromResult(new ActionResult(StatusCodes.ActionSuccess));
        }


        // Upload document to process
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            // Every exception from the lookup, field parsing or post is caught below and becomes
            // an ActionError.
            try
            {
                // Get a TRIM Service client
                using var client = _connector.CreateServiceClient(context, connection_settings);

                // Get field values
                string? get_field_value(string field_name) => upload_field_set.BuiltinFields[field_name].IsIgnored ? null : upload_field_set.BuiltinFields[field_name].Value;

                // Get fields
                var record_field = upload_field_set.BuiltinFields[RECORD];

                // Get record to update
                var get_record_result = await new UploadHelper(context.Logger, client).GetTargetRecord(record_field, cancellation_token).ConfigureAwait(false);
                // If the record cannot be resolved, the helper's error messages are returned and
                // nothing is posted.
                if (get_record_result.IsFailed == true)
                {
                    // Each error message from the helper becomes one entry in the action's error
                    // list.
                    return new ActionResult(StatusCodes.ActionError, get_record_result.Errors.Select(x => x.Message));
                }

                // Retrieved record
                var record = get_record_result.Value;

                // Log
                context.Logger.LogInformation($"Record to update URI={record.Uri}");

                // New record with values to update
                var update_request = new Record()
                {
                    Uri = record.Uri
                };

                // Check for checkout
                if (record.IsCheckedOut == true)
                {
                    // Log
                    context.Logger.LogInformation("Record is checked out to user '" + record.CheckedOutTo?.NameString + "'");

                    // Ignore checkout settings?
                    var undo_checkout = get_field_value(UNDO_CHECKOUT);
                    // get_field_value returns null for an ignored field, so an ignored or blank
                    // flag counts as false. The flag is only read when the record is checked out.
                    if (string.IsNullOrEmpty(undo_checkout) == false && StringConverter.ConvertToBoolean(undo_checkout))
                    {
                        // Log
                        context.Logger.LogInformation("Undoing checkout");

                        // Init undo checkout
                        update_request.UndoCheckout = new ();

                        // Set undo checkout comments
                        var undo_checkout_comments = get_field_value(UNDO_CHECKOUT_COMMENTS);

                        // Log
                        context.Logger.LogInformation("Setting undo checkout comments = '" + undo_checkout_comments + "'");
                        // If the comments field is ignored, the comments are null.
                        update_request.UndoCheckout.Comments = undo_checkout_comments;
                    }
                }

                // Parse custom fields
                context.Logger.LogInformation("Parsing custom fields");
                // The record's own type is passed in, so custom field names are parsed in the
                // context of that record type.
                update_request.Fields = await UploadHelper.ParseCustomFieldsAsync(context.Logger, client, record.RecordType, upload_field_set.CustomFields, cancellation_token).ConfigureAwait(false);

                // Set as final
                var finalize = get_field_value(FINALISE);
                // Finalising happens in the same request as the other changes, not as a separate
                // call.
                if (string.IsNullOrEmpty(finalize) == false && StringConverter.ConvertToBoolean(finalize))
                {
                    // Log
                    context.Logger.LogInformation("Setting as final");

                    // Set as final
                    update_request.SetAsFinal = new SetAsFinal();
                }
              
                // Update record
                context.Logger.LogInformation("Updating record metadata");
                // Only the fields set on update_request are sent, so properties left null are not
                // part of the update.
                var update_result = await client.PostRecordAsync(update_request, cancellation_token).ConfigureAwait(false);

                // A missing or empty error list counts as success, and the first result is taken
                // to be the updated record.
                if ((update_result.UpdateErrorResults == null) || (!update_result.UpdateErrorResults.Any()))
                {
                    // Log
                    context.Logger.LogInformation("Record updated successfully");

                    // Get updated record result from server
                    var updated_record = update_result.Results[0];

                    // Check for updated record
                    if (updated_record.Number?.Value is not null)
                    {
                        // Return the record number
                        var number = updated_record.Number.Value;
                        // The number is added only when the server returned one; the URI below is
                        // added either way.
                        document_references.Add("RecordNumber", "Record Number", number, number, number, DocumentReferenceTypes.RecordNumber);
                    }

                    // Return the record URI
                    var uri = updated_record.Uri.ToString();
                    // The same URI string is used for all three value arguments of the reference.
                    document_references.Add("Uri", "Record URI", uri, uri, uri, DocumentReferenceTypes.RecordUri);

                    // Success
                    return new ActionResult(StatusCodes.ActionSuccess);
                }            

                // Fail
                context.Logger.LogWarning("Update record failed");
                // Each server error is logged individually before the same errors are returned.
                update_result.UpdateErrorResults.ForEach(e => context.Logger.LogWarning("[" + e.ErrorCode + "] " + e.Message));
                var err = update_result.UpdateErrorResults.Select(e => "[" + e.ErrorCode + "] " + e.Message).ToList();
                // A heading comes first, e.g. ["Update record metadata failed", "[code] message"].
                err.Insert(0, "Update record metadata failed");
                return new ActionResult(StatusCodes.ActionError, err);
            }
            catch (Exception ex)
            {
                // Log
                context.Logger.LogWarning(ex, $"{ex}");

                // Error
                return new ActionResult(StatusCodes.ActionError, $"Update record metadata failed, Error={ex.Message}");
            }
        }
    }
}
