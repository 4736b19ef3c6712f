/*
 * Lets a validation step search purchase invoices through the financials client.
 * AddSettingsDefinitions registers seven text settings, and GetSearchParamsFromSettings reads each
 * one back by its constant key and resolves placeholders in every value. ExecuteSearchAsync then
 * maps the resulting PurchaseInvoiceSearchOptions into a search object and passes it to the client
 * with the page size. Unlike the purchase order and goods receipt handlers, this one has no
 * endpoint suffix setting, so the request keeps whatever suffix RequestOptions starts with.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    internal class ValidatePurchaseInvoice : IValidateHandler<Common.PurchaseInvoiceSearchOptions, IPurchaseInvoiceDetails>
    {
        private const string DOCUMENT_REGISTER = "DocumentRegister";
        private const string SUPPLIER_LEDGER_NAME = "SupplierLedgerName";
        private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
        private const string DOCUMENT_REFERENCE = "DocumentReference";
        private const string DOCUMENT_STATUS = "DocumentStatus";
        private const string DOCUMENT_DATE = "DocumentDate";
        private const string INVOICE_AMOUNT = "InvoiceAmount";
        public void AddSettingsDefinitions(PriraTor.Connectors.Sdk.Client.ISettings setting_definitions)
        {
            // Register and ledger get non-empty defaults, so these two filters carry a value
            // unless a user clears them; the account, reference and amount filters default to
            // empty.
            setting_definitions.AddTextSetting(DOCUMENT_REGISTER, "Document Register", "The document register to search.", Sdk.Client.ConnectorTextBoxValidations.None, "APINV");
            setting_definitions.AddTextSetting(SUPPLIER_LEDGER_NAME, "Supplier Ledger Name", "The supplier ledger name to search.", Sdk.Client.ConnectorTextBoxValidations.None, "CAUAP");
            setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number",
                "The supplier account number to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(DOCUMENT_REFERENCE, "Document Reference",
                "The document reference to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            // Status and date use the shorter overload, without the validation and default
            // arguments.
            setting_definitions.AddTextSetting(DOCUMENT_STATUS, "Document Status",
                "Search on the document status field for an exact match (e.g. Posted). Ignored when blank.");
            setting_definitions.AddTextSetting(DOCUMENT_DATE, "Document Date",
                "Search on the document date field for an exact match (e.g. 2023-02-27). Ignored when blank.");
            setting_definitions.AddTextSetting(INVOICE_AMOUNT, "Invoice Amount",
                "The Invoice Amount to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
        }
        /// <summary>
        /// Reads settings by the same constant keys used at registration; the values stay strings,
        /// with no parsing of the date or the amount.
        /// </summary>
        public Common.PurchaseInvoiceSearchOptions GetSearchParamsFromSettings(Sdk.Client.IContext context, Sdk.Client.ISettings validation_settings)
        {
            // Every value, defaults included, passes through ReplacePlaceholders, so a setting can
            // hold text that depends on the current context; the invoice amount setting is stored
            // in Amount.
            return new Common.PurchaseInvoiceSearchOptions
            {
                DocumentRegister = context.ReplacePlaceholders(validation_settings[DOCUMENT_REGISTER].Value),
                SupplierLedgerName = context.ReplacePlaceholders(validation_settings[SUPPLIER_LEDGER_NAME].Value),
                SupplierAccountNumber = context.ReplacePlaceholders(validation_settings[SUPPLIER_ACCOUNT_NUMBER].Value),
                DocumentReference = context.ReplacePlaceholders(validation_settings[DOCUMENT_REFERENCE].Value),
                DocumentStatus = context.ReplacePlaceholders(validation_settings[DOCUMENT_STATUS].Value),
                DocumentDate = context.ReplacePlaceholders(validation_settings[DOCUMENT_DATE].Value),
                Amount = context.ReplacePlaceholders(validation_settings[INVOICE_AMOUNT].Value)
            };
        }
        public IApiCollection<IPurchaseInvoiceDetails> ExecuteSearchAsync(Sdk.Client.IContext context, IFinancialsClient client, Common.PurchaseInvoiceSearchOptions search_params, int page_size)
        {
            context.Logger.LogInformation("Searching purchase invoices list");
            // The mapper turns the options into the search object that the client's invoice search
            // takes.
            var voucher_search = new Common.PurchaseInvoiceSearchMapper().Map(search_params);
            var request_options = new RequestOptions(page_size);
            // Returns the client's collection directly; CancellationToken.None means the search
            // cannot be cancelled through this handler.
            return client.SearchPurchaseInvoiceListAsync(voucher_search, request_options, CancellationToken.None);
        }
    }
}
