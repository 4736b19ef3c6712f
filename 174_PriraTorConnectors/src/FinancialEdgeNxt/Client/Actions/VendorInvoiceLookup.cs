/*
 * Fills a grid-view field from a synchronous call that blocks on the vendor's async API client.
 * GetFieldValues resolves placeholders in both id settings and then makes two kinds of request in
 * order: the vendor, to learn its name, then every invoice page filtered by that name and number.
 * It narrows the results by exact vendor id and number, and formats each remaining invoice twice,
 * once per format setting. Errors are logged and returned as an ActionResult, with a 401 mapped to
 * AccessDenied.
 */
using System.Text.RegularExpressions;
using Blackbaud.SkyApi;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    /// <summary>
    /// Missing from the shipped part (the connector registers it): looks up a vendor's invoice by its number, as the
    /// upload's duplicate check does: the vendor is read for its name, the invoices are listed by that name and number,
    /// and those of this vendor with exactly that number are returned in the value formats.
    /// </summary>
    internal class VendorInvoiceLookup : IKfiBrowse, IActionProvider
    {
        /// <summary>
        /// These are the setting keys, declared in SettingDefinitions and read back by
        /// GetFieldValues and FieldReturnsHiddenData.
        /// </summary>
        private const string VENDOR_ID = "VendorId";
        private const string INVOICE_NUMBER = "InvoiceNumber";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

        private readonly Connector _connector;

        public VendorInvoiceLookup(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddTextSetting(VENDOR_ID, "Vendor Id", "Id of the vendor whose invoice is looked up");
            kfi_field_settings.AddTextSetting(INVOICE_NUMBER, "Invoice Number", "Number of the invoice to look up");
            // Each format is text with {Property} placeholders, filled from the matching
            // InvoiceSummary; by default the display shows the invoice number and the output is
            // the invoice id.
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{InvoiceNumber}\")", value: "{InvoiceNumber}");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{InvoiceId}\")", value: "{InvoiceId}");
            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // An empty output format reports no hidden data, although GetFieldValues still adds an
            // empty hidden value for each invoice.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.GridView;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                var vendor_id_string = context.ReplacePlaceholders(kfi_field_settings[VENDOR_ID].Value);
                var invoice_number = context.ReplacePlaceholders(kfi_field_settings[INVOICE_NUMBER].Value);
                // Placeholders are resolved before the check, so one that resolves to empty or
                // non-numeric text fails here. For example, a vendor id of "12a" or "" returns
                // Failure before any request is made.
                if (string.IsNullOrEmpty(vendor_id_string) || !int.TryParse(vendor_id_string, out var vendor_id) || string.IsNullOrEmpty(invoice_number))
                {
                    context.LogUserErrorMessage("A valid Vendor ID and an Invoice Number are required to lookup a vendor invoice");
                    return ActionResult.Failure;
                }

                using var client = _connector.CreateAccountsPayableClient(context, connection_settings);
                // Runs the async call on the thread pool and blocks until it finishes; GetResult
                // rethrows the call's own exception to the catches below.
                var vendor = Task.Run(() => client.GetVendorAsync(vendor_id)).GetAwaiter().GetResult();
                // The lambda fetches one page for the given offset and limit and hands back
                // page.Count and page.Value as a PageResult; each page request also blocks.
                var invoices = CollectionUtil.GetAll<InvoiceSummary>((offset, limit) =>
                {
                    var page = client.ListInvoicesAsync(offset: offset, limit: limit, vendorName: vendor.VendorName, invoiceNumber: invoice_number).GetAwaiter().GetResult();
                    return new PageResult<InvoiceSummary>(page.Count, page.Value);
                }).Where(invoice => invoice.VendorId == vendor_id && invoice.InvoiceNumber == invoice_number).ToList();
                context.Logger.LogInformation($"Lookup returned {invoices.Count} invoices");

                // The lists are cleared only after the lookup succeeds, so any earlier failure
                // leaves the caller's previous values in place. Afterwards the two lists stay
                // index-aligned, with one entry each per invoice.
                display_values.Clear();
                hidden_values.Clear();
                foreach (var invoice in invoices)
                {
                    display_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, invoice));
                    hidden_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value, invoice));
                }
                return ActionResult.Success;
            }
            catch (HttpClientException ex) when (ex.StatusCode == 401)
            {
                // A 401 from the API becomes AccessDenied, and its message is shown to the user.
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.AccessDenied;
            }
            catch (Exception ex)
            {
                // Any other exception is logged in full and its message is shown to the user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failure;
            }
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // The field is a grid view filled by GetFieldValues, and this browse entry point
            // always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Replaces each {Path} in the format with the value InstancePropertyReader reads from the
        /// invoice, with '/' passed as its separator. A null value or a read error gives an empty
        /// string, so "{InvoiceNumber} ({Missing})" becomes "INV-7 ()" for invoice INV-7. Empty
        /// braces "{}" do not match and stay as written.
        /// </summary>
        private static string ReplaceValueFormatPlaceholders(IContext context, string? value_format, object query_object) =>
            Regex.Replace(value_format ?? "", @"\{([^\}]+)\}", match =>
            {
                try
                {
                    return new InstancePropertyReader(match.Groups[1].Value, ['/'], false).ReadValue(query_object)?.ToString() ?? "";
                }
                catch (Exception ex)
                {
                    context.Logger.LogWarning(ex, ex.ToString());
                    return "";
                }
            }, RegexOptions.IgnoreCase);
    }
}
