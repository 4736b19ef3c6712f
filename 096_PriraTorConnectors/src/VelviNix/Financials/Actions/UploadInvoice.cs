/*
 * Carries out the invoice upload action. It declares the upload fields and settings, then turns a
 * filled field set and the uploaded file into one document import request with document type
 * 'APINV', and sends it through a web services client. Header fields map onto named members of a
 * single DocumentItem. Fields named 'Line[n]:Name' are grouped by n into DocumentLineItem objects
 * sorted by line number, and unrecognised names go into case-insensitive Properties dictionaries.
 * The response becomes an ActionResult; on success each transaction identifier is recorded as a
 * document reference.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
    /// <summary>
    /// Holds only the connector, which is used to create a web services client for each upload;
    /// every other value arrives through the call arguments.
    /// </summary>
    internal class UploadInvoice : IUpload, IActionProvider
    {
        /// <summary>
        /// ReadDocumentItem's switch matches these names exactly and case-sensitively, so renaming
        /// one here changes both the offered field and how its value is mapped.
        /// </summary>
        private static class HeaderFieldNames
        {
            public const string Title = "Title";
            public const string DocumentReference1 = "DocumentReference1";
            public const string DocumentReference2 = "DocumentReference2";
            public const string DocumentDate1 = "DocumentDate1";
            public const string DocumentId = "DocumentId";
        };

        /// <summary>
        /// Compared against the part of a line field's name left after ParseFieldName strips the
        /// 'Line[n]:' prefix; a line field whose name is not listed here goes into that line's
        /// Properties.
        /// </summary>
        private static class LineFieldNames
        {
            public const string LineSequenceNumber = "LineSequenceNumber";
            public const string LedgerCode = "LedgerCode";
            public const string AccountNumberInternal = "AccountNumberInternal";
            public const string Amount1 = "Amount1";
            public const string VatType = "VatType";
            public const string VatRateCode = "VatRateCode";
            public const string DocumentLineNarration1 = "DocumentLineNarration1";
            public const string DocumentLineNarration2 = "DocumentLineNarration2";
            public const string UserField1 = "UserField1";
            public const string UserField2 = "UserField2";
            public const string UserField3 = "UserField3";
        };

        /// <summary>
        /// Keys of the upload settings declared in SettingDefinitions and read back by
        /// UploadDocumentAsync.
        /// </summary>
        private static class SettingIds
        {
            public const string SourceIdentifier = "SourceIdentifier";
            public const string SourceIdentifierReference = "SourceIdentifierReference";
            public const string ValidationType = "ValidationType";
            public const string AttachDocument = "AttachDocument";
        };

        private readonly Connector _connector;

        public UploadInvoice(Connector connector)
        {
            _connector = connector;
        }
        /// <summary>
        /// Offers the header fields plus one template line whose fields all carry the 'Line[1]:'
        /// prefix. Only Title is marked as always required, and it defaults to 'Invoice'; every
        /// other field starts empty.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, Upload.IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            upload_field_set.AddField(HeaderFieldNames.Title, "Invoice", false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.Always);

            upload_field_set.AddField(HeaderFieldNames.DocumentReference1, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.DocumentReference2, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.DocumentDate1, string.Empty, false, UploadFieldTypes.DateOnlyFieldTypes, "Date", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.DocumentId, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);

            upload_field_set.AddField("Line[1]:" + LineFieldNames.LineSequenceNumber, string.Empty, false, UploadFieldTypes.IntegerOnlyFieldTypes, "Integer", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.LedgerCode, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.AccountNumberInternal, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.Amount1, string.Empty, false, UploadFieldTypes.DecimalOnlyFieldTypes, "Decimal", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.VatType, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.VatRateCode, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.DocumentLineNarration1, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.DocumentLineNarration2, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.UserField1, string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.UserField2, string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);
            upload_field_set.AddField("Line[1]:" + LineFieldNames.UserField3, string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, Upload.ValueRequiredTypes.None);

            // Lets users type further names, such as 'Line[2]:Amount1' or any custom header name;
            // ReadDocumentLines and the default switch branches are what give such names meaning.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.AllFieldTypes;

            return Task.FromResult(new ActionResult(StatusCodes.OK));
        }

        /// <summary>
        /// Adds no custom fields and simply reports OK.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, Upload.IFieldSet uploadFieldSet, Upload.ICustomFields customFields, CancellationToken cancellationToken)
        {
            return Task.FromResult(new ActionResult(StatusCodes.OK));
        }

        /// <summary>
        /// Source Identifier defaults to empty, so uploads return an error until it is set. The
        /// other two text settings have non-empty defaults.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(SettingIds.SourceIdentifier, "Source Identifier", "The source identifier to use for invoice imports", TextBoxValidations.None, String.Empty);
            setting_definitions.AddTextSetting(SettingIds.SourceIdentifierReference, "Source Identifier Reference", "The source identifier reference for invoice imports", TextBoxValidations.None, "PriraTor");
            setting_definitions.AddTextSetting(SettingIds.ValidationType, "Validation Type", "The validation type for invoice imports", TextBoxValidations.None, "none");
            setting_definitions.AddCheckBoxSetting(SettingIds.AttachDocument, "Attach Document", "Include document as attachment when importing invoice or credit note", "true", "false", true);

            return true;
        }

        /// <summary>
        /// Checks settings, builds the request, sends it and maps the response. Any exception,
        /// including a badly formed line field name reported by ParseFieldName, is logged and
        /// returned as an Error result instead of being thrown to the caller.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings upload_settings, Upload.IFieldSet upload_field_set, Upload.UploadFileInfo file_info, PriraTor.WebApps.Connectors.Sdk.IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                // Each required setting is checked in turn. The first empty one ends the upload
                // before the fields, the file or the network are touched.
                var source_identifier = upload_settings[SettingIds.SourceIdentifier].Value;
                if (string.IsNullOrEmpty(source_identifier))
                {
                    context.Logger.LogWarning("Source Identifier is required to import invoices");
                    return new ActionResult(StatusCodes.Error, "Source Identifier is required to import invoices");
                }

                var source_identifier_reference = upload_settings[SettingIds.SourceIdentifierReference].Value;
                if (string.IsNullOrEmpty(source_identifier_reference))
                {
                    context.Logger.LogWarning("Source Identifier Reference is required to import invoices");
                    return new ActionResult(StatusCodes.Error, "Source Identifier Reference is required to import invoices");
                }

                var validation_type = upload_settings[SettingIds.ValidationType].Value;
                if (string.IsNullOrEmpty(validation_type))
                {
                    context.Logger.LogWarning("Validation Type is required to import invoices");
                    return new ActionResult(StatusCodes.Error, "Validation Type is required to import invoices");
                }

                // Fields are parsed before a client is created, so a bad field name fails without
                // opening a connection.
                var document_item = ReadDocumentItem(context.Logger, upload_field_set.Fields);

                // Attachment processing controlled by Connector setting
                var attach_document = upload_settings[SettingIds.AttachDocument].Checked;
                // When this is unchecked the file stream is never read, and EncodedAttachmentItems
                // is not assigned here.
                if (attach_document)
                {
                    var attachment = ReadAttachmentItem(context.Logger, file_info);
                    document_item.EncodedAttachmentItems = new[] { attachment };
                }

                // The request always carries exactly one document; its file document type 'APINV'
                // matches the item's own type set in ReadDocumentItem.
                var request = new global::VelviNix.FinancialsApis.WebServices.Models.DocumentImportRequest
                {
                    SourceIdentifier = source_identifier,
                    SourceIdentifierReference = source_identifier_reference,
                    ValidationType = validation_type,
                    DocumentFileDocumentType = "APINV",
                    Documents = new[] { document_item },
                };

                // On failure the error message from the tuple is returned straight away, and the
                // using block below is never reached.
                var (success, error_message, client) = _connector.CreateWebServicesClient(context, connectionSettings);
                if (!success)
                    return new ActionResult(StatusCodes.Error, error_message);
                // Disposes the client once the response has been mapped, on both the error and the
                // success path.
                using (client)
                {
                    context.Logger.LogInformation("Uploading invoice data to ITP");
                    var response = await client.ItpLoadDocumentFile(request, cancellation_token).ConfigureAwait(false);
                    // HasError picks the branch; only the error path turns server messages into
                    // the returned result.
                    if (response.HasError)
                    {
                        return ProcessUploadErrorResponse(context, response);
                    }
                    return ProcessUploadSuccessResponse(context, response, document_references);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, ex.Message);
            }
        }

        /// <summary>
        /// The result's message list starts with a fixed summary line, followed by the text of each
        /// message flagged IsError. Every message, error or not, is logged. For example, two errors
        /// and one warning give a result with three entries: the summary and the two error texts.
        /// </summary>
        private static ActionResult ProcessUploadErrorResponse(IContext context, global::VelviNix.FinancialsApis.WebServices.Models.DocumentImportResponse response)
        {
            context.Logger.LogWarning("Upload invoice failed with one or more errors");
            var all_messages = new List<string>();
            all_messages.Add("Upload invoice failed with one or more errors");

            foreach (var message in response.Messages)
            {
                context.Logger.LogWarning("Message: Code='{Code}' Text='{Text}' NotificationType='{NotificationType}'", message.Code, message.Message, message.NotificationType);

                if (message.IsError)
                {
                    all_messages.Add(message.Message);
                }
            }
            return new ActionResult(StatusCodes.Error, all_messages);
        }

        /// <summary>
        /// Returns OK whatever the messages say. Here messages are only logged, and a null Messages
        /// list is skipped.
        /// </summary>
        private static ActionResult ProcessUploadSuccessResponse(IContext context,
            global::VelviNix.FinancialsApis.WebServices.Models.DocumentImportResponse response,
            IDocumentReferenceCollection document_references)
        {
            context.Logger.LogInformation("Upload invoice succeeded");
            foreach (var transaction in response.Transactions)
            {
                context.Logger.LogInformation("Transaction: SystemCode={SystemCode} SourceInstaceIdentifier={SourceInstaceIdentifier} TransactionIdentifier={TransactionIdentifier} CombinedTransactionIdentifier={CombinedTransactionIdentifier}",
                    transaction.SystemCode, transaction.SourceInstanceIdentifier, transaction.TransactionIdentifier, transaction.CombinedTransactionIdentifier);

                // Adds one reference per transaction, each under the id 'TransactionId', using
                // CombinedTransactionIdentifier for all three value arguments.
                document_references.Add("TransactionId", "Transaction ID", transaction.CombinedTransactionIdentifier, transaction.CombinedTransactionIdentifier, transaction.CombinedTransactionIdentifier, DocumentReferenceTypes.String);
            }

            if (response.Messages != null)
                foreach (var message in response.Messages)
                {
                    context.Logger.LogWarning("Message: Code='{Code}' Text='{Text}' NotificationType='{NotificationType}'", message.Code, message.Message, message.NotificationType);
                }
            return new ActionResult(StatusCodes.OK);
        }

        /// <summary>
        /// Splits the fields into header values, set directly on the DocumentItem, and line fields,
        /// which are collected and handed to ReadDocumentLines. Empty values are skipped entirely,
        /// so a blank field never overwrites or creates anything.
        /// </summary>
        private static global::VelviNix.FinancialsApis.WebServices.Models.DocumentItem ReadDocumentItem(ILogger logger, IFieldsView<Upload.ITargetField> upload_fields)
        {
            var item_fields = new List<Upload.ITargetField>();

            var document_item = new global::VelviNix.FinancialsApis.WebServices.Models.DocumentItem
            {
                DocumentType = "APINV",
                ExternalDocumentTypeCode = "APINV",
                Properties = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase),
            };

            foreach (var field in upload_fields)
            {
                // This check covers header fields; ReadDocumentLines repeats the same check for
                // line fields.
                if (string.IsNullOrEmpty(field.Value))
                    continue;

                // Document lines are identified as starting with "Line[" and containing a number before the ']'
                if (field.Name.StartsWith("Line["))
                {
                    // Only the prefix is checked here. The full 'Line[n]:name' shape is enforced
                    // later by ParseFieldName, which throws for a name such as 'Line[x]:Amount1'.
                    item_fields.Add(field);
                    continue;
                }

                logger.LogInformation("Setting header property '{Name}' = '{Value}'", field.Name, field.Value);
                switch (field.Name)
                {
                    case HeaderFieldNames.Title:
                        document_item.Title = field.Value;
                        break;

                    case HeaderFieldNames.DocumentId:
                        document_item.DocumentId = field.Value;
                        break;

                    case HeaderFieldNames.DocumentDate1:
                        // Turning the field into a date is left to UploadFieldTypes.
                        document_item.DocumentDate1 = UploadFieldTypes.ParseDateFieldValue(field);
                        break;

                    case HeaderFieldNames.DocumentReference1:
                        document_item.DocumentReference1 = field.Value;
                        break;

                    case HeaderFieldNames.DocumentReference2:
                        document_item.DocumentReference2 = field.Value;
                        break;

                    // Properties uses case-insensitive keys, so 'CostCentre' and 'costcentre'
                    // share one entry and the later field wins.
                    default:
                        ((Dictionary<string, object>)document_item.Properties)[field.Name] = UploadFieldTypes.ParseFieldValue(field);
                        break;
                }
            }

            // Lines are built only after every field has been seen, so header and line fields may
            // arrive in any order.
            document_item.DocumentLines = ReadDocumentLines(logger, item_fields);

            return document_item;
        }

        /// <summary>
        /// Copies the file stream from its current position into memory and splits the name. For
        /// 'scan.final.pdf', FileName is 'scan.final' and FileExtension is 'pdf'; a name with no
        /// extension gives an empty FileExtension.
        /// </summary>
        private static global::VelviNix.FinancialsApis.WebServices.Models.EncodedAttachmentItem ReadAttachmentItem(ILogger logger, Upload.UploadFileInfo file_info)
        {
            logger.LogInformation("Adding file '{FilePath}' as attachment. Length={FileSize}", file_info.Name, file_info.Length);

            // Copy file into memory stream
            var mem_stream = new System.IO.MemoryStream();
            file_info.Stream.CopyTo(mem_stream);

            return new global::VelviNix.FinancialsApis.WebServices.Models.EncodedAttachmentItem()
            {
                // Split document name into basename and extension
                FileName = System.IO.Path.GetFileNameWithoutExtension(file_info.Name),
                FileExtension = System.IO.Path.GetExtension(file_info.Name).TrimStart('.'),
                AttachmentData = mem_stream.ToArray()
            };
        }

        /// <summary>
        /// Built once and shared by all calls. IgnoreCase lets 'line[2]:Amount1' parse. The greedy
        /// name group keeps everything after the first ']:', so 'Line[2]:A:B' yields the name
        /// 'A:B'.
        /// </summary>
        private static readonly Regex _lineFieldRegex = new Regex(@"^Line\[(?<line>\d+)\]:(?<name>.+)$", RegexOptions.IgnoreCase);

        private static IReadOnlyList<global::VelviNix.FinancialsApis.WebServices.Models.DocumentLineItem> ReadDocumentLines(ILogger logger, IEnumerable<Upload.ITargetField> upload_fields)
        {
            var document_lines = new Dictionary<int, global::VelviNix.FinancialsApis.WebServices.Models.DocumentLineItem>();

            foreach (var field in upload_fields)
            {
                // A line whose fields are all empty produces no item.
                if (string.IsNullOrEmpty(field.Value))
                    continue;

                var (line_no, name) = ParseFieldName(field.Name);

                if (!document_lines.TryGetValue(line_no, out var line))
                {
                    line = new global::VelviNix.FinancialsApis.WebServices.Models.DocumentLineItem
                    {
                        Properties = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase),
                    };
                    document_lines[line_no] = line;
                }

                logger.LogInformation("Setting line {LineNo} property '{Name}' = '{Value}'", line_no, name, field.Value);
                // Matched case-sensitively against LineFieldNames even though the prefix regex
                // ignores case, so a name such as 'amount1' lands in Properties.
                switch (name)
                {
                    case LineFieldNames.AccountNumberInternal:
                        line.AccountNumberInternal = field.Value;
                        break;

                    case LineFieldNames.Amount1:
                        line.Amount1 = UploadFieldTypes.ParseDecimalFieldValue(field);
                        break;

                    case LineFieldNames.DocumentLineNarration1:
                        line.DocumentLineNarration1 = field.Value;
                        break;

                    case LineFieldNames.DocumentLineNarration2:
                        line.DocumentLineNarration2 = field.Value;
                        break;

                    case LineFieldNames.LedgerCode:
                        line.LedgerCode = field.Value;
                        break;

                    case LineFieldNames.LineSequenceNumber:
                        line.LineSequenceNumber = UploadFieldTypes.ParseIntegerFieldValue(field);
                        break;

                    case LineFieldNames.UserField1:
                        line.UserField1 = UploadFieldTypes.ParseFieldValue(field);
                        break;
                    case LineFieldNames.UserField2:
                        line.UserField2 = UploadFieldTypes.ParseFieldValue(field);
                        break;
                    case LineFieldNames.UserField3:
                        line.UserField3 = UploadFieldTypes.ParseFieldValue(field);
                        break;

                    case LineFieldNames.VatRateCode:
                        line.VatRateCode = field.Value;
                        break;

                    case LineFieldNames.VatType:
                        line.VatType = field.Value;
                        break;

                    default:
                        ((Dictionary<string, object>)line.Properties)[name] = UploadFieldTypes.ParseFieldValue(field);
                        break;
                }
            }

            // Ordering by key makes the output follow line numbers rather than the order in which
            // fields arrived.
            return document_lines.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value).ToArray();
        }

        /// <summary>
        /// Returns the line number and the field name. The regex guarantees only digits, so
        /// int.TryParse fails solely on overflow. For example, 'Line[99999999999]:Amount1' raises
        /// the second exception.
        /// </summary>
        private static (int, string) ParseFieldName(string field_name)
        {
            var m = _lineFieldRegex.Match(field_name);
            if (!m.Success)
                throw new ArgumentException($"Field name '{field_name}' is incorrectly formatted. Name must start with 'Line[#]:' where # is the line number");
            var str_field_line_no = m.Groups["line"].Value;
            var line_field_name = m.Groups["name"].Value;
            if (!int.TryParse(str_field_line_no, out var int_field_line_no))
                throw new Exception($"Field name '{field_name}' is formatted incorrectly. Line number part is not a valid integer");
            return (int_field_line_no, line_field_name);
        }
    }
}
