/*
 * Posts a document's mapped field values to Authority Purchases as a held invoice, then, depending
 * on the fields, attaches the document file and adds a memo to the new record.
 * GetBuiltinUploadFields declares the header fields and an Invoice Lines set built from an
 * "Invoice Line" template, and GetCustomUploadFieldsAsync adds more Line[n] sets from that same
 * template. BrowseStaticFieldValue fills a single field from a fixed list or from API results
 * shown in a chooser; later lookups read the Creditor and Category Code already entered in the
 * same field set. UploadDocumentAsync picks one of three payload builders by the Invoice Type text
 * and posts the payload. The record id returned by that post is then used for the attachment, the
 * memo and the document reference, in that order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.IO;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.Connectors.IxlevanAuthority.UI.WPF;
using PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;

using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions {
    /// <summary>
    /// Posts a held invoice to Authority Purchases.
    /// </summary>
    internal class PurchaseInvoiceUpload : IAsyncUploadDocument {
        
        /// <summary>
        /// Field names used both by the definitions in GetBuiltinUploadFields and by the lookups
        /// and switch cases in the other methods. Because every use goes through these constants,
        /// changing one string renames the field everywhere at once.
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
        /// Accepted values of the Invoice Type field. UploadDocumentAsync switches on these exact
        /// strings, so any other text, including an empty value, ends the upload with Error before
        /// anything is posted.
        /// </summary>
        private const string HELD_INVOICE_WITH_PO_TOTALS = "Held Invoice with PO Totals";
        private const string HELD_INVOICE_WITH_PO_LINES = "Held Invoice with PO Lines";
        private const string HELD_INVOICE_WITHOUT_PO = "Held Invoice without PO";
        /// <summary>
        /// Shown in this order by the Invoice Type chooser in BrowseStaticFieldValue.
        /// </summary>
        private readonly string[] INVOICE_TYPES = new string[] { HELD_INVOICE_WITH_PO_TOTALS, HELD_INVOICE_WITH_PO_LINES, HELD_INVOICE_WITHOUT_PO };

        private const string LINE_FIELD_PREFIX = "Line: ";

        /// <summary>
        /// Type names for fields. Each single-element array below limits one field to a single
        /// type, while FIELD_TYPES lists every type the field sets accept, with String first.
        /// </summary>
        private const string BOOLEAN_TYPE = "Boolean";
        private const string CURRENCY_TYPE = "Currency";
        private const string DATE_TYPE = "Date";
        private const string DECIMAL_TYPE = "Decimal";
        private const string INTEGER_TYPE = "Integer";
        private const string STRING_TYPE = "String";
        private readonly string[] BOOLEAN_TYPES = new string[] { BOOLEAN_TYPE };
        private readonly string[] CURRENCY_TYPES = new string[] { CURRENCY_TYPE };
        private readonly string[] DATE_TYPES = new string[] { DATE_TYPE };
        private readonly string[] DECIMAL_TYPES = new string[] { DECIMAL_TYPE };
        private readonly string[] INTEGER_TYPES = new string[] { INTEGER_TYPE };
        private readonly string[] STRING_TYPES = new string[] { STRING_TYPE };
        private readonly string[] FIELD_TYPES = new string[] { STRING_TYPE, BOOLEAN_TYPE, CURRENCY_TYPE, DATE_TYPE, DECIMAL_TYPE, INTEGER_TYPE };

        /// <summary>
        /// Name of the top-level set that holds the lines. GetCustomUploadFieldsAsync compares
        /// against it to decide when to add a new line, and PostHeldInvoiceWithOrderLinesAsync
        /// reads the lines from it.
        /// </summary>
        private const string INVOICE_LINES = "Invoice Lines";

        /// <summary>
        /// Source of the API clients. Each browse and upload call asks it for new clients and does
        /// not keep them between calls.
        /// </summary>
        private readonly IClientFactory _clientFactory;

        /// <summary>
        /// Names of the fields inside each line set. Two of them have the same text as header
        /// constants (Purchase Order Id and GST Value), but they are matched only against a line's
        /// own fields, so header and line values never mix.
        /// </summary>
        private static class LineFieldNames {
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
        public PurchaseInvoiceUpload(IClientFactory client_factory) {
            _clientFactory = client_factory;
        }

        /// <summary>
        /// Declares no upload settings and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings) {
            return true;
        }

        /// <summary>
        /// Declares every header field with its default value, allowed types and required flag,
        /// then the Invoice Lines set with its template and a first line. The trailing true
        /// argument is set on exactly the seven fields that BrowseStaticFieldValue handles. The
        /// payload builders skip any builtin field whose name their switch does not cover, so a
        /// field defined here has no effect on an invoice type whose builder has no case for it.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_fields) {
            upload_fields.AvailableFieldTypes = FIELD_TYPES;
            upload_fields.AllowArbitraryFieldNameEntry = true;

            // Defaults to the PO-totals variant, so a document that leaves this field unchanged is
            // posted through PostHeldInvoiceWithOrderTotalsAsync.
            upload_fields.AddField(INVOICE_TYPE, HELD_INVOICE_WITH_PO_TOTALS, true, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.YesBrowsable, true);
            // Creditor and Invoice Type are the two header fields marked YesBrowsable; all the
            // other header fields are optional.
            upload_fields.AddField(CREDITOR, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.YesBrowsable, true);
            upload_fields.AddField(CATEGORY_CODE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            upload_fields.AddField(SITE_NUMBER, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            upload_fields.AddField(INVOICE_DESCRIPTION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(INVOICE_NUMBER, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(PURCHASES_ORDER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            upload_fields.AddField(INVOICE_DATE, "", false, DATE_TYPES, DATE_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(INVOICE_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(GST_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(HELD_STATUS_CODE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            upload_fields.AddField(REQUISITIONER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(REQUISITIONER_POSITION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            // Defaults to "Yes". UploadDocumentAsync converts this text with
            // StringConverter.ConvertToBoolean to decide whether to upload the file after the
            // invoice is posted.
            upload_fields.AddField(ATTACH_DOCUMENT, "Yes", true, BOOLEAN_TYPES, BOOLEAN_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(ATTACHMENT_DESCRIPTION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(PAYMENT_DATE, "", false, DATE_TYPES, DATE_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(POSTED_DATE, "", false, DATE_TYPES, DATE_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            // A memo is posted only when both Memo Type and Memo Text are non-empty. Memo Number
            // is optional and is copied only when it has a value.
            upload_fields.AddField(MEMO_TYPE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, true);
            upload_fields.AddField(MEMO_TEXT, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            upload_fields.AddField(MEMO_NUMBER, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, false);

            // One or more invoice lines

            var lines_field_set = upload_fields.AddFieldSet(INVOICE_LINES, FIELD_TYPES, true, ValueRequiredTypes.Yes);

            // The template is registered under the name "Invoice Line". That same literal is read
            // back in GetCustomUploadFieldsAsync and compared with each line's TemplateName before
            // posting, so all three uses must keep the same text.
            var first_line_field_set = lines_field_set.Templates.AddFieldSet("Invoice Line", FIELD_TYPES, false, ValueRequiredTypes.Optional);
            first_line_field_set.AddField(LineFieldNames.PURCHASE_ORDER_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.PURCHASE_ORDER_LINE_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.GOODS_RECEIPT_ID, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.DESCRIPTION, "", false, STRING_TYPES, STRING_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.GST_CODE, "", false, INTEGER_TYPES, INTEGER_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.GST_VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.QUANTITY, "", false, DECIMAL_TYPES, DECIMAL_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.PRICE, "", false, CURRENCY_TYPES, CURRENCY_TYPE, 0, 0, ValueRequiredTypes.Optional, false);
            first_line_field_set.AddField(LineFieldNames.VALUE, "", false, CURRENCY_TYPES, CURRENCY_TYPE, 0, 0, ValueRequiredTypes.Optional, false);

            // Line[1] is created from the template and marked required. Any further lines come
            // from GetCustomUploadFieldsAsync and are added as optional sets.
            lines_field_set.AddFieldSet("Line[1]", first_line_field_set, ValueRequiredTypes.Yes);

            return ActionResult.Ok;
        }

        /// <summary>
        /// Adds one line set each time it is called for the top-level Invoice Lines set, which is
        /// the set whose Parent is the Root. Calls for any other set return Ignored. Any exception
        /// is logged and reported to the user, and the method returns Error.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token) {
            try {
                if (current_field_set.Name == INVOICE_LINES && current_field_set.Parent == current_field_set.Root) {
                    // Use the template to define the next line field set.
                    var new_line_field_set = custom_fields.Templates.FieldSets["Invoice Line"];

                    // The new name is the current Count plus one. For example, with Line[1] and
                    // Line[2] present, Count is 2 and the new set is named Line[3].
                    var new_line_field_set_name = $"Line[{current_field_set.Count + 1}]";
                    custom_fields.AddFieldSet(new_line_field_set_name, new_line_field_set, ValueRequiredTypes.Optional);
                    return Task.FromResult(ActionResult.Ok);
                }
                else {
                    return Task.FromResult(ActionResult.Ignored);
                }
            }
            catch (Exception ex) {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetCustomUploadFieldsAsync Ex: {ex.Message}");
                return Task.FromResult(ActionResult.Error);
            }
        }

        /// <summary>
        /// Fills field_value for one of seven browsable fields, either from a fixed list or by
        /// querying the API and showing a chooser; the value is written only when the user
        /// confirms. Both clients are created before the switch, so if either one cannot be created
        /// the method returns Error, even for the Invoice Type list, which needs no API call.
        /// Unknown field names and closed dialogs fall through to Ignored.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value) {
            try {
                AccountsPayableClient accounts_payable_client;
                if (!_clientFactory.CreateApiClient(context, connection_settings, out accounts_payable_client)) {
                    return ActionResult.Error;
                }
                AccountsPayableOcrClient accounts_payable_ocr;
                if (!_clientFactory.CreateApiClient(context, connection_settings, out accounts_payable_ocr)) {
                    return ActionResult.Error;
                }

                // Several cases below block on Task.Result, which wraps failures in an
                // AggregateException. The first catch handles that wrapper separately.
                switch (field_name) {
                    case INVOICE_TYPE: {
                            context.Logger.LogInformation("Displaying list of invoice types");

                            var selected_value = field_value;

                            string selected_invoice_type;
                            // The current value is passed as the preselected entry, and only an Ok
                            // result overwrites the field.
                            if (context.GetService<IFormTools>().ShowChooseFromListForm("Invoice Types", "", INVOICE_TYPES, selected_value, out selected_invoice_type, "", context.OwnerWindowHandle) == ActionResult.Ok) {
                                field_value = selected_invoice_type;
                                return ActionResult.Ok;
                            }

                            break;
                        }

                    case CREDITOR: {
                            context.Logger.LogInformation("Getting creditors");

                            CreditorCategorySiteData selected_creditor_category_site;
                            // The search window supplies its own filter, order and paging, and
                            // each search forwards them to the API. The rows are creditor category
                            // sites, but only the chosen row's CreditorId is stored in the field.
                            var result = DialogUtil.ShowSearchWindow(new SearchWindowPresenter<CreditorCategorySiteData, SearchCreditorViewModel>(context.Logger) {
                                SearchFunction = async delegate (ODataQuery odata_query, bool force_refresh) {
                                    context.Logger.LogInformation("Searching creditor category sites");
                                    return (await accounts_payable_ocr.GetCreditorCategorySitesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip)
                                        .ConfigureAwait(false)).Result;
                                }
                            }, context, null, out selected_creditor_category_site);

                            // Only an explicit true counts as a selection. Any other result breaks
                            // out of the switch, and the method returns Ignored.
                            if (result == true) {
                                field_value = selected_creditor_category_site.CreditorId.ToString();
                                return ActionResult.Ok;
                            }

                            break;
                        }

                    case CATEGORY_CODE: {
                            // A creditor must be entered before categories can be listed. Its text
                            // is parsed with Convert.ToInt32, so a non-numeric creditor throws
                            // FormatException, which the general catch turns into Error.
                            if (string.IsNullOrEmpty(current_field_set.Fields[CREDITOR].Value)) {
                                context.Logger.LogWarning("Creditor is required to get categories");
                                context.LogUserErrorMessage("Creditor is required to get categories");
                                return ActionResult.Error;
                            }

                            var creditor_id = Convert.ToInt32(current_field_set.Fields[CREDITOR].Value);

                            context.Logger.LogInformation($"Getting categories: CreditorId={creditor_id}");

                            // Uses AccountsPayableClient rather than the OCR client, and blocks on
                            // Result to get the category list.
                            var accountspayable_ocr_creditorsitescategories_response = accounts_payable_client.GetCategories2Async(creditor_id).Result;

                            if (accountspayable_ocr_creditorsitescategories_response.Status == ApiResponseListOfCategoryDataStatus.Error) {
                                context.Logger.LogWarning("Get categories failed - " + accountspayable_ocr_creditorsitescategories_response.Errors.FirstOrDefault());
                                context.LogUserErrorMessage("Get categories failed - " + accountspayable_ocr_creditorsitescategories_response.Errors.FirstOrDefault());
                                return ActionResult.Error;
                            }

                            // Turned into a list so the index returned by the chooser maps back to
                            // the same item. For example, choosing the second entry gives
                            // selected[0] = 1, which picks results_list[1].
                            var results_list = accountspayable_ocr_creditorsitescategories_response.Result.ToList();
                            var list = results_list.Select(item => $"{item.CategoryCode}");
                            int[] selected;
                            // No preselection is passed. If the chooser returns Ok with an empty
                            // selection, First throws and the general catch returns Error.
                            if (context.GetService<IFormTools>().ShowChooseFromListForm("Categories", "", list, null, false, out selected, "", context.OwnerWindowHandle) == ActionResult.Ok) {
                                var category = results_list.ElementAt(selected.First());
                                field_value = category.CategoryCode.Value.ToString();
                                return ActionResult.Ok;
                            }


                            break;
                        }

                    case SITE_NUMBER: {
                            // Both Creditor and Category Code must already be filled, because the
                            // site list is filtered by both values.
                            if (string.IsNullOrEmpty(current_field_set.Fields[CREDITOR].Value) ||
                                string.IsNullOrEmpty(current_field_set.Fields[CATEGORY_CODE].Value)) {
                                context.Logger.LogWarning("Creditor and Category are required to get payment sites");
                                context.LogUserErrorMessage("Creditor and Category are required to get payment sites");
                                return ActionResult.Error;
                            }

                            var creditor_id = Convert.ToInt32(current_field_set.Fields[CREDITOR].Value);
                            var category_code = Convert.ToInt32(current_field_set.Fields[CATEGORY_CODE].Value);

                            context.Logger.LogInformation("Getting creditor category sites");

                            // The OData filter is built from the two parsed integers. For example,
                            // creditor 1520 and category 3 give "creditorId eq 1520 and
                            // categoryCode eq 3". Order, top and skip are passed as null.
                            var results_list = accounts_payable_ocr
                                .GetCreditorCategorySitesAsync($"creditorId eq {creditor_id} and categoryCode eq {category_code}", null, null, null)
                                .Result;

                            if (results_list.Status == ApiResponseListOfCreditorCategorySiteDataStatus.Error) {
                                context.Logger.LogWarning("Get creditor category sites failed - " + results_list.Errors.FirstOrDefault());
                                context.LogUserErrorMessage("Get creditor category sites failed - " + results_list.Errors.FirstOrDefault());
                                return ActionResult.Error;
                            }

                            var asResult_list = results_list.Result.ToList();
                            // Each entry shows the site number, payee name and first postal
                            // address line, but only SiteNumber is stored in the field.
                            var asList = asResult_list.Select(item => $"{item.SiteNumber} - {item.SitePayeeName} - {item.PostalAddressLine1}");
                            int[] asSelected;
                            if (context.GetService<IFormTools>().ShowChooseFromListForm("Payment Sites", "", asList, null, false, out asSelected, "", context.OwnerWindowHandle) == ActionResult.Ok) {
                                var site = asResult_list.ElementAt(asSelected.First());
                                field_value = site.SiteNumber.ToString();
                                return ActionResult.Ok;
                            }

                            break;
                        }

                    case PURCHASES_ORDER_ID: {
                            // As with payment sites, purchase orders are filtered by creditor and
                            // category, so both must be present.
                            if (string.IsNullOrEmpty(current_field_set.Fields[CREDITOR].Value) ||
                                string.IsNullOrEmpty(current_field_set.Fields[CATEGORY_CODE].Value)) {
                                context.Logger.LogWarning("Creditor and Category are required to get available purchase orders");
                                context.LogUserErrorMessage("Creditor and Category are required to get available purchase orders");
                                return ActionResult.Error;
                            }

                            var creditor_id = Convert.ToInt32(current_field_set.Fields[CREDITOR].Value);
                            var category_code = Convert.ToInt32(current_field_set.Fields[CATEGORY_CODE].Value);

                            AvailablePurchaseOrderTotalsData selected_purchase_order_totals;
                            // The search function does not use the window's own query. It always
                            // sends the creditor and category filter captured above, with null
                            // order and paging, so every search in the window sends the same
                            // request. The chosen row's OrderId becomes the field value.
                            var result = DialogUtil.ShowSearchWindow(new SearchWindowPresenter<AvailablePurchaseOrderTotalsData, SearchPurchaseOrderViewModel>(context.Logger) {
                                SearchFunction = async delegate (ODataQuery odata_query, bool force_refresh) {
                                    context.Logger.LogInformation("Searching available purchase orders");
                                    return (await accounts_payable_ocr.GetAvailablePurchaseOrdersTotalsAsync($"creditorId eq {creditor_id} and categoryCode eq {category_code}", null, null, null)
                                        .ConfigureAwait(false)).Result;
                                }
                            }, context, null, out selected_purchase_order_totals);

                            if (result == true) {
                                field_value = selected_purchase_order_totals.OrderId.ToString();
                                return ActionResult.Ok;
                            }

                            break;
                        }

                    case HELD_STATUS_CODE: {
                            context.Logger.LogInformation("Getting held invoice status type codes");

                            // Uses AccountsPayableClient and blocks on Result. An Error status is
                            // reported to the user and stops the browse.
                            var results_list = accounts_payable_client.GetHeldInvoiceStatusTypeCodesAsync().Result;

                            if (results_list.Status == ApiResponseListOfHeldInvoiceStatusCodeDataStatus.Error) {
                                context.Logger.LogWarning("Get held invoice status type codes failed - " + results_list.Errors.FirstOrDefault());
                                context.LogUserErrorMessage("Get held invoice status type codes failed - " + results_list.Errors.FirstOrDefault());
                                return ActionResult.Error;
                            }

                            // Sorting before projecting keeps the indexes aligned. The chooser
                            // shows descriptions in sorted_list order, so the selected index picks
                            // the matching entry, and its numeric Code, not the description, is
                            // stored.
                            var sorted_list = results_list.Result.OrderBy(status_code => status_code.Description).ToList();

                            var list = sorted_list.Select(status_code => status_code.Description);
                            int[] selected;
                            if (context.GetService<IFormTools>().ShowChooseFromListForm("Held Invoice Status Codes", "", list, null, false, out selected, "", context.OwnerWindowHandle) == ActionResult.Ok) {
                                var status_code = sorted_list.ElementAt(selected.First());
                                field_value = status_code.Code.ToString();
                                return ActionResult.Ok;
                            }

                            break;
                        }

                    case MEMO_TYPE: {
                            context.Logger.LogInformation("Getting Memo Types");

                            AccountsPayableMemotypesData selected_memo_type;
                            // Works like the creditor search: the window's filter, order and
                            // paging are forwarded, and the chosen row's Type is stored.
                            var result = DialogUtil.ShowSearchWindow(new SearchWindowPresenter<AccountsPayableMemotypesData, SearchMemoTypesViewModel>(context.Logger) {
                                SearchFunction = async delegate (ODataQuery odata_query, bool force_refresh) {
                                    context.Logger.LogInformation("Searching Memo Types");
                                    return (await accounts_payable_ocr.GetMemoTypesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip)
                                        .ConfigureAwait(false)).Result;
                                }
                            }, context, null, out selected_memo_type);

                            if (result == true) {
                                field_value = selected_memo_type.Type.ToString();
                                return ActionResult.Ok;
                            }

                            break;
                        }
                }
            } catch (AggregateException ae) {
                // Flatten unwraps nested aggregates, so the log and the user message show the
                // underlying error raised by a blocking Result call rather than the wrapper.
                var ex = ae.Flatten().InnerException;
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Error;
            } catch (Exception ex) {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Error;
            }

            // Reached when the field name has no case, or when the user closes a chooser or search
            // window without choosing.
            return ActionResult.Ignored;
        }

        /// <summary>
        /// Runs the upload in a fixed order: post the invoice, attach the file with retries, add
        /// the memo, then record the id. A failing step returns Error and skips every later step,
        /// so Error can be returned after the invoice already exists on the server; the attachment
        /// and memo messages say so. Cancellation returns Ignored.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token) {
            try {
                // Only the OCR client is needed here; it handles the invoice posts, the attachment
                // upload and the memo.
                AccountsPayableOcrClient accounts_payable_client;
                if (!_clientFactory.CreateApiClient(context, connection_settings, out accounts_payable_client)) {
                    return ActionResult.Error;
                }

                var builtin_upload_fields = upload_field_set.BuiltinFields;

                // A null value becomes empty, which matches no case and ends in the invalid-type
                // Error.
                var invoice_type = builtin_upload_fields[INVOICE_TYPE].Value ?? string.Empty;

                ApiResponseOfRecordIdResponse accounts_payable_response;
                switch (invoice_type) {
                    case HELD_INVOICE_WITH_PO_TOTALS:
                        accounts_payable_response = await PostHeldInvoiceWithOrderTotalsAsync(context, accounts_payable_client, upload_field_set);
                        break;
                    case HELD_INVOICE_WITH_PO_LINES:
                        accounts_payable_response = await PostHeldInvoiceWithOrderLinesAsync(context, accounts_payable_client, upload_field_set);
                        break;
                    case HELD_INVOICE_WITHOUT_PO:
                        accounts_payable_response = await PostHeldInvoiceWithoutPOAsync(context, accounts_payable_client, upload_field_set);
                        break;
                    default:
                        context.Logger.LogWarning($"Invoice type '{invoice_type}' is not valid");
                        context.LogUserErrorMessage($"Invoice type '{invoice_type}' is not valid");
                        return ActionResult.Error;
                }

                // The held invoice is posted before the attachment and the memo, because both need
                // the record id it returns. A response without a record id stops the upload here.
                var recordResponse = accounts_payable_response.Result;
                if (recordResponse?.Id == null) {
                    // Errors may be null. The null-conditional calls then leave the message blank
                    // instead of throwing.
                    context.Logger.LogWarning($"Post invoice failed - {accounts_payable_response.Errors?.FirstOrDefault()}");
                    context.LogUserErrorMessage($"Post invoice failed - {accounts_payable_response.Errors?.FirstOrDefault()}");
                    return ActionResult.Error;
                }

                // This holds the Attach Document flag. When it is false, the attachment step is
                // skipped and the upload goes straight to the memo check.
                var create_invoice_successful = StringConverter.ConvertToBoolean(builtin_upload_fields[ATTACH_DOCUMENT].Value);
                if (create_invoice_successful) {
                    var upload_attachment_successful = false;
                    var last_error_message = "";

                    int attempt = 1;
                    // At most six attempts. The loop stops after the first attempt that completes
                    // without throwing.
                    while (attempt <= 6 && !upload_attachment_successful) {
                        try {
                            // For some reason the API is returning an internal server error and the new invoice is not attached to the document!? 
                            // Trap this error and try calling the UploadAttachment API with an incremental waits.
                            if (attempt > 1) { // Not on first attempt
                                // The delay is 2 raised to the attempt number, in seconds, so the
                                // five retries wait 124 seconds in total before the attachment
                                // step gives up.
                                double delay = Math.Pow(2, attempt);
                                context.Logger.LogInformation($"Waiting {delay} seconds before trying to upload attachment again (attempt no {attempt})");
                                await Task.Delay(TimeSpan.FromSeconds(delay)); // 4 seconds, 8 seconds, 16 seconds, 32 seconds, 64 seconds
                            }

                            // Each attempt opens the file again, so a missing or unreadable file
                            // throws here and is retried just like an API error.
                            await UploadAttachmentAsync(context, accounts_payable_client, upload_field_set, document_path, recordResponse.Id.Value);

                            upload_attachment_successful = true;
                        } catch (SwaggerException clientEx) {
                            context.Logger.LogWarning(clientEx, clientEx.ToString());
                            context.Logger.LogWarning("Response = " + clientEx.Response);

                            last_error_message = clientEx.Message;
                        } catch (Exception ex) {
                            context.Logger.LogWarning(ex, ex.ToString());
                            last_error_message = ex.Message;
                        }

                        attempt++;
                    }

                    if (!upload_attachment_successful) { // Cannot attach the document to the invoice
                        // The invoice remains on the server. Returning here also skips the memo
                        // and adds no record id to document_references.
                        context.LogUserErrorMessage($"Invoice was successfully created but the file could not be attached. Error={last_error_message}");
                        return ActionResult.Error;
                    }
                }

                var memo_type = builtin_upload_fields[MEMO_TYPE].Value;
                var memo_text = builtin_upload_fields[MEMO_TEXT].Value;
                if (!string.IsNullOrEmpty(memo_type) && !string.IsNullOrEmpty(memo_text)) { // Create a new memo against the record
                    // PostInvoiceMemoAsync reads the memo fields again from the field set. Only an
                    // Error status stops the upload; any other status continues to the reference
                    // step.
                    var response = await PostInvoiceMemoAsync(context, accounts_payable_client, upload_field_set, recordResponse.Id.Value).ConfigureAwait(false);
                    if (response.Status == ApiResponseOfMessageResponseStatus.Error) {
                        context.LogUserErrorMessage($"Invoice was successfully created but the Memo could not be created. Error={string.Join("\n", response.Errors)}");
                        return ActionResult.Error;
                    }
                }

                // Registers the new record id under the key "RecordId", passing its text form for
                // all three value arguments. This line is reached only after every enabled step
                // has succeeded.
                document_references.Add("RecordId", "Record Id", recordResponse.Id.ToString(), recordResponse.Id.ToString(), recordResponse.Id.ToString());

                return ActionResult.Ok;
            } catch (OperationCanceledException oce) {
                // Cancellation is logged as information and reported as Ignored rather than Error.
                context.Logger.LogInformation(oce.Message);
                return ActionResult.Ignored;
            } catch (global::Ixlevan.Authority.Purchases.WebApi.SwaggerException swaggerEx) {
                // A SwaggerException from the invoice post or the memo call ends up here, and the
                // user message includes the Response text from the exception.
                context.Logger.LogWarning(swaggerEx, swaggerEx.ToString());
                context.Logger.LogWarning("Response = " + swaggerEx.Response);
                context.LogUserErrorMessage($"{nameof(UploadDocumentAsync)} Ex: {swaggerEx.Message}\nResponse={swaggerEx.Response}");
                return ActionResult.Error;
            } catch (Exception ex) {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"UploadDocumentAsync Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Builds the PO-totals payload from header fields only. Each non-empty builtin field whose
        /// name has a case is converted and copied; all others are skipped. Creditor and Category
        /// Code have no case here, so they are not sent, while the purchase order id is. Invoice
        /// Number goes to InvoiceReference, and currency values are cast to double for the API
        /// model.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithOrderTotalsAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set) {
            var result = new HeldInvoiceBatchDataOrderTotalsPost();

            foreach (var field in upload_field_set.BuiltinFields) {
                if (!string.IsNullOrEmpty(field.Value)) {
                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    switch (field.Name) {
                        case GST_VALUE:
                            result.GstValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case HELD_STATUS_CODE:
                            result.HeldStatusCode = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case INVOICE_DATE:
                            result.InvoiceDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case INVOICE_DESCRIPTION:
                            result.InvoiceDescription = field.Value;
                            break;
                        case INVOICE_NUMBER:
                            result.InvoiceReference = field.Value;
                            break;
                        case INVOICE_VALUE:
                            result.InvoiceValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case PURCHASES_ORDER_ID:
                            result.PurchaseOrderId = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case SITE_NUMBER:
                            result.PaymentSite = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case PAYMENT_DATE:
                            result.PaymentDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case POSTED_DATE:
                            result.PostedDate = StringConverter.ConvertToDate(field.Value);
                            break;
                    }
                }
            }

            context.Logger.LogInformation("Posting held invoice with order totals");

            return await accounts_payable_client.PostHeldInvoiceWithOrderTotalsAsync(result);
        }

        /// <summary>
        /// Builds the PO-lines payload. Header fields are handled as in the totals variant but
        /// without a purchase order id, because each line carries its own. Then one detail is added
        /// for each accepted line set under Invoice Lines.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithOrderLinesAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set) {
            var result = new HeldInvoiceBatchDataOrderLinesPost();

            // Created before the loop so LineId can be taken from the list's Count as each line is
            // added.
            result.InvoiceLines = new List<HeldInvoiceBatchDetailDataOrderLinesPost>();

            foreach (var field in upload_field_set.BuiltinFields) {
                if (!string.IsNullOrEmpty(field.Value)) {
                    context.Logger.LogInformation("Setting '{FieldName}' = '{FieldValue}'", field.Name, field.Value);
                    switch (field.Name) {
                        case GST_VALUE:
                            result.GstValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case HELD_STATUS_CODE:
                            result.HeldStatusCode = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case INVOICE_DATE:
                            result.InvoiceDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case INVOICE_DESCRIPTION:
                            result.InvoiceDescription = field.Value;
                            break;
                        case INVOICE_NUMBER:
                            result.InvoiceReference = field.Value;
                            break;
                        case INVOICE_VALUE:
                            result.InvoiceValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case SITE_NUMBER:
                            result.PaymentSite = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case PAYMENT_DATE:
                            result.PaymentDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case POSTED_DATE:
                            result.PostedDate = StringConverter.ConvertToDate(field.Value);
                            break;
                    }
                }
            }

            var invoice_lines = upload_field_set.BuiltinFieldSets[INVOICE_LINES];

            Func<IFieldSet, string> line_name = (i => i.Name);
            // Lines are visited in name order using NaturalComparer, and that order fixes each
            // line's LineId.
            foreach (var invoice_line in invoice_lines.FieldSets.OrderBy(line_name, new NaturalComparer())) {
                // Ignored sets are skipped and do not use up a LineId.
                if (invoice_line.IsIgnored) {
                    context.Logger.LogInformation($"Skipping '{invoice_line.Name}', field set is ignored");
                    continue;
                }

                // Only sets created from the "Invoice Line" template are posted; any other child
                // set is skipped with a warning.
                if (invoice_line.Definition.TemplateName != "Invoice Line") {
                    context.Logger.LogWarning($"Skipping '{invoice_line.Name}', field set should be derived from template 'Invoice Line'");
                    continue;
                }

                context.Logger.LogInformation($"Processing '{invoice_line.Name}'");
                var invoice_item = new HeldInvoiceBatchDetailDataOrderLinesPost();
                foreach (var field in invoice_line.Fields) {
                    if (!string.IsNullOrEmpty(field.Value)) {
                        context.Logger.LogInformation("Setting '{FieldName}' = '{FieldValue}'", field.Name, field.Value);
                        switch (field.Name) {
                            case LineFieldNames.PURCHASE_ORDER_ID:
                                invoice_item.PurchaseOrderId = StringConverter.ConvertToInteger(field.Value);
                                break;
                            case LineFieldNames.PURCHASE_ORDER_LINE_ID:
                                invoice_item.PurchaseOrderLineId = StringConverter.ConvertToInteger(field.Value);
                                break;
                            case LineFieldNames.GOODS_RECEIPT_ID:
                                // A goods receipt of "UNRECEIPTED", in any letter case, leaves
                                // GoodsReceiptId unset. This continue moves on to the line's next
                                // field, not to the next line.
                                if (string.Equals(field.Value, "UNRECEIPTED", StringComparison.CurrentCultureIgnoreCase)) {
                                    continue; // Leave as null
                                }
                                invoice_item.GoodsReceiptId = StringConverter.ConvertToInteger(field.Value);
                                break;
                            case LineFieldNames.DESCRIPTION:
                                invoice_item.Description = field.Value;
                                break;
                            case LineFieldNames.GST_CODE:
                                invoice_item.GstCode = StringConverter.ConvertToInteger(field.Value);
                                break;
                            case LineFieldNames.GST_VALUE:
                                invoice_item.GstValue = (double)StringConverter.ConvertToCurrency(field.Value);
                                break;
                            case LineFieldNames.QUANTITY:
                                invoice_item.Quantity = (double)StringConverter.ConvertToDecimal(field.Value);
                                break;
                            case LineFieldNames.PRICE:
                                invoice_item.Price = (double)StringConverter.ConvertToCurrency(field.Value);
                                break;
                            case LineFieldNames.VALUE:
                                invoice_item.Value = (double)StringConverter.ConvertToCurrency(field.Value);
                                break;
                            default:
                                // A line field whose name has no case is logged and not sent; the
                                // rest of the line is still posted.
                                context.Logger.LogWarning($"Invalid line field name '{field.Name}'");
                                break;
                        }
                    }
                }
                // LineId counts only the lines added so far, so the ids run 1, 2, 3 with no gaps.
                // For example, if Line[1] and Line[3] are accepted and Line[2] is ignored, they
                // get LineId 1 and 2. A line with every field empty is still added.
                invoice_item.LineId = result.InvoiceLines.Count + 1;
                result.InvoiceLines.Add(invoice_item);
            }

            context.Logger.LogInformation("Posting held invoice with order lines");

            // If no line was accepted, the payload is posted with an empty InvoiceLines list.
            return await accounts_payable_client.PostHeldInvoiceWithOrderLinesAsync(result);
        }

        /// <summary>
        /// Builds the no-PO payload. Unlike the other two builders, it sends Creditor, Category
        /// Code and the two requisitioner fields, and it sends no purchase order id.
        /// </summary>
        private static async Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithoutPOAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set) {
            var result = new HeldInvoiceBatchDataNoOrderPost();

            foreach (var field in upload_field_set.BuiltinFields) {
                if (!string.IsNullOrEmpty(field.Value)) {
                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    switch (field.Name) {
                        case CREDITOR:
                            result.CreditorId = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case CATEGORY_CODE:
                            result.CategoryCode = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case GST_VALUE:
                            result.GstValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case HELD_STATUS_CODE:
                            // Filter out 'Be editied' detail as we always want this
                            var held_status_code = StringConverter.ConvertToInteger(field.Value);
                            // A parsed value of 7 is sent as null; any other value is sent as
                            // given.
                            if (held_status_code != 7) {
                                result.HeldStatusCode = held_status_code;
                            }
                            else {
                                result.HeldStatusCode = null;
                            }
                            break;
                        case INVOICE_DATE:
                            result.InvoiceDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case INVOICE_DESCRIPTION:
                            result.InvoiceDescription = field.Value;
                            break;
                        case INVOICE_NUMBER:
                            result.InvoiceReference = field.Value;
                            break;
                        case INVOICE_VALUE:
                            result.InvoiceValue = (double)StringConverter.ConvertToCurrency(field.Value);
                            break;
                        case REQUISITIONER_ID:
                            result.RequisitionerId = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case REQUISITIONER_POSITION:
                            result.RequisitionerPosition = field.Value;
                            break;
                        case SITE_NUMBER:
                            result.PaymentSite = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case PAYMENT_DATE:
                            result.PaymentDate = StringConverter.ConvertToDate(field.Value);
                            break;
                        case POSTED_DATE:
                            result.PostedDate = StringConverter.ConvertToDate(field.Value);
                            break;
                    }
                }
            }

            context.Logger.LogInformation("Posting held invoice without PO");

            return await accounts_payable_client.PostHeldInvoiceNoOrderAsync(result);
        }

        /// <summary>
        /// Builds the memo from the Memo Type, Memo Number and Memo Text fields, skipping empty
        /// ones, and posts it against invoice_id, which is the record id returned by the invoice
        /// post.
        /// </summary>
        private static async Task<ApiResponseOfMessageResponse> PostInvoiceMemoAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set, long invoice_id) {
            var result = new MemoRequestData();

            foreach (var field in upload_field_set.BuiltinFields) {
                if (!string.IsNullOrEmpty(field.Value)) {
                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    switch (field.Name) {
                        case MEMO_TYPE:
                            result.Type = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case MEMO_NUMBER:
                            result.Number = StringConverter.ConvertToInteger(field.Value);
                            break;
                        case MEMO_TEXT:
                            result.Text = field.Value;
                            break;
                    }
                }
            }

            context.Logger.LogInformation("Posting memo");

            return await accounts_payable_client.CreateAccountspayableOcrMemoAsync(invoice_id, result).ConfigureAwait(false);
        }

        /// <summary>
        /// Uploads the file at attachment_file to the record. The file name without its directory
        /// is sent both in the FileParameter and as the name argument, and the Attachment
        /// Description field, which may be empty, is sent as the description.
        /// </summary>
        private static async Task UploadAttachmentAsync(IContext context, AccountsPayableOcrClient accounts_payable_client, IFieldSet upload_field_set, string attachment_file, long record_id) {
            var file_name = Path.GetFileName(attachment_file);
            var description = upload_field_set.BuiltinFields[ATTACHMENT_DESCRIPTION].Value;

            context.Logger.LogInformation($"Opening filestream '{attachment_file}' for read");
            // Opened read-only with FileShare.Read, so other readers can keep the file open. The
            // using block disposes the stream after the upload call finishes, including when that
            // call throws.
            using (FileStream file_stream = new FileStream(attachment_file, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                context.Logger.LogInformation($"Uploading file to record {record_id}, Description='{description}'");
                var fileParameter = new FileParameter(file_stream, file_name);
                await accounts_payable_client.AttachmentUploadAsync(record_id, fileParameter, file_name, description);
            }
        }
    }
}
