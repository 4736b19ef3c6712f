/*
 * Implements the purchase invoice search handler. It declares seven text settings, builds a
 * PurchaseInvoiceSearchOptions from them, runs a paged search through the client, and can show a
 * modal dialog for picking one invoice. Every setting value goes through placeholder replacement,
 * including the amount, status and date, which stay as text and are not parsed or checked here.
 * Only the document register and supplier ledger name have non-empty defaults. There is no
 * endpoint suffix setting, so searches always use the client's default endpoint.
 */
using PriraTor.Connectors.Sdk.Client;
using VelviNix.FinancialsApis;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using PriraTor.Connectors.VelviNix.Financials.Utilities;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    /// <summary>
    /// Search the purchase invoices.
    /// </summary>
    internal class SearchPurchaseInvoices : ISearchHandler<PurchaseInvoiceSearchOptions, IPurchaseInvoiceDetails>
    {
        /// <summary>
        /// Setting keys. The expression-bodied GetSearchParamsFromSettings reads each one back, so
        /// the definition and the read must use the same string.
        /// </summary>
        private const string DOCUMENT_REGISTER = "DocumentRegister";
        private const string SUPPLIER_LEDGER_NAME = "SupplierLedgerName";
        private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
        private const string DOCUMENT_REFERENCE = "DocumentReference";
        private const string DOCUMENT_STATUS = "DocumentStatus";
        private const string DOCUMENT_DATE = "DocumentDate";
        private const string INVOICE_AMOUNT = "InvoiceAmount";

        /// <inheritdoc/>
        public void AddSettingsDefinitions(Sdk.Client.ISettings setting_definitions)
        {
            // One of only two settings with a non-empty default, so a register value is present
            // unless a user clears it.
            setting_definitions.AddTextSetting(
                DOCUMENT_REGISTER,
                "Document Register",
                "The document register to search.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "APINV"); 
            // Also has a non-empty default. Like every value, it goes through placeholder
            // replacement when the options are built.
            setting_definitions.AddTextSetting(
                SUPPLIER_LEDGER_NAME,
                "Supplier Ledger Name",
                "The supplier ledger name to search.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "CAUAP"); 
            setting_definitions.AddTextSetting(
                SUPPLIER_ACCOUNT_NUMBER,
                "Supplier Account Number",
                "The supplier account number to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            setting_definitions.AddTextSetting(
                DOCUMENT_REFERENCE,
                "Document Reference",
                "The document reference to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            // Kept as text and passed through after placeholder replacement. Any exact-match
            // handling happens outside this class.
            setting_definitions.AddTextSetting(
                DOCUMENT_STATUS,
                "Document Status",
                "Search on the document status field for an exact match (e.g. Posted). Ignored when blank.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                string.Empty);
            // The date is not parsed here. Text such as "2023-02-27" reaches the options object
            // unchanged after placeholder replacement.
            setting_definitions.AddTextSetting(
                DOCUMENT_DATE,
                "Document Date",
                "Search on the document date field for an exact match (e.g. 2023-02-27). Ignored when blank.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                string.Empty);
            // Stored in the options' Amount property as text. Unlike the goods receipt amount, it
            // is never converted to a decimal, so no format exception can come from this handler.
            setting_definitions.AddTextSetting(
                INVOICE_AMOUNT,
                "Invoice Amount",
                "The Invoice Amount to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
        }

        /// <inheritdoc/>
        public string DefaultDisplayValueFormat => "{DocumentReferenceNumber}";

        /// <inheritdoc/>
        public PurchaseInvoiceSearchOptions GetSearchParamsFromSettings(Sdk.Client.IContext context, Sdk.Client.ISettings search_settings)
            => new() {
                DocumentRegister = context.ReplacePlaceholders(search_settings[DOCUMENT_REGISTER].Value),
                SupplierLedgerName = context.ReplacePlaceholders(search_settings[SUPPLIER_LEDGER_NAME].Value),
                SupplierAccountNumber = context.ReplacePlaceholders(search_settings[SUPPLIER_ACCOUNT_NUMBER].Value),
                DocumentReference = context.ReplacePlaceholders(search_settings[DOCUMENT_REFERENCE].Value),
                DocumentStatus = context.ReplacePlaceholders(search_settings[DOCUMENT_STATUS].Value),
                DocumentDate = context.ReplacePlaceholders(search_settings[DOCUMENT_DATE].Value),
                Amount = context.ReplacePlaceholders(search_settings[INVOICE_AMOUNT].Value)
            };

        /// <inheritdoc/>
        public IApiCollection<IPurchaseInvoiceDetails> ExecuteSearchAsync(Sdk.Client.IContext context, IFinancialsClient client, PurchaseInvoiceSearchOptions search_params, int page_size, CancellationToken cancellation_token)
        {
            context.Logger.LogInformation("Searching purchase invoices list");

            // The mapper converts the options into the search element for the invoice search call.
            var searchElement = new PurchaseInvoiceSearchMapper().Map(search_params);

            // Only the page size is set. With no suffix setting, the request always uses the
            // client's default endpoint.
            RequestOptions requestOptions = new RequestOptions(page_size);

            // The collection is returned without being awaited or enumerated. The caller drives
            // the fetching.
            return client.SearchPurchaseInvoiceListAsync(searchElement, requestOptions, cancellation_token);
        }

        /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
        (ActionResult, IPurchaseInvoiceDetails) ISearchHandler<PurchaseInvoiceSearchOptions, IPurchaseInvoiceDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
            IEnumerable<string> display_fields, PurchaseInvoiceSearchOptions search_params, List<IPurchaseInvoiceDetails> initial_search_results) =>
            ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

        /// <inheritdoc/>
        public (ActionResult Action, IPurchaseInvoiceDetails search_result_item) ShowSearchWindow(Sdk.Client.IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, PurchaseInvoiceSearchOptions search_params, List<IPurchaseInvoiceDetails> initial_search_results)
        {
            // A new view and presenter are created for each call. The presenter gets the initial
            // results so the dialog can open with them.
            var view = new SearchView();
            var presenter = new PurchaseInvoiceSearchPresenter(context.Logger, client, display_fields, search_params, initial_search_results);

            // Attaching before ShowDialog connects the presenter to the view before it is
            // displayed.
            presenter.AttachView(view);

            context.Logger.LogInformation("Showing Purchase Invoice Search");
            // ShowDialog returns a nullable bool. GetValueOrDefault turns null into false, the
            // same as a cancel.
            var result = context.GetService<Sdk.UI.IWindowManager>()
                                .ShowDialog(view, form_position, context.OwnerWindowHandle)
                                .GetValueOrDefault();

            // True gives Continue with the presenter's selected invoice. False or null gives Abort
            // with a null item.
            return result ? (ActionResult.Continue, presenter.SelectedItem) : (ActionResult.Abort, default);
        }
    }
}
