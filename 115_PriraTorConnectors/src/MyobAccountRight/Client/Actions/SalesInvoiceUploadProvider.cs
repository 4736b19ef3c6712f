using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Shared.Upload;
using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Client.Actions;

/// <summary>
/// Implements an 'Upload File' connector action that uploads a new sales invoice.
/// </summary>
internal class SalesInvoiceUploadProvider(Connector connector) : SalesInvoiceUploadProviderBase, IUploadDocument
{
    /// <summary>
    /// The name of the repeating field set containing line item fields.
    /// </summary>
    private const string LINE_ITEMS_FIELD_NAME = "Line Items";

    /// <summary>
    /// The name of the field set template that should be used to create repeating line item fields.
    /// </summary>
    private const string LINE_ITEM_TEMPLATE_NAME = "Line Item";

    /// <summary>
    /// The name of the single field set containing payment fields.
    /// </summary>
    private const string PAYMENT_FIELD_NAME = "Payment";

    /// <summary>
    /// A reference to the <see cref="Connector"/> that owns this action provider.
    /// </summary>
    private readonly Connector _connector = connector;

    /// <summary>
    /// Defines custom settings to be displayed in the connection's manage upload field settings allowing the user to configure
    /// the available upload fields.
    /// </summary>
    /// <param name="context">The connector test execution context.</param>
    /// <param name="upload_settings">The collection of settings defined by the current upload profile.</param>
    /// <returns>True if the settings were successfully defined.</returns>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        // The default "Professional" must stay equal to one of the case labels in UploadDocument's
        // invoice type switch. If it doesn't, an upload with the default setting saves nothing.
        upload_settings.AddListSetting(INVOICE_TYPE, "Invoice Type", "Select the invoice type to upload to the company file.",
            ConnectorEditModes.Editable, "Professional", SalesInvoiceTypes.All);

        // The stored value is "true" or "false", and UploadDocument reads it through the Checked
        // property to decide whether to apply a payment after the invoice is saved.
        upload_settings.AddCheckBoxSetting(PAY_INVOICE, "Pay Bill", "Check this option to apply a customer payment to the uploaded invoice.",
            "true", "false");

        return true;
    }

    /// <summary>
    /// Handles the 'upload_field_set' script action to define fields that will be displayed in the visual upload field editor.
    /// </summary>
    /// <param name="context">The context this action is executing in.</param>
    /// <param name="connection_settings">The connection settings that may be accessed by the action.</param>
    /// <param name="upload_settings">The upload settings that may be accessed by the action.</param>
    /// <param name="upload_field_set">An object defining the builtin field definitions.</param>
    /// <remarks>
    /// If this method returns 'Ignored' then 'UploadDocument' action will not be executed.
    /// </remarks>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        // Arbitrary field names are allowed, but ReadHeaderFields matches names exactly. An
        // entered name that matches no case label is read and then ignored.
        upload_field_set.AvailableFieldTypes = UploadFieldTypes.CommonTypes;
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        // Sales Invoice Header fields
        upload_field_set.AddField("Invoice Number", "", false, UploadFieldTypes.StringTypes, "String");
        // Invoice Date and Customer are required here. UploadDocument also re-checks Customer for
        // an empty value before paying, because its value becomes the payment's customer UID.
        upload_field_set.AddField("Invoice Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.Require);
        upload_field_set.AddField("Customer Purchase Order Number", "", false, UploadFieldTypes.StringTypes, "String");
        upload_field_set.AddField("Customer", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Require, true);
        upload_field_set.AddField("Promised Date", "", false, UploadFieldTypes.DateTypes, "Date");
        upload_field_set.AddField("Ship To Address", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, false);

        upload_field_set.AddField("Payment Is Due", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        upload_field_set.AddField("Discount Date", "", false, UploadFieldTypes.StringTypes, "String");
        upload_field_set.AddField("Balance Due Date", "", false, UploadFieldTypes.StringTypes, "String");
        upload_field_set.AddField("Discount For Early Payment", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
        upload_field_set.AddField("Monthly Charge For Late Payment", "", false, UploadFieldTypes.DecimalTypes, "Decimal");

        // The default "Y" is later passed to StringConverter.ConvertToBoolean, so any replacement
        // default must be a string that converter accepts.
        upload_field_set.AddField("Is Tax Inclusive", "Y", false, UploadFieldTypes.StringTypes, "String",
            0, 255, ValueRequiredTypes.Require, false);

        upload_field_set.AddField("Net Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
        upload_field_set.AddField("Freight Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
        upload_field_set.AddField("Freight Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        upload_field_set.AddField("Tax Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
        upload_field_set.AddField("Gross Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Require, false);

        upload_field_set.AddField("Category", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        upload_field_set.AddField("Sales Person", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        upload_field_set.AddField("Comments", "", false, UploadFieldTypes.StringTypes, "String");
        upload_field_set.AddField("Shipping Method", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        upload_field_set.AddField("Journal Memo", "", false, UploadFieldTypes.StringTypes, "String");
        upload_field_set.AddField("Referral Source", "", false, UploadFieldTypes.StringTypes, "String");
        upload_field_set.AddField("Invoice Delivery Status", "", false, UploadFieldTypes.StringTypes, "String");
        upload_field_set.AddField("Sales Order", "", false, UploadFieldTypes.StringTypes, "String");

        // Line item field definitions...
        var line_items_set = upload_field_set.AddFieldSet(LINE_ITEMS_FIELD_NAME, UploadFieldTypes.CommonTypes,
            true, ValueRequiredTypes.NotRequired);

        // This template name is compared with Definition.TemplateName in ReadLineItemsFields. Line
        // sets built from any other template are skipped with a warning, so the two names must
        // stay equal.
        var line_item = line_items_set.Templates.AddFieldSet(LINE_ITEM_TEMPLATE_NAME, UploadFieldTypes.CommonTypes, false);

        line_item.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        line_item.AddField("Activity", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        line_item.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date");
        line_item.AddField("Description", "", false, UploadFieldTypes.StringTypes, "String");
        line_item.AddField("Discount Percent", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
        line_item.AddField("Job", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        line_item.AddField("Hours", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
        line_item.AddField("Inventory Item", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.NotRequired, true);
        line_item.AddField("Rate", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
        line_item.AddField("Ship Quantity", "", false, UploadFieldTypes.DecimalTypes, "Decimal");
        line_item.AddField("Tax Code", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.Require, true);
        line_item.AddField("Total", "", false, UploadFieldTypes.CurrencyTypes, "Currency", 0, 255, ValueRequiredTypes.Require);
        line_item.AddField("Unit Price", "", false, UploadFieldTypes.CurrencyTypes, "Currency");
        line_item.AddField("Units", "", false, UploadFieldTypes.DecimalTypes, "Decimal");

        // Single payment fields...
        var payment_field_set = upload_field_set.AddFieldSet(PAYMENT_FIELD_NAME, UploadFieldTypes.CommonTypes, true);

        // RequireIfIncluded makes these payment fields mandatory only when the Payment set is
        // included. They are read only when the Pay Bill setting is checked.
        payment_field_set.AddField("Account", "", false, UploadFieldTypes.StringTypes, "String", 0, 255, ValueRequiredTypes.RequireIfIncluded, true);
        payment_field_set.AddField("Date", "", false, UploadFieldTypes.DateTypes, "Date", 0, 255, ValueRequiredTypes.RequireIfIncluded);
        payment_field_set.AddField("Total", "", false, UploadFieldTypes.DecimalTypes, "Decimal", 0, 255, ValueRequiredTypes.RequireIfIncluded);
        payment_field_set.AddField("Method", "", false, UploadFieldTypes.StringTypes, "String");
        payment_field_set.AddField("Memo", "", false, UploadFieldTypes.StringTypes, "String");

        return ActionResult.Ok;
    }

    /// <summary>
    /// Handles the 'get_custom_upload_fields' script action to add custom field definitions in a repeating fields collection.
    /// </summary>
    /// <param name="context">The context this action is executing in.</param>
    /// <param name="connection_settings">The connection settings that may be accessed by the action.</param>
    /// <param name="upload_settings">The upload settings that may be accessed by the action.</param>
    /// <param name="current_field_set">An object encapsulating the builtin fields.</param>
    /// <param name="custom_fields">An object used to define repeating fields.</param>
    public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
    {
        // Ignored means this action adds no repeating custom fields. Only the builtin header, line
        // item and payment sets are offered.
        return ActionResult.Ignored;
    }

    /// <summary>
    /// Handles the 'browse_document_field_value' script action to allow an action to return a string value that will be
    /// entered into the specified static field.
    /// </summary>
    /// <param name="context">The context this action is executing in.</param>
    /// <param name="connection_settings">The connection settings that may be accessed by the action.</param>
    /// <param name="upload_settings">The upload settings that may be accessed by the action.</param>
    /// <param name="current_field_set">An object encapsulating the entire collection of upload fields.</param>
    /// <param name="@field_name">The name of the field that the field value is to be entered into.</param>
    /// <param name="field_value">An output value that will be entered into the field.</param>
    /// <remarks>
    /// If the action returns 'Ignored' then no field value will be entered by this action.
    /// </remarks>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings,
        IFieldSet current_field_set, string @field_name, ref string field_value)
    {
        try
        {
            // When no client can be obtained, the action fails without writing its own user
            // message.
            if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient? connection))
                return ActionResult.Failed;

            // The payment prefix is tested before the line field pattern. A name starting with
            // "Payment", other than the "Payment Is Due" header field, is therefore routed to the
            // payment lookup, even if it would also match as a line field.
            if (field_name.StartsWith(PAYMENT_FIELD_NAME) && field_name != "Payment Is Due")
            {
                // Only the prefix's length is removed. Whatever follows "Payment", including any
                // separator, is passed on as the field name.
                field_name = field_name.Substring(PAYMENT_FIELD_NAME.Length);
                return BrowsePaymentStaticFieldValue(context, connection, field_name, ref field_value);
            }
            else if (LineUploadField.IsLineField(field_name))
            {
                // The line index is split out but not used, so every line's field gets the same
                // lookup regardless of which line it belongs to.
                LineUploadField.SplitName(field_name, out int line_index, out string formatted_name);
                return BrowseLineItemStaticFieldValue(context, connection, formatted_name, ref field_value);
            }

            // Any name that is neither a payment field nor a line field is treated as a header
            // field.
            return BrowseHeaderStaticFieldValue(context, connection, field_name, ref field_value);
        }
        catch (Exception ex)
        {
            // Exceptions are logged in full for diagnostics and reported to the user by message
            // only, and the browse then returns Failed.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
            return ActionResult.Failed;
        }
    }

    /// <summary>
    /// Handles the 'upload_document' script action to perform an upload of the specified document using the builtin and custom
    /// field definitions.
    /// </summary>
    /// <param name="context">The context this action is executing in.</param>
    /// <param name="connection_settings">The connection settings that may be accessed by the action.</param>
    /// <param name="upload_settings">The upload settings that may be accessed by the action.</param>
    /// <param name="upload_field_set">An object defining all builtin and custom fields and their values.</param>
    /// <param name="document_path">The path to the document to be uploaded.</param>
    /// <param name="index_file_path">The path to the index settings file associated with the document being imported.</param>
    /// <param name="document_references">The list of document references that have been associated with this document and will be
    /// added to PriraTor's indexed document records.</param>
    /// <param name="document_info">Statistical information regarding the document being uploaded.</param>
    public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings,
        IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        try
        {
            // When no client can be obtained, the upload fails before any field is read.
            if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient? connection))
                return ActionResult.Failed;

            // Header fields are read first so that line items can be appended to the same invoice
            // object's Items collection.
            var invoice = ReadHeaderFields(context.Logger, connection, upload_field_set.BuiltinFields);

            // When the Line Items set is ignored, the invoice is uploaded with no items read from
            // the document.
            if (!upload_field_set.BuiltinFieldSets[LINE_ITEMS_FIELD_NAME].IsIgnored)
            {
                var line_items = ReadLineItemsFields(context.Logger, connection, upload_field_set.FieldSets[LINE_ITEMS_FIELD_NAME]);
                invoice.Items.AddRange(line_items);
            }

            // The invoice type is matched case-sensitively against the switch below. A value
            // matching no case leaves saved false and message empty, so the action fails with an
            // empty user message.
            string invoice_type = upload_settings[INVOICE_TYPE].Value;
            context.Logger.LogInformation("Upload Bill Type = " + invoice_type);

            var invoice_uid = Guid.Empty;
            string message = "";
            bool saved = false;

            switch (invoice_type)
            {
                case "Item":
                    saved = connection.UploadSalesInvoice(InvoiceLayoutType.Item, invoice, out invoice_uid, out message);
                    break;
                case "Miscellaneous":
                    saved = connection.UploadSalesInvoice(InvoiceLayoutType.Miscellaneous, invoice, out invoice_uid, out message);
                    break;
                case "Professional":
                    saved = connection.UploadSalesInvoice(InvoiceLayoutType.Professional, invoice, out invoice_uid, out message);
                    break;
                case "Service":
                    saved = connection.UploadSalesInvoice(InvoiceLayoutType.Service, invoice, out invoice_uid, out message);
                    break;
                case "Time Billing":
                    saved = connection.UploadSalesInvoice(InvoiceLayoutType.TimeBilling, invoice, out invoice_uid, out message);
                    break;
            }

            if (!saved)
            {
                context.LogUserErrorMessage(message);
                return ActionResult.Failed;
            }

            context.Logger.LogInformation("Attempting to get bill purchase number");

            // The invoice is read back by its UID because the Invoice Number field is optional.
            // The number recorded against the document is the one the company file holds after
            // saving.
            Invoice? uploaded_invoice = connection.GetInvoiceByUid(invoice_uid, out message);
            if (uploaded_invoice == null)
            {
                context.LogUserErrorMessage(message);
                return ActionResult.Failed;
            }

            context.Logger.LogInformation("Invoice number = " + uploaded_invoice.Number);

            // Both references are added before any payment is attempted. If the payment then
            // fails, the invoice number and the hidden UID are still recorded, even though the
            // action returns Failed.
            document_references.Add("InvoiceNumber", "Invoice Number",
                uploaded_invoice.Number, uploaded_invoice.Number, uploaded_invoice.Number);
            // The UID is stored as a hidden reference so that the saved invoice can be identified
            // later without showing the GUID to the user.
            document_references.Add("InvoiceUid", "Invoice UID",
                invoice_uid.ToString(), invoice_uid.ToString(), invoice_uid.ToString(), DocumentReferenceTypes.NotVisible);

            // Pay the invoice...
            bool pay_invoice = upload_settings[PAY_INVOICE].Checked;

            if (pay_invoice)
            {
                var customer_uid_field = upload_field_set.BuiltinFields["Customer"];
                // The Customer value is the customer UID that ReadHeaderFields also converted. It
                // must be present because a payment cannot be built without it.
                if (string.IsNullOrEmpty(customer_uid_field.Value))
                {
                    context.Logger.LogWarning("Customer UID is required to pay bill");
                    context.LogUserErrorMessage("Customer UID is required to pay bill");
                    return ActionResult.Failed;
                }

                Guid customer_uid = StringConverter.ConvertToGuid(customer_uid_field.Value);

                context.Logger.LogInformation("Extracting payment field values from upload fields");

                // Payment fields are read only on this path. When Pay Bill is unchecked, values in
                // the Payment set never reach the company file.
                CustomerPaymentFields payment = ReadPaymentFields(context, upload_field_set.FieldSets[PAYMENT_FIELD_NAME].Fields, customer_uid);

                // The invoice has already been saved at this point. A failed payment leaves it
                // uploaded and unpaid, and the message tells the user this.
                if (!connection.PayCustomerInvoice(payment, invoice_uid, out message))
                {
                    context.LogUserErrorMessage("Invoice uploaded okay, but payment failed with error: " + message);
                    return ActionResult.Failed;
                }
            }
        }
        catch (Exception ex)
        {
            // An exception thrown after the invoice was saved also lands here, so Failed does not
            // guarantee that nothing was created.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("UploadDocument Ex: " + ex.Message);
            return ActionResult.Failed;
        }

        // Ok is reached only after the invoice is saved, read back, referenced and, if required,
        // paid.
        return ActionResult.Ok;
    }

    /// <summary>
    /// Reads all fields specified in the upload document and returns an invoice header object.
    /// </summary>
    /// <param name="logger">An logger instance used to write operation status messages.</param>
    /// <param name="connection">A connection to use to access AccountRight data.</param>
    /// <param name="upload_fields">A collection of document upload field values.</param>
    private static SalesInvoice ReadHeaderFields(ILogger logger, ApiClient connection, IEnumerable<ITargetField> upload_fields)
    {
        // The invoice starts with SalesInvoice defaults. Any field skipped below keeps its default
        // value.
        var invoice = new SalesInvoice();

        foreach (var @field in upload_fields)
        {
            // Empty or null values are skipped rather than converted, so blank optional fields
            // never reach the converters.
            if (string.IsNullOrEmpty(@field.Value))
                continue;

            logger.LogInformation($"Setting '{@field.Name}' = '{@field.Value}'");

            switch (@field.Name)
            {
                // Header fields...
                case "Customer Purchase Order Number":
                    invoice.CustomerPurchaseOrderNumber = @field.Value;
                    break;
                case "Customer":
                    invoice.CustomerUID = StringConverter.ConvertToGuid(@field.Value);
                    break;
                case "Category":
                    invoice.CategoryUID = StringConverter.ConvertToGuid(@field.Value);
                    break;
                case "Invoice Number":
                    invoice.InvoiceNumber = @field.Value;
                    break;
                case "Invoice Date":
                    invoice.Date = StringConverter.ConvertToDate(@field.Value);
                    break;
                case "Promised Date":
                    invoice.PromisedDate = StringConverter.ConvertToDate(@field.Value);
                    break;
                case "Sales Order":
                    // Sales Order, Freight Tax Code and the line lookups go through UploadHelper
                    // with the connection, while Customer, Category and Sales Person are converted
                    // directly as GUIDs.
                    invoice.SalesOrderUID = UploadHelper.GetSalesOrderUidFromFieldValue(logger, connection, @field.Value);
                    break;
                case "Sales Person":
                    invoice.SalesPersonUID = StringConverter.ConvertToGuid(@field.Value);
                    break;
                case "Comments":
                    invoice.Comment = @field.Value;
                    break;
                case "Journal Memo":
                    invoice.JournalMemo = @field.Value;
                    break;
                case "Net Total":
                    invoice.NetTotal = StringConverter.ConvertToCurrency(@field.Value);
                    break;
                case "Tax Total":
                    invoice.TaxTotal = StringConverter.ConvertToCurrency(@field.Value);
                    break;
                case "Gross Total":
                    invoice.GrossTotal = StringConverter.ConvertToCurrency(@field.Value);
                    break;
                case "Is Tax Inclusive":
                    invoice.IsTaxInclusive = StringConverter.ConvertToBoolean(@field.Value);
                    break;
                case "Freight Total":
                    invoice.FreightTotal = StringConverter.ConvertToCurrency(@field.Value);
                    break;
                case "Freight Tax Code":
                    invoice.FreightTaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, @field.Value);
                    break;
                case "Ship To Address":
                    invoice.ShipToAddress = @field.Value;
                    break;
                case "Shipping Method":
                    invoice.ShippingMethod = @field.Value;
                    break;
                case "Referral Source":
                    invoice.ReferralSource = @field.Value;
                    break;
                case "Invoice Delivery Status":
                    invoice.InvoiceDeliveryStatus = EnumUtil.GetValue<DocumentAction>(@field.Value);
                    break;
                case "Monthly Charge For Late Payment":
                    // The decimal is cast to double because that is the type of the Terms property
                    // being assigned.
                    invoice.Terms.MonthlyChargeForLatePayment = (double)StringConverter.ConvertToDecimal(@field.Value);
                    break;
                case "Balance Due Date":
                    // Balance Due Date and Discount Date are string fields holding a number, and
                    // they are converted as integers rather than as dates.
                    invoice.Terms.BalanceDueDate = StringConverter.ConvertToInteger(@field.Value);
                    break;
                case "Discount Date":
                    invoice.Terms.DiscountDate = StringConverter.ConvertToInteger(@field.Value);
                    break;
                case "Discount For Early Payment":
                    // The decimal is cast to double because that is the type of the Terms property
                    // being assigned.
                    invoice.Terms.DiscountForEarlyPayment = (double)StringConverter.ConvertToDecimal(@field.Value);
                    break;
                case "Payment Is Due":
                    // The text must name a TermsPaymentType value for EnumUtil.GetValue to map it.
                    // The same applies to DocumentAction for Invoice Delivery Status.
                    invoice.Terms.PaymentIsDue = EnumUtil.GetValue<TermsPaymentType>(@field.Value);
                    break;
            }
        }

        return invoice;
    }

    /// <summary>
    /// Reads the repeating line item field values and returns an enumerable collection.
    /// </summary>
    /// <param name="logger">An logger instance used to write operation status messages.</param>
    /// <param name="connection">A connection to use to access AccountRight data.</param>
    /// <param name="line_items_set">A collection of line item field set objects.</param>
    private static IEnumerable<SalesLineItem> ReadLineItemsFields(ILogger logger, ApiClient connection, IFieldSet line_items_set)
    {
        logger.LogInformation("Reading line items");

        // Natural ordering puts, for example, "Line Item 2" before "Line Item 10", whereas an
        // ordinal sort would place "10" first. The line order sent to the company file follows
        // this ordering.
        var ordered_items = line_items_set.FieldSets.OrderBy(@field => @field.Name, new NaturalComparer());

        var line_items = new List<SalesLineItem>();

        foreach (var line_item_fields in ordered_items)
        {
            // Ignored line sets are skipped before the template check, so they produce an
            // information message rather than a warning.
            if (line_item_fields.IsIgnored)
            {
                logger.LogInformation($"Skipping '{line_item_fields.Name}', field set is ignored");
            }
            else if (line_item_fields.Definition.TemplateName == LINE_ITEM_TEMPLATE_NAME)
            {
                logger.LogInformation($"Reading line item '{line_item_fields.Name}'");

                var line_item = new SalesLineItem();

                foreach (var @field in line_item_fields.Fields)
                {
                    // A line item whose fields are all empty is still added as a line with default
                    // values.
                    if (string.IsNullOrEmpty(@field.Value))
                        continue;

                    logger.LogInformation($"Setting '{@field.Name}' = '{@field.Value}'");

                    switch (@field.Name)
                    {
                        case "Description":
                            line_item.Description = @field.Value;
                            break;

                        case "Job":
                            line_item.JobUID = UploadHelper.GetJobUidFromFieldValue(logger, connection, @field.Value);
                            break;

                        case "Tax Code":
                            line_item.TaxCodeUID = UploadHelper.GetTaxCodeUidFromFieldValue(logger, connection, @field.Value);
                            break;

                        case "Activity":
                            line_item.ActivityUID = UploadHelper.GetActivityUidFromFieldValue(logger, connection, @field.Value);
                            break;

                        case "Total":
                            line_item.Total = StringConverter.ConvertToCurrency(@field.Value);
                            break;

                        case "Account":
                            line_item.AccountUID = UploadHelper.GetAccountUidFromFieldValue(logger, connection, @field.Value);
                            break;

                        case "Date":
                            line_item.Date = StringConverter.ConvertToDate(@field.Value);
                            break;

                        case "Ship Quantity":
                            line_item.ShipQuantity = StringConverter.ConvertToDecimal(@field.Value);
                            break;

                        case "Discount Percent":
                            line_item.DiscountPercent = StringConverter.ConvertToDecimal(@field.Value);
                            break;

                        case "Inventory Item":
                            line_item.ItemUID = UploadHelper.GetItemUidFromFieldValue(logger, connection, @field.Value);
                            break;

                        case "Units":
                            // Units, Hours and Rate are defined as Decimal fields, but they are
                            // converted with ConvertToCurrency.
                            line_item.Units = StringConverter.ConvertToCurrency(@field.Value);
                            break;

                        case "Unit Price":
                            line_item.UnitPrice = StringConverter.ConvertToCurrency(@field.Value);
                            break;

                        case "Hours":
                            line_item.Hours = StringConverter.ConvertToCurrency(@field.Value);
                            break;

                        case "Rate":
                            line_item.Rate = StringConverter.ConvertToCurrency(@field.Value);
                            break;
                    }
                }

                // A line item is added only for sets derived from the line item template, and this
                // happens after all of its fields have been applied.
                line_items.Add(line_item);
            }
            else
            {
                logger.LogWarning($"Skipping '{line_item_fields.Name}', " +
                    $"field set must derive from template '{LINE_ITEM_TEMPLATE_NAME}'");
            }
        }

        return line_items;
    }

    /// <summary>
    /// Reads the single payment.
    /// </summary>
    /// <param name="context">The context whose logger is used to write operation status messages.</param>
    /// <param name="upload_fields">A collection of document upload field values.</param>
    /// <param name="customer_uid">The UID of the customer being paid.</param>
    private static CustomerPaymentFields ReadPaymentFields(IContext context, IEnumerable<ITargetField> upload_fields, Guid customer_uid)
    {
        var payment = new CustomerPaymentFields();
        // The customer UID is set from the header's Customer field before the loop. No payment
        // field case assigns it, so the payment set cannot override it.
        payment.CustomerUID = customer_uid;

        foreach (var @field in upload_fields)
        {
            if (string.IsNullOrEmpty(@field.Value))
                continue;

            context.Logger.LogInformation($"Setting '{@field.Name}' = '{@field.Value}'");

            switch (@field.Name)
            {
                case "Account":
                    // Account is converted directly as a GUID, unlike the line item Account field,
                    // which is resolved through UploadHelper.
                    payment.AccountUID = StringConverter.ConvertToGuid(@field.Value);
                    break;

                case "Date":
                    payment.Date = StringConverter.ConvertToDate(@field.Value);
                    break;

                case "Total":
                    // The field is defined as Decimal but is converted as currency into Amount.
                    payment.Amount = StringConverter.ConvertToCurrency(@field.Value);
                    break;

                case "Method":
                    payment.PaymentMethod = @field.Value;
                    break;

                case "Memo":
                    payment.Memo = @field.Value;
                    break;
            }
        }

        return payment;
    }
}
