/*
 * Turns the fields captured from a scanned document into a Xero accounting invoice with one line
 * item, uploads that invoice, and then attaches the document file to the invoice that comes back.
 * GetBuiltinUploadFieldsAsync declares the fixed header fields and their types. Their names are
 * the HeaderFields constants that ParseInvoiceFields matches when it reads the values back.
 * UploadDocumentAsync drives the work: it gets a client from the connector, reads the
 * decimal-places setting that SettingDefinitions registered, builds the invoice, and tries the
 * attachment only after the invoice upload has succeeded. Failures along the way come back as an
 * ActionResult rather than an exception.
 */
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Xero.Library;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using DefaultUnitDecimalPlacesSetting = PriraTor.Connectors.Xero.Service.Installation.UnitDecimalPlaceSettings.UnitDecimalPlaces;

namespace PriraTor.Connectors.Xero.Service.Actions
{
    internal class InvoiceHeaderUploadProvider : IUpload
    {
        /// <summary>
        /// Connector that supplies the Xero API client for each upload; it is set once in the
        /// constructor.
        /// </summary>
        private Connector _connector;

        /// <summary>
        /// Names of the built-in fields. Each name is declared in GetBuiltinUploadFieldsAsync and
        /// matched in ParseInvoiceFields. A string switch compares ordinally, so if the case or
        /// spacing changes on one side only, that field is silently ignored.
        /// </summary>
        private static class HeaderFields
        {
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

        private static class HeaderPrefixes
        {
            /// <summary>
            /// Custom fields whose name starts with this text, in any letter case, become tracking
            /// categories, and the rest of the name is the category name.
            /// </summary>
            public const string TrackingCategory = "Tracking Category:";
        }

        /// <summary>
        /// Type names offered for fields. The single-element arrays below limit each built-in field
        /// to one type, while FIELD_TYPES offers all six.
        /// </summary>
        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private const string CURRENCY_FIELD_TYPE = "Currency";
        private const string DATE_FIELD_TYPE = "Date";
        private const string DECIMAL_FIELD_TYPE = "Decimal";
        private const string GUID_FIELD_TYPE = "Guid";
        private const string STRING_FIELD_TYPE = "String";

        private string[] BOOLEAN_FIELD_TYPES = new string[] { BOOLEAN_FIELD_TYPE };
        private string[] CURRENCY_FIELD_TYPES = new string[] { CURRENCY_FIELD_TYPE };
        private string[] DATE_FIELD_TYPES = new string[] { DATE_FIELD_TYPE };
        private string[] DECIMAL_FIELD_TYPES = new string[] { DECIMAL_FIELD_TYPE };
        private string[] GUID_FIELD_TYPES = new string[] { GUID_FIELD_TYPE };
        private string[] STRING_FIELD_TYPES = new string[] { STRING_FIELD_TYPE };
        private string[] FIELD_TYPES = new string[] { STRING_FIELD_TYPE, BOOLEAN_FIELD_TYPE, CURRENCY_FIELD_TYPE, DATE_FIELD_TYPE, DECIMAL_FIELD_TYPE, GUID_FIELD_TYPE };

        internal InvoiceHeaderUploadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the unit decimal places setting that UploadDocumentAsync reads back from the
        /// upload settings, and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            DefaultUnitDecimalPlacesSetting.AddSetting(setting_definitions);

            return true;
        }

        /// <summary>
        /// Builds the invoice in memory only. The defaults (an accounts-payable draft with
        /// tax-inclusive amounts) stay in place for any field that is missing or empty, and every
        /// line-level value lands on one shared line item.
        /// </summary>
        private static Invoice ParseInvoiceFields(IContext context, IFieldSet field_set)
        {
            context.Logger.LogInformation("Parsing header fields");

            // Build the invoice object
            Invoice invoice = new()
            {
                LineAmountTypes = LineAmountTypes.Inclusive,
                Type = Invoice.TypeEnum.ACCPAY,
                Status = Invoice.StatusEnum.DRAFT
            };

            // Build the scanned line item
            LineItem line_item = new();

            // So scanned data goes against _a_ line item
            invoice.LineItems = new List<LineItem>
            {
                line_item
            };

            // Parse the header fields
            foreach (ITargetField tf in field_set.BuiltinFields)
            {
                // Empty values are skipped so the defaults above survive. If two fields carry the
                // same name, the later one in the set overwrites the earlier one.
                if (!string.IsNullOrEmpty(tf.Value))
                {
                    // Names not listed in the cases below are ignored without a message.
                    switch (tf.Name)
                    {
                        case HeaderFields.Description:
                            line_item.Description = tf.Value;
                            break;
                        case HeaderFields.Total:
                            // Total goes onto the line item, not the invoice, because the scanned
                            // amount is booked as a single line.
                            line_item.LineAmount = StringConverter.ConvertToCurrency(tf.Value);
                            break;
                        case HeaderFields.InvoiceType:
                            invoice.Type = PriraTor.Connectors.Xero.Library.Model.InvoiceTypeNames.ToEnum(tf.Value);
                            break;
                        case HeaderFields.StatusCode:
                            invoice.Status = PriraTor.Connectors.Xero.Library.Model.InvoiceStatusNames.ToEnum(tf.Value);
                            break;
                        case HeaderFields.ContactId:
                            invoice.Contact = new Contact()
                            {
                                ContactID = StringConverter.ConvertToGuid(tf.Value),
                            };
                            break;
                        case HeaderFields.CurrencyCode:
                            // Enum.Parse is case-sensitive and throws ArgumentException for text
                            // that names no CurrencyCode member, which UploadDocumentAsync reports
                            // as an Error result. A purely numeric string is accepted as the
                            // underlying value.
                            invoice.CurrencyCode = (CurrencyCode)Enum.Parse(typeof(CurrencyCode), tf.Value);
                            break;
                        case HeaderFields.CurrencyRate:
                            invoice.CurrencyRate = StringConverter.ConvertToDecimal(tf.Value);
                            break;
                        case HeaderFields.InvoiceNumber:
                            invoice.InvoiceNumber = tf.Value;
                            break;
                        case HeaderFields.Reference:
                            invoice.Reference = tf.Value;
                            break;
                        case HeaderFields.InvoiceDate:
                            invoice.Date = StringConverter.ConvertToDate(tf.Value);
                            break;
                        case HeaderFields.DueDate:
                            invoice.DueDate = StringConverter.ConvertToDate(tf.Value);
                            break;
                        case HeaderFields.IsTaxInclusive:
                            // A true value keeps the Inclusive default, and false switches the
                            // line amounts to Exclusive. This case can therefore override the
                            // default set above in either direction.
                            invoice.LineAmountTypes = StringConverter.ConvertToBoolean(tf.Value)
                                ? LineAmountTypes.Inclusive
                                : LineAmountTypes.Exclusive;
                            break;
                        case HeaderFields.AccountCode:
                            line_item.AccountCode = tf.Value;
                            break;
                        case HeaderFields.TaxAmount:
                            line_item.TaxAmount = StringConverter.ConvertToCurrency(tf.Value);
                            break;
                        case HeaderFields.TaxRate:
                            // The Tax Rate field carries a tax type code, which is the value
                            // LookupTaxRates returns as its default output.
                            line_item.TaxType = tf.Value;
                            break;
                    }
                }
            }

            // Parse the tracking category fields
            foreach (ITargetField tf in field_set.CustomFields)
            {
                // Ignored custom fields are skipped, and the prefix test ignores case under the
                // current culture.
                if (!tf.IsIgnored && tf.Name.StartsWith(HeaderPrefixes.TrackingCategory, StringComparison.CurrentCultureIgnoreCase))
                {
                    // For example, a field named 'Tracking Category: Region' with value 'North'
                    // gives the category name 'Region' and the option 'North'.
                    string tracking_category_name = tf.Name.Substring(HeaderPrefixes.TrackingCategory.Length).Trim();

                    // A field named with only the prefix, such as 'Tracking Category:', leaves an
                    // empty name, so it is logged and skipped.
                    if (string.IsNullOrEmpty(tracking_category_name))
                    {
                        context.Logger.LogWarning("Tracking category name is missing. Field='{FieldName}'", tf.Name);
                    }
                    else
                    {
                        // Unlike the built-in loop, this one does not check the value for
                        // emptiness, so an empty option is passed through as given.
                        LineItemTracking tracking = new()
                        {
                            Name = tracking_category_name,
                            Option = tf.Value
                        };

                        context.Logger.LogInformation($"Adding tracking category '{tracking.Name}' option '{tracking.Option}'");

                        // Add the tracking category to the line item
                        line_item.Tracking ??= [];
                        // The list is created on first use, so Tracking stays null when no
                        // tracking field is present. Each matching field adds one entry, in field
                        // order.
                        line_item.Tracking.Add(tracking);
                    }
                }
            }

            return invoice;
        }

        /// <summary>
        /// Declares the upload field set. It does not use the connection, client or settings passed
        /// in, so the field list is the same for every call.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // This lets fields beyond the built-in list be named with any type. ParseInvoiceFields
            // acts only on those that carry the tracking-category prefix.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            // Make sure the header fields are configured to allow custom data.
            // At this stage of the service we do not know what Invoice Types will be used so
            // need to include all possibilities. This means that the minimum amount of fields
            // is required while also keeping the mantory fields marked as such.

            // Required fields
            upload_field_set.AddField(HeaderFields.InvoiceType,     "ACCPAY", true,  STRING_FIELD_TYPES,  STRING_FIELD_TYPE,   0, 0, ValueRequiredTypes.Required);
            // Invoice Type, Status Code and Contact ID are marked Required, and the first two come
            // with default text.
            upload_field_set.AddField(HeaderFields.StatusCode,        "SUBMITTED", true,  STRING_FIELD_TYPES,   STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
            upload_field_set.AddField(HeaderFields.ContactId,       "", false, GUID_FIELD_TYPES,    GUID_FIELD_TYPE,   0, 38, ValueRequiredTypes.Required);

            // The remaining header fields are optional. When one is left empty, ParseInvoiceFields
            // keeps its own default or leaves that invoice property unset.
            upload_field_set.AddField(HeaderFields.CurrencyCode,    "", false, STRING_FIELD_TYPES,  STRING_FIELD_TYPE,   0, 0);
            upload_field_set.AddField(HeaderFields.CurrencyRate,    "", false, DECIMAL_FIELD_TYPES, DECIMAL_FIELD_TYPE,  0, 0);
            upload_field_set.AddField(HeaderFields.InvoiceNumber,   "", false, STRING_FIELD_TYPES,  STRING_FIELD_TYPE,   0, 0);
            upload_field_set.AddField(HeaderFields.Reference,       "", false, STRING_FIELD_TYPES,  STRING_FIELD_TYPE,   0, 0);
            upload_field_set.AddField(HeaderFields.InvoiceDate,     "", false, DATE_FIELD_TYPES,    DATE_FIELD_TYPE,     0, 0);
            upload_field_set.AddField(HeaderFields.DueDate,         "", false, DATE_FIELD_TYPES,    DATE_FIELD_TYPE,     0, 0);
            upload_field_set.AddField(HeaderFields.IsTaxInclusive,  "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE,  0, 0);
            upload_field_set.AddField(HeaderFields.TaxRate,         "", false, STRING_FIELD_TYPES,  STRING_FIELD_TYPE,   0, 0);
            upload_field_set.AddField(HeaderFields.AccountCode,     "", false, STRING_FIELD_TYPES,  STRING_FIELD_TYPE,   0, 0);

            // Line item fields
            upload_field_set.AddField(HeaderFields.Description,     "", false, STRING_FIELD_TYPES,   STRING_FIELD_TYPE,   0, 0);
            // Description, Total and Tax Amount are placed by ParseInvoiceFields on the single
            // line item rather than on the invoice.
            upload_field_set.AddField(HeaderFields.Total,           "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0);
            upload_field_set.AddField(HeaderFields.TaxAmount,       "", false, CURRENCY_FIELD_TYPES, CURRENCY_FIELD_TYPE, 0, 0);

            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        /// <summary>
        /// No custom fields are generated; it reports success without reading or changing anything.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        /// <summary>
        /// Runs the upload in a fixed order: client, decimal places, invoice, attachment. It stops
        /// at the first failure.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                // Check that we have account authorisation available
                (ActionResult action_result, XeroClient client) = _connector.CreateApiClient(context, connection_settings, client_authorisation);

                // A failed client setup from the connector is returned unchanged, so its status
                // and errors reach the caller.
                if (action_result.Status != StatusCodes.Success)
                {
                    return action_result;
                }

                // Read from the setting registered in SettingDefinitions and handed to
                // UploadInvoiceAsync along with the invoice.
                int decimal_places = DefaultUnitDecimalPlacesSetting.GetValue(upload_settings);

                // Parse the Invoice fields from the document
                Invoice invoice = ParseInvoiceFields(context, upload_field_set);

                // Create the invoice
                ApiResult<Invoice> invoice_response = await client.UploadInvoiceAsync(invoice, decimal_places)
                                                                  .ConfigureAwait(continueOnCapturedContext: false);

                // An unsuccessful invoice call stops here, before any attachment is tried.
                if (!invoice_response.Succeeded)
                {
                    return new ActionResult(StatusCodes.Error, invoice_response.ErrorMessage);
                }

                // Upload the document and link it to the invoice
                ApiResult attachment_response = await client.UploadInvoiceAttachmentAsync(invoice_response.Value.InvoiceID.Value, document_path)
                                                            .ConfigureAwait(continueOnCapturedContext: false);

                // The invoice upload has already succeeded by this point, and nothing here undoes
                // it. An Error result from the attachment step can therefore leave an invoice
                // without its document.
                if (!attachment_response.Succeeded)
                {
                    return new ActionResult(StatusCodes.Error, attachment_response.ErrorMessage);
                }

                // All good
                return new ActionResult(StatusCodes.Success);
            }
            catch (UnauthorisedException exception)
            {
                // Authorisation problems raised during the calls map to Unauthorized, kept
                // separate from other errors so the caller can tell them apart.
                context.Logger.LogWarning(exception, exception.ToString());

                return new ActionResult(StatusCodes.Unauthorized, exception.Message);
            }
            catch (Exception exception)
            {
                // Every other exception, including conversion failures inside ParseInvoiceFields,
                // becomes an Error result carrying the exception message.
                context.Logger.LogError(exception, exception.ToString());

                return new ActionResult(StatusCodes.Error, exception.Message);
            }
        }
    }
}
