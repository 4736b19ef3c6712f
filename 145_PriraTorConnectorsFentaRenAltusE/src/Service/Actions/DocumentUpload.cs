/*
 * Reads an upload request's field values into an Altus ECM record and sends a local file to the
 * server. GetBuiltinUploadFieldsAsync declares the upload fields and their defaults. At upload
 * time UploadDocumentAsync creates a client through the shared Connector, then LoadFields reads
 * the field set into a DocumentUploadFields using FieldReaderWithLogging. LoadRecord maps those
 * values onto a Record, and the client uploads the file with it. The returned document id is
 * stored in the document references as "DOCID", and failures, including exceptions, come back as a
 * non-success ActionResult instead of being thrown.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.FentaRen.AltusEcm.Common;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Create;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.FentaRen.AltusEcm.Utils.Extensions;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Shared.Core;
using Record = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Create.Record;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Service.Actions
{
    /// <summary>
    /// Holds the field values parsed by LoadFields; a string or list property is null when its
    /// field was empty, and each list holds the parts of a value split on MULTIPLE_DELIMITER.
    /// </summary>
    internal record DocumentUploadFields
    {
        public UploadMode UploadMode { get; init; }

        public string ContentType { get; init; }

        public string DocumentType { get; init; }

        public List<string> Folders { get; init; }

        public List<string> Managers { get; init; }

        public string Name { get; init; }

        public string Notes { get; init; }

        public List<string> Owners { get; init; }

        /// <summary>
        /// LoadFields always sets this, falling back to today's date, so LoadRecord reads .Value
        /// without a null check.
        /// </summary>
        public DateTime? ReceivedDate { get; init; }

        public string Status { get; init; }

        public string Summary { get; init; }

        public string Information { get; init; }
    }

    /// <summary>
    /// Reads values from a field set by name and logs each non-empty value it returns.
    /// </summary>
    internal class FieldReaderWithLogging
    {
        private readonly ILogger _logger;
        private readonly IFieldSet _fieldSet;

        public FieldReaderWithLogging(ILogger logger, IFieldSet field_set)
        {
            _logger = logger;
            _fieldSet = field_set;
        }
        /// <summary>
        /// An empty or null value returns default_value without logging; LoadFields passes null as
        /// the default so that empty fields stay null rather than becoming "".
        /// </summary>
        public string GetValueOrDefault(string field_name, string default_value = "")
        {
            var field = _fieldSet.Fields[field_name].Value;
            if (string.IsNullOrEmpty(field))
                return default_value;

            // Structured template, so the field name and value are logged as named properties.
            _logger.LogInformation("{FieldName} = {FieldValue}", field_name, field);
            return field;
        }
    }

    /// <summary>
    /// Action to upload a document to the Altus ECM server
    /// </summary>
    internal class DocumentUpload : IUpload
    {
        /// <summary>
        /// These names must match the names registered in GetBuiltinUploadFieldsAsync and read back
        /// in LoadFields.
        /// </summary>
        private const string FIELD_NAME_UPLOAD_MODE = "Upload Mode";
        private const string FIELD_NAME_FOLDERS = "Folders";
        private const string FIELD_NAME_DOCUMENT_TYPE = "Document Type";
        private const string FIELD_NAME_CONTENT_TYPE = "Content Type";
        private const string FIELD_NAME_MANAGERS = "Managers";
        private const string FIELD_NAME_OWNERS = "Owners";
        private const string FIELD_NAME_RECEIVED_DATE = "Received Date";
        private const string FIELD_NAME_STATUS = "Status";
        private const string FIELD_NAME_SUMMARY = "Summary";

        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_BOOLEAN = "Boolean";
        private const string FIELD_TYPE_CURRENCY = "Currency";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_DATETIME = "DateTime";
        private const string FIELD_TYPE_EMAIL = "Email";
        private const string FIELD_TYPE_FLOAT = "Float";
        private const string FIELD_TYPE_INTEGER = "Integer";
        private const string FIELD_TYPE_LONG = "Long";
        private const string FIELD_TYPE_MENU = "Menu";
        private const string FIELD_TYPE_URL = "URL";

        /// <summary>
        /// Separates entries in the Folders, Managers and Owners values: "A || B" splits to ["A",
        /// "B"], and "A ||  || B" gives ["A", "", "B"] because empty entries are kept.
        /// </summary>
        private const string MULTIPLE_DELIMITER = " || ";

        /// <summary>
        /// Passed both as the field set's available types and as the allowed types of every
        /// built-in field.
        /// </summary>
        private static readonly string[] FIELD_TYPES = new[]
        {
            FIELD_TYPE_STRING,
            FIELD_TYPE_BOOLEAN,
            FIELD_TYPE_CURRENCY,
            FIELD_TYPE_DATE,
            FIELD_TYPE_DATETIME,
            FIELD_TYPE_EMAIL,
            FIELD_TYPE_FLOAT,
            FIELD_TYPE_INTEGER,
            FIELD_TYPE_LONG,
            FIELD_TYPE_MENU,
            FIELD_TYPE_URL
        };

        /// <summary>
        /// Used to create a fresh client on each upload call.
        /// </summary>
        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Provide an opportunity to modify the upload settings
        /// </summary>
        /// <param name="context"></param>
        /// <param name="upload_settings"></param>
        /// <returns></returns>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            //You can use this method to make changes to your upload settings at definition time
            //Perhaps different settings apply based on different options set

            return false;
        }

        /// <summary>
        /// Initialise the custom fields with the built-in fields for the action fields and custom fields
        /// </summary>
        /// <param name="context">Service context</param>
        /// <param name="connection_settings">Connection settings for the service to connect to the source repository</param>
        /// <param name="client_authorisation">Client authorisation or credentials</param>
        /// <param name="upload_settings">Upload settings containing the fields to be used in the upload</param>
        /// <param name="upload_field_set">Field set specific to the upload action</param>
        /// <param name="cancellation_token">Token to cancel the operation</param>
        /// <returns></returns>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context,
                                                                     ISettings connection_settings,
                                                                     ClientAuthorisation client_authorisation,
                                                                     ISettings upload_settings,
                                                                     IFieldSetDefinition upload_field_set,
                                                                     CancellationToken cancellation_token)
        {
            // Users may add fields with arbitrary names and any of these types alongside the
            // built-in ones.
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // LoadFields parses this value with Enum.TryParse, and anything that does not parse as
            // an UploadMode falls back to CreateNew.
            var uploadModeDisplayName = UploadMode.CreateNew.GetDisplayName();
            upload_field_set.AddField(FIELD_NAME_UPLOAD_MODE, uploadModeDisplayName, true, FIELD_TYPES, FIELD_TYPE_STRING);
            // The remaining fields default to empty, apart from Document Type, and are marked as
            // required at upload time; multi-valued fields expect entries joined by
            // MULTIPLE_DELIMITER.
            upload_field_set.AddField(FIELD_NAME_FOLDERS, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.Upload);
            upload_field_set.AddField(FIELD_NAME_CONTENT_TYPE, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.Upload);
            upload_field_set.AddField(FIELD_NAME_DOCUMENT_TYPE, "INT", true, FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.Upload);
            upload_field_set.AddField(FIELD_NAME_MANAGERS, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.Upload);
            upload_field_set.AddField(FIELD_NAME_OWNERS, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.Upload);
            // Typed as DateTime; LoadFields converts the text with StringConverter.ConvertToDate
            // and uses today's date when it is empty or fails to convert.
            upload_field_set.AddField(FIELD_NAME_RECEIVED_DATE, "", true, FIELD_TYPES, FIELD_TYPE_DATETIME,
                0, 0, ValueRequiredTypes.Upload);
            upload_field_set.AddField(FIELD_NAME_STATUS, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.Upload);
            upload_field_set.AddField(FIELD_NAME_SUMMARY, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                0, 0, ValueRequiredTypes.Upload);

            // No asynchronous work is done, so a completed task is returned.
            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        /// <summary>
        /// Initialise the custom fields with the built-in fields for the action fields and custom fields
        /// </summary>
        /// <param name="context">Service context</param>
        /// <param name="connection_settings">Connection settings for the service to connect to the source repository</param>
        /// <param name="client_authorisation">Client authorisation or credentials</param>
        /// <param name="upload_settings">Upload settings containing the fields to be used in the upload</param>
        /// <param name="current_field_set">Field set specific to the upload action</param>
        /// <param name="custom_fields"></param>
        /// <param name="cancellation_token">Token to cancel the operation</param>
        /// <returns></returns>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context,
                                                                ISettings connection_settings,
                                                                ClientAuthorisation client_authorisation,
                                                                ISettings upload_settings,
                                                                IFieldSet current_field_set,
                                                                ICustomFields custom_fields,
                                                                CancellationToken cancellation_token)
        {
            // No custom fields are added; the call only reports success.
            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        /// <summary>
        /// Same lookup as FieldReaderWithLogging.GetValueOrDefault, without logging.
        /// </summary>
        private static string GetFieldValue(string field_name, IFieldSet action_field_set, string default_value = "")
        {
            var field = action_field_set.Fields[field_name].Value;
            if (string.IsNullOrEmpty(field))
                return default_value;

            return field;
        }

        /// <summary>
        /// Turns raw field text into typed values: strings are trimmed, list fields are split, the
        /// upload mode is parsed and the received date is converted.
        /// </summary>
        private static DocumentUploadFields LoadFields(ILogger logger, IFieldSet action_field_set)
        {
            var helper = new FieldReaderWithLogging(logger, action_field_set);
            // Enum.TryParse is case-sensitive here and fails on an empty string, so a blank or
            // unrecognised mode becomes CreateNew.
            if (!Enum.TryParse(helper.GetValueOrDefault(FIELD_NAME_UPLOAD_MODE), out UploadMode uploadMode))
                uploadMode = UploadMode.CreateNew;

            // Only the whole value is trimmed, not each entry: " A || B " becomes ["A", "B"], but
            // "A ||  B" becomes ["A", " B"].
            var folders = helper.GetValueOrDefault(FIELD_NAME_FOLDERS, null)?.Trim();
            var managers = helper.GetValueOrDefault(FIELD_NAME_MANAGERS, null)?.Trim();
            var owners = helper.GetValueOrDefault(FIELD_NAME_OWNERS, null)?.Trim();

            var receivedDate = helper.GetValueOrDefault(FIELD_NAME_RECEIVED_DATE, null)?.Trim();
            DateTime? receivedDateValue = null;
            // A date that StringConverter cannot convert throws, the empty catch swallows it, and
            // the value stays null so the record gets today's date.
            if (!string.IsNullOrEmpty(receivedDate))
            {
                try
                {
                    receivedDateValue = StringConverter.ConvertToDate(receivedDate);
                }
                catch { }
            }

            // Split always yields at least one element, so a list here is either null or
            // non-empty.
            return new DocumentUploadFields
            {
                UploadMode = uploadMode,
                Folders = folders?.Split([MULTIPLE_DELIMITER], StringSplitOptions.None).ToList(),
                ContentType = helper.GetValueOrDefault(FIELD_NAME_CONTENT_TYPE, null)?.Trim(),
                DocumentType = helper.GetValueOrDefault(FIELD_NAME_DOCUMENT_TYPE, null)?.Trim(),
                Managers = managers?.Split([MULTIPLE_DELIMITER], StringSplitOptions.None).ToList(),
                Owners = owners?.Split([MULTIPLE_DELIMITER], StringSplitOptions.None).ToList(),
                ReceivedDate = receivedDateValue ?? DateTime.Today,
                Status = helper.GetValueOrDefault(FIELD_NAME_STATUS, null)?.Trim(),
                Summary = helper.GetValueOrDefault(FIELD_NAME_SUMMARY, null)?.Trim()
            };
        }
        /// <summary>
        /// Maps the parsed values onto the library's create Record; the scalar fields are copied as
        /// they are, even when null.
        /// </summary>
        private static Record LoadRecord(DocumentUploadFields document_upload_fields)
        {
            var record = new Record
            {
                ContentType = document_upload_fields.ContentType,
                DocType = document_upload_fields.DocumentType,
                ReceivedDate = document_upload_fields.ReceivedDate.Value,
                Status = document_upload_fields.Status,
                Summary = document_upload_fields.Summary
            };

            // List properties are assigned only when values exist; otherwise the Record keeps
            // whatever default its own type gives them.
            if (document_upload_fields.Folders?.Any() == true)
                record.Folders = document_upload_fields.Folders.Select(x => new UploadFolderReference
                {
                    Value = x
                }).ToList();

            // Each manager name is wrapped in a Manager object, in the same way as folders and
            // owners.
            if (document_upload_fields.Managers?.Any() == true)
                record.Managers = document_upload_fields.Managers.Select(x => new Manager
                {
                    Value = x
                }).ToList();

            if (document_upload_fields.Owners?.Any() == true)
                record.Owners = document_upload_fields.Owners.Select(x => new Owner
                {
                    Value = x
                }).ToList();

            return record;
        }

        /// <summary>
        /// Upload the content of a document to the target repository. Document_path is the local temporary location to upload from
        /// </summary>
        /// <param name="context">Service context</param>
        /// <param name="connection_settings">Connection settings for the service to connect to the source repository</param>
        /// <param name="client_authorisation">Client authorisation or credentials</param>
        /// <param name="upload_settings">Upload settings containing the fields to be used in the upload</param>
        /// <param name="upload_field_set">Field set specific to the upload action</param>
        /// <param name="document_path">Local file path from where the upload or action will be done</param>
        /// <param name="index_file_path">Local index file path</param>
        /// <param name="document_references">Contains reference document id for the uploaded document to the target repository</param>
        /// <param name="cancellation_token">Token to cancel the operation</param>
        /// <returns></returns>
        public async Task<ActionResult> UploadDocumentAsync(IContext context,
                                                               ISettings connection_settings,
                                                               ClientAuthorisation client_authorisation,
                                                               ISettings upload_settings,
                                                               IFieldSet upload_field_set,
                                                               string document_path,
                                                               string index_file_path,
                                                               IDocumentReferenceCollection document_references,
                                                               CancellationToken cancellation_token)
        {
            try
            {
                // A client is created for every call; when logon fails, its errors are returned
                // after an "Error logging on" message.
                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out var alfresco_client);
                if (result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new ActionResult(result.Status, new List<string> { "Error logging on" }.Concat(result.Errors));
                }

                // Stays null when the upload mode has no case in the switch below.
                Library.ClientResult<string> alfresco_result = null;
                // Fields are loaded and mapped before the mode is checked, so a mode with no case
                // still goes through LoadFields and LoadRecord.
                var document_upload_fields = LoadFields(context.Logger, upload_field_set);
                var record = LoadRecord(document_upload_fields);

                // CreateNew is the only handled mode; any other value skips the upload, leaves the
                // result null, and produces an Error whose message ends with an empty error text.
                switch (document_upload_fields.UploadMode)
                {
                    case UploadMode.CreateNew:
                        context.Logger.LogInformation($"Uploading document to Altus ECM");
                        alfresco_result = await alfresco_client.UploadFileAsync(document_path, record).ConfigureAwait(false);
                        break;
                }

                // Success needs a non-null result whose Success flag is set.
                if (alfresco_result?.Success == true)
                {
                    context.Logger.LogInformation("Uploading document completed");
                    context.Logger.LogDebug($"Adding document reference: DocumentId={alfresco_result.Value}");
                    // The new document id is passed as the reference value under the "DOCID" key
                    // and also fills both of the following arguments.
                    document_references.Add("DOCID", "Document ID", alfresco_result.Value, alfresco_result.Value, alfresco_result.Value);
                    return new ActionResult(StatusCodes.Success);
                }

                // A null result, meaning no upload was attempted, maps to the generic Error
                // status; otherwise the client's result is converted with ToStatusCode.
                var status_code = alfresco_result != null ? alfresco_result.ToStatusCode() : StatusCodes.Error;
                return new ActionResult(status_code, $"Document Upload failed - {alfresco_result?.ErrorMessage}");
            }
            catch (Exception ex)
            {
                // The full exception text is logged, but only its message is returned in the
                // result.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, ex.Message);
            }
        }
    }
}
