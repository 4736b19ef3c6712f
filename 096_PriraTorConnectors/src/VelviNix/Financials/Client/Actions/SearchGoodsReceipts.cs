/*
 * Implements the goods receipt search handler. It declares six text settings, turns their stored
 * values into a GoodsReceiptSearchOptions, runs a paged search through the financials client, and
 * can show a modal dialog where the user picks one result. GetSearchParamsFromSettings builds the
 * options object that ExecuteSearchAsync and ShowSearchWindow both take, so it has to run before
 * either of them. Placeholders are replaced in every value except the endpoint suffix. The total
 * receipt amount is the only value parsed, so a bad number fails before any request is sent.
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
using VelviNix.FinancialsApis.Search.SearchFields;
using System.Collections.Generic;
using System.Threading;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    /// <summary>
    /// Search Goods Receipts.
    /// </summary>
    internal class SearchGoodsReceipts : ISearchHandler<GoodsReceiptSearchOptions, IGoodsReceiptDetails>
    {
        /// <summary>
        /// Setting keys. Each key is used once to define a setting and again to read its value back
        /// in GetSearchParamsFromSettings, so both places must keep the same string.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
        private const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
        private const string PURCHASING_SYSTEM = "PurchasingSystem";
        private const string TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT = "TotalReceiptIncludingBaseAmount";
        private const string REFERENCE1 = "Reference1";
        private const string REFERENCE2 = "Reference2";

        /// <inheritdoc/>
        public void AddSettingsDefinitions(Sdk.Client.ISettings setting_definitions)
        {
            // An empty suffix is the default. ExecuteSearchAsync checks for it and then leaves the
            // client's default endpoint in place.
            setting_definitions.AddTextSetting(
                API_ENDPOINT_SUFFIX,
                "API Endpoint Suffix",
                "Customise the suffix to be used to query Goods Receipts API endpoint, or leave blank to use the default",
                Sdk.Client.ConnectorTextBoxValidations.None,
                string.Empty);
            setting_definitions.AddTextSetting(
                PURCHASE_ORDER_NUMBER,
                "Purchase Order Number",
                "The purchase order number to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            setting_definitions.AddTextSetting(
                PURCHASING_SYSTEM,
                "Purchasing System",
                "The purchasing system to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            // The amount is entered as free text with no validation here. It is checked only when
            // GetSearchParamsFromSettings parses it, so a bad value is stored without complaint
            // and fails later.
            setting_definitions.AddTextSetting(
                TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT,
                "Total Receipt Amount (Including Base Amount)",
                "The purchase order total receipt amount to search for.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            setting_definitions.AddTextSetting(
                REFERENCE1,
                "Reference 1",
                "Filter purchase orders on the Reference1 field.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
            setting_definitions.AddTextSetting(
                REFERENCE2,
                "Reference 2",
                "Filter purchase orders on the Reference2 field.",
                Sdk.Client.ConnectorTextBoxValidations.None,
                "");
        }

        /// <inheritdoc/>
        public string DefaultDisplayValueFormat => "{PurchaseReceiptNumber}";

        /// <inheritdoc/>
        public GoodsReceiptSearchOptions GetSearchParamsFromSettings(Sdk.Client.IContext context, Sdk.Client.ISettings search_settings)
        {
            // Placeholders are replaced before parsing, so the setting may hold a placeholder that
            // resolves to a number. For example, a placeholder that resolves to "125.50" yields
            // 125.50m.
            var substituted_total_receipt_incl_base = context.ReplacePlaceholders(search_settings[TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT].Value);

            decimal? parsedTotalReceiptInclBase = null;
            // A null or empty result after substitution leaves the amount null rather than zero,
            // so no amount filter value is set.
            if (!string.IsNullOrEmpty(substituted_total_receipt_incl_base))
            {
                // This TryParse overload uses the current culture's number format, so which
                // decimal and group separators are accepted depends on the machine's culture
                // settings.
                if (decimal.TryParse(substituted_total_receipt_incl_base, out decimal parsed_decimal))
                {
                    parsedTotalReceiptInclBase = parsed_decimal;
                }
                else
                {
                    // Text that doesn't parse, such as "abc", throws instead of dropping the
                    // filter. The message quotes the substituted value, not the raw setting text.
                    throw new System.FormatException($"The value, '{substituted_total_receipt_incl_base}', for the Total Receipt Amount setting is not a valid decimal format");
                }
            }

            return new GoodsReceiptSearchOptions
            {
                ApiEndpointSuffix = search_settings[API_ENDPOINT_SUFFIX].Value,
                PurchaseOrderNumber = context.ReplacePlaceholders(search_settings[PURCHASE_ORDER_NUMBER].Value),
                PurchasingSystem = context.ReplacePlaceholders(search_settings[PURCHASING_SYSTEM].Value),
                TotalReceiptIncludingBaseAmount = parsedTotalReceiptInclBase,
                Reference1 = context.ReplacePlaceholders(search_settings[REFERENCE1].Value),
                Reference2 = context.ReplacePlaceholders(search_settings[REFERENCE2].Value),
            };
        }

        /// <inheritdoc/>
        public IApiCollection<IGoodsReceiptDetails> ExecuteSearchAsync(Sdk.Client.IContext context, IFinancialsClient client, GoodsReceiptSearchOptions search_params, int page_size, CancellationToken cancellation_token)
        {
            context.Logger.LogInformation("Searching goods receipts list");

            // The mapper converts the options into the search element that the client's search
            // call expects.
            var searchElement = new GoodsReceiptSearchMapper().Map(search_params);

            // The page size goes into the request options. The suffix overrides the default
            // endpoint only when it is non-empty.
            RequestOptions requestOptions = new RequestOptions(page_size);
            if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
            {
                requestOptions.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
            }

            // The client's collection is returned without being awaited or enumerated here.
            // Fetching results is left to the caller.
            return client.SearchGoodsReceiptListAsync(searchElement, requestOptions, cancellation_token);
        }

        /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
        (ActionResult, IGoodsReceiptDetails) ISearchHandler<GoodsReceiptSearchOptions, IGoodsReceiptDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
            IEnumerable<string> display_fields, GoodsReceiptSearchOptions search_params, List<IGoodsReceiptDetails> initial_search_results) =>
            ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

        /// <inheritdoc/>
        public (ActionResult Action, IGoodsReceiptDetails search_result_item) ShowSearchWindow(Sdk.Client.IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, GoodsReceiptSearchOptions search_params, List<IGoodsReceiptDetails> initial_search_results)
        {
            // A new view and presenter are created on each call. The presenter receives the
            // initial results, so the dialog can open already showing them.
            var view = new SearchView();
            var presenter = new GoodsReceiptSearchPresenter(context.Logger, client, display_fields, search_params, initial_search_results);

            // The presenter is attached before ShowDialog so it is connected to the view by the
            // time the dialog appears.
            presenter.AttachView(view);

            context.Logger.LogInformation("Showing Goods Receipt Search");
            // ShowDialog returns a nullable bool. GetValueOrDefault turns null into false, which
            // is handled the same way as a cancelled dialog.
            var result = context.GetService<Sdk.UI.IWindowManager>()
                                .ShowDialog(view, form_position, context.OwnerWindowHandle)
                                .GetValueOrDefault();

            // True gives Continue with the presenter's selected item. False or null gives Abort
            // with a null item.
            return result ? (ActionResult.Continue, presenter.SelectedItem) : (ActionResult.Abort, default);
        }
    }
}
