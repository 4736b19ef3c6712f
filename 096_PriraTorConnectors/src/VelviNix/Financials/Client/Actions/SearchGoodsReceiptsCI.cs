/*
 * Implements the CI variant of the goods receipt search handler. It declares five text settings,
 * builds a GoodsReceiptCISearchOptions from them, runs a paged search through the client's CI
 * search call, and can show a modal dialog for picking one result. The options built from settings
 * are the input to both the search and the dialog, so they must be built first. Unlike the non-CI
 * handler, the total receipt amount stays as substituted text and is never parsed, so no format
 * error is raised here.
 */
using PriraTor.Connectors.Sdk.Client;
using VelviNix.FinancialsApis;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using PriraTor.Connectors.VelviNix.Financials.Utilities;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis.Search;
using System.Collections.Generic;
using System.Threading;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    /// <summary>
    /// Search Goods Receipts C_I.
    /// </summary>
    internal class SearchGoodsReceiptsCI : ISearchHandler<GoodsReceiptCISearchOptions, IGoodsReceiptDetailsCI>
    {
        /// <summary>
        /// Setting keys, shared by the definitions and by GetSearchParamsFromSettings. Each string
        /// must match in both places.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
        private const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
        private const string LOCATION_CODE = "LocationCode";
        private const string TOTAL_RECEIPT_AMOUNT = "TotalReceiptAmount";
        private const string BACK_ORDER_NUMBER = "BackOrderNumber";

        /// <inheritdoc/>
        public void AddSettingsDefinitions(Sdk.Client.ISettings setting_definitions)
        {
            // An empty suffix is the default. ExecuteSearchAsync then keeps the client's default
            // endpoint. As an expression-bodied member, GetSearchParamsFromSettings reads this
            // value as typed and runs every other value through placeholder replacement.
            setting_definitions.AddTextSetting(
                API_ENDPOINT_SUFFIX,
                "API Endpoint Suffix",
                "Customise the suffix to be used to query Goods Receipts Ci API endpoint, or leave blank to use the default",
                Sdk.Client.ConnectorTextBoxValidations.None,
                string.Empty);
            setting_definitions.AddTextSetting(
                PURCHASE_ORDER_NUMBER,
                "Purchase Order Number",
                "The purchase order number to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            setting_definitions.AddTextSetting(
                LOCATION_CODE,
                "Purchase Order Location Code",
                "The purchase order location code to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            // Stored and passed on as text. Placeholder replacement happens in
            // GetSearchParamsFromSettings, and no numeric check is made in this handler.
            setting_definitions.AddTextSetting(
                TOTAL_RECEIPT_AMOUNT,
                "Total Receipt Amount",
                "The purchase order total receipt amount to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            setting_definitions.AddTextSetting(
                BACK_ORDER_NUMBER,
                "Back Order Number",
                "The purchase order back order number to search for",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
        }

        /// <inheritdoc/>
        public string DefaultDisplayValueFormat => "{PurchaseReceiptNumber}";

        /// <inheritdoc/>
        public GoodsReceiptCISearchOptions GetSearchParamsFromSettings(Sdk.Client.IContext context, Sdk.Client.ISettings search_settings) =>
            new()
            {
                ApiEndpointSuffix = search_settings[API_ENDPOINT_SUFFIX].Value,
                PurchaseOrderNumber = context.ReplacePlaceholders(search_settings[PURCHASE_ORDER_NUMBER].Value),
                LocationCode = context.ReplacePlaceholders(search_settings[LOCATION_CODE].Value),
                TotalReceiptAmount = context.ReplacePlaceholders(search_settings[TOTAL_RECEIPT_AMOUNT].Value),
                BackOrderNumber = context.ReplacePlaceholders(search_settings[BACK_ORDER_NUMBER].Value),
            };

        /// <inheritdoc/>
        public IApiCollection<IGoodsReceiptDetailsCI> ExecuteSearchAsync(Sdk.Client.IContext context, IFinancialsClient client, GoodsReceiptCISearchOptions search_params, int page_size, CancellationToken cancellation_token)
        {
            context.Logger.LogInformation("Searching goods receipts list");

            // The CI mapper turns the options into the search element for the CI search call.
            var searchElement = new GoodsReceiptCISearchMapper().Map(search_params);

            // The page size always goes into the request options. A non-empty suffix replaces the
            // default endpoint.
            RequestOptions requestOptions = new RequestOptions(page_size);
            if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
            {
                requestOptions.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
            }

            // Returns the client's collection without awaiting or enumerating it. The caller
            // drives the fetching.
            return client.SearchGoodsReceiptListCIAsync(searchElement, requestOptions, cancellation_token);
        }

        /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
        (ActionResult, IGoodsReceiptDetailsCI) ISearchHandler<GoodsReceiptCISearchOptions, IGoodsReceiptDetailsCI>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
            IEnumerable<string> display_fields, GoodsReceiptCISearchOptions search_params, List<IGoodsReceiptDetailsCI> initial_search_results) =>
            ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

        /// <inheritdoc/>
        public (ActionResult Action, IGoodsReceiptDetailsCI search_result_item) ShowSearchWindow(Sdk.Client.IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, GoodsReceiptCISearchOptions search_params, List<IGoodsReceiptDetailsCI> initial_search_results)
        {
            // A fresh view and the CI presenter are built for each call. The initial results are
            // handed to the presenter so the dialog can open with them.
            var view = new SearchView();
            var presenter = new GoodsReceiptSearchCIPresenter(context.Logger, client, display_fields, search_params, initial_search_results);

            // Attaching before ShowDialog connects the presenter before the dialog is displayed.
            presenter.AttachView(view);

            context.Logger.LogInformation("Showing Goods Receipt Search");
            // GetValueOrDefault maps a null dialog result to false, which is treated as a cancel.
            var result = context.GetService<Sdk.UI.IWindowManager>()
                                .ShowDialog(view, form_position, context.OwnerWindowHandle)
                                .GetValueOrDefault();

            // True gives Continue with the presenter's selected item. False or null gives Abort
            // with a null item.
            return result ? (ActionResult.Continue, presenter.SelectedItem) : (ActionResult.Abort, default);
        }
    }
}
