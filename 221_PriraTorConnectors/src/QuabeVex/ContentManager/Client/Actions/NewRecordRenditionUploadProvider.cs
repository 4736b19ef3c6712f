/*
 * Attaches an uploaded document as a new rendition of an existing record. The upload field set
 * offers a Record identifier field plus optional Rendition Type and Description fields, and the
 * browse handler lets the user pick the rendition type from a fixed list. During upload the target
 * record is resolved first, then a rendition request is built from the builtin and custom fields.
 * Only after that is the file streamed to the service; the server path it returns is set on the
 * rendition, which is posted as the only child of a record update that carries just the record
 * URI. Failures are written to the user error log and returned as ActionResult.Failed.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions.Uploads;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using FluentResults;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static PriraTor.Connectors.Sdk.Client.Actions.IAsyncUploadDocument;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions
{
    internal class NewRecordRenditionUploadProvider : IAsyncUploadDocument
    {
        private const string RECORD = "Record";
        private const string RENDITION_TYPE = "Rendition Type";
        private const string DESCRIPTION = "Description";

        private const string OCR_RENDITION_TYPE = "OCR";
        private const string ORIGINAL_RENDITION_TYPE = "Original";
        private const string REDACTED_RENDITION_TYPE = "Redacted";

        /// <summary>
        /// Values offered in the browse list. Each must match a case in
        /// MakeRecordRenditionCreateRequest, or a value picked here is rejected as unsupported at
        /// upload time.
        /// </summary>
        private readonly string[] RENDITION_TYPES = new string[]{OCR_RENDITION_TYPE, ORIGINAL_RENDITION_TYPE, REDACTED_RENDITION_TYPE};

        private readonly Connector _connector;

        public NewRecordRenditionUploadProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Only the Rendition Type field gets a chooser, whose choice replaces field_value through
        /// the out argument. Any other field returns Success and leaves field_value as it was.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            if (field_name == RENDITION_TYPE)
            {
                return context.GetService<IFormTools>().ShowChooseFromListForm("Rendition Types", "Selct rendition type", RENDITION_TYPES, field_value, out field_value, owner_window_handle: context.OwnerWindowHandle);
            }

            return ActionResult.Success;
        }

        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AddField(RECORD, "", true, UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number", 0, 0, ValueRequiredTypes.AllTypes, false);

            // The default is OCR, so an upload that never changes this field creates a
            // RenditionType.Ocr rendition.
            upload_field_set.AddField(RENDITION_TYPE, OCR_RENDITION_TYPE, false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.AllTypes, true);

            upload_field_set.AddField(DESCRIPTION, "", false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.AllTypes, false);

            // With arbitrary names disabled, extra fields can only use the custom or record
            // identifier types listed on the next line.
            upload_field_set.AllowArbitraryFieldNameEntry = false;

            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CUSTOM_FIELD_TYPES.Concat(UploadFieldTypes.RECORD_IDENTIFIER_TYPES).ToList();

            return ActionResult.Success;
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.Unhandled);
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                // The client is disposed when the method exits, including the early failure
                // returns and the ArgumentException path.
                using var client = _connector.CreateServiceClient(context, connection_settings);

                var target_record_field = upload_field_set.BuiltinFields[RECORD];

                // The result is a FluentResults value; on failure every error message it holds is
                // reported to the user before returning Failed.
                var target_record_result = await new UploadHelper(context.Logger, client).GetTargetRecord(target_record_field, cancellation_token).ConfigureAwait(false);

                if (target_record_result.IsFailed)
                {
                    foreach(var error in target_record_result.Errors)
                    {
                        context.LogUserErrorMessage(error.Message);
                    }

                    return ActionResult.Failed;
                }

                var target_record = target_record_result.Value;

                var record_update_request = MakeRecordUpdateRequest(context.Logger, target_record);

                // The rendition fields are validated before the file is opened, so an unsupported
                // rendition type fails without sending any content to the service.
                if (!MakeRecordRenditionCreateRequest(context, client, target_record, upload_field_set, out var record_rendition))
                {
                    return ActionResult.Failed;
                }

                context.Logger.LogInformation($@"Opening file stream '{document_path}'");

                // FileShare.Read lets other readers keep the file open. The stream stays open
                // until the method ends, after the record post.
                using var stream = new FileStream(document_path, FileMode.Open, FileAccess.Read, FileShare.Read);

                var file_name = Path.GetFileName(document_path);

                var file_ext = Path.GetExtension(document_path);

                // The MIME type is looked up from the extension as Path.GetExtension returns it,
                // leading dot included.
                var mime_type = MimeTypeMapper.Instance.QueryMimeType(file_ext);

                var upload_response = await client.UploadFile(stream, file_name, mime_type, cancellation_token: cancellation_token).ConfigureAwait(false);

                context.Logger.LogInformation($@"File uploaded to '{upload_response.FilePath}'");

                // The rendition takes its content from the server-side path the upload returned,
                // not from the local document_path.
                record_rendition.FromFileName = upload_response.FilePath;

                // The rendition is created by posting it as a child of the record update, not
                // through a separate request.
                record_update_request.ChildRenditions = new List<RecordRendition>() { record_rendition };

                context.Logger.LogInformation("Creating rendition");

                var update_response = await client.PostRecordAsync(record_update_request).ConfigureAwait(false);

                // A null or empty error list counts as success. Any entry means failure, and each
                // entry is logged and shown to the user with its error code.
                if ((update_response.UpdateErrorResults is null) || !update_response.UpdateErrorResults.Any())
                {
                    context.Logger.LogInformation("Create rendition was successful");

                    return ActionResult.Success;
                }
                else
                {
                    context.Logger.LogWarning("Create new rendition failed");
                    context.LogUserErrorMessage("Create new rendition failed");

                    update_response.UpdateErrorResults.ForEach(e =>
                    {
                        context.Logger.LogWarning($"[{e.ErrorCode}] {e.Message}");
                        context.LogUserErrorMessage($"[{e.ErrorCode}] {e.Message}");
                    });

                    return ActionResult.Failed;
                }
            }
            catch (ArgumentException argument_ex)
            {
                context.Logger.LogWarning(argument_ex, argument_ex.ToString());
                context.LogUserErrorMessage($"Create record rendition failed, Error={argument_ex.Message}");
                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// The request copies only the Uri, so the post identifies the record without resending its
        /// other properties.
        /// </summary>
        private static Record MakeRecordUpdateRequest(Microsoft.Extensions.Logging.ILogger logger, Record target_record)
        {
            logger.LogInformation($@"Record to update URI={target_record.Uri}");

            var request = new Record()
            {
                Uri = target_record.Uri
            };

            return request;
        }

        /// <summary>
        /// Returns false only for an unsupported rendition type. In that case request is left
        /// partly filled, and the caller discards it.
        /// </summary>
        private static bool MakeRecordRenditionCreateRequest(IContext context, TrimClient client, Record target_record, IFieldSet upload_field_set, out RecordRendition request)
        {
            request = new RecordRendition();

            // Ignored fields are skipped. The Record field has no case below, so it falls through
            // the switch without changing the request.
            foreach (ITargetField target_field in upload_field_set.BuiltinFields)
            {
                if (target_field.IsIgnored) { continue; }

                switch (target_field.Name)
                {
                    case RENDITION_TYPE:
                        RenditionType rendition_type;

                        // The match is exact and case-sensitive, so "ocr" is rejected. Original
                        // maps to AsIs and Redacted to Copy. If this field is ignored,
                        // TypeOfRendition is never set.
                        switch (target_field.Value)
                        {
                            case OCR_RENDITION_TYPE:
                                rendition_type = RenditionType.Ocr;
                                break;
                            case ORIGINAL_RENDITION_TYPE:
                                rendition_type = RenditionType.AsIs;
                                break;
                            case REDACTED_RENDITION_TYPE:
                                rendition_type = RenditionType.Copy;
                                break;
                            default:
                                context.Logger.LogWarning($"Rendition type '{target_field.Value}' is not supported");
                                context.LogUserErrorMessage($"Rendition type '{target_field.Value}' is not supported.");
                                return false;
                        }

                        context.Logger.LogInformation($"Setting 'TypeOfRendition' = '{rendition_type}'");

                        request.TypeOfRendition = new TrimProperty<RenditionType>() { Value = rendition_type };

                        break;
                    case DESCRIPTION:
                        context.Logger.LogInformation($"Setting 'Description' = '{target_field.Value}'");

                        request.Description = target_field.Value;

                        break;
                }
            }

            context.Logger.LogInformation($"Parsing rendition custom fields");

            // Custom fields are interpreted against the target record's record type.
            request.Fields = UploadHelper.ParseCustomFields(context.Logger, client, target_record.RecordType, upload_field_set.CustomFields);

            return true;
        }
    }
}
