/*
 * Turns one captured invoice, described by a tree of upload fields, into a single-document import
 * request for a financials web service and submits it. GetBuiltinUploadFields and
 * SettingDefinitions declare the field tree and the per-upload settings. UploadDocumentAsync
 * checks those settings, walks the filled-in tree through the Read helpers to build a DocumentItem
 * with lines, order matches, recurring documents and an optional file attachment, and sends it
 * through a client made by the shared Connector. The response becomes either user error messages
 * or searchable transaction references. The names declared for the tree must equal the names the
 * readers look up, which is why both sides use the same constant classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.WebServices;
using VelviNix.FinancialsApis.WebServices.Models;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    /// <summary>
    /// Upload action whose members are called separately: field and setting definitions are built
    /// once per configuration, while UploadDocumentAsync runs per document. The only instance state
    /// is the connector, so the class holds nothing between uploads.
    /// </summary>
    internal class UploadInvoice : IAsyncUploadDocument
    {

        /// <summary>
        /// Keys under which SettingDefinitions registers the upload settings and under which
        /// UploadDocumentAsync reads them back; renaming one changes the stored key, so values
        /// saved under the old key are no longer found.
        /// </summary>
        private static class SettingIds
        {
            public const string SourceIdentifier = "SourceIdentifier";
            public const string SourceIdentifierReference = "SourceIdentifierReference";
            public const string ValidationType = "ValidationType";
            public const string AttachDocument = "AttachDocument";
            public const string DocumentFileDocumentType = "DocumentFileDocumentType";
        }

        /// <summary>
        /// Header-level names used both to declare the field tree and to route values in
        /// ReadDocumentItem; DocumentLines, OrderMatches, RecurringDocuments and Batch name nested
        /// field sets rather than plain fields.
        /// </summary>
        private static class HeaderFieldNames
        {
            // STRING
            public const string Title = "Title";
            /// <summary>
            /// Names with no comment of their own take the type noted above the nearest preceding
            /// group, matching the type lists passed to AddField.
            /// </summary>
            public const string DocumentReference1 = "DocumentReference1";
            public const string DocumentReference2 = "DocumentReference2";
            // DATE
            public const string DocumentDate1 = "DocumentDate1";
            // STRING
            public const string DocumentId = "DocumentId";
            /// <summary>
            /// DocumentLines, OrderMatches and RecurringDocuments are containers of repeated rows,
            /// each row built from the matching template in TemplateNames.
            /// </summary>
            public const string DocumentLines = "DocumentLines";
            // STRING
            public const string DocumentType = "DocumentType";
            // STRING
            public const string ExternalDocumentTypeCode = "ExternalDocumentTypeCode";
            /// <summary>
            /// OrderMatches and RecurringDocuments carry no type note because they are field sets,
            /// not single values.
            /// </summary>
            public const string OrderMatches = "OrderMatches";
            public const string RecurringDocuments = "RecurringDocuments";
            // ALL TYPES
            public const string Batch = "Batch";
        }

        /// <summary>
        /// Per-line field names; each one ReadDocumentLine recognises is copied to a typed property
        /// of DocumentLineItem, and any other name falls into the line's Properties dictionary.
        /// </summary>
        private static class LineFieldNames
        {
            // INTEGER
            public const string LineSequenceNumber = "LineSequenceNumber";
            // STRING
            public const string LedgerCode = "LedgerCode";
            /// <summary>
            /// AccountNumberInternal sits in the STRING group above Amount1.
            /// </summary>
            public const string AccountNumberInternal = "AccountNumberInternal";
            // DECIMAL
            public const string Amount1 = "Amount1";
            // STRING
            public const string VatType = "VatType";
            // STRING
            public const string VatRateCode = "VatRateCode";
            // STRING
            public const string DocumentLineNarration1 = "DocumentLineNarration1";
            /// <summary>
            /// DocumentLineNarration2 shares the STRING type of the preceding narration field.
            /// </summary>
            public const string DocumentLineNarration2 = "DocumentLineNarration2";
            // ALL TYPES
            public const string UserField1 = "UserField1";
            /// <summary>
            /// UserField2 and UserField3, like UserField1, accept any field type and are stored as
            /// parsed objects rather than strings.
            /// </summary>
            public const string UserField2 = "UserField2";
            public const string UserField3 = "UserField3";
        }

        /// <summary>
        /// Order-match row field names. ReadOrderMatch does not look at these names; it copies
        /// every non-empty field into Properties under its own name, so these constants matter only
        /// for declaring the template.
        /// </summary>
        private static class OrderMatchFieldNames
        {
            // STRING
            public const string SystemCiAPurchasingSystemCode = "SystemCiAPurchasingSystemCode";
            /// <summary>
            /// Declared as STRING together with the purchasing system code above.
            /// </summary>
            public const string SystemCiAPurchaseOrderNumber = "SystemCiAPurchaseOrderNumber";
            public const string SystemCiAGoodsReceiptNumber = "SystemCiAGoodsReceiptNumber";
        }

        /// <summary>
        /// Recurring-document row field name, declared in the template but, as with order matches,
        /// read back only as a generic Properties entry.
        /// </summary>
        private static class RecurringDocumentFieldNames
        {
            // STRING
            public const string RecurringDocumentType = "RecurringDocumentType";
        }

        /// <summary>
        /// Template names for the repeated row sets; a template defines the fields every new row in
        /// that set starts with.
        /// </summary>
        private static class TemplateNames
        {
            public const string DocumentLine = "DocumentLine";
            public const string OrderMatch = "OrderMatch";
            public const string RecurringDocument = "RecurringDocument";
        }

        /// <summary>
        /// Source of web service clients; a new client is created for each upload and disposed when
        /// UploadDocumentAsync returns.
        /// </summary>
        private readonly Connector _connector;

        public UploadInvoice(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Offers no browse values for static fields: field_value is left as given and NOT_CHANGED
        /// tells the caller nothing was picked.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            return ActionResult.NOT_CHANGED;
        }

        /// <summary>
        /// Builds the default field tree for a new upload configuration and returns CHANGED so the
        /// caller keeps it. The tree has seven header fields, a required DocumentLines set with one
        /// starting row, optional OrderMatches and RecurringDocuments sets with templates but no
        /// rows, and an empty Batch set whose fields the user adds.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {

            // Title is the only header field marked Required; the other header fields use
            // ValueRequiredTypes.None, and any that stay empty are skipped later by
            // ReadDocumentItem.
            upload_field_set.AddField(HeaderFieldNames.Title, "Invoice", false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.Required);
            upload_field_set.AddField(HeaderFieldNames.DocumentReference1, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.DocumentReference2, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.DocumentDate1, string.Empty, false, UploadFieldTypes.DateOnlyFieldTypes, "Date", 0, 0, ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.DocumentId, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.DocumentType, "APINV", true, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            upload_field_set.AddField(HeaderFieldNames.ExternalDocumentTypeCode, "APINV", true, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);

            // The container is marked Required, so the upload field set cannot leave the invoice
            // without a lines set.
            var document_lines = upload_field_set.AddFieldSet(HeaderFieldNames.DocumentLines, UploadFieldTypes.StringOnlyFieldTypes, true, ValueRequiredTypes.Required);
            // Template for every document line row; rows added later copy these eleven fields.
            var document_line_row = document_lines.Templates.AddFieldSet(TemplateNames.DocumentLine, UploadFieldTypes.AllFieldTypes, true, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.LineSequenceNumber, string.Empty, false, UploadFieldTypes.IntegerOnlyFieldTypes, "Integer", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.LedgerCode, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.AccountNumberInternal, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.Amount1, string.Empty, false, UploadFieldTypes.DecimalOnlyFieldTypes, "Decimal", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.VatType, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.VatRateCode, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.DocumentLineNarration1, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.DocumentLineNarration2, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.UserField1, string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.UserField2, string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            document_line_row.AddField(LineFieldNames.UserField3, string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            // Seeds one concrete row from the template so a new configuration starts with a line
            // to map; further rows are added from the same template.
            document_lines.AddFieldSet("Line[1]", document_line_row, ValueRequiredTypes.None);

            // Unlike DocumentLines, this set is not required and gets no starting row;
            // ReadDocumentItem checks IsIgnored before reading it.
            var order_matches = upload_field_set.AddFieldSet(HeaderFieldNames.OrderMatches, UploadFieldTypes.StringOnlyFieldTypes, true, ValueRequiredTypes.None);
            var order_match_row = order_matches.Templates.AddFieldSet(TemplateNames.OrderMatch, UploadFieldTypes.AllFieldTypes, true, ValueRequiredTypes.None);
            order_match_row.AddField(OrderMatchFieldNames.SystemCiAGoodsReceiptNumber, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            order_match_row.AddField(OrderMatchFieldNames.SystemCiAPurchaseOrderNumber, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);
            order_match_row.AddField(OrderMatchFieldNames.SystemCiAPurchasingSystemCode, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);

            // Recurring documents follow the same pattern as order matches: optional, template
            // only, read only when not ignored.
            var recurring_document = upload_field_set.AddFieldSet(HeaderFieldNames.RecurringDocuments, UploadFieldTypes.StringOnlyFieldTypes, true, ValueRequiredTypes.None);
            var recurring_document_row = recurring_document.Templates.AddFieldSet(TemplateNames.RecurringDocument, UploadFieldTypes.AllFieldTypes, true, ValueRequiredTypes.None);
            recurring_document_row.AddField(RecurringDocumentFieldNames.RecurringDocumentType, string.Empty, false, UploadFieldTypes.StringOnlyFieldTypes, "String", 0, 0, ValueRequiredTypes.None);

            // Batch gets no fields here; whatever fields the user adds become request-level
            // properties through ReadBatchFields.
            var batch = upload_field_set.AddFieldSet(HeaderFieldNames.Batch, UploadFieldTypes.AllFieldTypes, true, ValueRequiredTypes.None);

            // Allowing arbitrary names is what lets extra header and line fields reach the
            // Properties dictionaries through the default branches of the readers.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.AllFieldTypes;

            return ActionResult.CHANGED;
        }

        /// <summary>
        /// Declares no custom fields and reports NOT_CHANGED through an already completed task.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult<ActionResult>(ActionResult.NOT_CHANGED);
        }

        /// <summary>
        /// Registers the five upload settings with their defaults and returns true.
        /// SourceIdentifier is the only one that starts empty, so a new configuration fails at
        /// upload until it is filled in.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {

            setting_definitions.AddTextSetting(
                SettingIds.SourceIdentifier,
                "Source Identifier",
                "The source identifier to use for invoice imports",
                ConnectorTextBoxValidations.None,
                string.Empty);

            setting_definitions.AddTextSetting(
                SettingIds.SourceIdentifierReference,
                "Source Identifier Reference",
                "The source identifier reference for invoice imports",
                ConnectorTextBoxValidations.None,
                "PriraTor");

            // The value is passed to the request as text with no check against a list of allowed
            // values.
            setting_definitions.AddTextSetting(
                SettingIds.ValidationType,
                "Validation Type",
                "The validation type for invoice imports",
                ConnectorTextBoxValidations.None,
                "none");

            // Checkbox stored as the texts "true" and "false", starting checked;
            // UploadDocumentAsync reads it through Checked.
            setting_definitions.AddCheckBoxSetting(
                SettingIds.AttachDocument,
                "Attach Document",
                "Include document as attachment when importing invoice or credit note",
                "true",
                "false",
                true);

            // The only setting allowed to stay blank; an empty value becomes null on the request
            // rather than an empty string.
            setting_definitions.AddTextSetting(
                SettingIds.DocumentFileDocumentType,
                "Document File Document Type",
                "The document file document type (e.g. APINV), or leave blank to ignore",
                ConnectorTextBoxValidations.None,
                "APINV");

            return true;
        }

        /// <summary>
        /// Runs one upload: checks three required settings, builds the request, opens a client,
        /// sends the request and hands the response to one of the two Process methods. Every
        /// failure path returns TERMINATOR after telling the user.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            // Exceptions from any step, such as a missing document file, a failed parse of a field
            // value or a failed web call, are caught below and reported as TERMINATOR instead of
            // propagating.
            try
            {

                // Checked first and in a fixed order, so with several settings blank only the
                // first blank one is reported to the user.
                var source_identifier = upload_settings[SettingIds.SourceIdentifier].Value;
                if (!string.IsNullOrEmpty(source_identifier))
                {
                    context.Logger.LogInformation("Setting " + SettingIds.SourceIdentifier + " = '{Value}'", source_identifier);
                }
                else
                {
                    context.Logger.LogWarning("Source Identifier is required to import invoices");
                    context.LogUserErrorMessage("Source Identifier is required to import invoices");
                    // TERMINATOR returns before any field is read or any client is created.
                    return ActionResult.TERMINATOR;
                }

                var source_identifier_reference = upload_settings[SettingIds.SourceIdentifierReference].Value;
                if (!string.IsNullOrEmpty(source_identifier_reference))
                {
                    context.Logger.LogInformation("Setting " + SettingIds.SourceIdentifierReference + " = '{Value}'", source_identifier_reference);
                }
                else
                {
                    context.Logger.LogWarning("Source Identifier Reference is required to import invoices");
                    context.LogUserErrorMessage("Source Identifier Reference is required to import invoices");
                    return ActionResult.TERMINATOR;
                }

                var validation_type = upload_settings[SettingIds.ValidationType].Value;
                if (!string.IsNullOrEmpty(validation_type))
                {
                    context.Logger.LogInformation("Setting " + SettingIds.ValidationType + " = '{Value}'", validation_type);
                }
                else
                {
                    context.Logger.LogWarning("Validation Type is required to import invoices");
                    context.LogUserErrorMessage("Validation Type is required to import invoices");
                    return ActionResult.TERMINATOR;
                }

                // Read twice from the settings so the value stays null, not empty, when blank; the
                // request then carries null for this optional value.
                string? document_file_document_type = null;
                if (!string.IsNullOrEmpty(upload_settings[SettingIds.DocumentFileDocumentType].Value))
                {
                    document_file_document_type = upload_settings[SettingIds.DocumentFileDocumentType].Value;
                    context.Logger.LogInformation("Setting " + SettingIds.DocumentFileDocumentType + " = '{Value}'", document_file_document_type);
                }

                // Starts as an empty dictionary, so the request always carries a Properties object
                // even when Batch is ignored or all its fields are empty.
                var properties = new Dictionary<string, object>();
                // Batch is looked up through the field set indexer for the IsIgnored test but read
                // through FieldSets, both under the name Batch.
                if (!upload_field_set["Batch"].IsIgnored)
                {
                    properties = ReadBatchFields(context.Logger, upload_field_set.FieldSets["Batch"]);
                }

                // Reads header fields, lines, order matches and recurring documents; it runs
                // before the attachment step so that step only adds to the finished item.
                var document_item = ReadDocumentItem(context.Logger, upload_field_set);

                // When checked, the whole document file is read into memory and sent inline as the
                // item's single attachment, replacing any attachments the item already had.
                if (upload_settings[SettingIds.AttachDocument].Checked)
                {
                    var attachment_item = ReadAttachmentItem(context.Logger, document_path);
                    document_item.EncodedAttachmentItems = new[] { attachment_item };
                }

                // One request per upload, always with exactly one document; the settings checked
                // above are copied unchanged.
                var import_request = new DocumentImportRequest
                {
                    SourceIdentifier = source_identifier,
                    SourceIdentifierReference = source_identifier_reference,
                    ValidationType = validation_type,
                    DocumentFileDocumentType = document_file_document_type, // optional
                    Documents = new[] { document_item },
                    Properties = properties // optional
                };

                // Client creation reports failure through its result rather than an exception; the
                // error text goes to the user as is.
                var webServiceClientResult = _connector.CreateWebServicesClient(context, connection_settings);
                if (!webServiceClientResult.Result)
                {
                    context.LogUserErrorMessage(webServiceClientResult.Error);
                    return ActionResult.TERMINATOR;
                }

                // The null-forgiving operator relies on Client being set whenever Result is true;
                // the using declaration disposes the client when the method returns, including on
                // the error paths below.
                using var webServicesClient = webServiceClientResult.Client!;
                context.Logger.LogInformation("Uploading invoice data to ITP");
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context; nothing after it needs that context.
                var document_submission_response = await webServicesClient.ItpLoadDocumentFile(import_request, cancellation_token).ConfigureAwait(false);
                if (document_submission_response.HasError)
                {
                    // A response with HasError is never treated as partial success; no document
                    // references are added.
                    return ProcessUploadErrorResponse(context, document_submission_response);
                }
                else
                {
                    return ProcessUploadSuccessResponse(context, document_submission_response, document_references);
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes only to the log while the user sees the shorter
                // Message. A cancellation thrown as OperationCanceledException also ends here and
                // returns TERMINATOR.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.TERMINATOR;
            }
        }

        /// <summary>
        /// Logs every returned message as a warning but shows the user only those flagged IsError,
        /// then always returns TERMINATOR. Messages is iterated without a null check, unlike in the
        /// success path.
        /// </summary>
        private static ActionResult ProcessUploadErrorResponse(IContext context, DocumentImportResponse response)
        {
            context.Logger.LogWarning("Upload invoice failed with one or more errors");
            var errors = new List<string>();
            errors.Add("Upload invoice failed with one or more errors");
            // Messages without IsError, such as warnings, stay in the log only and are not shown
            // to the user.
            foreach (var message in response.Messages)
            {
                context.Logger.LogWarning("Message: Code='{Code}' Text='{Text}' NotificationType='{NotificationType}'", message.Code, message.Message, message.NotificationType);
                if (message.IsError)
                {
                    context.LogUserErrorMessage(message.Message);
                }
            }
            return ActionResult.TERMINATOR;
        }

        /// <summary>
        /// Records each returned transaction as a searchable document reference so the uploaded
        /// document can later be found by its transaction identifier, then logs any messages and
        /// returns CHANGED.
        /// </summary>
        private static ActionResult ProcessUploadSuccessResponse(IContext context, DocumentImportResponse response, IDocumentReferenceCollection document_references)
        {

            context.Logger.LogInformation("Upload invoice succeeded");
            foreach (var transaction in response.Transactions)
            {
                context.Logger.LogInformation("Transaction: SystemCode={SystemCode} SourceInstaceIdentifier={SourceInstaceIdentifier} TransactionIdentifier={TransactionIdentifier} CombinedTransactionIdentifier={CombinedTransactionIdentifier}",
                    transaction.SystemCode,
                    transaction.SourceInstanceIdentifier,
                    transaction.TransactionIdentifier,
                    transaction.CombinedTransactionIdentifier);
                // Every transaction is added under the key TransactionId, with the combined
                // identifier supplied as all three value arguments; a response with two
                // transactions adds two references under that key.
                document_references.Add("TransactionId", "Transaction ID", transaction.CombinedTransactionIdentifier, transaction.CombinedTransactionIdentifier, transaction.CombinedTransactionIdentifier, DocumentReferenceTypes.Searchable);
            }

            // Messages may be null on success, so they are checked before iterating; warnings
            // returned with a successful import are logged but not shown to the user.
            if (response.Messages != null)
            {
                foreach (var message in response.Messages)
                {
                    context.Logger.LogWarning("Message: Code='{Code}' Text='{Text}' NotificationType='{NotificationType}'", message.Code, message.Message, message.NotificationType);
                }
            }

            return ActionResult.CHANGED;
        }

        /// <summary>
        /// Copies each non-empty field of the Batch set into a property dictionary, value converted
        /// by ParseFieldValue. The dictionary uses the default case-sensitive comparer, and a
        /// repeated name keeps the value of the last field with that name.
        /// </summary>
        private static Dictionary<string, object> ReadBatchFields(ILogger logger, IFieldSet batch_field_set)
        {
            var properties = new Dictionary<string, object>();
            foreach (var field in batch_field_set.Fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    logger.LogInformation("Setting property '{Name}' = '{Value}'", field.Name, field.Value);
                    properties[field.Name] = UploadFieldTypes.ParseFieldValue(field);
                }
            }
            return properties;
        }

        /// <summary>
        /// Builds the DocumentItem from the top-level fields: known header names fill typed
        /// properties, any other non-empty field goes into Properties, then the nested row sets are
        /// read. Empty field values are skipped, so their properties keep the defaults of a new
        /// DocumentItem.
        /// </summary>
        private static DocumentItem ReadDocumentItem(ILogger logger, IFieldSet upload_fields)
        {

            // Header extra properties compare names with the current culture ignoring case, so
            // Vendor and VENDOR land in one entry and the later field wins.
            var document_item = new DocumentItem()
            {
                Properties = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
            };

            foreach (var field in upload_fields.Fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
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
                            // Only the date field is parsed; the other header values are copied as
                            // text.
                            document_item.DocumentDate1 = UploadFieldTypes.ParseDateFieldValue(field);
                            break;
                        case HeaderFieldNames.DocumentReference1:
                            document_item.DocumentReference1 = field.Value;
                            break;
                        case HeaderFieldNames.DocumentReference2:
                            document_item.DocumentReference2 = field.Value;
                            break;
                        case HeaderFieldNames.DocumentType:
                            document_item.DocumentType = field.Value;
                            break;
                        case HeaderFieldNames.ExternalDocumentTypeCode:
                            document_item.ExternalDocumentTypeCode = field.Value;
                            break;
                        // Any field the user added by name, allowed by
                        // AllowArbitraryFieldNameEntry, ends up here as a typed value.
                        default:
                            document_item.Properties[field.Name] = UploadFieldTypes.ParseFieldValue(field);
                            break;
                    }
                }
            }

            // Read without checking IsIgnored, because the lines set is required; a missing set
            // makes the indexer fail and the exception is caught in UploadDocumentAsync.
            var document_lines = upload_fields.FieldSets["DocumentLines"].FieldSets;
            document_item.DocumentLines = ReadDocumentLines(logger, document_lines);

            if (!upload_fields.FieldSets[HeaderFieldNames.OrderMatches].IsIgnored)
            {
                var order_matches = upload_fields.FieldSets[HeaderFieldNames.OrderMatches].FieldSets;
                var order_match_items = ReadOrderMatches(logger, order_matches);
                // An empty result becomes null, so the request carries null rather than an empty
                // list when every row was ignored or none exists.
                document_item.OrderMatches = order_match_items.Any() ? order_match_items : null; // optional
            }

            if (!upload_fields.FieldSets[HeaderFieldNames.RecurringDocuments].IsIgnored)
            {
                var recurring_documents = upload_fields.FieldSets[HeaderFieldNames.RecurringDocuments].FieldSets;
                var recurring_document_items = ReadRecurringDocuments(logger, recurring_documents);
                document_item.RecurringDocuments = recurring_document_items.Any() ? recurring_document_items : null; // optional
            }

            return document_item;
        }

        /// <summary>
        /// Reads the whole file into memory and splits its name for the attachment. For a path
        /// ending in scan.pdf, FileName is scan and FileExtension is pdf with the dot removed; for
        /// archive.tar.gz they are archive.tar and gz; with no extension FileExtension is empty.
        /// </summary>
        private static EncodedAttachmentItem ReadAttachmentItem(ILogger logger, string document_path)
        {
            logger.LogInformation("Adding file '{FilePath}' as attachment", document_path);
            var document_data = System.IO.File.ReadAllBytes(document_path);
            logger.LogDebug("File length = {FileLength} bytes", document_data.Length);
            return new EncodedAttachmentItem
            {
                FileName = System.IO.Path.GetFileNameWithoutExtension(document_path),
                FileExtension = System.IO.Path.GetExtension(document_path).TrimStart('.'),
                AttachmentData = document_data
            };
        }

        /// <summary>
        /// Reads every non-ignored row in order, giving rows without a LineSequenceNumber the next
        /// free number, then returns the lines sorted by sequence number as an array.
        /// </summary>
        private static IReadOnlyList<DocumentLineItem> ReadDocumentLines(ILogger logger, IEnumerable<IFieldSet> document_line_rows)
        {

            var row_number = 0;
            var document_lines = new List<DocumentLineItem>();
            foreach (var document_line_row in document_line_rows)
            {

                // Counted before the ignore check, so row numbers in the log match the row's
                // position in the source even when earlier rows are skipped.
                row_number++;

                if (document_line_row.IsIgnored)
                {
                    logger.LogInformation("Skipping document line #{RowNumber} - field set is ignored", row_number);
                    continue;
                }

                // Note: If no LineSequenceNumber is set in the source data we default to allocating one based
                // on order of data read. Users can set an order for the document lines by adjusting the LineSequenceNumber
                // value and sorting on that
                var next_line_sequence_number = document_lines
                    .Select(x => x.LineSequenceNumber)
                    .DefaultIfEmpty(0)
                    .Max() + 1;

                // The candidate is one more than the highest number among lines read so far, or 1
                // when none are, and is used only if the row leaves its own number at zero. For
                // rows set to 5, blank and 2, the blank row gets 6 and the sorted order is 2, 5,
                // 6.
                logger.LogInformation("Reading document line #{RowNumber} fields", row_number);
                var document_line = ReadDocumentLine(logger, row_number, document_line_row, next_line_sequence_number);
                document_lines.Add(document_line);
            }

            // OrderBy is a stable sort, so two lines with the same explicit sequence number keep
            // the order in which they were read.
            return document_lines
                .OrderBy(line => line.LineSequenceNumber)
                .ToArray();
        }

        /// <summary>
        /// Maps one row's non-empty fields onto a DocumentLineItem; unknown names go into
        /// Properties, which here uses the default case-sensitive comparer unlike the header, order
        /// match and recurring document dictionaries.
        /// </summary>
        private static DocumentLineItem ReadDocumentLine(ILogger logger, int row_number, IFieldSet document_line_row, int next_line_sequence_number)
        {

            var document_line = new DocumentLineItem()
            {
                Properties = new Dictionary<string, object>()
            };

            foreach (var field in document_line_row.Fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    logger.LogInformation("Setting document line {RowNumber} property '{Name}' = '{Value}'", row_number, field.Name, field.Value);
                    switch (field.Name)
                    {
                        case LineFieldNames.AccountNumberInternal:
                            document_line.AccountNumberInternal = field.Value;
                            break;
                        case LineFieldNames.Amount1:
                            // Amount1, LineSequenceNumber and the three user fields are parsed by
                            // type; the remaining recognised fields are copied as text.
                            document_line.Amount1 = UploadFieldTypes.ParseDecimalFieldValue(field);
                            break;
                        case LineFieldNames.DocumentLineNarration1:
                            document_line.DocumentLineNarration1 = field.Value;
                            break;
                        case LineFieldNames.DocumentLineNarration2:
                            document_line.DocumentLineNarration2 = field.Value;
                            break;
                        case LineFieldNames.LedgerCode:
                            document_line.LedgerCode = field.Value;
                            break;
                        case LineFieldNames.LineSequenceNumber:
                            // An explicit value of 0 is indistinguishable from no value and is
                            // replaced with the generated number below.
                            document_line.LineSequenceNumber = UploadFieldTypes.ParseIntegerFieldValue(field);
                            break;
                        case LineFieldNames.UserField1:
                            document_line.UserField1 = UploadFieldTypes.ParseFieldValue(field);
                            break;
                        case LineFieldNames.UserField2:
                            document_line.UserField2 = UploadFieldTypes.ParseFieldValue(field);
                            break;
                        case LineFieldNames.UserField3:
                            document_line.UserField3 = UploadFieldTypes.ParseFieldValue(field);
                            break;
                        case LineFieldNames.VatRateCode:
                            document_line.VatRateCode = field.Value;
                            break;
                        case LineFieldNames.VatType:
                            document_line.VatType = field.Value;
                            break;
                        default:
                            document_line.Properties[field.Name] = UploadFieldTypes.ParseFieldValue(field);
                            break;
                    }
                }
            }

            // Set document.LineSequenceNumber to next_line_sequence_number if 0 (workaround for above)
            if (document_line.LineSequenceNumber == 0)
            {
                // Runs after all fields are read so a sequence number set anywhere in the row is
                // seen first.
                logger.LogInformation("Setting document line {RowNumber} property '{Name}' = '{Value}' (auto-generated)", row_number, LineFieldNames.LineSequenceNumber, next_line_sequence_number);
                document_line.LineSequenceNumber = next_line_sequence_number;
            }

            return document_line;
        }

        /// <summary>
        /// Reads non-ignored order match rows in source order without sorting; row numbers count
        /// ignored rows so log entries match row positions.
        /// </summary>
        private static IReadOnlyList<OrderMatchItem> ReadOrderMatches(ILogger logger, IEnumerable<IFieldSet> order_match_rows)
        {

            var row_number = 0;
            var order_matches = new List<OrderMatchItem>();
            foreach (var order_match_row in order_match_rows)
            {

                row_number++;

                if (order_match_row.IsIgnored)
                {
                    logger.LogInformation("Skipping order match #{RowNumber} - field set is ignored", row_number);
                    continue;
                }

                logger.LogInformation("Reading order match #{RowNumber} fields", row_number);
                var order_match = ReadOrderMatch(logger, row_number, order_match_row);
                order_matches.Add(order_match);
            }

            return order_matches;
        }

        /// <summary>
        /// Every non-empty field of the row goes into the case-insensitive Properties dictionary
        /// under its own name; OrderMatchItem gets no typed properties here.
        /// </summary>
        private static OrderMatchItem ReadOrderMatch(ILogger logger, int row_number, IFieldSet order_match_row)
        {

            var order_match = new OrderMatchItem()
            {
                Properties = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
            };

            foreach (var field in order_match_row.Fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    logger.LogInformation("Setting order match {RowNumber} property '{Name}' = '{Value}'", row_number, field.Name, field.Value);
                    order_match.Properties[field.Name] = UploadFieldTypes.ParseFieldValue(field);
                }
            }

            return order_match;
        }

        /// <summary>
        /// Same pattern as ReadOrderMatches: ignored rows are skipped but still counted, and the
        /// result keeps source order.
        /// </summary>
        private static IReadOnlyList<RecurringDocumentItem> ReadRecurringDocuments(ILogger logger, IEnumerable<IFieldSet> recurring_document_rows)
        {

            var row_number = 0;
            var recurring_documents = new List<RecurringDocumentItem>();
            foreach (var recurring_document_row in recurring_document_rows)
            {

                row_number++;

                if (recurring_document_row.IsIgnored)
                {
                    logger.LogInformation("Skipping recurring document #{RowNumber} - field set is ignored", row_number);
                    continue;
                }

                logger.LogInformation("Reading recurring document #{RowNumber} fields", row_number);
                var recurring_document = ReadRecurringDocument(logger, row_number, recurring_document_row);
                recurring_documents.Add(recurring_document);
            }

            return recurring_documents;
        }

        /// <summary>
        /// Like ReadOrderMatch, stores every non-empty field as a parsed value in case-insensitive
        /// Properties, with a later field overwriting an earlier one whose name differs only in
        /// case.
        /// </summary>
        private static RecurringDocumentItem ReadRecurringDocument(ILogger logger, int row_number, IFieldSet recurring_document_row)
        {

            var recurring_document = new RecurringDocumentItem()
            {
                Properties = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
            };

            foreach (var field in recurring_document_row.Fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    logger.LogInformation("Setting recurring document {RowNumber} property '{Name}' = '{Value}'", row_number, field.Name, field.Value);
                    recurring_document.Properties[field.Name] = UploadFieldTypes.ParseFieldValue(field);
                }
            }

            return recurring_document;
        }

    }

}
