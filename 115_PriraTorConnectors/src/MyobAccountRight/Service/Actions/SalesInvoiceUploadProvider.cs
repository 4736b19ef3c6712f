/*
 * Defines the settings and field layout for uploading a sales invoice to MYOB AccountRight, and
 * performs the upload. GetBuiltinUploadFieldsAsync declares header fields, a repeatable "Line
 * Items" set built from a "Line Item" template, and a "Payment" set. UploadDocumentAsync reads
 * those same sets back by the shared name constants and turns them into a SalesInvoice with sales
 * lines. It then uploads the invoice under the layout chosen in settings and reads it back by UID
 * to record its number. If the pay option is checked, it builds a customer payment from the
 * Payment fields and applies it to the new invoice.
 */
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    /// <summary>
    /// Connects the SDK upload interface to one connector's API client. Every upload obtains its
    /// client through _connector, and no other state is kept between calls.
    /// </summary>
    class SalesInvoiceUploadProvider : SalesInvoiceUploadProviderBase, IUpload
    {
        /// <summary>
        /// These three names are used both when declaring field sets and when looking them up
        /// during upload, so the two sides must stay identical or the lookups will not find the
        /// sets.
        /// </summary>
        private const string LINE_ITEMS_FIELD_NAME = "Line Items";
        private const string LINE_ITEM_TEMPLATE_NAME = "Line Item";
        private const string PAYMENT_FIELD_NAME = "Payment";

        /// <summary>
        /// Used only to obtain an authorised ApiClient at the start of each upload.
        /// </summary>
        private readonly Connector _connector;       

        public SalesInvoiceUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the two upload settings using keys held in the base class and always returns
        /// true. UploadDocumentAsync reads the chosen values back from these settings.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // Defaults to "Professional", and the choices come from SalesInvoiceTypes.All. The
            // switch in UploadDocumentAsync recognises only "Item", "Miscellaneous",
            // "Professional", "Service" and "Time Billing", so any other stored value makes the
            // upload fail.
            upload_settings.AddListSetting(INVOICE_TYPE, "Invoice Type", "Select the invoice type to upload to the company file.", "Professional", SalesInvoiceTypes.All);
            // A checkbox with "true" and "false" as its values, unchecked by default.
            // UploadDocumentAsync reads its Checked state to decide whether to apply a payment
            // after the invoice is created.
            upload_settings.AddCheckBoxSetting(PAY_INVOICE, "Pay Bill", "Check this option to apply a customer payment to the uploaded invoice.", "true", "false", false);

            return true;
        }

        /// <summary>
        /// Describes the upload schema only; nothing is sent to MYOB here. The method awaits
        /// nothing and always reports success.
        /// </summary>
        public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context,
             ISettings connection_settings,
             ClientAuthorisation client_authorisation,
             ISettings upload_settings,
              IFieldSetDefinition upload_field_set,
             CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
            // Arbitrary field names may be entered, but ReadHeaderFields skips any built-in field
            // whose name is not one of its switch cases, so a new field needs a matching case
            // there.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            #region Providing valid head fields - MYOB API Version 2

            upload_field_set.AddField("Invoice Number", "", false, UploadFieldTypes.StringTypes, "String");
            // Among the header fields, only Invoice Date, Customer, Is Tax Inclusive and Gross
            // Total are marked ValueRequiredTypes.MappedFromDocument.
            upload_field_set.AddField("Invoice Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.MappedFromDocument);
            upload_field_set.AddField("Customer Purchase Order Number", "", false, UploadFieldTypes.StringTypes, "String");
            // At upload, this value is parsed directly as a GUID, so it must hold the customer UID
            // rather than a name. It is also the customer the optional payment is made for.
            upload_field_set.AddField("Customer", "", false, UploadFieldTypes.StringTypes, "String",0,255,ValueRequiredTypes.MappedFromDocument);
            upload_field_set.AddField("Promised Date", "", false, UploadFieldTypes.DateTypes, "Date");
            upload_field_set.AddField("Ship To Address", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Payment Is Due", "", false, UploadFieldTypes.StringTypes, "String");
            // Discount Date and Balance Due Date are declared as strings, but ReadHeaderFields
            // converts both with ConvertToInteger, so their text must be a whole number.
            upload_field_set.AddField("Discount Date", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Balance Due Date", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Discount For Early Payment", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
            upload_field_set.AddField("Monthly Charge For Late Payment", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
            // Defaults to "Y" and is converted with StringConverter.ConvertToBoolean when read.
            upload_field_set.AddField("Is Tax Inclusive", "Y", false, UploadFieldTypes.StringTypes, "String",0,255,ValueRequiredTypes.MappedFromDocument);
            upload_field_set.AddField("Net Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
            upload_field_set.AddField("Freight Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
            upload_field_set.AddField("Freight Tax Code", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Tax Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
            upload_field_set.AddField("Gross Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency",0,255,ValueRequiredTypes.MappedFromDocument);
            upload_field_set.AddField("Category", "", false, UploadFieldTypes.StringTypes, "String");           
            upload_field_set.AddField("Sales Person", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Comments", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Shipping Method", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Journal Memo", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Referral Source", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Invoice Delivery Status", "", false, UploadFieldTypes.StringTypes, "String");
            upload_field_set.AddField("Sales Order", "", false, UploadFieldTypes.StringTypes, "String");

            // Each field set the user adds under this set and derives from the "Line Item"
            // template becomes one sales line. Sets built from any other template are skipped with
            // a warning.
            var line_items_set = upload_field_set.AddFieldSet(LINE_ITEMS_FIELD_NAME, UploadFieldTypes.CommonTypes, true);
            var line_items_template = line_items_set.Templates.AddFieldSet(LINE_ITEM_TEMPLATE_NAME, UploadFieldTypes.CommonTypes);

            line_items_template.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String");
            line_items_template.AddField("Activity", "", false, UploadFieldTypes.StringTypes, "String");
            line_items_template.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date");
            line_items_template.AddField("Description", "", false, UploadFieldTypes.StringTypes, "String");
            line_items_template.AddField("Discount Percent", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
            line_items_template.AddField("Job", "", false, UploadFieldTypes.StringTypes, "String");
            line_items_template.AddField("Hours", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
            line_items_template.AddField("Inventory Item", "", false, UploadFieldTypes.StringTypes, "String");
            line_items_template.AddField("Rate", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
            line_items_template.AddField("Ship Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
            // Tax Code and Total are the only line fields marked MappedFromDocument. The tax code
            // is resolved through the API at upload time rather than parsed directly.
            line_items_template.AddField("Tax Code", "", false, UploadFieldTypes.StringTypes, "String",0,255,ValueRequiredTypes.MappedFromDocument);
            line_items_template.AddField("Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency",0,255,ValueRequiredTypes.MappedFromDocument);
            line_items_template.AddField("Unit Price", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
            line_items_template.AddField("Units", "", false, UploadFieldTypes.DecimalTypes, "Decimal");

            // Read only when the pay setting is checked. Account, Date and Total are marked
            // ValueRequiredTypes.FixedValue.
            var payment_field_set = upload_field_set.AddFieldSet(PAYMENT_FIELD_NAME, UploadFieldTypes.CommonTypes, true);

            // Unlike the line item Account, this value is parsed directly as a GUID in
            // ReadPaymentFields, so it must be an account UID.
            payment_field_set.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.FixedValue);
            payment_field_set.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.FixedValue);
            payment_field_set.AddField("Total", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.FixedValue);
            payment_field_set.AddField("Method", "", false, UploadFieldTypes.StringTypes, "String");
            payment_field_set.AddField("Memo", "", false, UploadFieldTypes.StringTypes, "String");

            #endregion


            // The awaitable signature comes from the interface; the field definitions above are
            // built synchronously.
            return new ActionResult(StatusCodes.Successful);
        }

        /// <summary>
        /// No custom fields are offered, so the method reports success without changing
        /// current_field_set.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, 
            ISettings connection_settings, 
            ClientAuthorisation client_authorisation, 
            ISettings upload_settings,
            IFieldSet current_field_set, 
            ICustomFields custom_fields, 
            CancellationToken cancellation_token)
        {
            return new ActionResult(StatusCodes.Successful);
        }

        /// <summary>
        /// Order of work: get the client, build header and lines, upload under the chosen layout,
        /// read the invoice back for its number, add references, then optionally pay. Any failure
        /// returns GeneralError, and after the upload step the invoice already exists in MYOB even
        /// if a later step fails.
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
            // Shared by every call with an out message, so the text returned on failure is
            // whatever the most recent call left in it.
            string message;

            try
            {
                // On failure, the connector's status and message are passed back, with
                // InteractiveAuthorisationRequired set when the connector reports that the user
                // must authorise again.
                StatusCodes status = _connector.GetOrCreateClient(context.Logger, connection_settings, client_authorisation, out ApiClient connection, out bool reauth_required, out message);

                if(status != StatusCodes.Successful)
                {
                    return new ActionResult(status, message) { InteractiveAuthorisationRequired = reauth_required };
                }

                SalesInvoice invoice_header_fields = ReadHeaderFields(context.Logger, connection, upload_field_set.BuiltinFields);

                // When the Line Items set is ignored, no lines are added here and the invoice goes
                // up with header values only.
                if (!upload_field_set.BuiltinFieldSets[LINE_ITEMS_FIELD_NAME].IsIgnored)
                {
                    IEnumerable<SalesLineItem> line_items_fields = ReadLineItemsFields(context.Logger, connection, upload_field_set.FieldSets[LINE_ITEMS_FIELD_NAME]);
                    invoice_header_fields.Items.AddRange(line_items_fields);
                }

                // The key here is the literal "InvoiceType". Its value selects the
                // InvoiceLayoutType in the switch below.
                string invoice_type = upload_settings["InvoiceType"].Value;
                context.Logger.LogInformation("Upload Bill Type = " + invoice_type);

                // Stays Guid.Empty and uploaded stays false if no case matches, which leads to the
                // early return below.
                Guid invoice_uid = Guid.Empty;
                bool uploaded = false;

                switch (invoice_type)
                {
                    case "Item":
                        uploaded = connection.UploadSalesInvoice(InvoiceLayoutType.Item, invoice_header_fields, out invoice_uid, out message);
                        break;
                    case "Miscellaneous":
                        uploaded = connection.UploadSalesInvoice(InvoiceLayoutType.Miscellaneous, invoice_header_fields, out invoice_uid, out message);
                        break;
                    case "Professional":
                        uploaded = connection.UploadSalesInvoice(InvoiceLayoutType.Professional, invoice_header_fields, out invoice_uid, out message);
                        break;
                    case "Service":
                        uploaded = connection.UploadSalesInvoice(InvoiceLayoutType.Service, invoice_header_fields, out invoice_uid, out message);
                        break;
                    case "Time Billing":
                        uploaded = connection.UploadSalesInvoice(InvoiceLayoutType.TimeBilling, invoice_header_fields, out invoice_uid, out message);
                        break;
                }

                // Also reached for an unknown invoice type, in which case message still holds
                // whatever GetOrCreateClient left there.
                if (!uploaded)
                {
                    return new ActionResult(StatusCodes.GeneralError, message);
                }

                context.Logger.LogInformation("Attempting to get bill purchase number");

                // Reads the stored invoice back by the UID the upload returned, so the reference
                // shows the number as held in the company file.
                Invoice invoice = connection.GetInvoiceByUid(invoice_uid, out message);

                if (invoice == null)
                {
                    return new ActionResult(StatusCodes.GeneralError, message);
                }

                context.Logger.LogInformation("Invoice number = " + invoice.Number);

                // The same number is passed for all three value arguments. The UID reference is
                // added as Hidden, while the number is Visible.
                document_references.Add("InvoiceNumber", "Invoice Number", invoice.Number, invoice.Number, invoice.Number, DocumentReferenceTypes.Visible);
                document_references.Add("InvoiceUid", "Invoice UID", invoice_uid.ToString(), invoice_uid.ToString(), invoice_uid.ToString(), DocumentReferenceTypes.Hidden);

                // Payment runs only after the invoice exists, so each failure below reports an
                // error while the invoice stays uploaded.
                if (upload_settings["PayInvoice"].Checked)
                {
                    // The customer is read again from the raw built-in field, not from the header
                    // object, and parsed once more as a GUID.
                    ITargetField customer_field = upload_field_set.BuiltinFields["Customer"];

                    // Without a customer UID no payment can be made, so the method returns an
                    // error even though the invoice was created.
                    if (string.IsNullOrEmpty(customer_field.Value))
                    {
                        context.Logger.LogWarning("Customer UID is required to pay bill");
                        return new ActionResult(StatusCodes.GeneralError, "Customer UID is required to pay bill");
                    }

                    Guid invoice_customer_uid = StringConverter.ConvertToGuid(customer_field.Value);

                    context.Logger.LogInformation("Extracting payment field values from upload fields");

                    CustomerPaymentFields payment_fields = ReadPaymentFields(context, upload_field_set.FieldSets[PAYMENT_FIELD_NAME].Fields, invoice_customer_uid);

                    // The error text is prefixed so the caller can tell that the invoice itself
                    // was uploaded.
                    if (!connection.PayCustomerInvoice(payment_fields, invoice_uid, out message))
                    {
                        return new ActionResult(StatusCodes.GeneralError, "Invoice uploaded okay, but payment failed with error: " + message);
                    }
                }

                return new ActionResult(StatusCodes.Successful);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.GeneralError, "UploadDocumentAsync Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the header by walking every built-in field. Fields with an empty value are
        /// skipped, so the SalesInvoice defaults remain. Unknown names fall through the switch.
        /// Customer, Category and Sales Person are parsed as raw GUIDs. Sales Order and Freight Tax
        /// Code are looked up through UploadHelper using the connection. For example, Gross Total
        /// "110.00" goes through ConvertToCurrency into GrossTotal.
        /// </summary>
        private static SalesInvoice ReadHeaderFields(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
        {
            SalesInvoice result = new SalesInvoice();

            foreach (ITargetField targetField in upload_fields)
            {
                if (string.IsNullOrEmpty(targetField.Value))
                {
                    continue;
                }
                // Logs every non-empty value before it is converted, so a conversion exception can
                // be traced to the field named in the log line just before it.
                logger.LogInformation($"Setting '{targetField.Name}' = '{targetField.Value}'");

                switch (targetField.Name)
                {
                    case "Customer Purchase Order Number":
                        result.CustomerPurchaseOrderNumber = targetField.Value;
                        break;
                    case "Customer":
                        result.CustomerUID = StringConverter.ConvertToGuid(targetField.Value);
                        break;
                    case "Category":
                        result.CategoryUID = StringConverter.ConvertToGuid(targetField.Value);
                        break;
                    case "Invoice Number":
                        result.InvoiceNumber = targetField.Value;
                        break;
                    case "Invoice Date":
                        result.Date = StringConverter.ConvertToDate(targetField.Value);
                        break;
                    case "Promised Date":
                        result.PromisedDate = StringConverter.ConvertToDate(targetField.Value);
                        break;
                    case "Sales Order":
                        // Resolved through the API from the field text rather than parsed, so the
                        // value need not be a raw UID.
                        result.SalesOrderUID = UploadHelper.GetSalesOrderUidFromFieldValue(logger, connection, targetField.Value);
                        break;
                    case "Sales Person":
                        result.SalesPersonUID = StringConverter.ConvertToGuid(targetField.Value);
                        break;
                    case "Comments":
                        result.Comment = targetField.Value;
                        break;
                    case "Journal Memo":
                        result.JournalMemo = targetField.Value;
                        break;
                    case "Net Total":
                        result.NetTotal = StringConverter.ConvertToCurrency(targetField.Value);
                        break;
                    case "Tax Total":
                        result.TaxTotal = StringConverter.ConvertToCurrency(targetField.Value);
                        break;
                    case "Gross Total":
                        result.GrossTotal = StringConverter.ConvertToCurrency(targetField.Value);
                        break;
                    case "Is Tax Inclusive":
                        result.IsTaxInclusive = StringConverter.ConvertToBoolean(targetField.Value);
                        break;
                    case "Freight Total":
                        result.FreightTotal = StringConverter.ConvertToCurrency(targetField.Value);
                        break;
                    case "Freight Tax Code":
                        result.FreightTaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, targetField.Value);
                        break;
                    case "Ship To Address":
                        result.ShipToAddress = targetField.Value;
                        break;
                    case "Shipping Method":
                        result.ShippingMethod = targetField.Value;
                        break;
                    case "Referral Source":
                        result.ReferralSource = targetField.Value;
                        break;
                    case "Invoice Delivery Status":
                        // EnumUtil maps the field text to a DocumentAction value, and the text
                        // must match a member of that enum.
                        result.InvoiceDeliveryStatus = EnumUtil.GetValue<DocumentAction>(targetField.Value);
                        break;
                    case "Monthly Charge For Late Payment":
                        // Converted as decimal and then cast to double. The same path is used for
                        // Discount For Early Payment below.
                        result.Terms.MonthlyChargeForLatePayment = (double)StringConverter.ConvertToDecimal(targetField.Value);
                        break;
                    case "Balance Due Date":
                        // Converted with ConvertToInteger even though the field is declared as a
                        // string.
                        result.Terms.BalanceDueDate = StringConverter.ConvertToInteger(targetField.Value);
                        break;
                    case "Discount Date":
                        result.Terms.DiscountDate = StringConverter.ConvertToInteger(targetField.Value);
                        break;
                    case "Discount For Early Payment":
                        result.Terms.DiscountForEarlyPayment = (double)StringConverter.ConvertToDecimal(targetField.Value);
                        break;
                    case "Payment Is Due":
                        // The text must match a TermsPaymentType member, or EnumUtil decides the
                        // outcome.
                        result.Terms.PaymentIsDue = EnumUtil.GetValue<TermsPaymentType>(targetField.Value);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Turns each child field set into one SalesLineItem in natural name order. Ignored sets
        /// and sets not built from the "Line Item" template are skipped and logged. A kept set
        /// whose fields are all empty still produces a line with default values.
        /// </summary>
        private static IEnumerable<SalesLineItem> ReadLineItemsFields(ILogger logger, ApiClient connection, IFieldSet line_items_set)
        {
            logger.LogInformation("Reading line items");

            // A natural comparer orders embedded numbers by value, so "Line Item 2" comes before
            // "Line Item 10", whereas an ordinal sort would put "10" first.
            IOrderedEnumerable<IFieldSet> sorted_sets = line_items_set.FieldSets.OrderBy(field => field.Name, new NaturalComparer());

            List<SalesLineItem> result = new List<SalesLineItem>();

            foreach (IFieldSet field in sorted_sets)
            {
                if (field.IsIgnored)
                {
                    logger.LogInformation("Skipping '" + field.Name + "', field set is ignored");
                    continue;
                }

                // Compared with the template name, not the set's own name, so sets may be renamed
                // freely as long as they derive from the template.
                if (field.Definition.TemplateName != LINE_ITEM_TEMPLATE_NAME)
                {
                    logger.LogWarning($"Skipping '{field.Name}', field set must derive from template '{LINE_ITEM_TEMPLATE_NAME}'");
                    continue;
                }

                logger.LogInformation("Reading line item '" + field.Name + "'");

                SalesLineItem result_line = new SalesLineItem();

                foreach (ITargetField targetField in field.Fields)
                {
                    // As in the header, empty values leave the SalesLineItem defaults in place.
                    if (string.IsNullOrEmpty(targetField.Value))
                    {
                        continue;
                    }
                    logger.LogInformation($"Setting '{targetField.Name}' = '{targetField.Value}'");

                    switch (targetField.Name)
                    {
                        case "Description":
                            result_line.Description = targetField.Value;
                            break;
                        case "Job":
                            // Job, Tax Code, Activity, Account and Inventory Item are each
                            // resolved through UploadHelper with the connection, which means one
                            // API-backed lookup per non-empty value.
                            result_line.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, targetField.Value);
                            break;
                        case "Tax Code":
                            result_line.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, targetField.Value);
                            break;
                        case "Activity":
                            result_line.ActivityUID = UploadHelper.GetActivityUidFromFieldValue(logger, connection, targetField.Value);
                            break;
                        case "Total":
                            // Total, Units, Unit Price, Hours and Rate all go through
                            // ConvertToCurrency, while Ship Quantity and Discount Percent use
                            // ConvertToDecimal.
                            result_line.Total = StringConverter.ConvertToCurrency(targetField.Value);
                            break;
                        case "Account":
                            result_line.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, targetField.Value);
                            break;
                        case "Date":
                            result_line.Date = StringConverter.ConvertToDate(targetField.Value);
                            break;
                        case "Ship Quantity":
                            result_line.ShipQuantity = StringConverter.ConvertToDecimal(targetField.Value);
                            break;
                        case "Discount Percent":
                            result_line.DiscountPercent = StringConverter.ConvertToDecimal(targetField.Value);
                            break;
                        case "Inventory Item":
                            result_line.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, targetField.Value);
                            break;
                        case "Units":
                            result_line.Units = StringConverter.ConvertToCurrency(targetField.Value);
                            break;
                        case "Unit Price":
                            result_line.UnitPrice = StringConverter.ConvertToCurrency(targetField.Value);
                            break;
                        case "Hours":
                            result_line.Hours = StringConverter.ConvertToCurrency(targetField.Value);
                            break;
                        case "Rate":
                            result_line.Rate = StringConverter.ConvertToCurrency(targetField.Value);
                            break;
                    }
                }

                // Added even if no field matched, so every kept field set maps to exactly one line
                // in the list.
                result.Add(result_line);
            }

            return result;
        }

        /// <summary>
        /// Builds the payment for the invoice's customer. CustomerUID is set first from the
        /// caller's parsed value, and the loop then fills the remaining properties from any
        /// non-empty Account, Date, Method, Memo and Total fields.
        /// </summary>
        private static CustomerPaymentFields ReadPaymentFields(IContext context, IEnumerable<ITargetField> upload_fields, Guid invoice_customer_uid)
        {
            CustomerPaymentFields result = new CustomerPaymentFields();
            result.CustomerUID = invoice_customer_uid;

            foreach (ITargetField targetField in upload_fields)
            {
                if (string.IsNullOrEmpty(targetField.Value))
                {
                    continue;
                }
                context.Logger.LogInformation($"Setting '{targetField.Name}' = '{targetField.Value}'");

                switch (targetField.Name)
                {
                    case "Account":
                        // Parsed directly as a GUID here, unlike the line item Account, which is
                        // resolved through UploadHelper.
                        result.AccountUID = StringConverter.ConvertToGuid(targetField.Value);
                        break;
                    case "Date":
                        result.Date = StringConverter.ConvertToDate(targetField.Value);
                        break;
                    case "Method":
                        result.PaymentMethod = targetField.Value;
                        break;
                    case "Memo":
                        result.Memo = targetField.Value;
                        break;
                    case "Total":
                        // The Payment "Total" field is declared as Decimal but is converted with
                        // ConvertToCurrency into Amount.
                        result.Amount = StringConverter.ConvertToCurrency(targetField.Value);
                        break;
                }
            }

            return result;
        }
    }
}
