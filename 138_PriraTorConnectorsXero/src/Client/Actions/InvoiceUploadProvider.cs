/*
 * Defines the upload action that turns a filled-in field set into an invoice through the
 * connector's API client. GetBuiltinUploadFields declares the header fields, a Line Items set and
 * a Payments set, each seeded from a template. BrowseStaticFieldValue backs the field pickers,
 * choosing a list by whether the current set is the root or which template it came from.
 * UploadDocumentAsync either attaches the document to an existing invoice or parses the field set
 * into an invoice and payments. In the second case it creates the invoice, optionally attaches the
 * document, then posts each payment against the new invoice ID. The unit-decimal-places setting
 * registered in SettingDefinitions is read back from the upload settings for item lookups and the
 * invoice upload.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Library.Model;
using PriraTor.Connectors.Xero.Library.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Client.Actions;

/// <summary>
/// Holds only the connector, so each call builds its own API client from the connection settings it
/// receives, and field state travels in the IFieldSet arguments rather than in this object.
/// </summary>
internal class InvoiceUploadProvider : IAsyncUploadDocument, IActionProvider
{

    #region Constants

    private const string BOOLEAN_FIELD_TYPE = "Boolean";
    private const string CURRENCY_FIELD_TYPE = "Currency";
    private const string DATE_FIELD_TYPE = "Date";
    private const string DECIMAL_FIELD_TYPE = "Decimal";
    private const string GUID_FIELD_TYPE = "Guid";
    private const string STRING_FIELD_TYPE = "String";

    #endregion Constants

    #region Variables

    /// <summary>
    /// Each single-element array is handed to AddField as the allowed types for one field, pinning
    /// that field to the matching type.
    /// </summary>
    private string[] BOOLEAN_FIELD_TYPES = { BOOLEAN_FIELD_TYPE };
    private string[] CURRENCY_FIELD_TYPES = { CURRENCY_FIELD_TYPE };
    private string[] DATE_FIELD_TYPES = { DATE_FIELD_TYPE };
    private string[] DECIMAL_FIELD_TYPES = { DECIMAL_FIELD_TYPE };
    private string[] GUID_FIELD_TYPES = { GUID_FIELD_TYPE };
    private string[] STRING_FIELD_TYPES = { STRING_FIELD_TYPE };
    /// <summary>
    /// Offered as the field types for arbitrary user-entered fields and for every nested field set,
    /// so a user-added field may take any of the six types.
    /// </summary>
    private string[] FIELD_TYPES = { STRING_FIELD_TYPE, BOOLEAN_FIELD_TYPE, CURRENCY_FIELD_TYPE, DATE_FIELD_TYPE, DECIMAL_FIELD_TYPE, GUID_FIELD_TYPE };

    /// <summary>
    /// Used to create an API client per call; BrowseStaticFieldValue and UploadDocumentAsync return
    /// Failed when that creation reports failure.
    /// </summary>
    private Connector _connector;

    #endregion Variables

    #region Constructors

    /// <summary>
    /// Receives the connector whose CreateApiClient is used by the browse and upload methods.
    /// </summary>
    internal InvoiceUploadProvider(Connector connector)
    {
        _connector = connector;
    }

    #endregion Constructors

    #region Methods

    #region IActionProvider Methods

    /// <summary>
    /// Registers the unit decimal places setting so that UnitDecimalPlaces.GetValue can read it
    /// from the upload settings during item browsing and invoice upload.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        UnitDecimalPlaces.AddSetting(setting_definitions);
        return true;
    }

    #endregion IActionProvider Methods

    #region IUploadAction Methods

    #region Field Supplier

    /// <summary>
    /// Declares the field layout: header fields on the root, then a Line Items set and a Payments
    /// set, each with a template and one starter instance built from it. The names added here are
    /// the same constants that the parsers switch on, so renaming one side without the other makes
    /// that field silently ignored on upload.
    /// </summary>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        // Lets users add fields not declared here; the header and line parsers only read the
        // built-in fields they know, while tracking categories are read from whatever fields the
        // user adds.
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;

        // Invoice Type and Status Code start as ACCPAY and SUBMITTED; if cleared, the parser keeps
        // its own defaults of ACCPAY and DRAFT.
        upload_field_set.AddField(HeaderFields.InvoiceType, "ACCPAY", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required, true);
        upload_field_set.AddField(HeaderFields.StatusCode, "SUBMITTED", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required, true);
        // The 38 passed here matches the length of a GUID in braced form, which is what the
        // Contact ID picker writes.
        upload_field_set.AddField(HeaderFields.ContactId, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.None, true);
        upload_field_set.AddField(HeaderFields.CurrencyCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField(HeaderFields.CurrencyRate, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(HeaderFields.InvoiceNumber, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(HeaderFields.Reference, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(HeaderFields.InvoiceDate, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(HeaderFields.DueDate, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(HeaderFields.IsTaxInclusive, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        // Defaults to Yes, so a new invoice gets the source document attached unless the user
        // changes this.
        upload_field_set.AddField(HeaderFields.AttachDocument, "Yes", true, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        // When given an invoice GUID, upload skips invoice creation entirely and only attaches the
        // document to that invoice.
        upload_field_set.AddField(HeaderFields.AttachDocumentToInvoice, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.None, false);

        // Line Items is marked Required, while Payments below is not; line fields are defined on a
        // template so users can add further lines derived from it.
        var line_items = upload_field_set.AddFieldSet(HeaderFields.LineItems, FIELD_TYPES, true, ValueRequiredTypes.Required);
        var line_item_template = line_items.Templates.AddFieldSet(Templates.LineItem, FIELD_TYPES, true, ValueRequiredTypes.None);
        line_item_template.AddField(LineFields.AccountCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        line_item_template.AddField(LineFields.Description, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        line_item_template.AddField(LineFields.Total, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        line_item_template.AddField(LineFields.TaxAmount, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        line_item_template.AddField(LineFields.TaxRate, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        line_item_template.AddField(LineFields.ItemCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        line_item_template.AddField(LineFields.Quantity, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        line_item_template.AddField(LineFields.UnitAmount, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        // An empty nested set whose fields the user names after tracking categories;
        // ParseLineItemFields turns each field name and value into a category and option pair.
        line_item_template.AddFieldSet(LineFields.TrackingCategories, FIELD_TYPES, true, ValueRequiredTypes.None);

        // Seeds one line from the template; ParseInvoiceFields only accepts child sets whose
        // template name is Line Item.
        line_items.AddFieldSet("Line Item 1", line_item_template, ValueRequiredTypes.None);

        // Payments use the same template pattern; each child set built from the Payment template
        // becomes one payment posted after the invoice is created.
        var payments = upload_field_set.AddFieldSet(HeaderFields.Payments, FIELD_TYPES, true, ValueRequiredTypes.None);
        var payment_item_template = payments.Templates.AddFieldSet(Templates.Payment, FIELD_TYPES, true, ValueRequiredTypes.None);
        payment_item_template.AddField(PaymentFields.AccountCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        payment_item_template.AddField(PaymentFields.AccountId, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        payment_item_template.AddField(PaymentFields.Amount, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        payment_item_template.AddField(PaymentFields.CurrencyRate, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        payment_item_template.AddField(PaymentFields.Date, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        payment_item_template.AddField(PaymentFields.IsReconciled, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        payment_item_template.AddField(PaymentFields.Reference, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        payment_item_template.AddField(PaymentFields.Status, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);

        // Seeds one payment instance from the template so the form shows a payment ready to fill.
        payments.AddFieldSet("Payment 1", payment_item_template, ValueRequiredTypes.None);

        return ActionResult.Succeeded;
    }

    /// <summary>
    /// No custom field discovery is offered; the layout comes only from GetBuiltinUploadFields plus
    /// any fields the user types in.
    /// </summary>
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.NotImplemented);
    }

    /// <summary>
    /// Opens a picker for one field and writes the chosen value back through field_value. The API
    /// client is created before the field is known, so an unsupported field still needs a valid
    /// connection. Root-level names are matched as literal strings that equal the HeaderFields
    /// constants, and template sets are told apart by template name. Any field without a picker
    /// returns NotImplemented.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        // Without a client every lookup below would be impossible, so the method fails before
        // opening any form.
        if (!_connector.CreateApiClient(context, connection_settings, out var api_client))
            return ActionResult.Failed;

        // Header fields exist only on the root set, so a reference check against Root separates
        // them from line and payment instances, which share names such as Account Code.
        if (object.ReferenceEquals(current_field_set, current_field_set.Root))
        {
            switch (field_name)
            {
                // https://developer.xero.com/documentation/api/types#InvoiceTypes
                case "Invoice Type":
                    var invoice_types = new List<string>();
                    invoice_types.Add("ACCPAY");
                    invoice_types.Add("ACCREC");

                    return context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Invoice Type", string.Empty, invoice_types, field_value, out field_value, default, context.OwnerWindowHandle);

                // https://developer.xero.com/documentation/api/types#InvoiceStatusCodes
                case "Status Code":
                    var status_codes = new List<string>();
                    status_codes.Add("DRAFT");
                    status_codes.Add("SUBMITTED");
                    status_codes.Add("AUTHORISED");

                    return context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Status Code", string.Empty, status_codes, field_value, out field_value, default, context.OwnerWindowHandle);

                // Contact, account, item and tax rate pickers use the index-returning form
                // overload, because what is shown to the user differs from what is stored.
                case "Contact ID":
                    var contacts_query = api_client.GetContactsAsync(string.Empty, 100, false);
                    // The async call is waited on synchronously; the sorted sequence is used both
                    // to build the shown names and to look up the chosen index, so position N in
                    // the list is the same record in both.
                    var contacts = contacts_query.GetAwaiter().GetResult().OrderBy(c => c.Name);

                    var contact_names = contacts.Select(c => c.Name);

                    // The current field value is not passed as a preselection here, unlike the
                    // fixed-list pickers above.
                    var result = context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Contact", string.Empty, contact_names, default, false, out var contact_indicies, default, context.OwnerWindowHandle);

                    if (result == ActionResult.Succeeded)
                    {
                        var contact = contacts.ElementAt(contact_indicies.First());
                        // Format B gives the braced GUID, 32 hex digits plus 4 hyphens plus 2
                        // braces, 38 characters in all, matching the limit set on this field.
                        field_value = contact.ContactID!.Value.ToString("B");
                    }

                    return result;

                case "Currency Code":
                    var currencies_query = api_client.GetCurrenciesAsync(string.Empty, 100, false);
                    var currencies = currencies_query.GetAwaiter().GetResult().OrderBy(c => c.Code);

                    var currency_names = currencies.Select(c => c.Code.ToString());

                    return context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Currency", string.Empty, currency_names, field_value, out field_value, default, context.OwnerWindowHandle);
            }
        }
        else if (current_field_set.Definition.TemplateName == Templates.LineItem)
        {
            // Line item pickers; each result is the record at the chosen index of the same sorted
            // sequence that produced the option text.
            switch (field_name)
            {
                case "Account Code":
                    var account_codes_query = api_client.GetAccountsAsync(string.Empty, 100, false);
                    var account_codes = account_codes_query.GetAwaiter().GetResult().OrderBy(i => i.Code);

                    var account_codes_options = account_codes.Select(i => $"{i.Code} - {i.Name}");

                    var account_code_result = context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Account", string.Empty, account_codes_options, default, false, out var account_indicies, default, context.OwnerWindowHandle);

                    if (account_code_result == ActionResult.Succeeded)
                    {
                        var account_code = account_codes.ElementAt(account_indicies.First());
                        field_value = account_code.Code;
                    }

                    return account_code_result;

                case "Item Code":
                    // The items query takes the unit decimal places setting, the same value used
                    // when the invoice itself is uploaded.
                    int unit_decimal_places = UnitDecimalPlaces.GetValue(upload_settings);
                    var item_codes_query = api_client.GetItemsAsync(string.Empty, 100, false, unit_decimal_places);
                    var item_codes = item_codes_query.GetAwaiter().GetResult().OrderBy(i => i.Description);

                    var item_code_options = item_codes.Select(i => i.Description);

                    var item_code_result = context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Item", string.Empty, item_code_options, default, false, out var item_code_indicies, default, context.OwnerWindowHandle);

                    if (item_code_result == ActionResult.Succeeded)
                    {
                        var item = item_codes.ElementAt(item_code_indicies.First());
                        field_value = item.Code;
                    }

                    return item_code_result;

                // Options show the tax rate name, but the stored value is the rate's TaxType,
                // which ParseLineItemFields copies into the line's TaxType.
                case "Tax Rate":
                    var tax_rates = api_client.GetTaxRatesAsync(string.Empty, 100, false).GetAwaiter().GetResult().OrderBy(i => i.Name);
                    var tax_rate_options = tax_rates.Select(i => i.Name);

                    var tax_rate_result = context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Tax Rate", string.Empty, tax_rate_options, default, false, out var tax_rate_indicies, default, context.OwnerWindowHandle);

                    if (tax_rate_result == ActionResult.Succeeded)
                    {
                        var tax_rate = tax_rates.ElementAt(tax_rate_indicies.First());
                        field_value = tax_rate.TaxType;
                    }

                    return tax_rate_result;
            }
        }
        else if (current_field_set.Definition.TemplateName == Templates.Payment)
        {
            // Payment pickers; both account fields share one filtered account list and differ only
            // in which property of the chosen account is stored.
            switch (field_name)
            {
                case "Account Code":
                case "Account Id":
                    // Only bank accounts and accounts that accept payments are offered. Both
                    // payment account fields use this list; Account Code stores the account code
                    // and Account Id stores the account GUID.
                    var accounts = api_client.GetAccountsAsync("Type == \"BANK\" OR EnablePaymentsToAccount == true", 0, true).GetAwaiter().GetResult().OrderBy(i => i.Code);
                    var payment_account_options = accounts.Select(i => $"{i.Code} - {i.Name}");

                    var payment_account_result = context.GetService<IFormTools>().ShowChooseFromListForm(
                        "Select Account", string.Empty, payment_account_options, default, false, out var payment_account_indicies, default, context.OwnerWindowHandle);

                    if (payment_account_result == ActionResult.Succeeded)
                    {
                        var payment_account = accounts.ElementAt(payment_account_indicies.First());
                        // Account Code stores the code, while Account Id stores the GUID in format
                        // D, 36 characters without braces.
                        field_value = field_name == PaymentFields.AccountCode ? payment_account.Code : payment_account.AccountID!.Value.ToString("D");
                    }

                    return payment_account_result;
            }
        }

        // Reached for any root, line or payment field without a picker, and for sets built from
        // neither template.
        return ActionResult.NotImplemented;
    }

    #endregion Field Supplier

    #region Upload

    /// <summary>
    /// Runs one of two paths, chosen by whether Attach Document To Invoice is filled. Every step
    /// that reports failure logs a user error and returns Failed at once, so later steps do not
    /// run, and nothing done in earlier steps is undone here. Any exception, including parse errors
    /// from the field converters, is caught, logged as a warning and reported as Failed.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
    {
        try
        {
            if (!_connector.CreateApiClient(context, connection_settings, out var api_client))
                return ActionResult.Failed;

            // Read from BuiltinFields, so the presence of this value alone decides between
            // attaching to an existing invoice and creating a new one.
            var invoice_guid_text = upload_field_set.BuiltinFields[HeaderFields.AttachDocumentToInvoice].Value;

            // attach document to existing invoice
            if (!string.IsNullOrEmpty(invoice_guid_text))
            {
                context.Logger.LogInformation($"Uploading attachment to invoice: {invoice_guid_text}");

                // The field text is converted to a GUID before the attachment call; if conversion
                // throws, the catch block reports it.
                var invoice_guid = StringConverter.ConvertToGuid(invoice_guid_text);
                var result = await api_client.UploadInvoiceAttachmentAsync(invoice_guid, document_path).ConfigureAwait(false);

                if (!result.Succeeded)
                {
                    context.LogUserErrorMessage(result.ErrorMessage);

                    return ActionResult.Failed;
                }
            }
            else
            {
                // create new invoice

                var attach_document = StringConverter.ConvertToBoolean(upload_field_set.Fields[HeaderFields.AttachDocument].Value);

                // The same decimal places value drives the invoice upload below and the item
                // lookup in the browse method.
                int unit_decimal_places = UnitDecimalPlaces.GetValue(upload_settings);

                // Both parsers run before any API call, so a field that fails to convert stops the
                // upload before anything is created.
                var invoice = ParseInvoiceFields(context, upload_field_set);
                var payments = ParsePaymentFields(context, upload_field_set);

                // The created invoice is returned in result.Value, whose ID is needed for the
                // attachment and for linking each payment.
                var result = await api_client.UploadInvoiceAsync(invoice, unit_decimal_places).ConfigureAwait(false);

                if (!result.Succeeded)
                {
                    context.LogUserErrorMessage(result.ErrorMessage);

                    return ActionResult.Failed;
                }

                // The ID comes from the returned invoice, not from the field set, since a new
                // invoice has no ID until the API assigns one.
                var invoice_guid = result.Value.InvoiceID!.Value;

                // Attachment happens after creation and before payments; if it fails, the invoice
                // already exists but no payments are posted.
                if (attach_document)
                {
                    var attach_result = await api_client.UploadInvoiceAttachmentAsync(invoice_guid, document_path).ConfigureAwait(false);

                    if (!attach_result.Succeeded)
                    {
                        context.LogUserErrorMessage(attach_result.ErrorMessage);

                        return ActionResult.Failed;
                    }
                }

                // Each payment is posted in the name order set by ParsePaymentFields, stopping at
                // the first failure, so earlier payments stay posted.
                if (payments != null)
                {
                    foreach (var item in payments)
                    {
                        context.Logger.LogInformation($"Setting payment invoice id = '{invoice_guid}'");

                        // The payment is linked to the invoice by a stub carrying only the new
                        // invoice ID.
                        item.Invoice = new Invoice { InvoiceID = invoice_guid };

                        var payment_result = await api_client.UploadPaymentAsync(item).ConfigureAwait(false);

                        if (!payment_result.Succeeded)
                        {
                            context.LogUserErrorMessage(payment_result.ErrorMessage);

                            return ActionResult.Failed;
                        }
                    }
                }
            }

            return ActionResult.Succeeded;
        }
        catch (Exception ex)
        {
            // The full exception goes to the log as a warning while the user sees only its
            // message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage(ex.Message);

            return ActionResult.Failed;
        }
    }

    /// <summary>
    /// Builds the invoice from root built-in fields and then from each Line Item child set.
    /// Defaults are ACCPAY, DRAFT and tax-inclusive amounts, and an empty field leaves its default
    /// in place. Fields not matched below, such as the two attach fields, are read elsewhere and
    /// skipped here.
    /// </summary>
    private static Invoice ParseInvoiceFields(IContext context, IFieldSet field_set)
    {
        context.Logger.LogInformation($"Parsing header fields");

        // LineItems is created up front so lines can be added even when none end up parsed, giving
        // an empty list rather than null.
        var invoice = new Invoice
        {
            LineAmountTypes = LineAmountTypes.Inclusive,
            Type = Invoice.TypeEnum.ACCPAY,
            Status = Invoice.StatusEnum.DRAFT,
            LineItems = new()
        };

        foreach (var field in field_set.BuiltinFields)
        {
            // Empty values are skipped so defaults hold; for example a blank Status Code keeps
            // DRAFT even though the form's default is SUBMITTED.
            if (string.IsNullOrEmpty(field.Value))
                continue;

            switch (field.Name)
            {
                // Header
                case HeaderFields.InvoiceType:
                    invoice.Type = InvoiceTypeNames.ToEnum(field.Value);
                    break;

                case HeaderFields.StatusCode:
                    invoice.Status = InvoiceStatusNames.ToEnum(field.Value);
                    break;

                case HeaderFields.ContactId:
                    invoice.Contact = new Contact { ContactID = StringConverter.ConvertToGuid(field.Value) };
                    break;

                case HeaderFields.CurrencyCode:
                    // Enum.Parse is case-sensitive by default and throws for a code that is not a
                    // CurrencyCode member, which the upload's catch block reports.
                    invoice.CurrencyCode = (CurrencyCode)Enum.Parse(typeof(CurrencyCode), field.Value);
                    break;

                case HeaderFields.CurrencyRate:
                    invoice.CurrencyRate = StringConverter.ConvertToDecimal(field.Value);
                    break;

                case HeaderFields.InvoiceNumber:
                    invoice.InvoiceNumber = field.Value;
                    break;

                case HeaderFields.Reference:
                    invoice.Reference = field.Value;
                    break;

                case HeaderFields.InvoiceDate:
                    invoice.Date = StringConverter.ConvertToDate(field.Value);
                    break;

                case HeaderFields.DueDate:
                    invoice.DueDate = StringConverter.ConvertToDate(field.Value);
                    break;

                case HeaderFields.IsTaxInclusive:
                    // Only a filled field changes the default; a value that converts to true keeps
                    // Inclusive and one that converts to false gives Exclusive.
                    invoice.LineAmountTypes = StringConverter.ConvertToBoolean(field.Value) ? LineAmountTypes.Inclusive : LineAmountTypes.Exclusive;
                    break;
            }
        }

        context.Logger.LogInformation($"Parsing invoice lines");

        // Lines are ordered by name with NaturalComparer, so the order sent follows that comparer
        // rather than the order lines were added.
        var line_items = field_set.BuiltinFieldSets[HeaderFields.LineItems].FieldSets.OrderBy(i => i.Name, new NaturalComparer());

        foreach (var line_item in line_items)
        {
            // An ignored line set is left out entirely, along with its tracking categories.
            if (line_item.IsIgnored)
            {
                context.Logger.LogInformation($"Skipping '{line_item.Name}', field set is ignored");

                continue;
            }

            // Child sets not built from the Line Item template are skipped with a warning rather
            // than failing the upload.
            if (line_item.Definition.TemplateName != Templates.LineItem)
            {
                context.Logger.LogWarning($"Skipping '{line_item.Name}', field set should be derived from template '{Templates.LineItem}'");

                continue;
            }

            context.Logger.LogInformation($"Processing '{line_item.Name}'");

            var line_item_entity = ParseLineItemFields(context, line_item);

            invoice.LineItems.Add(line_item_entity);
        }

        return invoice;
    }

    /// <summary>
    /// Copies each filled built-in line field onto a LineItem, converting totals and unit amounts
    /// as currency and quantity as a decimal, then adds tracking categories from the nested set.
    /// </summary>
    private static LineItem ParseLineItemFields(IContext context, IFieldSet field_set)
    {
        context.Logger.LogInformation($"Parsing line item fields");

        var invoice_item = new LineItem();

        // Only built-in fields are read here; user-added fields on a line are ignored except
        // inside the tracking categories set.
        foreach (var field in field_set.BuiltinFields)
        {
            if (string.IsNullOrEmpty(field.Value))
                continue;

            switch (field.Name)
            {
                // Line item

                case LineFields.AccountCode:
                    invoice_item.AccountCode = field.Value;
                    break;

                case LineFields.Description:
                    invoice_item.Description = field.Value;
                    break;

                case LineFields.Total:
                    invoice_item.LineAmount = StringConverter.ConvertToCurrency(field.Value);
                    break;

                case LineFields.TaxAmount:
                    invoice_item.TaxAmount = StringConverter.ConvertToCurrency(field.Value);
                    break;

                case LineFields.TaxRate:
                    invoice_item.TaxType = field.Value;
                    break;

                case LineFields.ItemCode:
                    invoice_item.ItemCode = field.Value;
                    break;

                case LineFields.Quantity:
                    invoice_item.Quantity = StringConverter.ConvertToDecimal(field.Value);
                    break;

                case LineFields.UnitAmount:
                    invoice_item.UnitAmount = StringConverter.ConvertToCurrency(field.Value);
                    break;
            }
        }

        // parse tracking categories

        if (!field_set.FieldSets[LineFields.TrackingCategories].IsIgnored)
        {
            // Reads Fields, not BuiltinFields, so every user-added field in the set counts, and,
            // unlike the built-in fields, empty values are not skipped.
            foreach (var field in field_set.FieldSets[LineFields.TrackingCategories].Fields)
            {
                // The field name becomes the category name and its value the chosen option; for
                // example a field Region with value North adds a Region/North pair.
                var tcat = new LineItemTracking
                {
                    Name = field.Name,
                    Option = field.Value
                };

                // The list is created only when a first category is added, so a line with no
                // tracking fields keeps Tracking as null.
                if (invoice_item.Tracking == null)
                    invoice_item.Tracking = new List<LineItemTracking>();

                context.Logger.LogInformation($"Adding tracking category '{tcat.Name}' option '{tcat.Option}'");

                invoice_item.Tracking.Add(tcat);
            }
        }

        return invoice_item;
    }

    /// <summary>
    /// Returns a list, empty when the Payments set is ignored or holds no usable children, so the
    /// caller's loop simply does nothing in that case.
    /// </summary>
    private static IEnumerable<Payment> ParsePaymentFields(IContext context, IFieldSet field_set)
    {
        context.Logger.LogInformation($"Parsing payment fields");

        var payments = new List<Payment>();

        // Checks IsIgnored on the whole Payments set first, so ignoring it skips every payment
        // regardless of the children's own flags.
        if (!field_set.FieldSets[HeaderFields.Payments].IsIgnored)
        {
            context.Logger.LogInformation($"Parsing payment lines");

            // Payments are ordered by name with the same comparer as lines, which sets the order
            // they are posted in.
            var payment_items = field_set.BuiltinFieldSets[HeaderFields.Payments].FieldSets.OrderBy(i => i.Name, new NaturalComparer());

            foreach (var payment_item in payment_items)
            {
                if (payment_item.IsIgnored)
                {
                    context.Logger.LogInformation($"Skipping '{payment_item.Name}', field set is ignored");

                    continue;
                }

                if (payment_item.Definition.TemplateName != Templates.Payment)
                {
                    context.Logger.LogWarning($"Skipping '{payment_item.Name}', field set should be derived from template '{Templates.Payment}'");

                    continue;
                }

                context.Logger.LogInformation($"Processing '{payment_item.Name}'");

                var payment_item_entity = ParsePaymentItemFields(context, payment_item);

                payments.Add(payment_item_entity);
            }
        }

        return payments;
    }

    /// <summary>
    /// Builds one Payment from the filled built-in fields of a Payment child set; the Invoice link
    /// is added later by the upload once the invoice ID is known.
    /// </summary>
    private static Payment ParsePaymentItemFields(IContext context, IFieldSet field_set)
    {
        context.Logger.LogInformation($"Parsing payment item fields");

        var payment = new Payment();

        foreach (var field in field_set.BuiltinFields)
        {
            if (string.IsNullOrEmpty(field.Value))
                continue;

            switch (field.Name)
            {
                case PaymentFields.AccountCode:
                    // The Account is created on first use by either account field, so when both
                    // Account Code and Account Id are filled they land on the same Account object.
                    if (payment.Account == null)
                        payment.Account = new Account();
                    payment.Account.Code = field.Value;
                    break;

                case PaymentFields.AccountId:
                    if (payment.Account == null)
                        payment.Account = new Account();
                    payment.Account.AccountID = StringConverter.ConvertToGuid(field.Value);
                    break;

                case PaymentFields.Amount:
                    payment.Amount = StringConverter.ConvertToCurrency(field.Value);
                    break;

                case PaymentFields.CurrencyRate:
                    payment.CurrencyRate = StringConverter.ConvertToDecimal(field.Value);
                    break;

                case PaymentFields.Date:
                    payment.Date = StringConverter.ConvertToDate(field.Value);
                    break;

                case PaymentFields.IsReconciled:
                    payment.IsReconciled = StringConverter.ConvertToBoolean(field.Value);
                    break;

                case PaymentFields.Reference:
                    payment.Reference = field.Value;
                    break;

                case PaymentFields.Status:
                    // Matching is case-insensitive through ToUpperInvariant; only AUTHORISED and
                    // DELETED are mapped, and any other text leaves Status unset.
                    switch (field.Value.ToUpperInvariant())
                    {
                        case "AUTHORISED":
                            payment.Status = Payment.StatusEnum.AUTHORISED;
                            break;

                        case "DELETED":
                            payment.Status = Payment.StatusEnum.DELETED;
                            break;
                    }

                    break;
            }
        }

        return payment;
    }

    /// <summary>
    /// Names of the root fields, shared by the field declarations and the header parser; the
    /// Contact ID, Currency Code, Invoice Type and Status Code values must also equal the literal
    /// cases in BrowseStaticFieldValue.
    /// </summary>
    private static class HeaderFields
    {
        public const string AttachDocument = "Attach Document";
        public const string AttachDocumentToInvoice = "Attach Document To Invoice";
        public const string ContactId = "Contact ID";
        public const string CurrencyCode = "Currency Code";
        public const string CurrencyRate = "Currency Rate";
        public const string InvoiceNumber = "Invoice Number";
        public const string Reference = "Reference";
        public const string InvoiceDate = "Invoice Date";
        public const string DueDate = "Due Date";
        public const string IsTaxInclusive = "Is Tax Inclusive";
        public const string StatusCode = "Status Code";
        public const string InvoiceType = "Invoice Type";
        public const string LineItems = "Line Items";
        public const string Payments = "Payments";
    }

    /// <summary>
    /// Names of the fields on the Line Item template, matched by the line parser and by the line
    /// item pickers.
    /// </summary>
    private static class LineFields
    {
        public const string AccountCode = "Account Code";
        public const string Description = "Description";
        public const string Total = "Total";
        public const string TaxAmount = "Tax Amount";
        public const string TaxRate = "Tax Rate";
        public const string ItemCode = "Item Code";
        public const string Quantity = "Quantity";
        public const string UnitAmount = "Unit Amount";
        public const string TrackingCategories = "Tracking Categories";
    }

    /// <summary>
    /// Names of the fields on the Payment template; Account Code and Account Id must equal the
    /// literal cases in the payment picker, and AccountCode chooses which account property is
    /// stored.
    /// </summary>
    private static class PaymentFields
    {
        public const string AccountCode = "Account Code";
        public const string AccountId = "Account Id";
        public const string Date = "Date";
        public const string CurrencyRate = "Currency Rate";
        public const string Amount = "Amount";
        public const string Reference = "Reference";
        public const string IsReconciled = "Is Reconciled";
        public const string Status = "Status";
    }

    /// <summary>
    /// Template names used both to create the templates and to recognise which child sets the
    /// browse method and the parsers will accept.
    /// </summary>
    private static class Templates
    {
        public const string LineItem = "Line Item";
        public const string Payment = "Payment";
    }

    #endregion Upload

    #endregion IUploadAction Methods

    #endregion Methods

}
