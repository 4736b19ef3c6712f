/*
 * Creates a held accounts-payable invoice in Ixlevan Authority from one uploaded document and its
 * field values, then may attach the document file and add a memo to it.
 * GetBuiltinUploadFieldsAsync publishes the field names that UploadDocumentAsync later reads back
 * from the field set. The "Invoice Type" value picks which of two private posting helpers builds
 * the request body. The file attachment (with retries) and the memo post run only after the
 * invoice call returns a record id, because both are keyed on that id. On success the id is added
 * to the document references, and exceptions inside the upload are turned into ActionResult
 * values.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Ixlevan.SharedConfiguration.Clients;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;

using PriraTor.Connectors.Shared.Core;
using Ixlevan.Authority.Purchases.WebApi;
using Microsoft.Extensions.Logging;



namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions
{
    /// <summary>
    /// Holds no per-upload state; the only instance field is the client factory, so every upload
    /// creates its own API client.
    /// </summary>
    internal class PurchaseInvoiceUpload : IUpload
    {
        /// <summary>
        /// Display names of the builtin upload fields; UploadDocumentAsync and the helpers look
        /// values up by exactly these strings.
        /// </summary>
        private const string INVOICE_TYPE = "Invoice Type";
        private const string CREDITOR = "Creditor";
        private const string CATEGORY_CODE = "Category Code";
        private const string SITE_NUMBER = "Site Number";
        private const string INVOICE_NUMBER = "Invoice Number";
        private const string INVOICE_DATE = "Invoice Date";
        private const string INVOICE_VALUE = "Invoice Value";
        private const string GST_VALUE = "GST Value";
        private const string INVOICE_DESCRIPTION = "Invoice Description";
        private const string HELD_STATUS_CODE = "Held Status Code";
        private const string PAYMENT_DATE = "Payment Date";
        private const string POSTED_DATE = "Posted Date";
        private const string PURCHASES_ORDER_ID = "Purchase Order Id";
        private const string REQUISITIONER_ID = "Requisitioner Id";
        private const string REQUISITIONER_POSITION = "Requisitioner Position";
        private const string INVOICE_LINES = "Invoice Lines";
        private const string ATTACH_DOCUMENT = "Attach Document";
        private const string ATTACHMENT_DESCRIPTION = "Attachment Description";
        private const string MEMO_TYPE = "Memo Type";
        private const string MEMO_NUMBER = "Memo Number";
        private const string MEMO_TEXT = "Memo Text";

        /// <summary>
        /// The only two accepted "Invoice Type" values; any other value makes UploadDocumentAsync
        /// return an error before anything is posted.
        /// </summary>
        private const string HELD_INVOICE_WITH_PO_TOTALS = "Held Invoice with PO Totals";
        private const string HELD_INVOICE_WITHOUT_PO = "Held Invoice without PO";

        /// <summary>
        /// Field type names offered to the field-set editor; each single-element array below
        /// restricts one field to one type.
        /// </summary>
        private const string BOOLEAN_TYPE = "Boolean";
        private const string CURRENCY_TYPE = "Currency";
        private const string DATE_TYPE = "Date";
        private const string DECIMAL_TYPE = "Decimal";
        private const string INTEGER_TYPE = "Integer";
        private const string STRING_TYPE = "String";

        private readonly string[] INVOICE_TYPES = new string[] { HELD_INVOICE_WITH_PO_TOTALS, HELD_INVOICE_WITHOUT_PO };
        private readonly string[] BOOLEAN_TYPES = new string[] { BOOLEAN_TYPE };
        private readonly string[] CURRENCY_TYPES = new string[] { CURRENCY_TYPE };
        private readonly string[] DATE_TYPES = new string[] { DATE_TYPE };
        private readonly string[] DECIMAL_TYPES = new string[] { DECIMAL_TYPE };
        private readonly string[] INTEGER_TYPES = new string[] { INTEGER_TYPE };
        private readonly string[] STRING_TYPES = new string[] { STRING_TYPE };
        /// <summary>
        /// Full list of types a user may pick for arbitrarily named fields.
        /// </summary>
        private readonly string[] FIELD_TYPES = new string[] { STRING_TYPE, BOOLEAN_TYPE, CURRENCY_TYPE, DATE_TYPE, DECIMAL_TYPE, INTEGER_TYPE };

        /// <summary>
        /// Used at the start of each upload to build the accounts-payable client from the
        /// connection settings and authorisation.
        /// </summary>
        private readonly IClientFactory _clientFactory;

        public PurchaseInvoiceUpload(IClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }


        #region IActionProvider Members

        /// <summary>
        /// Defines no settings and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        #endregion


        #region IUpload Members


        /// <summary>
        /// Registers the builtin fields and their defaults; it completes synchronously and always
        /// returns Ok.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings upload_settings,
            IFieldSetDefinition upload_field_set,
            CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            // Lets users add fields with names not listed here; the posting helpers ignore such
            // names because their switches only match known names.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            // Defaults to the with-PO-totals path, so an upload that leaves "Invoice Type"
            // unchanged takes that branch in UploadDocumentAsync.
            upload_field_set.AddField(INVOICE_TYPE, HELD_INVOICE_WITH_PO_TOTALS, true, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.AlwaysRequired);
            upload_field_set.AddField(CREDITOR, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.AlwaysRequired);
            upload_field_set.AddField(CATEGORY_CODE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(SITE_NUMBER, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(INVOICE_DESCRIPTION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(INVOICE_NUMBER, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(PURCHASES_ORDER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(INVOICE_DATE, "", false, DATE_TYPES, DATE_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(INVOICE_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(GST_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(HELD_STATUS_CODE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(REQUISITIONER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(REQUISITIONER_POSITION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            // Defaults to "Yes", so the document file is attached unless the user changes this
            // value.
            upload_field_set.AddField(ATTACH_DOCUMENT, "Yes", true, BOOLEAN_TYPES, BOOLEAN_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(ATTACHMENT_DESCRIPTION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(PAYMENT_DATE, "", false, DATE_TYPES, DATE_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(POSTED_DATE, "", false, DATE_TYPES, DATE_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            // Memo Type and Memo Text must both be non-empty for a memo to be posted; Memo Number
            // is optional.
            upload_field_set.AddField(MEMO_TYPE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(MEMO_TEXT, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField(MEMO_NUMBER, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.NotRequired);

            return Task.FromResult(new ActionResult(StatusCodes.Ok));
        }

        /// <summary>
        /// Adds no custom fields and returns Ok.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings upload_settings,
            IFieldSet current_field_set,
            ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            return Task.FromResult(new ActionResult(StatusCodes.Ok));
        }

        /// <summary>
        /// Runs the whole upload in a fixed order: create the client, post the invoice, attach the
        /// file, post the memo, then record the id; a failure at any step returns before the later
        /// steps run.
        /// </summary>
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
                (StatusCodes api_status, string api_error_message) = _clientFactory.CreateApiClient(context, connection_settings, client_authorisation, out AccountsPayableOcrClient accounts_payable_ocr);

                // A client-creation failure is passed back unchanged, with the factory's own
                // status and message.
                if (api_status != StatusCodes.Ok)
                {
                    return new ActionResult(api_status, api_error_message);
                }


                var builtin_upload_fields = upload_field_set.BuiltinFields;
                // A missing value becomes the empty string, so the switch below sends it to the
                // default error branch instead of failing on null.
                var invoice_type = builtin_upload_fields[INVOICE_TYPE].Value ?? "";
                ApiResponseOfRecordIdResponse result = null;

                switch (invoice_type)
                {
                    case HELD_INVOICE_WITH_PO_TOTALS:   // 'Held Invoice with PO Totals'
                        result = await PostHeldInvoiceWithOrderTotalsAsync(context, accounts_payable_ocr, upload_field_set);
                        break;
                    case HELD_INVOICE_WITHOUT_PO:   // 'Held Invoice without PO'
                        result = await PostHeldInvoiceWithoutPOAsync(context, accounts_payable_ocr, upload_field_set);
                        break;
                    // An unknown invoice type is logged and returned as InternalError before any
                    // API call is made.
                    default:
                        context.Logger.LogWarning($"Invoice type '{invoice_type}' is not valid");
                        return new ActionResult(StatusCodes.InternalError, $"Invoice type '{invoice_type}' is not valid"); ;
                }

                var record = result.Result;
                // A null result record or a null Id counts as a failed post; only the first error
                // message from the response is reported.
                if (record?.Id == null)
                {
                    context.Logger.LogWarning($"Post invoice failed - {result.Errors?.FirstOrDefault()}");
                    return new ActionResult(StatusCodes.InternalError, $"Post invoice failed - {result.Errors?.FirstOrDefault()}");
                }

                // The attachment step is skipped entirely when this field converts to false.
                if (StringConverter.ConvertToBoolean(builtin_upload_fields[ATTACH_DOCUMENT].Value))
                {
                    bool upload_attachment_successful = false;
                    string last_error_message = "";
                    int attempt = 1;
                    // Tries the attachment up to six times and stops at the first attempt that
                    // does not throw; exceptions inside this loop are caught here, so they never
                    // reach the outer catch blocks.
                    while (attempt <= 6 && !upload_attachment_successful)
                    {
                        try
                        {
                            // There is no wait before the first attempt; a wait is added only
                            // before attempts two to six.
                            if (attempt > 1)
                            {
                                // The delay doubles with each attempt: attempt 2 waits 4 seconds,
                                // attempt 3 waits 8, attempt 4 waits 16, attempt 5 waits 32 and
                                // attempt 6 waits 64, so all five waits add up to 124 seconds.
                                var seconds = Math.Pow(2, attempt);
                                context.Logger.LogInformation($"Waiting {seconds} seconds before trying to upload attachment again (attempt no {attempt})");
                                await Task.Delay(TimeSpan.FromSeconds(seconds));
                            }

                            // Each attempt reopens the file from document_path and uploads it
                            // against the invoice id just created.
                            await UploadAttachmentAsync(context, accounts_payable_ocr, upload_field_set, document_path, record.Id.Value);
                            upload_attachment_successful = true;
                        }
                        catch (SwaggerException ex)
                        {
                            // For API exceptions the raw response body is logged as well, and only
                            // the message is kept for the final error.
                            context.Logger.LogWarning(ex, ex.ToString());
                            context.Logger.LogWarning($"Response = {ex.Response}");

                            // Only the last attempt's message survives the loop and is reported if
                            // every attempt fails.
                            last_error_message = ex.Message;
                        }
                        catch (Exception ex)
                        {
                            context.Logger.LogWarning(ex, ex.ToString());

                            last_error_message = ex.Message;
                        }
                        attempt++;
                    }
                    // The invoice already exists at this point, so this error says it was created;
                    // the memo and the document reference are not added.
                    if (!upload_attachment_successful)
                    {
                        return new ActionResult(StatusCodes.InternalError, $@"Invoice was successfully created but the file could not be attached. Error={last_error_message}");
                    }
                }

                // Both the memo type and the memo text must be non-empty; if either is empty, the
                // memo step is skipped without an error.
                if (!String.IsNullOrEmpty(builtin_upload_fields[MEMO_TYPE].Value) && !String.IsNullOrEmpty(builtin_upload_fields[MEMO_TEXT].Value))
                {
                    long invoice_id = record.Id.Value;
                    var result_post_memo = await PostInvoiceMemoAsync(context, accounts_payable_ocr, upload_field_set, invoice_id).ConfigureAwait(false);
                    // Only a response status of Fail is treated as failure here; every error
                    // string is joined with newlines into the message.
                    if (result_post_memo.Status == ApiResponseOfMessageResponseStatus.Fail)
                    {
                        return new ActionResult(StatusCodes.InternalError, $@"Invoice was successfully created but the Memo could not be created. Error={String.Join("\n", result_post_memo.Errors)}");
                    }
                }

                // Records the new invoice id as the document reference, with the same id text in
                // all three value positions.
                document_references.Add("RecordId", "Record Id", $"{record.Id}", $"{record.Id}", $"{record.Id}", DocumentReferenceTypes.IxlevanAuthority);

                return new ActionResult(StatusCodes.Ok);
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is logged at information level and reported as Ok rather than as an
                // error.
                context.Logger.LogInformation(ex.Message);
                return new ActionResult(StatusCodes.Ok);
            }
            catch (SwaggerException ex)
            {
                // API exceptions raised outside the attachment loop, such as from the invoice or
                // memo posts, include the response body in the returned message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.InternalError, $"{nameof(UploadDocumentAsync)} Ex: {ex.Message}\n" +
                    $"Response={ex.Response}");
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.InternalError, $"UploadDocumentAsync Ex: {ex.Message}");
            }

        }

        /// <summary>
        /// Builds the order-totals request body from every non-empty builtin field whose name it
        /// recognises, then posts it once and returns the raw API response.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithOrderTotalsAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set)
        {
            var headers = new HeldInvoiceBatchDataOrderTotalsPost
            {
            };

            // Empty values are skipped, so the matching request properties keep their defaults
            // instead of being set to blank or zero.
            foreach (var field in upload_field_set.BuiltinFields)
            {
                if (!String.IsNullOrEmpty(field.Value))
                {
                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    // These cases are string literals, not the name constants, so renaming a field
                    // constant also needs a matching change here. Creditor, Category Code,
                    // Requisitioner fields and memo fields fall to the default case on this path.
                    switch (field.Name)
                    {
                        // Currency values are converted and then cast to double for the API model;
                        // for example "12.50" becomes 12.5.
                        case "GST Value":
                            headers.GstValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case "Held Status Code":
                            headers.HeldStatusCode = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case "Invoice Date":
                            headers.InvoiceDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case "Invoice Description":
                            headers.InvoiceDescription = field.Value;
                            break;
                        case "Invoice Number":
                            // The "Invoice Number" field is sent as the invoice reference.
                            headers.InvoiceReference = field.Value;
                            break;
                        case "Invoice Value":
                            headers.InvoiceValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case "Purchase Order Id":
                            headers.PurchaseOrderId = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case "Site Number":
                            // The "Site Number" field is sent as the payment site.
                            headers.PaymentSite = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case "Payment Date":
                            headers.PaymentDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case "Posted Date":
                            headers.PostedDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        // Unmatched names only skip to the next field; they are not reported.
                        default:
                            continue;
                    }
                }
            }


            context.Logger.LogInformation("Posting held invoice with order totals");
            var created = await accounts_payable_client.PostHeldInvoiceWithOrderTotalsAsync(headers);
            return created;
        }

        /// <summary>
        /// Builds the no-order request body in the same way, but also maps creditor, category code
        /// and requisitioner fields, then posts it once.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithoutPOAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set)
        {
            var headers = new HeldInvoiceBatchDataNoOrderPost
            {
            };

            foreach (var field in upload_field_set.BuiltinFields)
            {
                if (!String.IsNullOrEmpty(field.Value))
                {
                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    switch (field.Name)
                    {
                        // Creditor is marked AlwaysRequired in the field definitions, and this
                        // path copies it into CreditorId.
                        case "Creditor":
                            headers.CreditorId = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case "Category Code":
                            headers.CategoryCode = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case "GST Value":
                            headers.GstValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case "Held Status Code":
                            // A held status code of 7 is sent as null, and any other value is sent
                            // as given; for example "3" is sent as 3, while "7" clears the
                            // property.
                            var hsc = StringConverter.ConvertToInteger(field.Value);
                            if (hsc != 7)
                                headers.HeldStatusCode = StringConverter.ConvertToInteger(field.Value);
                            else
                                headers.HeldStatusCode = null;
                            break;
                        case "Invoice Date":
                            headers.InvoiceDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case "Invoice Description":
                            headers.InvoiceDescription = field.Value;
                            break;
                        case "Invoice Number":
                            headers.InvoiceReference = field.Value;
                            break;
                        case "Invoice Value":
                            headers.InvoiceValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case "Requisitioner Id":
                            headers.RequisitionerId = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case "Requisitioner Position":
                            headers.RequisitionerPosition = field.Value;
                            break;
                        case "Site Number":
                            headers.PaymentSite = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case "Payment Date":
                            headers.PaymentDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case "Posted Date":
                            headers.PostedDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        // As in the order-totals helper, unrecognised names are ignored without
                        // any message.
                        default:
                            continue;
                    }
                }
            }


            context.Logger.LogInformation("Posting held invoice without PO");
            var created = await accounts_payable_client.PostHeldInvoiceNoOrderAsync(headers);
            return created;
        }
        /// <summary>
        /// Builds the memo body from the three memo fields and posts it against the given invoice
        /// id; the caller checks the returned status.
        /// </summary>
        private static async Task<ApiResponseOfMessageResponse> PostInvoiceMemoAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set, long invoice_id)
        {
            var memo_data = new MemoRequestData { };

            // Loops over all builtin fields but sets only the memo properties; empty Memo Number
            // is skipped and left at its default.
            foreach (var field in upload_field_set.BuiltinFields)
            {
                if (!String.IsNullOrEmpty(field.Value))
                {
                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    switch (field.Name)
                    {
                        case MEMO_TYPE:
                            memo_data.Type = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case MEMO_NUMBER:
                            memo_data.Number = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case MEMO_TEXT:
                            memo_data.Text = field.Value;
                            break;
                        default:
                            continue;
                    }
                }
            }
            context.Logger.LogInformation("Posting memo");
            ApiResponseOfMessageResponse result = await accounts_payable_client.CreateAccountspayableOcrMemoAsync(invoice_id, memo_data).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Streams the document file to the given record with the description field; any failure
        /// propagates to the retry loop in UploadDocumentAsync.
        /// </summary>
        private static async Task UploadAttachmentAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set, string attachment_file, long record_id)
        {
            // Only the file name, without its directory, is sent as the attachment name.
            string file_to_attach = Path.GetFileName(attachment_file);
            string attachment_description = upload_field_set.BuiltinFields["Attachment Description"].Value;
            context.Logger.LogInformation($@"Opening filestream '{attachment_file}' for read");
            // Read sharing lets other readers open the file during the upload; the using block
            // closes the stream after the upload finishes or throws, so the next retry can reopen
            // it.
            using (FileStream file_stream = new FileStream(attachment_file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                context.Logger.LogInformation($@"Uploading file to record {record_id}, Description='{attachment_description}'");
                // The stream is passed together with the same bare file name that is sent
                // separately in the call below.
                FileParameter upload_document = new FileParameter(file_stream, file_to_attach);
                var result = await accounts_payable_client.AttachmentUploadAsync(record_id, upload_document, file_to_attach, attachment_description);
            }
        }
        #endregion
    }
}
