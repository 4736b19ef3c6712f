/*
 * Exposes Xero invoice uploads to the connector framework. It declares the upload fields, fills
 * selected fields from lists fetched through a client made by the Connector, and turns one
 * document plus its field values into Xero calls. On upload, a set "Attach Document To Invoice"
 * value only attaches the document to that invoice. Otherwise an invoice is built from the header
 * fields and uploaded, then the document is optionally attached and a payment is optionally
 * recorded, in that order, because both need the new invoice's ID. Invoice lines come either from
 * "Line"-prefixed fields grouped by line number, or from a CSV index file whose columns those
 * fields name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Csv;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Library.Model;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Client.Actions;

/// <summary>
/// Basic upload provider for Xero invoices
/// </summary>
internal class BasicInvoiceUploadProvider :
    IAsyncUploadDocument
{
    /// <summary>
    /// Keeps the connector so that BrowseStaticFieldValue and UploadDocumentAsync can each build a
    /// fresh XeroClient from the connection settings on every call.
    /// </summary>
    internal BasicInvoiceUploadProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Registers the unit decimal places setting. The item browse and UploadInvoiceAsync later read
    /// it from upload_settings with UnitDecimalPlaces.GetValue.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        UnitDecimalPlaces.AddSetting(setting_definitions);

        return true;
    }

    /// <summary>
    /// Declares the built-in fields in four groups: invoice header, index file path, line item and
    /// payment. The names here must equal the constants that the upload switches compare against,
    /// because those string switches match exactly and are case-sensitive.
    /// </summary>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        // Users may add undeclared fields, such as "Line[2]: Total" or "Line: Tracking Category:
        // Region". The line parsing accepts these by regex rather than from this list, which is
        // how invoices with more than one line or with tracking are built from fields.
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        // ==== Invoice ==== //

        upload_field_set.AvailableFieldTypes = FIELD_TYPES;

        // The type and status fields start as "ACCPAY" and "SUBMITTED". If a value is cleared,
        // upload skips it and falls back to ACCPAY and DRAFT, because those are what the Invoice
        // object is seeded with.
        upload_field_set.AddField(INVOICE_TYPE_FIELD_NAME, "ACCPAY", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required, true);
        upload_field_set.AddField(STATUS_CODE_FIELD_NAME, "SUBMITTED", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required, true);

        // 38 is the length of a GUID in the braced "B" format, which is the form the contact
        // browse writes into this field.
        upload_field_set.AddField(CONTACT_ID_FIELD_NAME, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.None, true);
        upload_field_set.AddField(CURRENCY_CODE_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField(CURRENCY_RATE_FIELD_NAME, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(INVOICE_NUMBER_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(REFERENCE_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(INVOICE_DATE_FIELD_NAME, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(DUE_DATE_FIELD_NAME, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField(IS_TAX_INCLUSIVE_FIELD_NAME, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        // Starts as "Yes". Upload also treats an empty value as attach, because attach_document is
        // seeded true and empty fields are skipped.
        upload_field_set.AddField(ATTACH_DOCUMENT, "Yes", true, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        // When this holds an invoice GUID, upload takes the attach-only branch and ignores every
        // other field, including the line and payment fields.
        upload_field_set.AddField(ATTACH_DOCUMENT_TO_INVOICE, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.None, false);

        // ==== Invoice CSV ==== //

        upload_field_set.AddField(LINE_ITEMS_INDEX_PATH_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 255, ValueRequiredTypes.None, false);

        // ==== Line Item ==== //

        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Skip Line", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Account Code", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Description", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Total", "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Tax Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Tax Rate", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Item Code", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Quantity", "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{LINE_FIELD_PREFIX}Unit Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);

        // ==== Payment ==== //

        upload_field_set.AddField(PAY_INVOICE_FIELD_NAME, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        // These are read only when "Pay Invoice" converts to true. GetPaymentFromUploadFields
        // strips the "Payment: " prefix and matches the rest against PaymentFieldNames.
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Account Code", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Account Id", "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Amount", "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Currency Rate", "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Date", "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Is Reconciled", "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Reference", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);
        upload_field_set.AddField($"{PAYMENT_FIELD_PREFIX}Status", "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.None, false);

        return ActionResult.Success;
    }

    /// <summary>
    /// No custom fields are added beyond the built-in set; None is returned immediately without
    /// using the settings.
    /// </summary>
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, System.Threading.CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.None);
    }

    /// <summary>
    /// Lets the user pick a value for one field. The API client is created before the switch, so
    /// even the fixed-list cases fail when no client can be built. API-backed cases block on the
    /// async fetch with GetAwaiter().GetResult(). Fields without a case return None.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        if (!_connector.CreateApiClient(context, connection_settings, out XeroClient api_client))
        {
            return ActionResult.Failure;
        }

        switch (field_name)
        {
            case INVOICE_TYPE_FIELD_NAME:
            {
                // Explicit list of values
                var choices = new List<string>();
                choices.Add("ACCPAY");
                choices.Add("ACCREC");

                // This overload pre-selects the current value and writes the chosen string back
                // through the out parameter, so the chosen text becomes the field value as-is.
                return context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Invoice Type", "", choices, field_value, out field_value, null, context.OwnerWindowHandle);
            }

            // ==== Invoice
            case STATUS_CODE_FIELD_NAME:
            {
                // Explicit list of values
                var choices = new List<string>();
                choices.Add("DRAFT");
                choices.Add("SUBMITTED");
                choices.Add("AUTHORISED");

                return context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Status Code", "", choices, field_value, out field_value, null, context.OwnerWindowHandle);
            }

            case CONTACT_ID_FIELD_NAME:
            {
                // The contacts are ordered by name. The chosen index is later mapped back by
                // position in this same ordered sequence, so two contacts with the same name still
                // resolve to the one actually clicked.
                var contacts = api_client.GetContactsAsync("", 100, false).GetAwaiter().GetResult().OrderBy(c => c.Name);
                var choices  = contacts.Select(c => c.Name);

                // This overload returns selected indices rather than text, which lets the code
                // store a value that differs from the displayed name.
                var result = context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Contact", "", choices, null, false, out IEnumerable<int> selected_contact_idxs, null, context.OwnerWindowHandle);

                if (result == ActionResult.Success)
                {
                    var selected_contact = contacts.ElementAt(selected_contact_idxs.First());

                    // The "B" format writes the braced 38-character GUID. Upload turns it back
                    // into a Guid with StringConverter.ConvertToGuid.
                    field_value = selected_contact.ContactID!.Value.ToString("B");
                }

                return result;
            }

            case CURRENCY_CODE_FIELD_NAME:
            {
                var codes   = api_client.GetCurrenciesAsync("", 100, false).GetAwaiter().GetResult().OrderBy(c => c.Code);
                var choices = codes.Select(c => c.Code.ToString());

                // The stored code must later parse with Enum.Parse into CurrencyCode, so it has to
                // match an enum member name exactly.
                return context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Currency", "", choices, field_value, out field_value, null, context.OwnerWindowHandle);
            }

            case LINE_FIELD_PREFIX + "Account Code":
            {
                var accounts = api_client.GetAccountsAsync("", 100, false).GetAwaiter().GetResult().OrderBy(i => i.Code);
                var choices = accounts.Select(i => i.Code + " - " + i.Name);

                // The list shows "code - name", but only the code is written back, because
                // LineItem.AccountCode receives it unchanged.
                ActionResult result = context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Account", "", choices, null, false, out IEnumerable<int> selected_account_idxs, null, context.OwnerWindowHandle);
                                    
                if (result == ActionResult.Success)
                {
                    var selected_account = accounts.ElementAt(selected_account_idxs.First());

                    field_value = selected_account.Code;
                }

                return result;
            }

            // ==== Payment ====

            case PAYMENT_FIELD_PREFIX + "Account Code":
            // Both payment account fields share one list. Which of the two was browsed decides
            // whether the code or the GUID is written back.
            case PAYMENT_FIELD_PREFIX + "Account Id":
            {
                // The filter expression limits the offered accounts to those whose Type is BANK or
                // that have EnablePaymentsToAccount set.
                var accounts = api_client.GetAccountsAsync("Type == \"BANK\" OR EnablePaymentsToAccount == true", 0, true).GetAwaiter().GetResult().OrderBy(i => i.Code);
                var choices = accounts.Select(i => i.Code + " - " + i.Name);

                ActionResult result = context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Account", "", choices, null, false, out IEnumerable<int> selected_account_idxs, null, context.OwnerWindowHandle);;
                                    
                if (result == ActionResult.Success)
                {
                    var selected_account = accounts.ElementAt(selected_account_idxs.First());

                    // The code field receives the account code. For the ID field, the "D" format
                    // writes the 36-character hyphenated GUID without braces.
                    field_value = field_name == PAYMENT_FIELD_PREFIX + "Account Code"
                        ? selected_account.Code
                        : selected_account.AccountID!.Value.ToString("D");
                }

                return result;
            }

            case LINE_FIELD_PREFIX + "Item Code":
            {
                // The unit decimal places upload setting is passed through to the item fetch.
                var decimal_places = UnitDecimalPlaces.GetValue(upload_settings);
                var items = api_client.GetItemsAsync("", 100, false, decimal_places).GetAwaiter().GetResult().OrderBy(i => i.Description);
                var choices = items.Select(i => i.Description);

                var result = context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Item", "", choices, null, false, out IEnumerable<int> selected_item_idxs, null, context.OwnerWindowHandle);;
                if (result == ActionResult.Success)
                {
                    // Items are listed by description, but the item's Code is stored, because
                    // upload copies this value into LineItem.ItemCode.
                    var selected_person = items.ElementAt(selected_item_idxs.First());

                    field_value = selected_person.Code;
                }

                return result;
            }

            case LINE_FIELD_PREFIX + "Tax Rate":
            {
                var tax_rates = api_client.GetTaxRatesAsync("", 100, false).GetAwaiter().GetResult().OrderBy(i => i.Name);
                var choices = tax_rates.Select(i => i.Name);

                var result = context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Select Tax Rate", "", choices, null, false, out IEnumerable<int> selected_item_idxs, null, context.OwnerWindowHandle);;
                if (result == ActionResult.Success)
                {
                    var selected_person = tax_rates.ElementAt(selected_item_idxs.First());

                    // The list shows tax rate names, but TaxType is stored, because upload puts
                    // the value into LineItem.TaxType rather than a name.
                    field_value = selected_person.TaxType;
                }

                return result;
            }

            default:
            {
                // Returning None tells the caller that this field has no browse list.
                return ActionResult.None;
            }
        }
    }

    /// <summary>
    /// Runs one document upload and returns Success only when every Xero call it makes succeeds.
    /// Each failing API result is shown to the user with LogUserErrorMessage and returns Failure.
    /// Any exception, such as a bad enum name, an unreadable GUID or an index file with no data
    /// rows, is caught below, logged as a warning with its full text and also returns Failure.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string? index_file_path, Sdk.Core.IDocumentReferenceCollection document_references, IDocumentInfo? document_info, System.Threading.CancellationToken cancellation_token)
    {
        try
        {
            if (!_connector.CreateApiClient(context, connection_settings, out XeroClient api_client))
            {
                return ActionResult.Failure;
            }

            // A non-empty value here selects the attach-only branch.
            var attach_invoice_id_str = upload_field_set.BuiltinFields[ATTACH_DOCUMENT_TO_INVOICE].Value;

            if (!string.IsNullOrEmpty(attach_invoice_id_str))
            {
                // Add attachment to existing invoice
                context.Logger.LogInformation("Uploading attachment to invoice: " + attach_invoice_id_str);
                // The field may hold the braced form written by a browse or any other form that
                // ConvertToGuid accepts. A value it cannot convert ends in the catch block.
                Guid invoice_guid = StringConverter.ConvertToGuid(attach_invoice_id_str);
                var upload_result = await api_client.UploadInvoiceAttachmentAsync(invoice_guid, document_path).ConfigureAwait(false);

                if (!upload_result.Succeeded)
                {
                    context.LogUserErrorMessage(upload_result.ErrorMessage);

                    return ActionResult.Failure;
                }
            }
            else
            {
                // Create invoice from upload fields
                var invoice = new Invoice();
                // These defaults stand whenever the matching field is empty: tax-inclusive
                // amounts, type ACCPAY and status DRAFT.
                invoice.LineAmountTypes = LineAmountTypes.Inclusive;
                invoice.Type = Invoice.TypeEnum.ACCPAY;

                invoice.Status = Invoice.StatusEnum.DRAFT;

                // Seeded before the loop, so an empty field keeps these: the document is attached,
                // no payment is made and lines come from fields.
                var attach_document = true;
                var pay_invoice = false;
                var line_items_index_path = "";

                // Every field is visited, but only header names match a case. Line and payment
                // fields fall through the switch without effect and are read later by their own
                // helpers.
                foreach (var field in upload_field_set.Fields)
                {
                    context.Logger.LogInformation($"Field '{field.Name}' = '{field.Value}'");

                    // Skipping empty values is what makes the defaults above apply. For example,
                    // an empty "Status Code" leaves the status as DRAFT.
                    if (string.IsNullOrEmpty(field.Value))
                    {
                        // Skip fields without values
                        continue;
                    }

                    switch (field.Name)
                    {
                        case INVOICE_TYPE_FIELD_NAME:
                        {
                            invoice.Type = InvoiceTypeNames.ToEnum(field.Value);
                        }
                        break;

                        case STATUS_CODE_FIELD_NAME:
                        {
                            invoice.Status = InvoiceStatusNames.ToEnum(field.Value);
                        }
                        break;

                        case CONTACT_ID_FIELD_NAME:
                        {
                            Guid contact_guid = StringConverter.ConvertToGuid(field.Value);
                            invoice.Contact = new Contact { ContactID = contact_guid };
                        }
                        break;
                        
                        case CURRENCY_CODE_FIELD_NAME:
                        {
                            // Enum.Parse is called without ignoreCase, so the value must match a
                            // CurrencyCode member name exactly. An unknown code throws and ends in
                            // the outer catch with Failure.
                            var currency_code = (CurrencyCode)Enum.Parse(typeof(CurrencyCode), field.Value);
                            invoice.CurrencyCode = currency_code;
                        }
                        break;
                        
                        case CURRENCY_RATE_FIELD_NAME:
                        {
                            invoice.CurrencyRate = StringConverter.ConvertToDecimal(field.Value);
                        }
                        break;
                        
                        case INVOICE_NUMBER_FIELD_NAME:
                        {
                            invoice.InvoiceNumber = field.Value;
                        }
                        break;

                        case REFERENCE_FIELD_NAME:
                        {
                            invoice.Reference = field.Value;
                        }
                        break;

                        case INVOICE_DATE_FIELD_NAME:
                        {
                            invoice.Date = StringConverter.ConvertToDate(field.Value);
                        }
                        break;

                        case DUE_DATE_FIELD_NAME:
                        {
                            invoice.DueDate = StringConverter.ConvertToDate(field.Value);
                        }
                        break;

                        case IS_TAX_INCLUSIVE_FIELD_NAME:
                        {
                            var is_tax_inclusive = StringConverter.ConvertToBoolean(field.Value);

                            // A true value keeps Inclusive; a false value switches to Exclusive.
                            // The setting applies to every line of the invoice.
                            invoice.LineAmountTypes = is_tax_inclusive ? LineAmountTypes.Inclusive : LineAmountTypes.Exclusive;
                        }
                        break;

                        case LINE_ITEMS_INDEX_PATH_FIELD_NAME:
                        {
                            line_items_index_path = field.Value;
                        }
                        break;

                        case ATTACH_DOCUMENT:
                        {
                            attach_document = StringConverter.ConvertToBoolean(field.Value);
                        }
                        break;

                        case PAY_INVOICE_FIELD_NAME:
                        {
                            pay_invoice = StringConverter.ConvertToBoolean(field.Value);
                        }
                        break;
                    }
                }

                // A blank or whitespace-only path counts as no index file, so lines come from the
                // "Line" upload fields instead.
                if (string.IsNullOrWhiteSpace(line_items_index_path))
                {
                    // Add single line from upload fields
                    context.Logger.LogInformation("Extracting invoice line from upload fields");
                    invoice.LineItems = GetInvoiceLineFromUploadFields(context, upload_field_set.Fields);
                }
                else
                {
                    // Add multiple lines from index file
                    line_items_index_path = PathUtil.GetFullPath(line_items_index_path, Path.GetDirectoryName(document_path));
                    context.Logger.LogInformation("Extracting invoice line(s) from line items index file");
                    invoice.LineItems = GetInvoiceLinesFromIndexFile(context.Logger, upload_field_set.Fields, line_items_index_path);
                }

                // Upload invoice
                int decimal_places = UnitDecimalPlaces.GetValue(upload_settings);
                var upload_result = await api_client.UploadInvoiceAsync(invoice, decimal_places).ConfigureAwait(false);

                if (!upload_result.Succeeded)
                {
                    context.LogUserErrorMessage(upload_result.ErrorMessage);

                    return ActionResult.Failure;
                }

                // The ID of the invoice that Xero returns is needed by both the attachment and the
                // payment steps. The null-forgiving operator assumes the response always carries
                // it.
                var invoice_guid = upload_result.Value.InvoiceID!.Value;

                // Attach document
                if (attach_document)
                {
                    // This runs after the invoice exists. If the attachment fails, Failure is
                    // returned, the invoice created above remains in Xero and no payment is
                    // attempted.
                    var attachment_result = await api_client.UploadInvoiceAttachmentAsync(invoice_guid, document_path).ConfigureAwait(false);

                    if (!attachment_result.Succeeded)
                    {
                        context.LogUserErrorMessage(attachment_result.ErrorMessage);

                        return ActionResult.Failure;
                    }
                }

                // Pay invoice
                if (pay_invoice)
                {
                    // Create payment from upload fields
                    var payment = GetPaymentFromUploadFields(context, upload_field_set.Fields);
                    // The payment is linked only by invoice ID, through a bare Invoice object
                    // carrying just that ID.
                    context.Logger.LogInformation($"Setting payment invoice id = '{invoice_guid}'");
                    payment.Invoice = new Invoice() { InvoiceID = invoice_guid };

                    var payment_result = await api_client.UploadPaymentAsync(payment).ConfigureAwait(false);

                    if (!payment_result.Succeeded)
                    {
                        context.LogUserErrorMessage(payment_result.ErrorMessage);

                        return ActionResult.Failure;
                    }
                }
            }

            // Both branches end here once all of their required calls have succeeded.
            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // The full exception text goes to the log, while the user sees only its message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage(ex.Message);

            return ActionResult.Failure;
        }
    }

    // ==== Invoice ==== //

    /// <summary>
    /// Reads the invoice line item from the upload fields.
    /// </summary>
    /// <param name="context">An execution context that may have been passed in by the connector framework.</param>
    /// <param name="upload_fields">The input upload fields from the capture plugins. As the user enters content into the fields, these will be updated forms.</param>
    /// <returns>Returns a list of xero line item(s) found from the fields.</returns>
    private List<LineItem> GetInvoiceLineFromUploadFields(IContext context, IFieldsView<ITargetField> upload_fields)
    {
        // Builds one LineItem per line-number group, in ascending group order. Groups whose "Skip
        // Line" converts to true produce no item.
        var line_items = new List<LineItem>();

        // Look for line fields
        var grouped_line_fields = upload_fields
            .Where(field => LineUploadField.IsLineField(field))
            .Select(field => new LineUploadField(field))
            .GroupBy(field => field.LineNo)
            .OrderBy(group => group.Key)
            .ToList();

        // Groups come from the line number in the field name. For example, "Line: Total" and
        // "Line[1]: Tax Amount" both fall into group 1, and "Line[2]: Total" forms group 2.
        // line_number only counts groups for logging, so groups 1 and 3 log as "#1" and "#2".
        int line_number = 0;
        foreach (var grouped_fields in grouped_line_fields)
        {
            line_number += 1;

            // Determine if line should be skipped
            string? skip_str = grouped_fields.FirstOrDefault(field => field.Name == "Skip Line")?.Value;

            // A line is skipped only when its "Skip Line" value is present and converts to true.
            // An empty or missing skip value keeps the line.
            if (!string.IsNullOrEmpty( skip_str ) && StringConverter.ConvertToBoolean(skip_str))
            {
                context.Logger.LogInformation($"Skipping line #{line_number}");
            }
            else
            {
                context.Logger.LogInformation($"Processing line #{line_number}");

                // Process fields
                var line_item = new LineItem();

                // Field names are compared with the LineFieldNames constants in a case-sensitive
                // switch. Even though the "Line" prefix itself is matched regardless of case,
                // "Line: total" sets nothing.
                foreach (var line_field in grouped_fields)
                {
                    if (string.IsNullOrEmpty(line_field.Value))
                    {
                        // Skip fields without values
                        continue;
                    }

                    context.Logger.LogInformation($"Setting '{line_field.Name}' = '{line_field.Value}'");

                    switch (line_field.Name)
                    {
                        case LineFieldNames.AccountCode:
                            line_item.AccountCode = line_field.Value;
                            break;

                        case LineFieldNames.Description:
                            line_item.Description = line_field.Value;
                            break;

                        case LineFieldNames.Total:
                            line_item.LineAmount = StringConverter.ConvertToCurrency(line_field.Value);
                            break;

                        case LineFieldNames.TaxAmount:
                            line_item.TaxAmount = StringConverter.ConvertToCurrency(line_field.Value);
                            break;

                        case LineFieldNames.TaxRate:
                            line_item.TaxType = line_field.Value;
                            break;

                        case LineFieldNames.ItemCode:
                            line_item.ItemCode = line_field.Value;
                            break;

                        case LineFieldNames.Quantity:
                            line_item.Quantity = StringConverter.ConvertToDecimal(line_field.Value);
                            break;

                        case LineFieldNames.UnitAmount:
                            line_item.UnitAmount = StringConverter.ConvertToCurrency(line_field.Value);
                            break;

                        // Names with no case, such as "Skip Line", end here and are ignored unless
                        // they start with the tracking prefix.
                        default:
                        {
                            if (line_field.Name.StartsWith(LineFieldNames.TrackingCategoryPrefix, StringComparison.CurrentCultureIgnoreCase))
                            {
                                var tracking_category = new LineItemTracking();
                                // The prefix is removed and the rest is trimmed. For example,
                                // "Line: Tracking Category: Region" = "North" gives tracking Name
                                // "Region" and Option "North".
                                tracking_category.Name = line_field.Name[LineFieldNames.TrackingCategoryPrefix.Length..].Trim();
                                tracking_category.Option = line_field.Value;

                                // The list is created only when tracking is first needed, so lines
                                // without tracking keep a null Tracking.
                                if (line_item.Tracking == null)
                                {
                                    line_item.Tracking = new List<LineItemTracking>();
                                }

                                context.Logger.LogInformation("Adding tracking category '{0}' option '{1}'", tracking_category.Name, tracking_category.Option);
                                line_item.Tracking.Add(tracking_category);
                            }
                        }
                        break;
                    }
                }

                // Each group that is not skipped adds an item, even when all of its fields were
                // empty.
                line_items.Add(line_item);
            }
        }

        return line_items;
    }

    /// <summary>
    /// Gets invoice lines from an index file.
    /// </summary>
    /// <param name="logger">The ILogger interface.</param>
    /// <param name="upload_fields">Invoice field data.</param>
    /// <param name="index_file_path">The path to the invoice line CSV file.</param>
    /// <returns>Returns a list of xero line item(s) found from the CSV file.</returns>
    private List<LineItem> GetInvoiceLinesFromIndexFile(ILogger logger, IFieldsView<ITargetField> upload_fields, string index_file_path)
    {
        // Here each line field's value names a CSV column rather than holding data. Every data row
        // becomes one LineItem, and each item property is read from the named column of that row.
        var line_items = new List<LineItem>();

        // Open CSV file.
        // Note: Case insensitive (required for some file types)
        var csv = CsvReader.Open(index_file_path, hasHeaderRow: true, trimFields: true, caseInsensitive: true, logger: logger);

        // LineCount includes the header row, so a file with only a header, or an empty file,
        // throws. UploadDocumentAsync reports that as Failure.
        if (csv.LineCount <= 1)
        {
            throw new Exception("CSV processing requires a header row and at least 1 line data row");
        }

        // Look for line fields
        var line_fields = upload_fields
            .Where(field => LineUploadField.IsLineField(field) && !string.IsNullOrEmpty(field.Value))
            .Select(field => new LineUploadField(field))
            .ToList();

        // Note: Skipping header line
        for (int csv_index = 1; csv_index < csv.LineCount; csv_index++)
        {
            // Index 0 is the header, so the loop starts at 1 and data rows are logged from "#1".
            var line_data = csv[csv_index];

            // Determine if line should be skipped
            var skip_str = line_fields
                .FirstOrDefault(field => field.Name == "Skip Line")?.Value;

            // The skip value is a column name. The row is skipped when that row's cell in the
            // column converts to true.
            if (!string.IsNullOrEmpty(skip_str) && StringConverter.ConvertToBoolean(line_data.ColumnValue(skip_str)))
            {
                logger.LogInformation($"Skipping line #{csv_index}");
                continue;
            }

            logger.LogInformation($"Processing line #{csv_index}");

            // Process fields
            var line_item = new LineItem();

            // The bracketed line number in a field name plays no part here, so "Line[2]: Total"
            // and "Line: Total" both feed LineAmount. The one later in field order wins.
            foreach (var line_field in line_fields)
            {
                // For example, a field "Line: Total" with the value "Amount" reads this row's
                // "Amount" column into LineAmount.
                string field_value = line_data.ColumnValue(line_field.Value);

                // Empty cells are skipped, so that property stays unset for that row only.
                if (string.IsNullOrEmpty(field_value))
                {
                    continue;
                }

                logger.LogInformation($"Setting '{line_field.Name}' = '{field_value}'");

                switch (line_field.Name)
                {
                    case LineFieldNames.AccountCode:
                        line_item.AccountCode = field_value;
                        break;

                    case LineFieldNames.Description:
                        line_item.Description = field_value;
                        break;

                    case LineFieldNames.Total:
                        line_item.LineAmount = StringConverter.ConvertToCurrency(field_value);
                        break;

                    case LineFieldNames.TaxAmount:
                        line_item.TaxAmount = StringConverter.ConvertToCurrency(field_value);
                        break;

                    case LineFieldNames.TaxRate:
                        line_item.TaxType = field_value;
                        break;

                    case LineFieldNames.ItemCode:
                        line_item.ItemCode = field_value;
                        break;

                    case LineFieldNames.Quantity:
                        line_item.Quantity = StringConverter.ConvertToDecimal(field_value);
                        break;

                    case LineFieldNames.UnitAmount:
                        line_item.UnitAmount = StringConverter.ConvertToCurrency(field_value);
                        break;

                    default:
                    {
                        // This works as in the field-based method, except that Option comes from
                        // the row's cell in the named column rather than from the field value.
                        if (line_field.Name.StartsWith(LineFieldNames.TrackingCategoryPrefix, StringComparison.CurrentCultureIgnoreCase))
                        {
                            var tracking_category = new LineItemTracking();
                            tracking_category.Name = line_field.Name[LineFieldNames.TrackingCategoryPrefix.Length..].Trim();
                            tracking_category.Option = field_value;

                            if (line_item.Tracking == null)
                            {
                                line_item.Tracking = new List<LineItemTracking>();
                            }

                            logger.LogInformation("Adding tracking category '{0}' option '{1}'", tracking_category.Name, tracking_category.Option);
                            line_item.Tracking.Add(tracking_category);
                        }
                    }

                    break;
                }
            } 

            // Each row that is not skipped adds an item, even when all of its mapped cells were
            // empty.
            line_items.Add(line_item);
        }

        return line_items;
    }

    /// <summary>
    /// Splits a line field name into its line number and the bare field name, and carries the field
    /// value along.
    /// </summary>
    private class LineUploadField
    {
        public LineUploadField(ITargetField field)
        {
            // Callers filter with IsLineField first. A name that does not match would give an
            // empty Name here.
            var field_name_regex_match = _lineFieldNameRegex.Match(field.Name);
            // When the brackets are absent, the "line" group does not match and its Value is an
            // empty string, so the fallback below applies.
            var line_string = field_name_regex_match.Groups["line"]?.Value;

            // Default to first invoice line if unspecified
            LineNo = StringConverter.ForceConvertToInteger(line_string, 1);
            // The " *" in the pattern absorbs spaces after the colon, so "Line:Total" and "Line:
            // Total" both yield "Total". Trailing spaces are kept.
            Name = field_name_regex_match.Groups["name"].Value;
            Value = field.Value;
        }

        public int LineNo { get; }
        public string Name { get; }
        public string Value { get; }

        public static bool IsLineField(ITargetField field)
        {
            return _lineFieldNameRegex.IsMatch(field.Name);
        }

        /// <summary>
        /// Only the "Line" word is matched regardless of case. The index must be digits in square
        /// brackets directly after "Line", and the name is everything after the colon and any
        /// spaces.
        /// </summary>
        private static readonly Regex _lineFieldNameRegex = new Regex(@"^Line(\[(?<line>[0-9]+)\])?: *(?<name>.+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }

    /// <summary>
    /// These must equal the text after the line prefix exactly, because the switches compare them
    /// case-sensitively.
    /// </summary>
    private static class LineFieldNames
    {
        public const string SkipLine = "Skip Line";
        public const string AccountCode = "Account Code";
        public const string Description = "Description";
        public const string Total = "Total";
        public const string TaxAmount = "Tax Amount";
        public const string TaxRate = "Tax Rate";
        public const string ItemCode = "Item Code";
        public const string Quantity = "Quantity";
        public const string UnitAmount = "Unit Amount";
        /// <summary>
        /// The colon is part of the prefix, so the tracking name is whatever follows it, trimmed.
        /// </summary>
        public const string TrackingCategoryPrefix = "Tracking Category:";
    }

    /// <summary>
    /// These are compared with the field name after the "Payment: " prefix has been removed, using
    /// a case-sensitive switch.
    /// </summary>
    private static class PaymentFieldNames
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


    // ==== Payment ==== //

    /// <summary>
    /// Reads the payment details from the upload fields.
    /// </summary>
    /// <param name="context">An execution context that may have been passed in by the connector framework.</param>
    /// <param name="upload_fields">The input upload fields from the capture plugins. As the user enters content into the fields, these will be updated forms.</param>
    /// <returns>Returns a xero payment with the details found from the fields.</returns>
    private Payment GetPaymentFromUploadFields(IContext context, IFieldsView<ITargetField> upload_fields)
    {
        // The Account object is created up front so that the code or ID cases can fill it. When
        // neither field has a value, an empty Account is still sent.
        var payment = new Payment();
        payment.Account = new Account();
        
        context.Logger.LogInformation("Reading payment details from upload fields");

        foreach (var field in upload_fields)
        {
            // The prefix check ignores case, so "payment: Amount" is accepted. Names such as
            // "Payment:Amount", which lack the space, are skipped.
            if (string.IsNullOrEmpty(field.Value) ||
                !field.Name.StartsWith(PAYMENT_FIELD_PREFIX, StringComparison.CurrentCultureIgnoreCase))
            {
                // Skip fields without values and that don't start with 'payment'
                continue;
            }

            // Removes exactly the prefix length. For example, "Payment: Amount" becomes "Amount",
            // which must then match a PaymentFieldNames constant exactly.
            var payment_field = field.Name.Substring(PAYMENT_FIELD_PREFIX.Length);
            context.Logger.LogInformation($"Setting '{payment_field}' = '{field.Value}'");

            switch (payment_field)
            {
                case PaymentFieldNames.AccountCode:
                {
                    payment.Account.Code = field.Value;
                }
                break;

                case PaymentFieldNames.AccountId:
                {
                    payment.Account.AccountID = StringConverter.ConvertToGuid(field.Value);
                }
                break;

                case PaymentFieldNames.Amount:
                {
                    payment.Amount = StringConverter.ConvertToCurrency(field.Value);
                }
                break;

                case PaymentFieldNames.CurrencyRate:
                {
                    payment.CurrencyRate = StringConverter.ConvertToDecimal(field.Value);
                }
                break;

                case PaymentFieldNames.Date:
                {
                    payment.Date = StringConverter.ConvertToDate(field.Value);
                }
                break;

                case PaymentFieldNames.IsReconciled:
                {
                    payment.IsReconciled = StringConverter.ConvertToBoolean(field.Value);
                }
                break;

                case PaymentFieldNames.Reference:
                {
                    payment.Reference = field.Value;
                }
                break;

                case PaymentFieldNames.Status:
                {
                    // The comparison is made on the upper-cased value, so "authorised" also maps.
                    // Values other than AUTHORISED and DELETED leave Status unset.
                    switch (field.Value.ToUpperInvariant())
                    {
                        case "AUTHORISED":
                        {
                            payment.Status = Payment.StatusEnum.AUTHORISED;
                        }
                        break;

                        case "DELETED":
                        {
                            payment.Status = Payment.StatusEnum.DELETED;
                        }
                        break;
                    }
                }
                break;
            }
        }
        
        return payment;
    }

    // ==== Constants ==== //

    private string[] BOOLEAN_FIELD_TYPES = new string[] { BOOLEAN_FIELD_TYPE };
    /// <summary>
    /// Each single-entry array is passed to AddField as the type list for one field, while
    /// FIELD_TYPES is the full set offered to the field set.
    /// </summary>
    private string[] CURRENCY_FIELD_TYPES = new string[] { CURRENCY_FIELD_TYPE };
    private string[] DATE_FIELD_TYPES = new string[] { DATE_FIELD_TYPE };
    private string[] DECIMAL_FIELD_TYPES = new string[] { DECIMAL_FIELD_TYPE };
    private string[] GUID_FIELD_TYPES = new string[] { GUID_FIELD_TYPE };
    private string[] STRING_FIELD_TYPES = new string[] { STRING_FIELD_TYPE };

    private string[] FIELD_TYPES = new string[] 
    {
        STRING_FIELD_TYPE,
        BOOLEAN_FIELD_TYPE,
        CURRENCY_FIELD_TYPE,
        DATE_FIELD_TYPE,
        DECIMAL_FIELD_TYPE,
        GUID_FIELD_TYPE
    };

    /// <summary>
    /// The upload switch matches these names exactly, so renaming one changes which field the
    /// upload reads.
    /// </summary>
    private const string ATTACH_DOCUMENT = "Attach Document";
    private const string ATTACH_DOCUMENT_TO_INVOICE = "Attach Document To Invoice";

    // Invoice Header Fields
    private const string CONTACT_ID_FIELD_NAME = "Contact ID";
    private const string CURRENCY_CODE_FIELD_NAME = "Currency Code";
    private const string CURRENCY_RATE_FIELD_NAME = "Currency Rate";
    private const string INVOICE_NUMBER_FIELD_NAME = "Invoice Number";
    private const string REFERENCE_FIELD_NAME = "Reference";
    private const string INVOICE_DATE_FIELD_NAME = "Invoice Date";
    private const string DUE_DATE_FIELD_NAME = "Due Date";
    private const string IS_TAX_INCLUSIVE_FIELD_NAME = "Is Tax Inclusive";
    private const string STATUS_CODE_FIELD_NAME = "Status Code";
    private const string INVOICE_TYPE_FIELD_NAME = "Invoice Type";

    /// <summary>
    /// This field holds the path of the CSV index file. A relative path is taken against the
    /// uploaded document's folder.
    /// </summary>
    private const string LINE_ITEMS_INDEX_PATH_FIELD_NAME = "Line Items Index Path";

    // Invoice Line Fields
    private const string LINE_FIELD_PREFIX = "Line: ";

    // Invoice Payment Fields
    private const string PAY_INVOICE_FIELD_NAME = "Pay Invoice";
    /// <summary>
    /// The trailing space is part of the prefix, so a name is treated as a payment field only when
    /// a space follows the colon.
    /// </summary>
    private const string PAYMENT_FIELD_PREFIX = "Payment: ";

    private const string BOOLEAN_FIELD_TYPE = "Boolean";
    private const string CURRENCY_FIELD_TYPE = "Currency";
    private const string DATE_FIELD_TYPE = "Date";
    private const string DECIMAL_FIELD_TYPE = "Decimal";
    private const string GUID_FIELD_TYPE = "Guid";
    private const string STRING_FIELD_TYPE = "String";

    // ==== Private Fields ==== //

    private readonly Connector _connector;
}
