/*
 * Turns a document's mapped field values into a MYOB AccountRight purchase bill, uploads it,
 * records its number and UID as document references, and optionally pays it. UploadDocumentAsync
 * takes one of two paths: with no purchase order to convert, ReadHeaderFields and
 * ReadLineItemFields build a PurchaseInvoice that is uploaded with the bill type chosen in
 * settings; otherwise the purchase order is converted and UpdateConvertedBillBeforeSave adjusts
 * the bill through a callback. Both paths yield a bill UID, which is used to fetch the bill number
 * and then, if Pay Bill is checked, by ReadPaymentFields and the payment call. The field names
 * declared in GetBuiltinUploadFieldsAsync are the same strings the reader methods switch on, so
 * the two must change together.
 */
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Connectors.MyobAccountRight.Service.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Core.Actions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.Collections;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    /// <summary>
    /// Holds no upload state between calls; the only instance field is the connector used to get an
    /// API client at the start of each upload.
    /// </summary>
    class PurchaseBillUploadProvider : PurchaseBillUploadProviderBase, IUpload
    {
        /// <summary>
        /// Key for the line-items field set, used both when declaring it and when reading it back
        /// in UploadDocumentAsync.
        /// </summary>
        private const string LINE_ITEMS_FIELD_NAME = "Line Items";
        /// <summary>
        /// Line-item field sets are only read when their template name equals this value, so
        /// renaming it also changes which sets ReadLineItemFields accepts.
        /// </summary>
        private const string LINE_ITEM_TEMPLATE_NAME = "Line Item";
        private const string PAYMENT_FIELD_NAME = "Payment";

        /// <summary>
        /// Supplies the ApiClient for each upload through GetOrCreateClient.
        /// </summary>
        private readonly Connector _connector;

        public PurchaseBillUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares the two upload settings that UploadDocumentAsync reads back by the BILL_TYPE
        /// and PAY_BILL keys.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // The default "Professional" should match one of the PurchaseBillTypes cases in
            // UploadDocumentAsync's switch; a value that matches no case leaves the upload
            // unattempted and reported as a failure.
            upload_settings.AddListSetting(BILL_TYPE, "Bill Type", "Select the bill type to upload to the company file.",
                "Professional", PurchaseBillTypes.All);
            // Unchecked by default, so a bill is only paid when a user turns this on.
            upload_settings.AddCheckBoxSetting(PAY_BILL, "Pay Bill", "Check this option to pay the uploaded bill.", "true", "false", false);
            return true;
        }

        /// <summary>
        /// Only declares fields and always returns Success. Each field name here is matched by
        /// exact string in ReadHeaderFields, ReadLineItemFields, ReadPaymentFields or
        /// UpdateConvertedBillBeforeSave, so a renamed field silently stops being copied.
        /// </summary>
        public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Defaults
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
            // Arbitrary field names can be entered, but the readers' switch statements ignore any
            // name they do not list, so such fields have no effect on the bill.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Bill fields
            upload_field_set.AddField("Supplier", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.True);
            // Category and Supplier are later parsed directly with ConvertToGuid, so their values
            // must already be UIDs rather than names.
            upload_field_set.AddField("Category", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Invoice Number", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.True);
            upload_field_set.AddField("Invoice Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.True);
            upload_field_set.AddField("Purchase Order", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            // A non-empty value here switches the whole upload to the purchase-order conversion
            // path, where the line items are not read.
            upload_field_set.AddField("Convert Purchase Order To Bill", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Net Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Tax Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Gross Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.True);
            // The default "Y" is passed through ConvertToBoolean in ReadHeaderFields to set
            // IsTaxInclusive when no other value is mapped.
            upload_field_set.AddField("Is Tax Inclusive", "Y", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.True);
            upload_field_set.AddField("Comments", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Journal Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Freight Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Freight Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            upload_field_set.AddField("Foreign Currency", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);

            // Line items
            var line_items_set = upload_field_set.AddFieldSet(LINE_ITEMS_FIELD_NAME, UploadFieldTypes.CommonTypes, true, ValueRequiredTypes.False);
            // Each line item is a field set built from this template; ReadLineItemFields skips any
            // set whose definition names a different template.
            var line_item_template = line_items_set.Templates.AddFieldSet(LINE_ITEM_TEMPLATE_NAME, UploadFieldTypes.CommonTypes, false, ValueRequiredTypes.False);
            line_item_template.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Description", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Discount percent", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Inventory Item", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Job", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Bill Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Received Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.False);
            line_item_template.AddField("Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.True);
            line_item_template.AddField("Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.True);
            line_item_template.AddField("Unit Price", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.False);

            // Payment fields
            var payment_field_set = upload_field_set.AddFieldSet(PAYMENT_FIELD_NAME, UploadFieldTypes.CommonTypes, false, ValueRequiredTypes.False);
            // Read only when Pay Bill is checked; the supplier comes from the header Supplier
            // field, not from this set.
            payment_field_set.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.True);
            payment_field_set.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.True);
            // Declared as Decimal but read through ConvertToCurrency in ReadPaymentFields.
            payment_field_set.AddField("Total", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.True);
            payment_field_set.AddField("Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.False);

            return new ActionResult(StatusCodes.Success);
        }

        /// <summary>
        /// No custom fields are added; the method returns Success without touching custom_fields.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            return new ActionResult(StatusCodes.Success);
        }

        /// <summary>
        /// Returns Failure with a message rather than throwing; any exception is caught at the end.
        /// Order matters: the bill is created first, then fetched for its number, then paid, so a
        /// later failure leaves an already created bill in the company file.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, String document_path,
            String index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            // Wraps the whole upload so exceptions from conversions such as ConvertToGuid or
            // ConvertToDate, or from the API client, become a Failure result.
            try
            {
                // Get connection
                ApiClient connection;
                // When the client cannot be created, the returned flag tells the caller whether
                // interactive authorisation is needed before retrying.
                var status_code = _connector.GetOrCreateClient(context.Logger,
                    connection_settings, client_authorisation, out connection, out var auth_required, out var status_message);
                if (status_code != StatusCodes.Success)
                    return new ActionResult(status_code, status_message) { InteractiveAuthorisationRequired = auth_required };

                // The value chooses the path: empty or null builds a new bill from the fields,
                // anything else is passed on as a purchase order UID to convert.
                var purchase_order_uid = upload_field_set.BuiltinFields["Convert Purchase Order To Bill"].Value;

                // Both branches must set this through their out parameters; it is then used to
                // fetch the bill and to pay it.
                Guid bill_uid = Guid.Empty;

                // Upload bill
                if (String.IsNullOrEmpty(purchase_order_uid))
                {
                    // Copy the header field values to a purchase object
                    var purchase = ReadHeaderFields(context.Logger, connection, upload_field_set.BuiltinFields);

                    // Copy line item field values to the purchase object
                    if (!upload_field_set.BuiltinFieldSets[LINE_ITEMS_FIELD_NAME].IsIgnored)
                    {
                        // Line items are read from FieldSets while the ignore check above uses
                        // BuiltinFieldSets, both under the same key.
                        var line_items = ReadLineItemFields(context.Logger, connection, upload_field_set.FieldSets[LINE_ITEMS_FIELD_NAME]);
                        purchase.Items.AddRange(line_items);
                    }

                    // Upload with the selected bill type
                    var bill_type = upload_settings[BILL_TYPE].Value;
                    // The raw setting value is logged so a value matching no case below can be
                    // seen in the log.
                    context.Logger.LogInformation("Upload Bill Type = " + bill_type);

                    // Starts false so that a bill type matching none of the four cases falls
                    // through to the failure return below with whatever status_message was last
                    // set.
                    var upload_succeeded = false;
                    // Each case differs only in the BillType passed; the uploaded bill's UID comes
                    // back through bill_uid.
                    switch (bill_type)
                    {
                        case PurchaseBillTypes.ITEM:
                            upload_succeeded = connection.UploadPurchaseInvoice(BillType.Item, purchase, out bill_uid, out status_message);
                            break;
                        case PurchaseBillTypes.MISCELLANEOUS:
                            upload_succeeded = connection.UploadPurchaseInvoice(BillType.Miscellaneous, purchase, out bill_uid, out status_message);
                            break;
                        case PurchaseBillTypes.PROFESSIONAL:
                            upload_succeeded = connection.UploadPurchaseInvoice(BillType.Professional, purchase, out bill_uid, out status_message);
                            break;
                        case PurchaseBillTypes.SERVICE:
                            upload_succeeded = connection.UploadPurchaseInvoice(BillType.Service, purchase, out bill_uid, out status_message);
                            break;
                    }

                    // The message comes from the upload call when one was made.
                    if (!upload_succeeded)
                        return new ActionResult(StatusCodes.Failure, status_message);
                }
                else
                {
                    // Turn the purchase order into a bill
                    Action<Bill> bill_prepared = (converted_bill) =>
                    {
                        // Runs inside ConvertPurchaseOrderToBill on the converted bill, with the
                        // upload fields captured from this call, so field values are applied to
                        // the bill that the conversion produces.
                        UpdateConvertedBillBeforeSave(context, connection, upload_field_set.Fields, converted_bill);
                    };

                    // On success bill_uid holds the new bill's UID; a false return ends the upload
                    // with the conversion's message.
                    if (!connection.ConvertPurchaseOrderToBill(purchase_order_uid, bill_prepared, out bill_uid, out status_message))
                        return new ActionResult(StatusCodes.Failure, status_message);
                }

                // Return bill number as document reference
                context.Logger.LogInformation("Attempting to get bill purchase number");
                // The bill is read back because neither upload path returns its number, only its
                // UID; a null result is treated as failure even though the bill was already
                // created.
                var bill = connection.GetBillByUid(bill_uid, out status_message);
                if (bill == null)
                    return new ActionResult(StatusCodes.Failure, status_message);

                context.Logger.LogInformation("Purchase bill number = " + bill.Number);
                // The bill number is stored as a searchable reference, while the UID below is
                // internal; each is given as the same string in all three value positions.
                document_references.Add("BillNumber", "Bill Number", bill.Number, bill.Number, bill.Number, DocumentReferenceTypes.Searchable);
                document_references.Add("BillUid", "Bill UID", bill_uid.ToString(), bill_uid.ToString(), bill_uid.ToString(),
                    DocumentReferenceTypes.Internal);

                // Make the payment
                if (upload_settings[PAY_BILL].Checked)
                {
                    // Payment uses the header Supplier field, so a bill created by converting a
                    // purchase order still needs this field mapped to be paid.
                    var supplier_uid_field = upload_field_set.BuiltinFields["Supplier"];
                    // Missing supplier stops here with Failure after the bill has been created, so
                    // the bill exists but is unpaid.
                    if (String.IsNullOrEmpty(supplier_uid_field.Value))
                    {
                        context.Logger.LogWarning("Supplier UID is required to pay bill");
                        return new ActionResult(StatusCodes.Failure, "Supplier UID is required to pay bill");
                    }

                    // The value must be a UID string; a non-UID value is left to ConvertToGuid and
                    // any exception reaches the catch block.
                    var supplier_uid = supplier_uid_field.Value.ConvertToGuid();

                    context.Logger.LogInformation("Extracting payment field values from upload fields");
                    // Reads only the Payment field set, with the supplier UID from the header set
                    // on the result beforehand.
                    var supplier_payment_fields = ReadPaymentFields(context, upload_field_set.FieldSets[PAYMENT_FIELD_NAME].Fields, supplier_uid);
                    // The message states that the bill was uploaded so the caller can tell a
                    // payment failure from an upload failure.
                    if (!connection.PaySupplierBill(supplier_payment_fields, bill_uid, out status_message))
                        return new ActionResult(StatusCodes.Failure, "Bill uploaded okay, but payment failed with error: " + status_message);
                }

                return new ActionResult(StatusCodes.Success);
            }
            catch (Exception ex)
            {
                // The full exception text is logged, while only its message is returned to the
                // caller.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Failure, "UploadDocumentAsync Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Applied only on the conversion path and copies just five fields: Category, Invoice
        /// Number, Invoice Date, Comments and Journal Memo. Any other name, including Supplier and
        /// the totals, is ignored, so those values stay as the conversion set them.
        /// </summary>
        private static void UpdateConvertedBillBeforeSave(IContext context, ApiClient connection,
            IEnumerable<ITargetField> upload_fields, Bill bill)
        {
            // Copy field values to the purchase object
            foreach (var uploadField in upload_fields)
            {
                // Empty values are skipped, so an unmapped field keeps the value carried over from
                // the purchase order instead of clearing it.
                if (String.IsNullOrEmpty(uploadField.Value))
                    continue;

                switch (uploadField.Name)
                {
                    case "Category":
                        context.Logger.LogInformation("Setting 'Category' = '" + uploadField.Value + "'");
                        // Unlike ReadHeaderFields, the category is set as a link built from the
                        // UID rather than as a bare UID.
                        bill.Category = ApiClient.GuidToLink<CategoryLink>(uploadField.Value.ConvertToGuid());
                        break;
                    case "Invoice Number":
                        context.Logger.LogInformation("Setting 'SupplierInvoiceNumber' = '" + uploadField.Value + "'");
                        bill.SupplierInvoiceNumber = uploadField.Value;
                        break;
                    case "Invoice Date":
                        context.Logger.LogInformation("Setting 'Date' = '" + uploadField.Value + "'");
                        bill.Date = uploadField.Value.ConvertToDate();
                        break;
                    case "Comments":
                        context.Logger.LogInformation("Setting 'Comment' = '" + uploadField.Value + "'");
                        bill.Comment = uploadField.Value;
                        break;
                    case "Journal Memo":
                        // Set without logging, unlike the other cases.
                        bill.JournalMemo = uploadField.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a new PurchaseInvoice from the header fields by exact name; unlisted names,
        /// including the conversion field and the line-items set, are ignored. Items start empty
        /// and are added by the caller.
        /// </summary>
        private static PurchaseInvoice ReadHeaderFields(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
        {
            var purchase = new PurchaseInvoice();

            // Copy field values to the purchase object
            foreach (var uploadField in upload_fields)
            {
                // Skipped fields leave the PurchaseInvoice defaults in place, e.g. an empty Net
                // Total keeps the property's default rather than being set to zero here.
                if (String.IsNullOrEmpty(uploadField.Value))
                    continue;

                logger.LogInformation($"Setting '{uploadField.Name}' = '{uploadField.Value}'");

                // Supplier and Category are parsed directly as UIDs, while Purchase Order, Freight
                // Tax Code and Foreign Currency are resolved through UploadHelper with the
                // connection.
                switch (uploadField.Name)
                {
                    case "Supplier":
                        purchase.SupplierUID = uploadField.Value.ConvertToGuid();
                        break;
                    case "Category":
                        purchase.CategoryUID = uploadField.Value.ConvertToGuid();
                        break;
                    case "Invoice Number":
                        purchase.InvoiceNumber = uploadField.Value;
                        break;
                    case "Invoice Date":
                        purchase.Date = uploadField.Value.ConvertToDate();
                        break;
                    case "Purchase Order":
                        // Filling this on a new bill is separate from the conversion path, which
                        // is chosen only by the "Convert Purchase Order To Bill" field.
                        purchase.PurchaseOrderUid = UploadHelper.GetPurchaseOrderUidFromFieldValue(logger, connection, uploadField.Value);
                        break;
                    case "Comments":
                        purchase.Comments = uploadField.Value;
                        break;
                    case "Journal Memo":
                        purchase.JournalMemo = uploadField.Value;
                        break;
                    case "Net Total":
                        purchase.NetTotal = uploadField.Value.ConvertToCurrency();
                        break;
                    case "Tax Total":
                        purchase.TaxTotal = uploadField.Value.ConvertToCurrency();
                        break;
                    case "Gross Total":
                        purchase.GrossTotal = uploadField.Value.ConvertToCurrency();
                        break;
                    case "Is Tax Inclusive":
                        purchase.IsTaxInclusive = uploadField.Value.ConvertToBoolean();
                        break;
                    case "Freight Total":
                        purchase.FreightTotal = uploadField.Value.ConvertToCurrency();
                        break;
                    case "Freight Tax Code":
                        purchase.FreightTaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, uploadField.Value);
                        break;
                    case "Foreign Currency":
                        purchase.ForeignCurrencyUid = UploadHelper.GetCurrenyUidFromFieldValue(logger, connection, uploadField.Value);
                        break;
                }
            }

            // Values that fail conversion are not caught here; exceptions go up to
            // UploadDocumentAsync's catch block.
            return purchase;
        }

        /// <summary>
        /// Produces one PurchaseLineItem per accepted child field set, in sorted name order. A set
        /// is accepted only if it is not ignored and comes from the Line Item template; for
        /// example, three sets with one ignored and one from another template yield a single line
        /// item.
        /// </summary>
        private static IEnumerable<PurchaseLineItem> ReadLineItemFields(ILogger logger, ApiClient connection, IFieldSet line_items_set)
        {
            logger.LogInformation("Reading line items");

            // Sorting by name with NaturalComparer fixes the order of lines on the bill
            // independently of the collection's own order.
            var field_sets = line_items_set.FieldSets.OrderBy(field => field.Name, new NaturalComparer());

            var line_items = new List<PurchaseLineItem>();

            foreach (var field_set in field_sets)
            {
                // Ignored sets are logged and dropped so they add no empty line to the bill.
                if (field_set.IsIgnored)
                {
                    logger.LogInformation("Skipping '" + field_set.Name + "', field set is ignored");
                    continue;
                }

                // Sets from any other template are skipped with a warning rather than read, since
                // their field names may not match the cases below.
                if (field_set.Definition.TemplateName != LINE_ITEM_TEMPLATE_NAME)
                {
                    logger.LogWarning($"Skipping '{field_set.Name}', field set must derive from template '{LINE_ITEM_TEMPLATE_NAME}'");
                    continue;
                }

                logger.LogInformation("Reading line item '" + field_set.Name + "'");

                // Each accepted set becomes a new item even if all its fields are empty, in which
                // case the item holds only default values.
                var new_line_item = new PurchaseLineItem();

                // Copy field values to the item object
                foreach (var uploadField in field_set.Fields)
                {
                    // Empty values are skipped so the item keeps defaults for unmapped fields.
                    if (String.IsNullOrEmpty(uploadField.Value))
                        continue;

                    logger.LogInformation($"Setting '{uploadField.Name}' = '{uploadField.Value}'");

                    // Account, Job, Tax Code and Inventory Item are resolved through UploadHelper
                    // with the connection; the numeric fields are converted directly.
                    switch (uploadField.Name)
                    {
                        case "Description":
                            new_line_item.Description = uploadField.Value;
                            break;
                        case "Job":
                            new_line_item.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, uploadField.Value);
                            break;
                        case "Tax Code":
                            new_line_item.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, uploadField.Value);
                            break;
                        case "Total":
                            new_line_item.Total = uploadField.Value.ConvertToCurrency();
                            break;
                        case "Account":
                            new_line_item.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, uploadField.Value);
                            break;
                        case "Date":
                            new_line_item.Date = uploadField.Value.ConvertToDate();
                            break;
                        case "Bill Quantity":
                            // Bill Quantity maps to Quantity, while Received Quantity below has
                            // its own property.
                            new_line_item.Quantity = uploadField.Value.ConvertToDecimal();
                            break;
                        case "Discount percent":
                            new_line_item.Discount = uploadField.Value.ConvertToDecimal();
                            break;
                        case "Inventory Item":
                            new_line_item.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, uploadField.Value);
                            break;
                        case "Received Quantity":
                            new_line_item.ReceivedQuantity = uploadField.Value.ConvertToDecimal();
                            break;
                        case "Unit Price":
                            new_line_item.UnitPrice = uploadField.Value.ConvertToCurrency();
                            break;
                    }
                }

                // Added even when every field was empty, so the count equals the number of
                // accepted sets.
                line_items.Add(new_line_item);
            }

            return line_items;
        }

        /// <summary>
        /// Fills a SupplierPaymentFields from the Payment field set by exact name; names other than
        /// Account, Date, Memo and Total are ignored.
        /// </summary>
        private static SupplierPaymentFields ReadPaymentFields(IContext context, IEnumerable<ITargetField> upload_fields, Guid supplier_uid)
        {
            context.Logger.LogInformation("Reading payment fields");
            // The supplier UID is set first from the header field, since the Payment set has no
            // supplier field of its own.
            var supplier_payment_fields = new SupplierPaymentFields { SupplierUID = supplier_uid };

            foreach (var uploadField in upload_fields)
            {
                // Empty values are skipped, leaving that payment property at its default.
                if (String.IsNullOrEmpty(uploadField.Value))
                    continue;

                context.Logger.LogInformation($"Setting '{uploadField.Name}' = '{uploadField.Value}'");

                switch (uploadField.Name)
                {
                    case "Account":
                        // The payment account is parsed directly as a UID, unlike a line item's
                        // Account, which is resolved through UploadHelper.
                        supplier_payment_fields.AccountUID = uploadField.Value.ConvertToGuid();
                        break;
                    case "Date":
                        supplier_payment_fields.Date = uploadField.Value.ConvertToDate();
                        break;
                    case "Memo":
                        supplier_payment_fields.Memo = uploadField.Value;
                        break;
                    case "Total":
                        // The Total field sets Amount, parsed as currency.
                        supplier_payment_fields.Amount = uploadField.Value.ConvertToCurrency();
                        break;
                }
            }

            // Returned without checking that required values such as Account or Date were filled;
            // the payment call receives whatever was set.
            return supplier_payment_fields;
        }
    }
}
