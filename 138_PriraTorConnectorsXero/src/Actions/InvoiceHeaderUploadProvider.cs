/*
 * Builds a single-line invoice from a flat set of named upload fields, creates it through the API
 * client, and then attaches the uploaded file to it. GetBuiltinUploadFieldsAsync publishes the
 * field names, types and defaults. UploadDocumentAsync receives the filled-in values and passes
 * them to ParseInvoiceFields, which maps each non-empty value onto either the invoice or its one
 * line item. The invoice is created before the attachment because the attachment call needs the
 * new invoice's ID. The unit decimal places setting registered in SettingDefinitions is read back
 * during upload and sent with the invoice. Exceptions raised during upload are returned as
 * ActionResult status codes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Library.Model;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;
using Invoice = Xero.NetStandard.OAuth2.Model.Accounting.Invoice;

namespace PriraTor.Connectors.Xero.Actions
{
    internal partial class InvoiceHeaderUploadProvider : IUpload
    {
        // Header flat fields
        private static class HeaderFields
        {
            /// <summary>
            /// Each constant serves as both the published field name and the key matched in
            /// ParseInvoiceFields' switch, so changing one changes which incoming field is
            /// recognised.
            /// </summary>
            public const string AccountCode = "Account Code";
            public const string ContactId = "Contact ID";
            public const string CurrencyCode = "Currency Code";
            public const string CurrencyRate = "Currency Rate";
            public const string Description = "Description";
            public const string DueDate = "Due Date";
            public const string InvoiceDate = "Invoice Date";
            public const string InvoiceNumber = "Invoice Number";
            public const string InvoiceType = "Invoice Type";
            public const string IsTaxInclusive = "Is Tax Inclusive";
            public const string Reference = "Reference";
            public const string StatusCode = "Status Code";
            public const string TaxRate = "Tax Rate";
            public const string Total = "Total";
            public const string TaxAmount = "Tax Amount";
        }

        /// <summary>
        /// Field type names offered to the field set; each single-element array below limits one
        /// field to one type, while FIELD_TYPES lists all six as available.
        /// </summary>
        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private const string CURRENCY_FIELD_TYPE = "Currency";
        private const string DATE_FIELD_TYPE = "Date";
        private const string DECIMAL_FIELD_TYPE = "Decimal";
        private const string GUID_FIELD_TYPE = "Guid";
        private const string STRING_FIELD_TYPE = "String";

        private readonly string[] BOOLEAN_FIELD_TYPES = { BOOLEAN_FIELD_TYPE };
        private readonly string[] CURRENCY_FIELD_TYPES = { CURRENCY_FIELD_TYPE };
        private readonly string[] DATE_FIELD_TYPES = { DATE_FIELD_TYPE };
        private readonly string[] DECIMAL_FIELD_TYPES = { DECIMAL_FIELD_TYPE };
        private readonly string[] GUID_FIELD_TYPES = { GUID_FIELD_TYPE };
        private readonly string[] STRING_FIELD_TYPES = { STRING_FIELD_TYPE };
        private readonly string[] FIELD_TYPES = { STRING_FIELD_TYPE, BOOLEAN_FIELD_TYPE, CURRENCY_FIELD_TYPE, DATE_FIELD_TYPE, DECIMAL_FIELD_TYPE, GUID_FIELD_TYPE };

        /// <summary>
        /// Set once in the constructor and used on each upload to build a fresh API client from
        /// that call's connection settings and authorisation.
        /// </summary>
        private Connector _connector;

        internal InvoiceHeaderUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Only the unit decimal places setting is registered here; UploadDocumentAsync reads it
        /// back with UnitDecimalPlaces.GetValue and passes it to UploadInvoiceAsync.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            UnitDecimalPlaces.AddSetting(setting_definitions);
            return true;
        }

        /// <summary>
        /// Walks the built-in fields once and assigns each recognised non-empty value, so anything
        /// absent keeps the defaults set below. For example, a set holding only a Contact ID yields
        /// a DRAFT ACCPAY invoice with inclusive amounts and one line item that has no amount.
        /// </summary>
        private static Invoice ParseInvoiceFields(IContext context, IFieldSet field_set)
        {
            context.Logger.LogInformation("Parsing header fields");

            // These defaults apply only when the matching field is missing or empty; Invoice Type,
            // Status Code and Is Tax Inclusive overwrite them.
            var invoice = new Invoice
            {
                LineAmountTypes = LineAmountTypes.Inclusive, // Default to inclusive
                Type = Invoice.TypeEnum.ACCPAY, // Default to Accounts Payable (Bill)
                Status = Invoice.StatusEnum.DRAFT, // Default to draft invoice
            };

            // Create a line item
            var lineItem = new LineItem();
            // Exactly one line item is created, and every line-level field (Description, Total,
            // Tax Amount, Tax Rate, Account Code) writes to it, so an upload never produces more
            // than one line.
            invoice.LineItems = new List<LineItem> { lineItem };


            foreach (var field in field_set.BuiltinFields)
            {
                // Skipping null or empty values leaves the default or earlier value in place and
                // keeps blank fields away from the converters below.
                if (string.IsNullOrEmpty(field.Value))
                {
                    continue;
                }

                // A name that matches no case is ignored; if a name appears twice, the later value
                // overwrites the earlier one.
                switch (field.Name)
                {
                    case HeaderFields.Description:
                        lineItem.Description = field.Value;
                        break;

                    // Total becomes the single line's amount, not a separate invoice-level figure.
                    case HeaderFields.Total:
                        lineItem.LineAmount = StringConverter.ConvertToCurrency(field.Value);
                        break;

                    case HeaderFields.InvoiceType:
                        invoice.Type = InvoiceTypeNames.ToEnum(field.Value);
                        break;

                    case HeaderFields.StatusCode:
                        invoice.Status = InvoiceStatusNames.ToEnum(field.Value);
                        break;

                    // The contact is referenced only by its ID; no other contact details are sent.
                    case HeaderFields.ContactId:
                        invoice.Contact = new Contact
                        {
                            ContactID = StringConverter.ConvertToGuid(field.Value),
                        };
                        break;

                    case HeaderFields.CurrencyCode:
                        // Enum.Parse here is case-sensitive and throws on a name that is not a
                        // CurrencyCode member. The exception is caught in UploadDocumentAsync and
                        // returned as ValidationFailed with its message.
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
                        // A true value gives Inclusive and a false value gives Exclusive; only an
                        // empty field keeps the Inclusive default.
                        invoice.LineAmountTypes = StringConverter.ConvertToBoolean(field.Value) ? LineAmountTypes.Inclusive : LineAmountTypes.Exclusive;
                        break;

                    // Line Items
                    case HeaderFields.TaxAmount:
                        lineItem.TaxAmount = StringConverter.ConvertToCurrency(field.Value);
                        break;

                    case HeaderFields.TaxRate:
                        // The value is stored as the line's TaxType, the same property that
                        // LookupTaxRates uses as its ID, so the default tax-rate lookup output
                        // fits here directly.
                        lineItem.TaxType = field.Value;
                        break;

                    case HeaderFields.AccountCode:
                        lineItem.AccountCode = field.Value;
                        break;
                }
            }

            return invoice;
        }

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // With arbitrary names disabled, the fields below are the names offered, and they are
            // also the only names ParseInvoiceFields acts on.
            upload_field_set.AllowArbitraryFieldNameEntry = false;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            // Only Invoice Type and Status Code carry a default value and the true flag. Status
            // Code's published default "SUBMITTED" differs from the DRAFT fallback in
            // ParseInvoiceFields, which applies only when the field arrives empty.
            upload_field_set.AddField(HeaderFields.InvoiceType, "ACCPAY", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.RequiredWhenAdded);
            upload_field_set.AddField(HeaderFields.StatusCode, "SUBMITTED", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.RequiredWhenAdded);
            // Contact ID is, with the two fields above, the only one marked RequiredWhenAdded;
            // every field after it is NeverRequired.
            upload_field_set.AddField(HeaderFields.ContactId, "", false, GUID_FIELD_TYPES, GUID_FIELD_TYPE, 0, 38, ValueRequiredTypes.RequiredWhenAdded);
            upload_field_set.AddField(HeaderFields.CurrencyCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.CurrencyRate, "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.InvoiceNumber, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.Reference, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.InvoiceDate, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.DueDate, "", false, DATE_FIELD_TYPES, DATE_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.IsTaxInclusive, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.TaxRate, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.AccountCode, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.Description, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.Total, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);
            upload_field_set.AddField(HeaderFields.TaxAmount, "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0, ValueRequiredTypes.NeverRequired);

            return Task.FromResult(new ActionResult(StatusCodes.Success, null));
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // No custom fields are offered: success is returned without touching custom_fields.
            return Task.FromResult(new ActionResult(StatusCodes.Success, null));
        }

        /// <summary>
        /// The steps run in a fixed order: client, settings, field parsing, invoice creation, then
        /// attachment. If the attachment fails, ValidationFailed is returned but the invoice
        /// created just before is left in place.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, UploadFileInfo fileInfo, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                var (connection_status, client) = _connector.CreateApiClient(context, connection_settings, client_authorisation);
                // A failed connection result is returned unchanged, before any fields are parsed.
                if (connection_status.Status != StatusCodes.Success)
                    return connection_status;

                var unit_decimal_places = UnitDecimalPlaces.GetValue(upload_settings);
                var invoice = ParseInvoiceFields(context, upload_field_set);
                var invoice_result = await client.UploadInvoiceAsync(invoice, unit_decimal_places).ConfigureAwait(false);

                if (!invoice_result.Succeeded)
                    return new ActionResult(StatusCodes.ValidationFailed, invoice_result.ErrorMessage);

                // If the response's InvoiceID is null, .Value throws InvalidOperationException,
                // which the general catch turns into ValidationFailed.
                var invoiceId = invoice_result.Value.InvoiceID.Value;

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    // The whole file is buffered because the attachment call takes a byte array.
                    // Copying starts from the stream's current position, so a stream already read
                    // to its end gives an empty attachment.
                    await fileInfo.Stream.CopyToAsync(memoryStream);

                    byte[] fileContent = memoryStream.ToArray();

                    var attachment_result = await client.UploadInvoiceAttachmentAsync(invoiceId, fileInfo.Name, fileContent).ConfigureAwait(false);

                    if (!attachment_result.Succeeded)
                        return new ActionResult(StatusCodes.ValidationFailed, attachment_result.ErrorMessage);

                    return new ActionResult(StatusCodes.Success, null);
                }
            }
            catch (UnauthorisedException e)
            {
                // Authorisation failures are logged as warnings and reported as
                // InvalidAuthorisation so they can be told apart from other errors.
                context.Logger.LogWarning(e, e.ToString());
                return new ActionResult(StatusCodes.InvalidAuthorisation, e.Message);
            }
            catch (Exception e)
            {
                // Every other exception, including conversion errors from ParseInvoiceFields, is
                // logged as an error and reported as ValidationFailed with its message.
                context.Logger.LogError(e, e.ToString());
                return new ActionResult(StatusCodes.ValidationFailed, e.Message);
            }
        }
    }
}
