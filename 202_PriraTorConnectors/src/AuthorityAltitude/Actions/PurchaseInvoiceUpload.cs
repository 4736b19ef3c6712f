/*
 * Creates a held purchase invoice through an accounts payable web API from a captured document's
 * field values, then attaches the document file. GetBuiltinUploadFields declares the invoice
 * fields and an Invoice Lines set built from an Invoice Line template. GetCustomUploadFieldsAsync
 * adds numbered lines to that set, and BrowseStaticFieldValue fills single fields by letting the
 * user pick from lists fetched from the API. UploadDocumentAsync reads the Invoice Type field and
 * passes the field set to one of three post methods, each of which maps non-empty fields onto its
 * own request object. Once a record id comes back, it uploads the attachment with retries,
 * optionally posts a memo and stores the id as a document reference. The string constants are both
 * the field names registered in the layout and the keys that every lookup and mapping switch
 * matches on.
 */
using Ixlevan.AuthorityAltitude.WebApi;
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.AuthorityAltitude.Actions
{
    /// <summary>
    /// Holds no state besides the client factory; each browse or upload call creates its API
    /// clients from the connection settings it receives, so nothing carries over between calls.
    /// </summary>
    class PurchaseInvoiceUpload : IAsyncUploadDocument
    {
        /// <summary>
        /// Creates the typed API clients; the browse and upload methods return Error as soon as
        /// creation reports failure.
        /// </summary>
        private readonly IClientFactory _clientFactory;

        /// <summary>
        /// Choices shown by the Invoice Type picker; each entry must match a case in the
        /// UploadDocumentAsync switch, otherwise the upload is rejected as not valid.
        /// </summary>
        private readonly string[] INVOICE_TYPES = new[] { HELD_INVOICE_WITH_PO_TOTALS, HELD_INVOICE_WITH_PO_LINES, HELD_INVOICE_WITHOUT_PO };
        /// <summary>
        /// Single-entry arrays passed as a field's allowed types, which pins that field to one
        /// type.
        /// </summary>
        private readonly string[] BOOLEAN_TYPES = new[] { BOOLEAN_TYPE };
        private readonly string[] CURRENCY_TYPES = new[] { CURRENCY_TYPE };
        private readonly string[] DATE_TYPES = new[] { DATE_TYPE };
        private readonly string[] DECIMAL_TYPES = new[] { DECIMAL_TYPE };
        private readonly string[] INTEGER_TYPES = new[] { INTEGER_TYPE };
        private readonly string[] STRING_TYPES = new[] { STRING_TYPE };
        /// <summary>
        /// Type names offered for the whole layout, the Invoice Lines set and the line template.
        /// </summary>
        private readonly string[] FIELD_TYPES = new[] { STRING_TYPE, BOOLEAN_TYPE, CURRENCY_TYPE, DATE_TYPE, DECIMAL_TYPE, INTEGER_TYPE };

        /// <summary>
        /// These names are both the labels registered in GetBuiltinUploadFields and the keys used
        /// to read and map values, so editing one string changes both sides together.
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
        private const string ATTACH_DOCUMENT = "Attach Document";
        private const string ATTACHMENT_DESCRIPTION = "Attachment Description";
        private const string MEMO_TYPE = "Memo Type";
        private const string MEMO_NUMBER = "Memo Number";
        private const string MEMO_TEXT = "Memo Text";

        /// <summary>
        /// Values of the Invoice Type field; the C# string switch in UploadDocumentAsync compares
        /// them exactly, so a value typed with different letter case is rejected.
        /// </summary>
        private const string HELD_INVOICE_WITH_PO_TOTALS = "Held Invoice with PO Totals";
        private const string HELD_INVOICE_WITH_PO_LINES = "Held Invoice with PO Lines";
        private const string HELD_INVOICE_WITHOUT_PO = "Held Invoice without PO";

        private const string LINE_FIELD_PREFIX = "Line: ";

        private const string BOOLEAN_TYPE = "Boolean";
        private const string CURRENCY_TYPE = "Currency";
        private const string DATE_TYPE = "Date";
        private const string DECIMAL_TYPE = "Decimal";
        private const string INTEGER_TYPE = "Integer";
        private const string STRING_TYPE = "String";

        /// <summary>
        /// Name of the built-in set that holds the invoice lines; GetCustomUploadFieldsAsync and
        /// PostHeldInvoiceWithOrderLinesAsync both find the set by this name.
        /// </summary>
        private const string INVOICE_LINES = "Invoice Lines";

        /// <summary>
        /// Names matched by the line-level switch in PostHeldInvoiceWithOrderLinesAsync; they must
        /// equal the names given to the Invoice Line template fields, or a line value falls to the
        /// default branch and is only logged as invalid.
        /// </summary>
        private static class LineFieldNames
        {
            public const string PURCHASE_ORDER_ID = "Purchase Order Id";
            public const string PURCHASE_ORDER_LINE_ID = "Purchase Order Line Id";
            public const string GOODS_RECEIPT_ID = "Goods Receipt Id";
            public const string DESCRIPTION = "Description";
            public const string GST_CODE = "GST Code";
            public const string GST_VALUE = "GST Value";
            public const string QUANTITY = "Quantity";
            public const string PRICE = "Price";
            public const string VALUE = "Value";
        }

        /// <summary>
        /// Only stores the factory; no client is created until a browse or upload call needs one.
        /// </summary>
        public PurchaseInvoiceUpload(IClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        /// <summary>
        /// Declares no upload settings and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        /// <summary>
        /// Registers the top-level invoice fields, then an Invoice Lines set with an Invoice Line
        /// template and one initial line built from that template.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_fields)
        {
            // Any field whose name matches no case in the post methods' switches contributes
            // nothing to the request that is sent.
            upload_fields.AvailableFieldTypes = FIELD_TYPES;
            upload_fields.AllowArbitraryFieldNameEntry = true;

            // Invoice Type defaults to the PO-totals variant, so a field left untouched posts
            // through PostHeldInvoiceWithOrderTotalsAsync; this field and Creditor are the only
            // two marked ValueRequiredTypes.Uploading.
            upload_fields.AddField(INVOICE_TYPE, HELD_INVOICE_WITH_PO_TOTALS, true, STRING_TYPES, STRING_TYPE,
                0, 0, ValueRequiredTypes.Uploading, true);
            // Creditor holds a numeric creditor id; the Category Code, Site Number and Purchase
            // Order Id pickers read it back from the field set and return Error while it is empty.
            upload_fields.AddField(CREDITOR, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Uploading, true);
            // The final true argument is set on exactly the seven fields that
            // BrowseStaticFieldValue has a case for; the other fields pass false or omit it.
            upload_fields.AddField(CATEGORY_CODE, "", false, INTEGER_TYPES, INTEGER_TYPE,  0, 0, ValueRequiredTypes.None, true);
            upload_fields.AddField(SITE_NUMBER, "", false, INTEGER_TYPES, INTEGER_TYPE,  0, 0, ValueRequiredTypes.None, true);
            upload_fields.AddField(INVOICE_DESCRIPTION, "", false, STRING_TYPES, STRING_TYPE);
            upload_fields.AddField(INVOICE_NUMBER, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.None, false);
            upload_fields.AddField(PURCHASES_ORDER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.None, true);
            upload_fields.AddField(INVOICE_DATE, "", false, DATE_TYPES, DATE_TYPE);
            upload_fields.AddField(INVOICE_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE);
            upload_fields.AddField(GST_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE);
            upload_fields.AddField(HELD_STATUS_CODE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.None, true);
            upload_fields.AddField(REQUISITIONER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.None, false);
            upload_fields.AddField(REQUISITIONER_POSITION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.None, false);
            // Attach Document defaults to Yes, so UploadDocumentAsync uploads the source file
            // unless the field's text converts to false.
            upload_fields.AddField(ATTACH_DOCUMENT, "Yes", true, BOOLEAN_TYPES, BOOLEAN_TYPE);
            upload_fields.AddField(ATTACHMENT_DESCRIPTION, "", false, STRING_TYPES, STRING_TYPE);
            upload_fields.AddField(PAYMENT_DATE, "", false, DATE_TYPES, DATE_TYPE);
            upload_fields.AddField(POSTED_DATE, "", false, DATE_TYPES, DATE_TYPE);
            // A memo is posted only when Memo Type and Memo Text are both filled; Memo Number is
            // sent only when it has a value.
            upload_fields.AddField(MEMO_TYPE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.None, true);
            upload_fields.AddField(MEMO_TEXT, "", false, STRING_TYPES, STRING_TYPE);
            upload_fields.AddField(MEMO_NUMBER, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.None, false);

            // Lines in this set are created from the template below; the set's name must stay
            // equal to INVOICE_LINES for both the line-adding and the line-posting code to find
            // it.
            var invoice_lines = upload_fields.AddFieldSet(INVOICE_LINES, FIELD_TYPES, true, ValueRequiredTypes.Custom);
            // The template name Invoice Line is matched literally by GetCustomUploadFieldsAsync
            // and PostHeldInvoiceWithOrderLinesAsync; at upload, lines derived from any other
            // template are skipped.
            var invoice_line_template = invoice_lines.Templates.AddFieldSet("Invoice Line", FIELD_TYPES);

            // Each field name here must equal a LineFieldNames value; PURCHASES_ORDER_ID and
            // GST_VALUE carry the same text as their LineFieldNames counterparts.
            invoice_line_template.AddField(PURCHASES_ORDER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE);
            invoice_line_template.AddField("Purchase Order Line Id", "", false, INTEGER_TYPES, INTEGER_TYPE);
            invoice_line_template.AddField("Goods Receipt Id", "", false, INTEGER_TYPES, INTEGER_TYPE);
            invoice_line_template.AddField("Description", "", false, STRING_TYPES, STRING_TYPE);
            invoice_line_template.AddField("GST Code", "", false, INTEGER_TYPES, INTEGER_TYPE);
            invoice_line_template.AddField(GST_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE);
            // Quantity is the only decimal-typed line field and is parsed with ConvertToDecimal,
            // while the money fields are parsed with ConvertToCurrency.
            invoice_line_template.AddField("Quantity", "", false, DECIMAL_TYPES, DECIMAL_TYPE);
            invoice_line_template.AddField("Price", "", false, CURRENCY_TYPES, CURRENCY_TYPE);
            invoice_line_template.AddField("Value", "", false, CURRENCY_TYPES, CURRENCY_TYPE);

            // Seeds one line named Line[1]; GetCustomUploadFieldsAsync numbers further lines from
            // the current count, so names continue as Line[2], Line[3] and so on.
            invoice_lines.AddFieldSet("Line[1]", invoice_line_template, ValueRequiredTypes.Custom);

            return ActionResult.Success;
        }

        /// <summary>
        /// Adds one more invoice line when the request targets the top-level Invoice Lines set and
        /// returns Continue for every other field set.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                // Requiring the parent to be the root restricts this to the built-in Invoice Lines
                // set, not to a nested set that shares its name.
                if (current_field_set.Name == INVOICE_LINES && current_field_set.Parent == current_field_set.Root)
                {
                    var invoice_lines_template = custom_fields.Templates.FieldSets["Invoice Line"];
                    // The new line is numbered from the current line count: with Line[1] and
                    // Line[2] present, Count is 2 and the new set is named Line[3].
                    var line_number = current_field_set.Count + 1;
                    var field_set_name = $"Line[{line_number}]";
                    custom_fields.AddFieldSet(field_set_name, invoice_lines_template);

                    return Task.FromResult(ActionResult.Success);
                }
            }
            catch (Exception ex)
            {
                // Any failure here, such as a template lookup that throws, is logged in full,
                // shown to the user, and ends the action with Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetCustomUploadFieldsAsync Ex: {ex.Message}");

                return Task.FromResult(ActionResult.Error);
            }

            return Task.FromResult(ActionResult.Continue);
        }

        /// <summary>
        /// Lets the user fill one built-in field by picking from a list or search dialog backed by
        /// the API and writes the chosen id or code back through field_value. Returns Success when
        /// a value was picked, Continue when the field has no picker or the dialog was dismissed,
        /// and Error on missing prerequisites or API failures.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings,
            IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // Both clients are created before the field name is examined, so even the Invoice
                // Type picker, which makes no API call, returns Error if either client cannot be
                // created.
                if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableClient accounts_payable_client))
                    return ActionResult.Error;
                if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableOcrClient accounts_payable_ocr))
                    return ActionResult.Error;

                switch (field_name)
                {
                    case INVOICE_TYPE:
                        //Get list of invoice types, set values
                        {
                            context.Logger.LogInformation("Displaying list of invoice types");

                            var currentValue = field_value;

                            var result = context.GetService<IFormTools>().ShowChooseFromListForm("Invoice Types", "", INVOICE_TYPES, 
                                currentValue,
                                out var selected_value, "", context.OwnerWindowHandle);

                            // For any result other than Success, field_value is left unchanged and
                            // the break leads to the Continue result.
                            if (result == ActionResult.Success)
                            {
                                field_value = selected_value;
                                return ActionResult.Success;
                            }
                        }
                        break;
                    case CREDITOR:
                        //Get list of creditors via the simple search window, set Creditor ID and return success
                        {
                            context.Logger.LogInformation("Getting creditors");

                            // The presenter's search forwards the dialog's OData filter, order,
                            // top and skip values to the API, so paging and filtering are
                            // requested from the server; a picked row stores only its CreditorId.
                            var result = DialogUtil.ShowSimpleSearch(new SimpleSearchPresenter<CreditorCategorySiteData, SearchCreditorViewModel>(context.Logger)
                            {
                                SearchFunction = async (odata_query, force_refresh) =>
                                {
                                    context.Logger.LogInformation("Searching creditor category sites");
                                    var list = await accounts_payable_ocr.GetCreditorCategorySitesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip)
                                        .ConfigureAwait(false);

                                    return list.Result;
                                }
                            }, context, null, out var selected_creditor);

                            // Only a true dialog result is accepted, so a cancelled search falls
                            // through to Continue.
                            if (result == true)
                            {
                                field_value = selected_creditor.CreditorId.ToString();
                                return ActionResult.Success;
                            }
                        }
                        break;
                    case CATEGORY_CODE:
                        //Ensure creditor exists, use creditor to get initial list of categories for a creditor,
                        //set category code and return success
                        {
                            // Categories are fetched per creditor, so the Creditor field of this
                            // field set must be filled first.
                            if (string.IsNullOrEmpty(current_field_set.Fields[CREDITOR].Value))
                            {
                                context.Logger.LogWarning("Creditor is required to get categories");
                                context.LogUserErrorMessage("Creditor is required to get categories");

                                return ActionResult.Error;
                            }

                            // Convert.ToInt32 throws a FormatException on non-numeric creditor
                            // text, which reaches the general catch and returns Error.
                            var creditor_id = Convert.ToInt32(current_field_set.Fields[CREDITOR].Value);

                            context.Logger.LogInformation($"Getting categories: CreditorId={creditor_id}");

                            // Result blocks until the call finishes and wraps any exception in an
                            // AggregateException, which the dedicated handler at the end of the
                            // method unwraps.
                            var result = accounts_payable_client.GetCategories2Async(creditor_id).Result;
                            if (result.Status == ApiResponseListOfCategoryDataStatus.Error)
                            {
                                context.Logger.LogWarning("Get categories failed - " + result.Errors.FirstOrDefault());
                                context.LogUserErrorMessage("Get categories failed - " + result.Errors.FirstOrDefault());

                                return ActionResult.Error;
                            }

                            var categories = result.Result.ToList();
                            // The list shows only category codes in the same order as categories,
                            // so a picked index maps straight back to its category object.
                            var column_names = categories.Select(item => $"{item.CategoryCode}");
                            var r = context.GetService<IFormTools>().ShowChooseFromListForm("Categories", "", column_names, null, false, out var selected_indices, "", context.OwnerWindowHandle);

                            if (r == ActionResult.Success)
                            {
                                // Only the first selected index is used, and the category code is
                                // stored as text: picking the row shown as 12 stores "12".
                                var selected_category = categories.ElementAt(selected_indices.First());
                                field_value = $"{selected_category.CategoryCode.Value}";

                                return ActionResult.Success;
                            }
                        }
                        break;
                    case SITE_NUMBER:
                        //Ensure creditor and category exist, use them both to get the list of site numbers
                        //set Site Number in form and return success
                        {
                            // Payment sites need both creditor and category because the filter
                            // below combines them.
                            if (string.IsNullOrEmpty(current_field_set.Fields[CREDITOR].Value) || string.IsNullOrEmpty(current_field_set.Fields[CATEGORY_CODE].Value))
                            {
                                context.Logger.LogWarning("Creditor and Category are required to get payment sites");
                                context.LogUserErrorMessage("Creditor and Category are required to get payment sites");

                                return ActionResult.Error;
                            }

                            var creditor_id = Convert.ToInt32(current_field_set.Fields[CREDITOR].Value);
                            var category_code = Convert.ToInt32(current_field_set.Fields[CATEGORY_CODE].Value);

                            context.Logger.LogInformation("Getting creditor category sites");
                            // The filter is built from the parsed integers, so creditor 1042 and
                            // category 3 give "creditorId eq 1042 and categoryCode eq 3"; both
                            // values passed through Convert.ToInt32 first, so only numeric text
                            // reaches the filter.
                            var result = accounts_payable_ocr.GetCreditorCategorySitesAsync(
                                $"creditorId eq {creditor_id} and categoryCode eq {category_code}").Result;
                            if (result.Status == ApiResponseListOfCreditorCategorySiteDataStatus.Error)
                            {
                                context.Logger.LogWarning("Get creditor category sites failed - " + result.Errors.FirstOrDefault());
                                context.LogUserErrorMessage("Get creditor category sites failed - " + result.Errors.FirstOrDefault());

                                return ActionResult.Error;
                            }

                            var creditor_category_sites = result.Result.ToList();
                            // Each row shows site number, payee name and first postal address
                            // line, but only the site number is stored.
                            var column_names = creditor_category_sites.Select(item => $"{item.SiteNumber} - {item.SitePayeeName} - {item.PostalAddressLine1}");
                            var r = context.GetService<IFormTools>().ShowChooseFromListForm("Payment Sites", "", column_names, null, false, out var selected_indices, "", context.OwnerWindowHandle);

                            if (r == ActionResult.Success)
                            {
                                var selected_creditor_category_site = creditor_category_sites.ElementAt(selected_indices.First());
                                field_value = $"{selected_creditor_category_site.SiteNumber}";

                                return ActionResult.Success;
                            }
                        }
                        break;
                    case PURCHASES_ORDER_ID:
                        //Ensure creditor and category exist, use them both to search the available orders, let the user select an order
                        //and return its order id
                        {
                            if (string.IsNullOrEmpty(current_field_set.Fields[CREDITOR].Value) || string.IsNullOrEmpty(current_field_set.Fields[CATEGORY_CODE].Value))
                            {
                                context.Logger.LogWarning("Creditor and Category are required to get available purchase orders");
                                context.LogUserErrorMessage("Creditor and Category are required to get available purchase orders");

                                return ActionResult.Error;
                            }

                            var creditor_id = Convert.ToInt32(current_field_set.Fields[CREDITOR].Value);
                            var category_code = Convert.ToInt32(current_field_set.Fields[CATEGORY_CODE].Value);

                            // Unlike the creditor search, this search function does not forward
                            // the dialog's query values; every search sends the same creditor and
                            // category filter.
                            var result = DialogUtil.ShowSimpleSearch(new SimpleSearchPresenter<AvailablePurchaseOrderTotalsData, SearchPurchaseOrderViewModel>(context.Logger)
                            {
                                SearchFunction = async (odata_query, force_refresh) =>
                                {
                                    context.Logger.LogInformation("Searching available purchase orders");
                                    var list = await accounts_payable_ocr.GetAvailablePurchaseOrdersTotalsAsync($"creditorId eq {creditor_id} and categoryCode eq {category_code}")
                                        .ConfigureAwait(false);

                                    return list.Result;
                                }
                            }, context, null, out var selected_entry);

                            // Only a true dialog result is accepted, and the chosen entry's
                            // OrderId is stored as text.
                            if (result == true)
                            {
                                field_value = $"{selected_entry.OrderId}";
                                return ActionResult.Success;
                            }
                        }
                        break;
                    case HELD_STATUS_CODE:
                        //Get a list of held invoice status types and return one that the user selects - display its description and save its id
                        {
                            context.Logger.LogInformation("Getting held invoice status type codes");
                            var result = accounts_payable_client.GetHeldInvoiceStatusTypeCodesAsync().Result;
                            if (result.Status == ApiResponseListOfHeldInvoiceStatusCodeDataStatus.Error)
                            {
                                context.Logger.LogWarning("Get held invoice status type codes failed - " + result.Errors.FirstOrDefault());
                                context.LogUserErrorMessage("Get held invoice status type codes failed - " + result.Errors.FirstOrDefault());

                                return ActionResult.Error;
                            }

                            // Codes are sorted by description for display; status_codes stays a
                            // lazy sorted sequence and ElementAt runs the same sort again, so the
                            // picked index matches the displayed row.
                            var status_codes = result.Result.OrderBy(status_code => status_code.Description);
                            var column_names = status_codes.Select(status_code => status_code.Description);
                            var r = context.GetService<IFormTools>().ShowChooseFromListForm("Held Invoice Status Codes", "", column_names, null, false, out var selected_indices, "", context.OwnerWindowHandle);

                            if (r == ActionResult.Success)
                            {
                                var selected_status_code = status_codes.ElementAt(selected_indices.First());
                                // The description is what the user sees, but the numeric Code is
                                // what the field stores.
                                field_value = $"{selected_status_code.Code}";

                                return ActionResult.Success;
                            }
                        }
                        break;
                    case MEMO_TYPE:
                        //Get a list of memo types and return one that the user selects 
                        {
                            context.Logger.LogInformation("Getting Memo Types");

                            // Memo types are searched like creditors, with the dialog's OData
                            // values forwarded; the picked entry's Type is stored.
                            var result = DialogUtil.ShowSimpleSearch(new SimpleSearchPresenter<AccountsPayableMemotypesData, SearchMemoTypesViewModel>(context.Logger)
                            {
                                SearchFunction = async (odata_query, force_refresh) =>
                                {
                                    context.Logger.LogInformation("Searching Memo Types");
                                    var list = await accounts_payable_ocr.GetMemoTypesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip)
                                        .ConfigureAwait(false);

                                    return list.Result;
                                }
                            }, context, null, out var selected_memo_type);

                            if (result == true)
                            {
                                field_value = $"{selected_memo_type.Type}";
                                return ActionResult.Success;
                            }
                        }
                        break;
                }

                // Reached for fields that have no picker and for any dismissed dialog.
                return ActionResult.Continue;
            }
            catch (AggregateException ex)
            {
                // The blocking Result calls raise AggregateException; flattening it and reporting
                // its first inner exception shows the user the API error itself instead of the
                // wrapper text.
                var flattened = ex.Flatten();
                var inner_ex = flattened.InnerException;

                context.Logger.LogWarning(inner_ex, inner_ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {inner_ex.Message}");
                return ActionResult.Error;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Creates one held invoice from the field set, then in order attaches the document, posts
        /// the optional memo and records the new record id. Each step runs only after the earlier
        /// ones succeed, and a failure after the post still returns Error even though the invoice
        /// already exists on the server.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings,
            IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                // Only the OCR client is needed here; every post, attachment and memo call goes
                // through it.
                if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableOcrClient accounts_payable_ocr))
                    return ActionResult.Error;

                var builtin_upload_fields = upload_field_set.BuiltinFields;
                // A missing value becomes an empty string, which matches no case and is reported
                // as not valid.
                var invoice_type = builtin_upload_fields[INVOICE_TYPE].Value ?? string.Empty;

                // Stays null only on the default path, and that path returns before the value is
                // read.
                ApiResponseOfRecordIdResponse api_response = null;
                switch (invoice_type)
                {
                    case HELD_INVOICE_WITH_PO_TOTALS:
                        api_response = await PostHeldInvoiceWithOrderTotalsAsync(context, accounts_payable_ocr, upload_field_set);
                        break;
                    case HELD_INVOICE_WITH_PO_LINES:
                        api_response = await PostHeldInvoiceWithOrderLinesAsync(context, accounts_payable_ocr, upload_field_set);
                        break;
                    case HELD_INVOICE_WITHOUT_PO:
                        api_response = await PostHeldInvoiceWithoutPOAsync(context, accounts_payable_ocr, upload_field_set);
                        break;
                    default:
                        context.Logger.LogWarning($"Invoice type '{invoice_type}' is not valid");
                        context.LogUserErrorMessage($"Invoice type '{invoice_type}' is not valid");
                        return ActionResult.Error;
                }

                // A null result or a missing Id counts as failure; the first API error, if any, is
                // shown.
                var record = api_response.Result;
                if (record?.Id == null)
                {
                    context.Logger.LogWarning("Post invoice failed - " + api_response.Errors?.FirstOrDefault());
                    context.LogUserErrorMessage("Post invoice failed - " + api_response.Errors?.FirstOrDefault());
                    return ActionResult.Error;
                }

                // ConvertToBoolean decides from the field's text.
                if (StringConverter.ConvertToBoolean(builtin_upload_fields[ATTACH_DOCUMENT].Value))
                {
                    // Allows up to six tries; the waits before tries two to six are 2 to the power
                    // of attempt seconds, that is 4, 8, 16, 32 and 64, so a file that never
                    // uploads spends 124 seconds waiting.
                    const int max_attempts = 6;

                    bool upload_attachment_successful = false;
                    string last_error_message = "";
                    // The condition checks upload_attachment_successful before each try, so the
                    // loop ends as soon as one attempt succeeds.
                    for (int attempt = 1; attempt <= max_attempts && !upload_attachment_successful; ++attempt)
                    {
                        try
                        {
                            // The first attempt runs without any delay.
                            if (attempt > 1)
                            {
                                var delay_seconds = Math.Pow(2, attempt);
                                context.Logger.LogInformation($"Waiting {delay_seconds} seconds before trying to upload attachment again (attempt no {attempt})");
                                await Task.Delay(TimeSpan.FromSeconds(delay_seconds));
                            }

                            // record.Id is non-null here because the check above returns when it
                            // is null.
                            await UploadAttachmentAsync(context, accounts_payable_ocr, upload_field_set, document_path, record.Id.Value);
                            upload_attachment_successful = true;
                        }
                        catch (SwaggerException swagger_ex)
                        {
                            // SwaggerException carries the HTTP response body, which is logged on
                            // its own line; both handlers keep only the latest message for the
                            // final user error.
                            context.Logger.LogWarning(swagger_ex, swagger_ex.ToString());
                            context.Logger.LogWarning("Response = " + swagger_ex.Response);

                            last_error_message = swagger_ex.Message;
                        }
                        catch (Exception ex)
                        {
                            context.Logger.LogWarning(ex, ex.ToString());

                            last_error_message = ex.Message;
                        }
                    }

                    // When every attempt fails, the created invoice remains and the message says
                    // so; no document reference is recorded.
                    if (!upload_attachment_successful)
                    {
                        context.LogUserErrorMessage("Invoice was successfully created but the file could not be attached. Error=" + last_error_message);
                        return ActionResult.Error;
                    }
                }

                // Either memo field alone is ignored without any message.
                if (!string.IsNullOrEmpty(builtin_upload_fields[MEMO_TYPE].Value) && !string.IsNullOrEmpty(builtin_upload_fields[MEMO_TEXT].Value))
                {
                    var api_response_memo = await PostInvoiceMemoAsync(context, accounts_payable_ocr, upload_field_set, record.Id.Value)
                        .ConfigureAwait(false);
                    // A memo failure lists all API errors joined by newlines and again leaves the
                    // invoice in place.
                    if (api_response_memo.Status == ApiResponseOfMessageResponseStatus.Error)
                    {
                        context.LogUserErrorMessage("Invoice was successfully created but the Memo could not be created. Error=" + string.Join("\n", api_response_memo.Errors));
                        return ActionResult.Error;
                    }
                }

                // Reached only after the attachment and memo steps succeed or are skipped; the id
                // goes in as an index-file reference under the key RecordId, with the same text
                // for all three value arguments.
                document_references.Add("RecordId", "Record Id", record.Id.ToString(), record.Id.ToString(), record.Id.ToString(), DocumentReferenceTypes.IndexFile);

                return ActionResult.Success;
            }
            catch (OperationCanceledException oce)
            {
                context.Logger.LogInformation(oce.Message);
                return ActionResult.Continue;
            }
            catch (SwaggerException swagger_ex)
            {
                context.Logger.LogWarning(swagger_ex, swagger_ex.ToString());
                context.Logger.LogWarning("Response = " + swagger_ex.Response);
                context.LogUserErrorMessage($"{nameof(UploadDocumentAsync)} Ex: {swagger_ex.Message}\nResponse={swagger_ex.Response}");
                return ActionResult.Error;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"UploadDocumentAsync Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Builds the PO-totals request from each non-empty built-in field whose name has a case
        /// below; empty fields leave their property at its default, and Creditor, Category Code,
        /// the requisitioner and memo fields are not sent in this variant.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithOrderTotalsAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set)
        {
            var held_invoice = new HeldInvoiceBatchDataOrderTotalsPost();
            foreach (var upload_field in upload_field_set.BuiltinFields)
            {
                if (!string.IsNullOrEmpty(upload_field.Value))
                {
                    // Each non-empty built-in field value is written to the log, whether or not a
                    // case below maps it.
                    context.Logger.LogInformation($"Setting '{upload_field.Name}' = '{upload_field.Value}'");
                    switch (upload_field.Name)
                    {
                        case GST_VALUE:
                            // Currency text is parsed by ConvertToCurrency and then cast to double
                            // for the request property.
                            held_invoice.GstValue = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                            break;
                        case HELD_STATUS_CODE:
                            held_invoice.HeldStatusCode = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case INVOICE_DATE:
                            held_invoice.InvoiceDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                        case INVOICE_DESCRIPTION:
                            held_invoice.InvoiceDescription = upload_field.Value;
                            break;
                        // The field and property names differ in places: Invoice Number fills
                        // InvoiceReference and Site Number fills PaymentSite.
                        case INVOICE_NUMBER:
                            held_invoice.InvoiceReference = upload_field.Value;
                            break;
                        case INVOICE_VALUE:
                            held_invoice.InvoiceValue = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                            break;
                        case PURCHASES_ORDER_ID:
                            // Only this variant sends a header-level PurchaseOrderId; in the lines
                            // variant, purchase order ids are given per line.
                            held_invoice.PurchaseOrderId = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case SITE_NUMBER:
                            held_invoice.PaymentSite = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case PAYMENT_DATE:
                            held_invoice.PaymentDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                        case POSTED_DATE:
                            held_invoice.PostedDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                    }
                }
            }
            context.Logger.LogInformation("Posting held invoice with order totals");
            return await accounts_payable_client.PostHeldInvoiceWithOrderTotalsAsync(held_invoice);
        }

        /// <summary>
        /// Builds the PO-lines request: header fields as in the totals variant minus
        /// PurchaseOrderId, then one detail line for each usable set under Invoice Lines.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithOrderLinesAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set)
        {
            var held_invoice = new HeldInvoiceBatchDataOrderLinesPost();
            // The list starts empty, so a request with no usable lines is still posted, with zero
            // lines.
            held_invoice.InvoiceLines = new List<HeldInvoiceBatchDetailDataOrderLinesPost>();
            foreach (var upload_field in upload_field_set.BuiltinFields)
            {
                if (!string.IsNullOrEmpty(upload_field.Value))
                {
                    context.Logger.LogInformation($"Setting '{upload_field.Name}' = '{upload_field.Value}'");
                    switch (upload_field.Name)
                    {
                        case GST_VALUE:
                            held_invoice.GstValue = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                            break;
                        case HELD_STATUS_CODE:
                            held_invoice.HeldStatusCode = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case INVOICE_DATE:
                            held_invoice.InvoiceDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                        case INVOICE_DESCRIPTION:
                            held_invoice.InvoiceDescription = upload_field.Value;
                            break;
                        case INVOICE_NUMBER:
                            held_invoice.InvoiceReference = upload_field.Value;
                            break;
                        case INVOICE_VALUE:
                            held_invoice.InvoiceValue = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                            break;
                        case SITE_NUMBER:
                            held_invoice.PaymentSite = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case PAYMENT_DATE:
                            held_invoice.PaymentDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                        case POSTED_DATE:
                            held_invoice.PostedDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                    }
                }
            }

            // Line sets are taken in the order NaturalComparer gives their names, and that order
            // decides each line's LineId, not the order in which the sets were added.
            foreach (var upload_field_set_line in upload_field_set.BuiltinFieldSets[INVOICE_LINES].FieldSets.OrderBy(i => i.Name, new NaturalComparer()))
            {
                // Ignored sets are skipped before numbering, so they use up no LineId.
                if (upload_field_set_line.IsIgnored)
                {
                    context.Logger.LogInformation("Skipping '" + upload_field_set_line.Name + "', field set is ignored");
                    continue;
                }

                // Only sets built from the Invoice Line template are mapped; any other set is
                // logged as a warning and skipped.
                if (upload_field_set_line.Definition.TemplateName != "Invoice Line")
                {
                    context.Logger.LogWarning("Skipping '" + upload_field_set_line.Name + "', field set should be derived from template 'Invoice Line'");
                    continue;
                }

                context.Logger.LogInformation("Processing '" + upload_field_set_line.Name + "'");

                var line = new HeldInvoiceBatchDetailDataOrderLinesPost();

                foreach (var upload_field in upload_field_set_line.Fields)
                {
                    // Empty line fields leave the matching line property at its default.
                    if (!string.IsNullOrEmpty(upload_field.Value))
                    {
                        switch (upload_field.Name)
                        {
                            case LineFieldNames.PURCHASE_ORDER_ID:
                                line.PurchaseOrderId = StringConverter.ConvertToInteger(upload_field.Value);
                                break;
                            case LineFieldNames.PURCHASE_ORDER_LINE_ID:
                                line.PurchaseOrderLineId = StringConverter.ConvertToInteger(upload_field.Value);
                                break;
                            case LineFieldNames.GOODS_RECEIPT_ID:
                                // A goods receipt value of UNRECEIPTED, in any letter case under
                                // the current culture, leaves GoodsReceiptId unset instead of
                                // being parsed as a number.
                                if (!string.Equals(upload_field.Value, "UNRECEIPTED", StringComparison.CurrentCultureIgnoreCase))
                                    line.GoodsReceiptId = StringConverter.ConvertToInteger(upload_field.Value);
                                break;
                            case LineFieldNames.DESCRIPTION:
                                line.Description = upload_field.Value;
                                break;
                            case LineFieldNames.GST_CODE:
                                line.GstCode = StringConverter.ConvertToInteger(upload_field.Value);
                                break;
                            case LineFieldNames.GST_VALUE:
                                line.GstValue = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                                break;
                            case LineFieldNames.QUANTITY:
                                line.Quantity = (double)StringConverter.ConvertToDecimal(upload_field.Value);
                                break;
                            case LineFieldNames.PRICE:
                                line.Price = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                                break;
                            case LineFieldNames.VALUE:
                                line.Value = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                                break;
                            // A name outside LineFieldNames is logged and otherwise ignored; the
                            // line is still posted.
                            default:
                                context.Logger.LogWarning("Invalid line field name '" + upload_field.Name + "'");
                                break;
                        }
                    }
                }

                // LineId counts the lines added so far: Line[1], an ignored Line[2] and Line[3]
                // get LineIds 1 and 2.
                line.LineId = held_invoice.InvoiceLines.Count + 1;
                held_invoice.InvoiceLines.Add(line);
            }
            context.Logger.LogInformation("Posting held invoice with order lines");
            return await accounts_payable_client.PostHeldInvoiceWithOrderLinesAsync(held_invoice);
        }

        /// <summary>
        /// Builds the no-PO request; of the three variants, only this one sends Creditor, Category
        /// Code, Requisitioner Id and Requisitioner Position.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithoutPOAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set)
        {
            var held_invoice = new HeldInvoiceBatchDataNoOrderPost();
            foreach (var upload_field in upload_field_set.BuiltinFields)
            {
                if (!string.IsNullOrEmpty(upload_field.Value))
                {
                    context.Logger.LogInformation($"Setting '{upload_field.Name}' = '{upload_field.Value}'");
                    switch (upload_field.Name)
                    {
                        case CREDITOR:
                            held_invoice.CreditorId = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case CATEGORY_CODE:
                            held_invoice.CategoryCode = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case GST_VALUE:
                            held_invoice.GstValue = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                            break;
                        case HELD_STATUS_CODE:
                            var code = StringConverter.ConvertToInteger(upload_field.Value);
                            // Only this variant turns a status code of 7 into null; the other two
                            // post methods send 7 unchanged.
                            if (code != 7)  //7 means don't set this field at all
                                held_invoice.HeldStatusCode = code;
                            else
                                held_invoice.HeldStatusCode = null;
                            break;
                        case INVOICE_DATE:
                            held_invoice.InvoiceDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                        case INVOICE_DESCRIPTION:
                            held_invoice.InvoiceDescription = upload_field.Value;
                            break;
                        case INVOICE_NUMBER:
                            held_invoice.InvoiceReference = upload_field.Value;
                            break;
                        case INVOICE_VALUE:
                            held_invoice.InvoiceValue = (double)StringConverter.ConvertToCurrency(upload_field.Value);
                            break;
                        case REQUISITIONER_ID:
                            held_invoice.RequisitionerId = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case REQUISITIONER_POSITION:
                            held_invoice.RequisitionerPosition = upload_field.Value;
                            break;
                        case SITE_NUMBER:
                            held_invoice.PaymentSite = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case PAYMENT_DATE:
                            held_invoice.PaymentDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                        case POSTED_DATE:
                            held_invoice.PostedDate = StringConverter.ConvertToDate(upload_field.Value);
                            break;
                    }
                }
            }
            context.Logger.LogInformation("Posting held invoice without PO");
            return await accounts_payable_client.PostHeldInvoiceNoOrderAsync(held_invoice);
        }

        /// <summary>
        /// Builds the memo from the built-in Memo Type, Memo Number and Memo Text fields and posts
        /// it against the record id returned by the invoice post.
        /// </summary>
        private static async Task<ApiResponseOfMessageResponse> PostInvoiceMemoAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set, long invoice_id)
        {
            var memo = new MemoRequestData();

            foreach (var upload_field in upload_field_set.BuiltinFields)
            {
                if (!string.IsNullOrEmpty(upload_field.Value))
                {
                    // Every non-empty built-in field is logged here, including invoice fields,
                    // though only the three memo fields are mapped.
                    context.Logger.LogInformation($"Setting '{upload_field.Name}' = '{upload_field.Value}'");

                    switch (upload_field.Name)
                    {
                        case MEMO_TYPE:
                            memo.Type = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case MEMO_NUMBER:
                            memo.Number = StringConverter.ConvertToInteger(upload_field.Value);
                            break;
                        case MEMO_TEXT:
                            memo.Text = upload_field.Value;
                            break;
                    }
                }
            }

            context.Logger.LogInformation("Posting memo");
            return await accounts_payable_client
                .CreateAccountspayableOcrMemoAsync(invoice_id, memo)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Streams the source file to the created record as an attachment, named by its file name
        /// without the directory and described by the Attachment Description field.
        /// </summary>
        private static async Task UploadAttachmentAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set, string attachment_file, long record_id)
        {
            // For example, scan\inv01.PDF gives the name inv01.PDF, and the extension taken below
            // is .PDF.
            var attachment_name = System.IO.Path.GetFileName(attachment_file);
            var description = upload_field_set.BuiltinFields[ATTACHMENT_DESCRIPTION].Value;

            context.Logger.LogInformation("Opening filestream '" + attachment_file + "' for read");
            // FileShare.Read lets other readers open the file during the upload but keeps writers
            // out; each retry in UploadDocumentAsync calls this method again and so reopens the
            // file.
            using (var file_stream = new System.IO.FileStream(attachment_file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var extension = System.IO.Path.GetExtension(attachment_file);
                var mime_type = MimeTypeMapper.Instance.QueryMimeType(extension);
                // The looked-up MIME type is lower-cased, and when the mapper returns null,
                // application/octet-stream is used.
                mime_type = mime_type?.ToLower() ?? "application/octet-stream";

                context.Logger.LogInformation("Uploading file to record {recordId}, Description='{description}', ContentType={contentType}", record_id, description, mime_type);
                // FileParameter wraps the open stream, so the stream has to stay open until
                // AttachmentUploadAsync finishes, which the enclosing using block ensures.
                var file_param = new Ixlevan.AuthorityAltitude.WebApi.FileParameter(file_stream, attachment_name, mime_type);
                await accounts_payable_client.AttachmentUploadAsync(record_id, file_param, attachment_name, description);
            }
        }
    }
}
