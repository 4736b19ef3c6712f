/*
 * Uploads a sales invoice to a MYOB AccountRight company file from connector upload fields, and
 * can then apply a customer payment to it. SettingDefinitions, GetBuiltinUploadFields and
 * GetCustomUploadFields describe the settings and fields; the custom set depends on the chosen
 * invoice type and the pay option. BrowseStaticFieldValue routes a field browse by its name
 * prefix. UploadDocument gets a client from the connector and builds a SalesInvoice from the
 * header fields. It adds line items from either the "Line: " fields or a CSV index file, uploads
 * with the layout for the invoice type, reads the stored invoice back for its number and records
 * document references. Field names are the only link between the definition methods and the
 * readers, so a name changed in one place must be changed in the others.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;

using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.MyobAccountRight.Client.Actions
{
    /// <summary>
    /// Holds no per-upload state: the only field is the connector and every reader is static, so
    /// each call builds its invoice from scratch.
    /// </summary>
    internal class BasicSalesInvoiceUploadProvider : SalesInvoiceUploadProviderBase, IUploadDocument
    {
        /// <summary>
        /// Header field whose value, when not blank, is a path to a CSV index file of line items;
        /// UploadDocument uses it to choose between field-based and file-based lines.
        /// </summary>
        private const string LINE_ITEMS_INDEX_PATH_FIELD_NAME = "Line Items Index Path";
        private const string LINE_FIELD_PREFIX = "Line: ";
        /// <summary>
        /// Bare name a line field carries once its line prefix is split off; both line readers
        /// compare against it, so it must match the "Line: Skip Line" field defined in
        /// GetBuiltinUploadFields.
        /// </summary>
        private const string SKIP_LINE_FIELD_NAME = "Skip Line";
        /// <summary>
        /// Prefix of payment fields; BrowseStaticFieldValue matches it case-sensitively while
        /// ReadPaymentFields matches it ignoring case, and both strip exactly its length.
        /// </summary>
        private const string PAYMENT_FIELD_PREFIX = "Payment: ";


        /// <summary>
        /// Source of the ApiClient; each browse or upload asks it for a client through
        /// GetOrCreateClient and fails the action when none is returned.
        /// </summary>
        private readonly Connector _connector;

        
        public BasicSalesInvoiceUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the invoice type list, defaulting to Professional, and the pay checkbox, which
        /// is unchecked by default and uses "true" and "false" as its values; always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddListSetting(INVOICE_TYPE, "Invoice Type", "Select the invoice type to upload to the company file. Use the Auto Populate button to return the required upload fields.", ConnectorEditModes.Editable, "Professional", SalesInvoiceTypes.All, null, null);
            upload_settings.AddCheckBoxSetting(PAY_INVOICE, "Pay Bill", "Check this option to apply a customer payment to the uploaded invoice. Use the Auto Populate button to return the required upload fields.", "true", "false", false, null, null);

            return true;
        }

        /// <summary>
        /// Declares the fields every invoice type shares. Arbitrary field names are allowed, and
        /// ReadHeaderFields ignores any header name its switch does not know, so an extra field is
        /// harmless but a misspelt one is silently dropped.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;

            upload_field_set.AllowArbitraryFieldNameEntry = true;

            upload_field_set.AddField("Invoice Number", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Invoice Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Recommended);
            upload_field_set.AddField("Customer Purchase Order Number", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Customer", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Recommended, true);
            upload_field_set.AddField("Promised Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Ship To Address", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Payment Is Due", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Discount Date", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Balance Due Date", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Discount For Early Payment", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Monthly Charge For Late Payment", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Optional);
            // Defaults to "Y"; ReadHeaderFields turns the value into IsTaxInclusive through
            // ConvertToBoolean.
            upload_field_set.AddField("Is Tax Inclusive", "Y", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Recommended);
            upload_field_set.AddField("Net Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Freight Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Freight Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Tax Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Gross Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Recommended);
            upload_field_set.AddField("Category", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Sales Person", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Comments", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Shipping Method", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Journal Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Referral Source", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Invoice Delivery Status", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Sales Order", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);

            // Has no colon, so ReadHeaderFields does not skip it as a line or payment field; it
            // reaches the header switch, matches no case and is ignored there, being read only by
            // UploadDocument.
            upload_field_set.AddField(LINE_ITEMS_INDEX_PATH_FIELD_NAME, "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            // Only boolean line field; with field-based lines its value is the flag itself, while
            // with an index file its value names the CSV column that holds the flag.
            upload_field_set.AddField("Line: Skip Line", "", false, UploadFieldTypes.BooleanTypes, "Boolean", 0, 0, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Line: Description", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
            upload_field_set.AddField("Line: Job", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional, true);
            upload_field_set.AddField("Line: Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Recommended, true);
            upload_field_set.AddField("Line: Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Recommended);

            return ActionResult.Ok;
        }
        
        /// <summary>
        /// Adds the fields that depend on the upload settings: line fields for the chosen invoice
        /// type, then payment fields when paying is checked. An invoice type outside the five cases
        /// adds no line fields but still allows payment fields. Any exception is logged, reported
        /// to the user and turned into a failed action.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            try
            {
                // INVOICE_TYPE holds the list value and PAY_INVOICE the checkbox state, both
                // registered in SettingDefinitions.
                string uploadType = upload_settings[INVOICE_TYPE].Value;
                bool payInvoice = upload_settings[PAY_INVOICE].Checked;

                switch (uploadType)
                {
                    // Item lines need a quantity and an inventory item; the line readers map these
                    // names to ShipQuantity, DiscountPercent, ItemUID and UnitPrice.
                    case "Item":
                        context.Logger.LogInformation("Adding item invoice line fields");
                        custom_fields.AddField("Line: Ship Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Required);
                        custom_fields.AddField("Line: Discount Percent", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Optional);
                        custom_fields.AddField("Line: Inventory Item", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        custom_fields.AddField("Line: Unit Price", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Optional);
                        break;
                    case "Miscellaneous":
                        context.Logger.LogInformation("Adding miscellaneous invoice line fields");
                        custom_fields.AddField("Line: Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        break;
                    case "Professional":
                        context.Logger.LogInformation("Adding professional invoice line fields");
                        custom_fields.AddField("Line: Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        custom_fields.AddField("Line: Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Optional);
                        break;
                    case "Service":
                        context.Logger.LogInformation("Adding service invoice line fields");
                        custom_fields.AddField("Line: Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        break;
                    // Adds the most line fields of any type, including Activity, which the readers
                    // resolve through UploadHelper like the other lookup fields.
                    case "Time Billing":
                        context.Logger.LogInformation("Adding time billing invoice line fields");
                        custom_fields.AddField("Line: Activity", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        custom_fields.AddField("Line: Inventory Item", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                        custom_fields.AddField("Line: Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Optional);
                        custom_fields.AddField("Line: Hours", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Required);
                        custom_fields.AddField("Line: Units", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Required);
                        custom_fields.AddField("Line: Rate", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Optional);
                        break;
                }

                // The names after the payment prefix must match the cases in ReadPaymentFields:
                // Account, Date, Total, Method and Memo.
                if (payInvoice)
                {
                    context.Logger.LogInformation("Adding payment fields");
                    custom_fields.AddField("Payment: Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Required, true);
                    custom_fields.AddField("Payment: Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Required);
                    custom_fields.AddField("Payment: Total", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.Required);
                    custom_fields.AddField("Payment: Method", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
                    custom_fields.AddField("Payment: Memo", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Optional);
                }

                return ActionResult.Ok;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage("GetCustomUploadFields Ex: " + ex.Message);

                return ActionResult.Failed;
            }
        }
        
        /// <summary>
        /// Resolves a client first, so a browse fails without one. The name is then routed to the
        /// payment, line or header browser, and the payment prefix or line part is stripped before
        /// the call.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient connection))
                {
                    return ActionResult.Failed;
                }

                // Checked before the line test, so a payment field is never treated as a line
                // field.
                if (field_name.StartsWith(PAYMENT_FIELD_PREFIX))
                {
                    field_name = field_name.Substring(PAYMENT_FIELD_PREFIX.Length);
                    return BrowsePaymentStaticFieldValue(context, connection, field_name, ref field_value);
                }
                
                // SplitName yields a line number and a bare name; the number is discarded, so a
                // field browses the same way whichever line it belongs to.
                if (LineUploadField.IsLineField(field_name))
                {
                    LineUploadField.SplitName(field_name, out int _, out string name);
                    return BrowseLineItemStaticFieldValue(context, connection, name, ref field_value);
                }
                else
                {
                    return BrowseHeaderStaticFieldValue(context, connection, field_name, ref field_value);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);

                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Runs the whole upload in order: client, header, lines, upload by layout, read-back,
        /// document references, then the optional payment. Each failing step returns Failed with a
        /// user message, and any exception is caught at the end, so the method does not throw.
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient connection))
                {
                    return ActionResult.Failed;
                }

                var upload_fields = upload_field_set.Fields;

                context.Logger.LogInformation("Extracting header field values");

                // Get the header fields
                SalesInvoice invoice = ReadHeaderFields(context.Logger, connection, upload_fields);
                
                // Get the line(s) either from the upload fields or from the line items index file
                string lineItemsIndexPath = upload_fields[LINE_ITEMS_INDEX_PATH_FIELD_NAME].Value;

                // A blank or whitespace path means lines come from the Line fields; any other
                // value is taken as a CSV path, and the Line field values are then read as column
                // names instead of data.
                if (string.IsNullOrWhiteSpace(lineItemsIndexPath))
                {
                    context.Logger.LogInformation("Extracting invoice line from upload fields");
                    // Every line number present among the Line fields becomes an item; the
                    // invoice's Items list is appended to, not replaced.
                    invoice.Items.AddRange(ReadLineItemsFields(context.Logger, connection, upload_fields));
                }
                else
                {
                    context.Logger.LogInformation("Extracting invoice line(s) from line items index file");
                    invoice.Items.AddRange(ReadLineItemsFromIndexFile(context.Logger, connection, upload_fields, lineItemsIndexPath));
                }

                string uploadType = upload_settings[INVOICE_TYPE].Value;

                context.Logger.LogInformation("Upload Bill Type = " + uploadType);
                
                Guid uid = Guid.Empty;
                string errMsg = "";

                bool uploadSuccess = false;

                // The type is matched case-sensitively against the same five names used in
                // GetCustomUploadFields; an unmatched value leaves uploadSuccess false and errMsg
                // empty, so nothing is uploaded and the action fails with an empty user message.
                switch (uploadType)
                {
                    case "Item":
                        uploadSuccess = connection.UploadSalesInvoice(InvoiceLayoutType.Item, invoice, out uid, out errMsg);
                        break;
                    case "Miscellaneous":
                        uploadSuccess = connection.UploadSalesInvoice(InvoiceLayoutType.Miscellaneous, invoice, out uid, out errMsg);
                        break;
                    case "Professional":
                        uploadSuccess = connection.UploadSalesInvoice(InvoiceLayoutType.Professional, invoice, out uid, out errMsg);
                        break;
                    case "Service":
                        uploadSuccess = connection.UploadSalesInvoice(InvoiceLayoutType.Service, invoice, out uid, out errMsg);
                        break;
                    case "Time Billing":
                        uploadSuccess = connection.UploadSalesInvoice(InvoiceLayoutType.TimeBilling, invoice, out uid, out errMsg);
                        break;
                }

                if (!uploadSuccess)
                {
                    context.LogUserErrorMessage(errMsg);
                    return ActionResult.Failed;
                }

                context.Logger.LogInformation("Attempting to get bill purchase number");

                // The invoice is read back by the UID returned from the upload, and the Number
                // recorded below comes from this stored record, not from the optional Invoice
                // Number field.
                Invoice uploadedInvoice = connection.GetInvoiceByUid(uid, out errMsg);

                if (uploadedInvoice == null)
                {
                    context.LogUserErrorMessage(errMsg);
                    return ActionResult.Failed;
                }

                context.Logger.LogInformation("Invoice number = " + uploadedInvoice.Number);

                // Add Document References
                document_references.Add("InvoiceNumber", "Invoice Number", uploadedInvoice.Number, uploadedInvoice.Number, uploadedInvoice.Number, DocumentReferenceTypes.Mandatory);
                // Only the invoice number reference is given the Mandatory type; the UID reference
                // is added without a type argument.
                document_references.Add("InvoiceUid", "Invoice UID", uid.ToString(), uid.ToString(), uid.ToString());

                // Pay bill
                if (upload_settings[PAY_INVOICE].Checked)
                {
                    // Paying needs the Customer field even though the header marks it only as
                    // recommended; its value is converted straight to a Guid, the same way
                    // ReadHeaderFields sets CustomerUID.
                    if (string.IsNullOrEmpty(upload_fields["Customer"].Value))
                    {
                        context.Logger.LogWarning("Customer UID is required to pay bill");
                        context.LogUserErrorMessage("Customer UID is required to pay bill");
                        return ActionResult.Failed;
                    }

                    Guid customerUID = upload_fields["Customer"].Value.ConvertToGuid();

                    context.Logger.LogInformation("Extracting payment field values from upload fields");
                    CustomerPaymentFields customerPayment = ReadPaymentFields(context, upload_fields, customerUID);
                    
                    // By this point the invoice already exists in the company file, so a payment
                    // failure returns Failed with the invoice left in place, and the user message
                    // says so.
                    if (!connection.PayCustomerInvoice(customerPayment, uid, out errMsg))
                    {
                        context.LogUserErrorMessage("Invoice uploaded okay, but payment failed with error: " + errMsg);
                        return ActionResult.Failed;
                    }
                }

                return ActionResult.Ok;

            }
            catch (Exception ex)
            {
                // Exceptions caught here include the CSV row-count check in
                // ReadLineItemsFromIndexFile; the full exception goes to the log and only its
                // message to the user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocument Ex: " + ex.Message);
                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Builds the invoice header by walking every upload field once and switching on its exact,
        /// case-sensitive name. Line and payment fields are skipped, and empty values leave the new
        /// SalesInvoice's defaults untouched. Unknown names fall through the switch, and a later
        /// field with the same name overwrites an earlier one.
        /// </summary>
        private static SalesInvoice ReadHeaderFields(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
        {
            SalesInvoice invoice = new SalesInvoice();

            // Skips names that start with Line or Payment, in any case, and contain a colon
            // somewhere after. "Line: Total" and "payment: Memo" are skipped, but "Payment Is Due"
            // has no colon, so it stays a header field and is handled below.
            Regex lineOrPaymentFieldRegEx = new Regex("^(Line|Payment).*:", RegexOptions.IgnoreCase);

            foreach (var field in upload_fields)
            {
                if (lineOrPaymentFieldRegEx.IsMatch(field.Name)) { continue; }

                if (!string.IsNullOrEmpty(field.Value))
                {
                    logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                    switch (field.Name)
                    {
                        case "Customer Purchase Order Number":
                            invoice.CustomerPurchaseOrderNumber = field.Value;
                            break;

                        // Customer, Category and Sales Person values are converted directly to
                        // Guids, so these fields must hold UIDs; Sales Order and Freight Tax Code
                        // go through UploadHelper lookups that use the connection.
                        case "Customer":
                            invoice.CustomerUID = field.Value.ConvertToGuid();
                            break;

                        case "Category":
                            invoice.CategoryUID = field.Value.ConvertToGuid();
                            break;

                        case "Invoice Number":
                            invoice.InvoiceNumber = field.Value;
                            break;

                        case "Invoice Date":
                            invoice.Date = field.Value.ConvertToDate();
                            break;

                        case "Promised Date":
                            invoice.PromisedDate = field.Value.ConvertToDate();
                            break;

                        case "Sales Order":
                            invoice.SalesOrderUID = UploadHelper.GetSalesOrderUidFromFieldValue(logger, connection, field.Value);
                            break;

                        case "Sales Person":
                            invoice.SalesPersonUID = field.Value.ConvertToGuid();
                            break;

                        case "Comments":
                            invoice.Comment = field.Value;
                            break;

                        case "Journal Memo":
                            invoice.JournalMemo = field.Value;
                            break;

                        case "Net Total":
                            invoice.NetTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Tax Total":
                            invoice.TaxTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Gross Total":
                            invoice.GrossTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Is Tax Inclusive":
                            invoice.IsTaxInclusive = field.Value.ConvertToBoolean();
                            break;

                        case "Freight Total":
                            invoice.FreightTotal = field.Value.ConvertToCurrency();
                            break;

                        case "Freight Tax Code":
                            invoice.FreightTaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, field.Value);
                            break;

                        case "Ship To Address":
                            invoice.ShipToAddress = field.Value;
                            break;

                        case "Shipping Method":
                            invoice.ShippingMethod = field.Value;
                            break;

                        case "Referral Source":
                            invoice.ReferralSource = field.Value;
                            break;

                        case "Invoice Delivery Status":
                            invoice.InvoiceDeliveryStatus = field.Value.GetValue<DocumentAction>();
                            break;

                        case "Monthly Charge For Late Payment":
                            // The decimal is cast to double to match the Terms property type; the
                            // two day fields below are converted to integers.
                            invoice.Terms.MonthlyChargeForLatePayment = (double)field.Value.ConvertToDecimal();
                            break;

                        case "Balance Due Date":
                            // Balance Due Date and Discount Date are declared as string fields but
                            // are read as integers through ConvertToInteger.
                            invoice.Terms.BalanceDueDate = field.Value.ConvertToInteger();
                            break;

                        case "Discount Date":
                            invoice.Terms.DiscountDate = field.Value.ConvertToInteger();
                            break;

                        case "Discount For Early Payment":
                            invoice.Terms.DiscountForEarlyPayment = (double)field.Value.ConvertToDecimal();
                            break;

                        case "Payment Is Due":
                            invoice.Terms.PaymentIsDue = field.Value.GetValue<TermsPaymentType>();
                            break;
                    }
                }
            }

            return invoice;
        }

        /// <summary>
        /// Builds one line item per line number found among the Line fields. Fields are wrapped in
        /// LineUploadField, grouped by LineNo and sorted ascending, so item order follows the line
        /// numbers rather than the field order. A line whose fields are all empty still yields an
        /// empty item; only the skip flag drops a line.
        /// </summary>
        private static IEnumerable<SalesLineItem> ReadLineItemsFields(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
        {
            List<SalesLineItem> items = new List<SalesLineItem>();

            var lineFields = upload_fields.Where(field => LineUploadField.IsLineField(field))
                                          .Select(field => new LineUploadField(field))
                                          .GroupBy(field => field.LineNo)
                                          .OrderBy(group => group.Key)
                                          .ToList();

            // Counts groups from 1 for logging and is not the LineNo key, so groups keyed 2 and 5
            // log as #1 and #2.
            int lineNo = 0;

            // Process each line
            foreach (var line in lineFields)
            {
                lineNo++;

                var skipLineField = line.FirstOrDefault(field => field.Name == SKIP_LINE_FIELD_NAME);
                string skipLineValue = skipLineField?.Value;

                // A line is skipped only when the flag is present, non-empty and converts to true;
                // a missing or empty flag keeps the line.
                if (!string.IsNullOrEmpty(skipLineValue) && skipLineValue.ConvertToBoolean())
                {
                    logger.LogInformation($"Skipping line #{lineNo}");
                    continue;
                }

                logger.LogInformation($"Processing line #{lineNo}");

                SalesLineItem item = new SalesLineItem();

                // Assign the line item values
                foreach (var field in line)
                {
                    if (!string.IsNullOrEmpty(field.Value))
                    {
                        logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                        // Cases use the bare names after the line prefix and must match those
                        // added in the field definition methods; Skip Line matches no case and is
                        // ignored. Job, Tax Code, Activity, Account and Inventory Item are looked
                        // up through UploadHelper with the connection.
                        switch (field.Name)
                        {
                            case "Description":
                                item.Description = field.Value;
                                break;
                            case "Job":
                                item.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, field.Value);
                                break;
                            case "Tax Code":
                                item.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, field.Value);
                                break;
                            case "Activity":
                                item.ActivityUID = UploadHelper.GetActivityUidFromFieldValue(logger, connection, field.Value);
                                break;
                            case "Total":
                                item.Total = field.Value.ConvertToCurrency();
                                break;
                            case "Account":
                                item.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, field.Value);
                                break;				
                            case "Date":
                                item.Date = field.Value.ConvertToDate();
                                break;
                            case "Ship Quantity":
                                item.ShipQuantity = field.Value.ConvertToDecimal();
                                break;
                            case "Discount Percent":
                                item.DiscountPercent = field.Value.ConvertToDecimal();
                                break;
                            case "Inventory Item":
                                item.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, field.Value);
                                break;
                            // Units, Hours and Rate go through ConvertToCurrency although they are
                            // declared as decimal fields, while Ship Quantity and Discount Percent
                            // use ConvertToDecimal.
                            case "Units":
                                item.Units = field.Value.ConvertToCurrency();
                                break;	
                            case "Unit Price":
                                item.UnitPrice = field.Value.ConvertToCurrency();
                                break;
                            case "Hours":
                                item.Hours = field.Value.ConvertToCurrency();
                                break;	
                            case "Rate":
                                item.Rate = field.Value.ConvertToCurrency();
                                break;
                        }
                    }
                }

                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Builds one line item per CSV data row, treating each non-empty Line field value as the
        /// name of a column to read. For example, if "Line: Total" holds Amount, each row's Amount
        /// column becomes that row's Total. Line numbers on the fields play no part, so when two
        /// line fields share a name, the later one in field order wins whenever its column is
        /// non-empty.
        /// </summary>
        private static IEnumerable<SalesLineItem> ReadLineItemsFromIndexFile(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields, string index_file_path)
        {
            List<SalesLineItem> items = new List<SalesLineItem>();

            // Open the CSV file
            var csvReader = PriraTor.Connectors.Shared.Core.Csv.CsvReader.Open(index_file_path, true, true, true, logger);

            // A file with only a header row, or with no rows, throws; UploadDocument catches this
            // and fails the upload with this message.
            if (csvReader.LineCount <= 1)
            {
                throw new Exception("CSV processing requires a header row and at least 1 line data row");
            }

            // Fields with empty values are left out, so an unmapped line field reads no column.
            // The query is not materialised and is evaluated again each time it is used.
            var lineFields = upload_fields.Where(field => LineUploadField.IsLineField(field) && !string.IsNullOrEmpty(field.Value))
                                          .Select(field => new LineUploadField(field));

            // Starts at 1 to pass the header row; i is also the row number logged, so the first
            // data row logs as #1.
            for (int i = 1; i < csvReader.LineCount; i++)
            {
                var line = csvReader[i];

                var skipLineField = lineFields.FirstOrDefault(field => field.Name == SKIP_LINE_FIELD_NAME);
                string skipLineValue = skipLineField?.Value;

                // The Skip Line value is a column name, and the row is skipped when that column's
                // value converts to true.
                if (!string.IsNullOrEmpty(skipLineValue) && line.ColumnValue(skipLineValue).ConvertToBoolean())
                {
                    logger.LogInformation($"Skipping line #{i}");
                    continue;
                }

                logger.LogInformation($"Processing line #{i}");

                SalesLineItem item = new SalesLineItem();

                // Assign the line item values
                foreach (var field in lineFields)
                {
                    // The Skip Line field also passes through this loop, but its name matches no
                    // case below.
                    string value = line.ColumnValue(field.Value);

                    if (!string.IsNullOrEmpty(value))
                    {
                        logger.LogInformation($"Setting '{field.Name}' = '{value}'");

                        // Same name-to-property mapping as ReadLineItemsFields, applied to the
                        // row's column value instead of the field's own value.
                        switch (field.Name)
                        {
                            case "Description":
                                item.Description = value;
                                break;
                            case "Job":
                                item.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, value);
                                break;
                            case "Tax Code":
                                item.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, value);
                                break;
                            case "Activity":
                                item.ActivityUID = UploadHelper.GetActivityUidFromFieldValue(logger, connection, value);
                                break;
                            case "Total":
                                item.Total = value.ConvertToCurrency();
                                break;
                            case "Account":
                                item.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, value);
                                break;				
                            case "Date":
                                item.Date = value.ConvertToDate();
                                break;
                            case "Ship Quantity":
                                item.ShipQuantity = value.ConvertToDecimal();
                                break;
                            case "Discount Percent":
                                item.DiscountPercent = value.ConvertToDecimal();
                                break;
                            case "Inventory Item":
                                item.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, value);
                                break;
                            case "Units":
                                item.Units = value.ConvertToCurrency();
                                break;
                            case "Unit Price":
                                item.UnitPrice = value.ConvertToCurrency();
                                break;
                            case "Hours":
                                item.Hours = value.ConvertToCurrency();
                                break;	
                            case "Rate":
                                item.Rate = value.ConvertToCurrency();
                                break;
                        }
                    }
                }

                items.Add(item);
            }

            return items.ToArray();
        }

        /// <summary>
        /// Collects the payment fields into a CustomerPaymentFields for the given customer. The
        /// prefix is matched ignoring case, but the remainder is switched on case-sensitively. For
        /// example, "payment: Total" is taken and its remainder "Total" sets Amount, while
        /// "Payment: total" is taken but matches no case. Empty values and unknown names are
        /// ignored.
        /// </summary>
        private static CustomerPaymentFields ReadPaymentFields(IContext context, IEnumerable<ITargetField> upload_fields, Guid customer_uid)
        {
            var paymentFields = upload_fields.Where(f => f.Name.StartsWith(PAYMENT_FIELD_PREFIX, StringComparison.InvariantCultureIgnoreCase));
            CustomerPaymentFields fields = new CustomerPaymentFields();
            fields.CustomerUID = customer_uid;

            foreach (var field in paymentFields)
            {
                if (!string.IsNullOrEmpty(field.Value))
                {
                    string name = field.Name.Substring(PAYMENT_FIELD_PREFIX.Length);
                    context.Logger.LogInformation($"Setting '{name}' = '{field.Value}'");

                    switch (name)
                    {
                        case "Account":
                            // The account value is converted directly to a Guid, unlike Line:
                            // Account, which is resolved through UploadHelper, so this field must
                            // hold a UID.
                            fields.AccountUID = field.Value.ConvertToGuid();
                            break;
                        case "Date":
                            fields.Date = field.Value.ConvertToDate();
                            break;
                        case "Total":
                            fields.Amount = field.Value.ConvertToCurrency();
                            break;
                        case "Method":
                            fields.PaymentMethod = field.Value;
                            break;
                        case "Memo":
                            fields.Memo = field.Value;
                            break;
                    }
                }
            }


            return fields;
        }
    }
}
