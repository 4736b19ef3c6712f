/*
 * Updates the metadata of an existing record as an upload action. UploadDocumentAsync opens a
 * service client and finds the target record through UploadHelper, using the Record builtin field.
 * It then builds a sparse Record that holds the URI and any requested undo checkout, custom field
 * values and finalise flag, and posts it. On success it adds the record number and URI to the
 * document references. On server errors or any exception it reports them to the user and returns
 * Failure.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions.Uploads;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HP.HPTRIM.ServiceModel;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions
{
    internal class UpdateRecordMetadataUploadProvider : IAsyncUploadDocument
    {
        /// <summary>
        /// Each name serves both as the builtin field label declared in GetBuiltinUploadFields and
        /// as the key read back from BuiltinFields in UploadDocumentAsync.
        /// </summary>
        private const string RECORD                 = "Record";
        private const string FINALISE               = "Finalise";
        private const string UNDO_CHECKOUT          = "Undo Checkout";
        private const string UNDO_CHECKOUT_COMMENTS = "Undo Checkout Comments";
        private readonly Connector _connector;

        public UpdateRecordMetadataUploadProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Returns Success and leaves field_value unchanged.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Declares the four builtin fields. Only Record needs a value, at upload and validation,
        /// and its type is Record Number or Record Uri, which GetTargetRecord uses to choose how to
        /// look the record up.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AddField( RECORD,                 "", true,  UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number", 0, 0, ValueRequiredTypes.AtUploadAndValidate );
            upload_field_set.AddField( UNDO_CHECKOUT,          "", false, UploadFieldTypes.BOOLEAN_FIELD_TYPES,      "Boolean",       0, 0, ValueRequiredTypes.None );
            upload_field_set.AddField( UNDO_CHECKOUT_COMMENTS, "", false, UploadFieldTypes.STRING_FIELD_TYPES,       "String",        0, 0, ValueRequiredTypes.None );
            upload_field_set.AddField( FINALISE,               "", false, UploadFieldTypes.BOOLEAN_FIELD_TYPES,      "Boolean",       0, 0, ValueRequiredTypes.None );

            // Users may type any custom field name. ParseCustomFieldsAsync matches it against the
            // record type's field definitions at upload and throws if none matches.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CUSTOM_FIELD_TYPES
                .Concat( UploadFieldTypes.RECORD_IDENTIFIER_TYPES )
                .ToList();

            return ActionResult.Success;
        }

        /// <summary>
        /// Nothing is fetched from the server here, so typed custom field names are only checked at
        /// upload time.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult( ActionResult.None );
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                // The client is disposed when the method exits, on the failure returns and on
                // exceptions alike.
                using var client = _connector.CreateServiceClient( context, connection_settings );

                var result = await new UploadHelper(context.Logger, client)
                    .GetTargetRecord( upload_field_set.BuiltinFields[ RECORD ], cancellation_token )
                    .ConfigureAwait( false );

                // A lookup failure, such as an unparsable URI or no matching record, is reported
                // to the user one message per error and ends the upload without any update.
                if (result.IsFailed)
                {
                    foreach (var error in result.Errors)
                    {
                        context.LogUserErrorMessage( error.Message );
                    }

                    return ActionResult.Failure;
                }

                var      record            = result.Value;
                
                // Reads a builtin field's value, or returns null when the user marked the field
                // ignored. Callers treat null or empty as not requested.
                string? Undo( string field_name ) => !upload_field_set.BuiltinFields[ field_name ].IsIgnored ? upload_field_set.BuiltinFields[ field_name ].Value : null;

                context.Logger.LogInformation($"Record to update URI={record.Uri}");

                // Starting from a new Record that holds only the URI means the post carries just
                // the properties assigned below, not the whole fetched record.
                var updated_record = new Record() { Uri = record.Uri };

                // Undo checkout is considered only when the fetched record is checked out.
                // Otherwise the Undo Checkout and comments fields have no effect.
                if ((bool) record.IsCheckedOut)
                {
                    context.Logger.LogInformation( $"Record is checked out to user '{record.CheckedOutTo?.NameString}'" );

                    var undo_checkout = Undo( UNDO_CHECKOUT );
                    if ( !string.IsNullOrEmpty( undo_checkout ) && StringConverter.ConvertToBoolean( undo_checkout ) )
                    {
                        context.Logger.LogInformation("Undoing checkout");

                        updated_record.UndoCheckout = new UndoCheckout();

                        // Comments stay null when the comments field is ignored, and that null is
                        // assigned as it is.
                        var comments = Undo( UNDO_CHECKOUT_COMMENTS );
                        context.Logger.LogInformation( $"Setting undo checkout comments = '{comments}'" );
                        updated_record.UndoCheckout.Comments = comments;
                    }
                }

                context.Logger.LogInformation( $"Parsing custom fields" );
                // Runs the async parse synchronously. An unknown field name or an unparsable value
                // throws here and is caught below as a failure.
                updated_record.Fields = UploadHelper.ParseCustomFields( context.Logger, client, record.RecordType, upload_field_set.CustomFields );

                // Finalise is applied whatever the checkout state, unlike undo checkout.
                var finalise = Undo( FINALISE );
                if (!string.IsNullOrEmpty(finalise) && StringConverter.ConvertToBoolean( finalise ))
                {
                    context.Logger.LogInformation( $"Setting as final" );

                    updated_record.SetAsFinal = new SetAsFinal();
                }

                context.Logger.LogInformation($"Updating record metadata");

                var response = await client.PostRecordAsync( updated_record, default ).ConfigureAwait(false);

                // A missing or empty error list counts as success, and the first result is taken
                // as the updated record.
                if (response.UpdateErrorResults == null || !response.UpdateErrorResults.Any())
                {
                    context.Logger.LogInformation($"Record updated successfully");

                    var new_record = response.Results[0];

                    // The record number reference is added only when the response carries a number
                    // value. The URI reference is always added.
                    if (new_record.Number!         != null &&
                        new_record.Number.Value    != null)
                    {
                        var recordNumber                          = new_record.Number.Value;
                        document_references.Add( "RecordNumber", "Record Number", recordNumber, recordNumber,                                          recordNumber, DocumentReferenceTypes.DocumentCustom );
                    }

                    var record_uri_str = new_record.Uri.ToString();
                    document_references.Add("Uri",          "Record URI",    record_uri_str,    record_uri_str, record_uri_str, DocumentReferenceTypes.Document   );
                    return ActionResult.Success;
                }
                else
                {
                    context.Logger.LogWarning($"Update record failed");
                    context.LogUserErrorMessage( "Update record metadata failed");

                    // Each server error goes to both the log and the user, prefixed with its error
                    // code in square brackets.
                    response.UpdateErrorResults.ForEach(e => { context.Logger.LogWarning($"[{e.ErrorCode}] {e.Message}"); context.LogUserErrorMessage($"[{e.ErrorCode}] {e.Message}"); });

                    return ActionResult.Failure;
                }
            }
            catch (Exception e)
            {
                // Any exception, including the parse errors thrown from ParseCustomFields, becomes
                // a logged warning, a user message with the exception text, and Failure.
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage( $"Update record metadata failed, Error=" + e.Message );
                return ActionResult.Failure;
            }
        }
    }
}
