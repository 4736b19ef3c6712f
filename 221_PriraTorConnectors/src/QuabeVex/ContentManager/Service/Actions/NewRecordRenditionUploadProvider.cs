/*
 * Adds a new rendition to an existing record in the content store, taking the file to attach from
 * an upload action. UploadDocumentAsync resolves the target record from the built-in Record field
 * and builds the rendition with MakeRecordRenditionCreateRequest from the Rendition Type,
 * Description and custom fields. It then uploads the file through the service client and posts a
 * record update holding only the record's Uri and that one child rendition.
 * GetBuiltinUploadFieldsAsync declares the fields that the other two methods later read back by
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions
{
    /// <summary>
    /// One instance serves every call; the only state it keeps is the connector used to create a
    /// service client for each upload.
    /// </summary>
    internal class NewRecordRenditionUploadProvider : IUpload
    {
        /// <summary>
        /// These names are the keys that GetBuiltinUploadFieldsAsync registers and that the upload
        /// methods look up, so they must stay in step.
        /// </summary>
        private const string RECORD = "Record";
        private const string RENDITION_TYPE = "Rendition Type";
        private const string DESCRIPTION = "Description";

        /// <summary>
        /// The accepted Rendition Type values, matched case-sensitively in
        /// MakeRecordRenditionCreateRequest; "ocr" or "OCR " is rejected as unsupported.
        /// </summary>
        private const string OCR_RENDITION_TYPE = "OCR";
        private const string ORIGINAL_RENDITION_TYPE = "Original";
        private const string REDACTED_RENDITION_TYPE = "Redacted";
        
        readonly string[] RENDITION_TYPES =
        {
            OCR_RENDITION_TYPE,
            ORIGINAL_RENDITION_TYPE,
            REDACTED_RENDITION_TYPE
        };

        private readonly Connector _connector;

        public NewRecordRenditionUploadProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException("connector");
        }
        
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Record is the only built-in field marked true in the third argument. It is typed as
            // a record identifier, so UploadHelper can resolve the target from it.
            upload_field_set.AddField(RECORD, "", true, UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number", 0, 0, ValueRequiredTypes.Always);
            // Rendition Type defaults to OCR when the user supplies no other value.
            upload_field_set.AddField(RENDITION_TYPE, OCR_RENDITION_TYPE, false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.Always);
            upload_field_set.AddField(DESCRIPTION, "", false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.Always);
            
            upload_field_set.AllowArbitraryFieldNameEntry = false;
            // Mappings are limited to these fields plus custom and record-identifier types,
            // because arbitrary field names are switched off just above.
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CUSTOM_FIELD_TYPES.Concat(UploadFieldTypes.RECORD_IDENTIFIER_TYPES).ToList();
            
            return Task.FromResult(new ActionResult(StatusCodes.Success, null));
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            // No extra custom fields allowed
            return Task.FromResult(new ActionResult(StatusCodes.Success, null));
        }

        /// <summary>
        /// The client is disposed when the method returns on any path, including the early returns
        /// for a missing record or an unsupported rendition type.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                using (var client = _connector.CreateServiceClient(context, connection_settings))
                {
                    var targetField = upload_field_set.BuiltinFields[RECORD];
                    // Record lookup failures come back as a result rather than an exception, and
                    // their messages become the RetryUpload errors.
                    var find_record_result = await new UploadHelper(context.Logger, client).GetTargetRecord(targetField, cancellation_token).ConfigureAwait(false);
                    if (find_record_result.IsFailed)
                    {
                        return new ActionResult(StatusCodes.RetryUpload, find_record_result.Errors.Select(x => x.Message));
                    }
                    var record = find_record_result.Value;
                    
                    context.Logger.LogInformation($"Record to update URI={record.Uri}");
                    // The update carries only the target's Uri and, later, the new child
                    // rendition, so no other record property is sent in the post.
                    var update_request = new Record
                    {
                        Uri = record.Uri,
                    };

                    // Always add a new rendition
                    var (add, record_rendition) = await MakeRecordRenditionCreateRequest(context, client, record, upload_field_set, cancellation_token).ConfigureAwait(false);
                    // The rendition is built before the file is opened or uploaded, so a bad
                    // Rendition Type value fails the upload without transferring any content.
                    if (!add)
                    {
                        return new ActionResult(StatusCodes.RetryUpload);
                    }
                    
                    context.Logger.LogInformation("Opening file stream '" + document_path + "'");
                    // The stream is only read by UploadFile, but it stays open until the post
                    // below returns because the rest of the method sits inside this block.
                    using (var fileStream = new FileStream(document_path, FileMode.Open, FileAccess.Read))
                    {
                        var file_name = Path.GetFileName(document_path);
                        // For "scan.pdf" the extension is ".pdf", which the mapper turns into the
                        // MIME type sent with the upload.
                        var extension = System.IO.Path.GetExtension(document_path);
                        var mime_type = MimeTypeMapper.Instance.QueryMimeType(extension);
                        // Upload the file
                        var file_upload = await client.UploadFile(fileStream, file_name, mime_type, cancellation_token).ConfigureAwait(false);
                        context.Logger.LogInformation("File uploaded to '" + file_upload.FilePath + "'");
                        // The rendition points at the server-side path returned by the upload, not
                        // at the local document path.
                        record_rendition.FromFileName = file_upload.FilePath;
                        
                        // Add to update request
                        update_request.ChildRenditions = new List<RecordRendition>
                        {
                            record_rendition
                        };
                        
                        context.Logger.LogInformation("Creating rendition");
                        var rendition_change_response = await client.PostRecordAsync(update_request, cancellation_token).ConfigureAwait(false);
                        // A null or empty error list both count as success.
                        if (rendition_change_response.UpdateErrorResults == null || !rendition_change_response.UpdateErrorResults.Any())
                        {
                            context.Logger.LogInformation("Create rendition was successful");
                            return new ActionResult(StatusCodes.Success);
                        }

                        context.Logger.LogWarning("Create new rendition failed");
                        rendition_change_response.UpdateErrorResults.ForEach(e =>
                        {
                            context.Logger.LogWarning("[" + e.ErrorCode + "] " + e.Message);
                        });
                        // One error with code 42 and message "x" yields ["Create new rendition
                        // failed", "[42] x"], the summary being inserted first.
                        var errors = rendition_change_response
                            .UpdateErrorResults.Select(e => "[" + e.ErrorCode + "] " + e.Message).ToList();
                        errors.Insert(0, "Create new rendition failed");
                        return new ActionResult(StatusCodes.RetryUpload, errors);
                    }
                }
            }
            catch (ArgumentException ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.RetryUpload, "Create record rendition failed, Error=" + ex.Message);
            }
        }

        /// <summary>
        /// The bool is false only for an unsupported Rendition Type; the rendition returned then is
        /// partly filled and the caller discards it.
        /// </summary>
        private static async Task<(bool, RecordRendition)> MakeRecordRenditionCreateRequest(IContext context, TrimClient client,
            Record target_record, IFieldSet upload_field_set, CancellationToken cancellation_token)
        {
            var request = new RecordRendition();
            foreach (var field in upload_field_set.BuiltinFields)
            {
                // If Rendition Type is ignored, TypeOfRendition is never set and the rendition
                // goes out without a type.
                if (field.IsIgnored)
                {
                    continue;
                }
                // Fields other than Rendition Type and Description, including Record, match no
                // case and are skipped here.
                switch (field.Name)
                {
                    case RENDITION_TYPE:
                    {
                        // As of TRIM v10 the values are:
                        // 1 = OCR
                        // 19 = Original
                        // 12 = Redacted
                        RenditionType render_type;
                        switch (field.Value)
                        {
                            case OCR_RENDITION_TYPE:
                            {
                                render_type = RenditionType.OCR;
                                break;
                            }
                            case ORIGINAL_RENDITION_TYPE:
                            {
                                render_type = RenditionType.Original;                                
                                break;
                            }
                            case REDACTED_RENDITION_TYPE:
                            {
                                render_type = RenditionType.Redacted;                                
                                break;
                            }
                            default:
                            {
                                context.Logger.LogWarning("Rendition type '" + field.Value + "' is not supported");
                                // The return ends the loop at once, so fields after this one are
                                // not applied and custom fields are not parsed.
                                return (false, request);
                            }
                        }
                        context.Logger.LogInformation($"Setting 'TypeOfRendition' = '{render_type}'");
                        request.TypeOfRendition = new TrimProperty<RenditionType>
                        {
                            Value = render_type
                        };
                        break;
                    }
                    case DESCRIPTION:
                    {
                        context.Logger.LogInformation("Setting 'Description' = '" + field.Value + "'");
                        request.Description = field.Value;
                        break;
                    }
                }
            }

            context.Logger.LogInformation("Parsing rendition custom fields");
            // Custom fields are parsed against the target record's type, so the same mapping can
            // yield different rendition fields for records of different types.
            request.Fields = await UploadHelper.ParseCustomFieldsAsync(context.Logger,  client, target_record.RecordType, upload_field_set.CustomFields, cancellation_token).ConfigureAwait(false);
            
            return (true, request);
        }
    }
}
