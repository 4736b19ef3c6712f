/*
 * Uploads a captured document's field values to MYOB AccountRight as a purchase bill, and can then
 * pay it. SettingDefinitions and GetBuiltinUploadFields declare the settings and the header, line
 * item and payment fields. BrowseStaticFieldValue sends a browse request to the header, line item
 * or payment helper according to the field set being edited. UploadDocument either builds a
 * PurchaseInvoice from header and line item fields and uploads it as the selected bill type, or
 * converts a purchase order and lets header fields override it through a callback. It then reads
 * the bill back to record its number and UID, and pays it if the pay setting is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;

using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;

namespace PriraTor.Connectors.MyobAccountRight.Client.Actions
{
    #region PurchaseBillUploadProvider

    /// <summary>
    /// Holds no per-upload state. The only field is the connector; each browse or upload call gets
    /// its client from it and passes everything else as arguments to static helpers.
    /// </summary>
    internal class PurchaseBillUploadProvider : PurchaseBillUploadProviderBase, IUploadDocument
    {
        // Field set and field names
        private const string LINE_ITEMS_FIELD_NAME = "Line Items";
        /// <summary>
        /// Marks a field set as a line item. BrowseStaticFieldValue and ReadLineItemsFields both
        /// test Definition.TemplateName against this value, so it must match the template added in
        /// GetBuiltinUploadFields.
        /// </summary>
        private const string LINE_ITEM_TEMPLATE_NAME = "Line Item";
        /// <summary>
        /// BrowseStaticFieldValue treats a set as payment fields only when it has this name and its
        /// parent is the root.
        /// </summary>
        private const string PAYMENT_FIELD_NAME = "Payment";

        /// <summary>
        /// Supplies the ApiClient. GetOrCreateClient is called at the start of each browse and
        /// upload, and a false result ends that call with ActionResult.Error.
        /// </summary>
        private readonly Connector _connector;

        public PurchaseBillUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <inheritdoc/>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // Add custom upload settings
            upload_settings.AddListSetting(BILL_TYPE, "Bill Type", "Select the bill type to upload to the company file.", ConnectorEditModes.MultipleSelect, "Professional", PurchaseBillTypes.All);
            // The bill type values must be the strings the switch in UploadDocument tests: Item,
            // Miscellaneous, Professional and Service. Any other value reaches no case, so
            // response_okay stays false and the upload returns Error. The pay bill checkbox is
            // read only after the bill has been created and read back.
            upload_settings.AddCheckBoxSetting(PAY_BILL, "Pay Bill", "Check this option to pay the uploaded bill.", "true", "false", false);

            return true;
        }

        /// <inheritdoc/>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // General upload field settings
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
            // Arbitrary field names are accepted, but the readers below act only on the names
            // declared here. ReadHeaderFields and ReadPaymentFields log extra non-empty fields but
            // set nothing from them.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Header fields
            upload_field_set.AddField("Supplier", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
            // Each header name here is matched by a literal string in ReadHeaderFields or
            // UpdateConvertedBillBeforeSave. Renaming one here without changing the case there
            // leaves its value unused.
            upload_field_set.AddField("Category", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField("Invoice Number", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, false);
            upload_field_set.AddField("Invoice Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Required, false);
            upload_field_set.AddField("Purchase Order", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);
            // A non-empty value switches UploadDocument to converting the given purchase order
            // instead of building a new bill from these header fields.
            upload_field_set.AddField("Convert Purchase Order To Bill", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField("Net Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField("Tax Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField("Gross Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Required, false);
            // Defaults to Y and is required. ReadHeaderFields turns the text into IsTaxInclusive
            // with ConvertToBoolean.
            upload_field_set.AddField("Is Tax Inclusive", "Y", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, false);
            upload_field_set.AddField("Comments", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField("Journal Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField("Freight Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.NotRequired, false);
            // Freight Tax Code and Foreign Currency are resolved through UploadHelper lookups that
            // take the connection. Supplier and Category, by contrast, are converted directly with
            // ConvertToGuid.
            upload_field_set.AddField("Freight Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);

            upload_field_set.AddField("Foreign Currency", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);

            // Line items field set - and define common field type (line items are required)
            // Note: Must match field sets added below.
            var line_items_fields = upload_field_set.AddFieldSet(LINE_ITEMS_FIELD_NAME, UploadFieldTypes.CommonTypes, true, ValueRequiredTypes.NotRequired);
            // Each line item is a child set created from this template. ReadLineItemsFields skips
            // child sets that do not come from it, so the template name and the field names below
            // must match the cases there.
            var line_items_template = line_items_fields.Templates.AddFieldSet(LINE_ITEM_TEMPLATE_NAME, UploadFieldTypes.CommonTypes, false, ValueRequiredTypes.NotRequired);

            // Line item fields
            line_items_template.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
            line_items_template.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.NotRequired, false);
            line_items_template.AddField("Description", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);
            line_items_template.AddField("Discount percent", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.NotRequired, false);
            line_items_template.AddField("Inventory Item", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
            line_items_template.AddField("Job", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
            line_items_template.AddField("Bill Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.NotRequired, false);
            line_items_template.AddField("Received Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.NotRequired, false);
            // Tax Code and Total are the only required line item fields. When the lines are read,
            // Tax Code, Account, Job and Inventory Item are resolved through UploadHelper.
            line_items_template.AddField("Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
            line_items_template.AddField("Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Required, false);
            line_items_template.AddField("Unit Price", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.NotRequired, false);

            // Payment method fields
            var payment_fields = upload_field_set.AddFieldSet(PAYMENT_FIELD_NAME, UploadFieldTypes.CommonTypes, false, ValueRequiredTypes.NotRequired);
            // These fields are read only when the pay bill setting is checked. ReadPaymentFields
            // converts this Account directly to a GUID, while the line item Account goes through a
            // lookup.
            payment_fields.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
            payment_fields.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Required, false);
            payment_fields.AddField("Total", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Required, false);
            payment_fields.AddField("Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);

            return ActionResult.Success;
        }

        /// <inheritdoc/>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            // No custom upload fields 
            return ActionResult.NotSupported;
        }

        /// <inheritdoc/>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            // Any exception thrown while connecting or browsing is logged in full to the logger,
            // shown to the user as a short message, and turned into Error.
            try
            {
                // Create connection to MYOB Server
                ApiClient connection;
                if (!_connector.GetOrCreateClient(context, connection_settings, out connection))
                    return ActionResult.Error;

                // Find matching field
                var browse_payment = (current_field_set.Parent == current_field_set.Root && current_field_set.Name == PAYMENT_FIELD_NAME);
                // Payment is tested first and needs both the name and a direct parent of the root.
                // A line item set is recognised by template name alone. Every other set, including
                // the root, falls through to the header browse.
                if (browse_payment)
                {
                    // Payment fields
                    return BrowsePaymentStaticFieldValue(context, connection, field_name, ref field_value);
                }
                else if (current_field_set.Definition.TemplateName == LINE_ITEM_TEMPLATE_NAME)
                {
                    // Line item fields
                    return BrowseLineItemStaticFieldValue(context, connection, field_name, ref field_value);
                }

                // Otherwise, browsing header fields
                return BrowseHeaderStaticFieldValue(context, connection, field_name, ref field_value);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);

                return ActionResult.Error;
            }
        }

        /// <inheritdoc/>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            // Wraps the whole upload, including payment. An exception after the bill is created
            // still returns Error, and nothing in this method removes the created bill.
            try
            {
                // Create connection to MYOB Server
                ApiClient connection;
                if (!_connector.GetOrCreateClient(context, connection_settings, out connection))
                    return ActionResult.Error;

                // Read first because its presence chooses between the two creation paths. Both
                // paths fill upload_bill_uid, which is then used to read the bill back.
                var convert_order = upload_field_set.BuiltinFields["Convert Purchase Order To Bill"].Value;

                // Both values are out targets of the ApiClient calls below. status_message carries
                // the text shown to the user when a call fails.
                var upload_bill_uid = Guid.Empty;
                var status_message = "";
                if (string.IsNullOrEmpty(convert_order))
                {
                    // read header fields - including optional Purchase Order
                    var purchase_bill = ReadHeaderFields(context.Logger, connection, upload_field_set.BuiltinFields);

                    // include custom line items fields
                    if (!upload_field_set.BuiltinFieldSets[LINE_ITEMS_FIELD_NAME].IsIgnored)
                    {
                        // The ignored flag comes from BuiltinFieldSets while the items are read
                        // from FieldSets under the same name. When the set is ignored, no items
                        // are added here before upload.
                        var lines_fields = ReadLineItemsFields(context.Logger, connection, upload_field_set.FieldSets[LINE_ITEMS_FIELD_NAME]);
                        purchase_bill.Items.AddRange(lines_fields);
                    }

                    // which type of bill to upload?
                    var bill_type = upload_settings[BILL_TYPE].Value;

                    context.Logger.LogInformation($"Upload Bill Type = {bill_type}");
                    bool response_okay = false;
                    // Maps the setting text to the BillType enum; the four calls differ only in
                    // that argument.
                    switch (bill_type)
                    {
                        case "Item":
                            response_okay = connection.UploadPurchaseInvoice(BillType.Item, purchase_bill, out upload_bill_uid, out status_message);
                            break;

                        case "Miscellaneous":
                            response_okay = connection.UploadPurchaseInvoice(BillType.Miscellaneous, purchase_bill, out upload_bill_uid, out status_message);
                            break;

                        case "Professional":
                            response_okay = connection.UploadPurchaseInvoice(BillType.Professional, purchase_bill, out upload_bill_uid, out status_message);
                            break;

                        case "Service":
                            response_okay = connection.UploadPurchaseInvoice(BillType.Service, purchase_bill, out upload_bill_uid, out status_message);
                            break;
                    }

                    // Also reached when bill_type matched no case; status_message is then still
                    // the empty string set above.
                    if (!response_okay)
                    {
                        context.LogUserErrorMessage(status_message);
                        return ActionResult.Error;
                    }
                }
                else
                {
                    // Will be passed a purchase order -- need to use callback to set other header fields before creation
                    Action<Bill> update_bill_before_save_callback = (converted_bill) =>
                    {
                        // Runs inside ConvertPurchaseOrderToBill on the converted bill before it
                        // is saved. It receives upload_field_set.Fields, the top-level fields
                        // rather than the line item or payment sets.
                        UpdateConvertedBillBeforeSave(context.Logger, connection, upload_field_set.Fields, converted_bill);
                    };

                    // Line item fields are not read on this path; only header overrides from the
                    // callback are applied to the converted bill.
                    if (!connection.ConvertPurchaseOrderToBill(convert_order, update_bill_before_save_callback, out upload_bill_uid, out status_message))
                    {
                        context.LogUserErrorMessage(status_message);
                        return ActionResult.Error;
                    }
                }

                context.Logger.LogInformation("Attempting to get bill purchase number");
                // Both paths converge here. The bill is read back by UID to get its number, and a
                // null result counts as failure even though creation already succeeded.
                var created_bill = connection.GetBillByUid(upload_bill_uid, out status_message);
                if (created_bill == null)
                {
                    context.LogUserErrorMessage(status_message);
                    return ActionResult.Error;
                }

                context.Logger.LogInformation($"Purchase bill number = {created_bill.Number}");
                // The bill number is passed for all three value arguments and typed as URL, and
                // the UID is recorded as an identifier. Both references are added before payment,
                // so they stay recorded even if payment later fails.
                document_references.Add("BillNumber", "Bill Number", created_bill.Number, created_bill.Number, created_bill.Number, DocumentReferenceTypes.URL);
                document_references.Add("BillUid", "Bill UID", upload_bill_uid.ToString(), upload_bill_uid.ToString(), upload_bill_uid.ToString(), DocumentReferenceTypes.Identifier);

                // Pay bill?
                if (upload_settings[PAY_BILL].Checked)
                {
                    // The supplier comes from the header field even on the conversion path, where
                    // it is otherwise unused. Paying a converted bill therefore still needs a
                    // Supplier value.
                    var supplier_setting = upload_field_set.BuiltinFields["Supplier"];
                    if (string.IsNullOrEmpty(supplier_setting.Value))
                    {
                        const string error_message = "Supplier UID is required to pay bill";
                        context.Logger.LogWarning(error_message);
                        context.LogUserErrorMessage(error_message);
                        return ActionResult.Error;
                    }

                    // Converted directly with ConvertToGuid and no lookup, in line with the
                    // "Supplier UID" wording of the error above.
                    var supplier_uid = supplier_setting.Value.ConvertToGuid();

                    // header (supplier uid) is required, additional payment fields are optional
                    context.Logger.LogInformation("Extracting payment field values from upload fields");
                    // Payment fields are optional here; any left empty keep their defaults from
                    // new SupplierPaymentFields().
                    var supplier_payment_fields = ReadPaymentFields(context, upload_field_set.FieldSets[PAYMENT_FIELD_NAME].Fields, supplier_uid);

                    if (!connection.PaySupplierBill(supplier_payment_fields, upload_bill_uid, out status_message))
                    {
                        // The bill and its references remain recorded and only the payment failed,
                        // yet the whole call returns Error.
                        context.LogUserErrorMessage("Bill uploaded okay, but payment failed with error: " + status_message);
                        return ActionResult.Error;
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocument Ex: " + ex.Message);

                return ActionResult.Error;
            }
            // Reached only after creation, read-back and, if requested, payment have all
            // succeeded.
            return ActionResult.Success;
        }

        // Allow user to override some fields in a bill converted from a purchase order
        // Overridden fields are from upload_fields - intended to be the HEADER upload fields.
        private static void UpdateConvertedBillBeforeSave(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields, Bill bill)
        {
            // Only the five cases below are applied. Supplier, totals, Purchase Order, freight,
            // currency and any arbitrary field are not written to the bill.
            foreach (var upload_field in upload_fields)
            {
                // An empty value means no override was given, so the bill's existing value is
                // kept.
                if (string.IsNullOrEmpty(upload_field.Value))
                    continue;

                switch (upload_field.Name)
                {
                    case "Category":
                        logger.LogInformation($"Setting 'Category' = '{upload_field.Value}'");
                        // The Bill contract takes a CategoryLink, so the GUID is wrapped with
                        // GuidToLink, whereas PurchaseInvoice takes CategoryUID directly.
                        bill.Category = ApiClient.GuidToLink<CategoryLink>(upload_field.Value.ConvertToGuid());
                        break;

                    case "Invoice Number":
                        logger.LogInformation($"Setting 'SupplierInvoiceNumber' = '{upload_field.Value}'");
                        bill.SupplierInvoiceNumber = upload_field.Value;
                        break;

                    case "Invoice Date":
                        logger.LogInformation($"Setting 'Date' = '{upload_field.Value}'");
                        bill.Date = upload_field.Value.ConvertToDate();
                        break;

                    case "Comments":
                        logger.LogInformation($"Setting 'Comment' = '{upload_field.Value}'");
                        bill.Comment = upload_field.Value;
                        break;

                    case "Journal Memo":
                        // Unlike the other cases, this one writes no log line.
                        bill.JournalMemo = upload_field.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a PurchaseInvoice from the header fields, setting a property only for a non-empty
        /// value with a recognised name. Line items are added afterwards by UploadDocument. Several
        /// cases resolve text to UIDs through UploadHelper, so building the header needs the live
        /// connection.
        /// </summary>
        private static PurchaseInvoice ReadHeaderFields(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
        {
            var purchase_bill = new PurchaseInvoice();
            foreach (var field in upload_fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    // Every non-empty field is logged, including names the switch ignores.
                    logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    switch (field.Name)
                    {
                        case "Supplier":
                            purchase_bill.SupplierUID = field.Value.ConvertToGuid();
                            break;

                        case "Category":
                            purchase_bill.CategoryUID = field.Value.ConvertToGuid();
                            break;

                        case "Invoice Number":
                            purchase_bill.InvoiceNumber = field.Value;
                            break;

                        case "Invoice Date":
                            purchase_bill.Date = field.Value.ConvertToDate();
                            break;

                        case "Purchase Order":
                            // Attaches the optional order to a newly built bill. This is separate
                            // from the conversion path chosen by Convert Purchase Order To Bill.
                            purchase_bill.PurchaseOrderUid = UploadHelper.GetPurchaseOrderUidFromFieldValue(logger, connection, field.Value);
                            break;

                        case "Comments":
                            purchase_bill.Comments = field.Value;
                            break;

                        case "Journal Memo":
                            purchase_bill.JournalMemo = field.Value;
                            break;

                        case "Net Total":
                            purchase_bill.NetTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Tax Total":
                            purchase_bill.TaxTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Gross Total":
                            purchase_bill.GrossTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Is Tax Inclusive":
                            purchase_bill.IsTaxInclusive = field.Value.ConvertToBoolean();
                            break;

                        case "Freight Total":
                            purchase_bill.FreightTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Freight Tax Code":
                            purchase_bill.FreightTaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, field.Value);
                            break;

                        case "Foreign Currency":
                            purchase_bill.ForeignCurrencyUid = UploadHelper.GetCurrenyUidFromFieldValue(logger, connection, field.Value);
                            break;
                    }
                }
            }

            return purchase_bill;
        }

        /// <summary>
        /// Turns each child set of the line items set into one PurchaseLineItem, ordered by sorting
        /// the set names with NaturalComparer. Ignored sets are skipped with an information
        /// message, and sets not based on the line item template with a warning. A template set
        /// whose fields are all empty still adds an item with default values. With no child sets
        /// the result is empty.
        /// </summary>
        private static IEnumerable<PurchaseLineItem> ReadLineItemsFields(ILogger logger, ApiClient connection, IFieldSet line_items_set)
        {
            logger.LogInformation("Reading line items");

            // Order fieldset may contain sub-sets
            var sorted_sets = line_items_set.FieldSets.OrderBy(field => field.Name, new NaturalComparer());

            // Built eagerly as a list, so every UploadHelper lookup runs inside this call rather
            // than when the caller enumerates.
            var collection = new List<PurchaseLineItem>();
            foreach (var field_set in sorted_sets)
            {
                if (field_set.IsIgnored)
                {
                    logger.LogInformation($"Skipping '{field_set.Name}', field set is ignored");
                    continue;
                }

                // Tests the template rather than the name, so a set can have any name as long as
                // it was created from the line item template.
                if (field_set.Definition.TemplateName == LINE_ITEM_TEMPLATE_NAME)
                {
                    logger.LogInformation($"Reading line item '{field_set.Name}'");

                    var line_item = new PurchaseLineItem();
                    foreach (var field in field_set.Fields)
                    {
                        if (!string.IsNullOrEmpty(field.Value))
                        {
                            logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                            switch (field.Name)
                            {
                                case "Description":
                                    line_item.Description = field.Value;
                                    break;
                                
                                case "Job":
                                    line_item.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, field.Value);
                                    break;
                                
                                case "Tax Code":
                                    line_item.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, field.Value);
                                    break;
                                
                                case "Total":
                                    line_item.Total = field.Value.ConvertToCurrency();
                                    break;
                                
                                case "Account":
                                    // Account, Job, Tax Code and Inventory Item go through
                                    // UploadHelper lookups; the payment Account is instead
                                    // converted directly.
                                    line_item.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, field.Value);
                                    break;
                                
                                case "Date":
                                    line_item.Date = field.Value.ConvertToDate();
                                    break;
                                
                                case "Discount percent":
                                    // Discount receives the ConvertToDecimal result as is; no
                                    // scaling from a percent happens here.
                                    line_item.Discount = field.Value.ConvertToDecimal();
                                    break;
                                
                                case "Inventory Item":
                                    line_item.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, field.Value);
                                    break;

                                case "Bill Quantity":
                                        line_item.Quantity = field.Value.ConvertToDecimal();
                                    break;
                                
                                case "Received Quantity":
                                    line_item.ReceivedQuantity = field.Value.ConvertToDecimal();
                                    break;
                                
                                case "Unit Price":
                                    line_item.UnitPrice = field.Value.ConvertToCurrency();
                                    break;
                            }
                        }
                    }

                    collection.Add(line_item);
                }
                else
                    logger.LogWarning($"Skipping '{field_set.Name}', field set must derive from template '{LINE_ITEM_TEMPLATE_NAME}'");
            }
            return collection;
        }

        /// <summary>
        /// Builds the payment details for PaySupplierBill. SupplierUID always comes from the
        /// caller; the other properties are set only from non-empty fields with a matching name.
        /// </summary>
        private static SupplierPaymentFields ReadPaymentFields(IContext context, IEnumerable<ITargetField> upload_fields, Guid supplier_uid)
        {
            context.Logger.LogInformation("Reading payment fields");
            var payment_fields = new SupplierPaymentFields();
            payment_fields.SupplierUID = supplier_uid;

            foreach (var field in upload_fields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    switch (field.Name)
                    {
                        case "Account":
                            payment_fields.AccountUID = field.Value.ConvertToGuid();
                            break;
                        
                        case "Date":
                            payment_fields.Date = field.Value.ConvertToDate();
                            break;
                        
                        case "Total":
                            // The payment field named Total fills Amount, converted with
                            // ConvertToCurrency.
                            payment_fields.Amount = field.Value.ConvertToCurrency();
                            break;
                        
                        case "Memo":
                            payment_fields.Memo = field.Value;
                            break;
                    }
                }
            }

            return payment_fields;
        }
    }
    #endregion PurchaseBillUploadProvider
}
