/*
 * Runs the CI purchase order search, built on PurchaseOrderCISearchOptions and
 * IPurchaseOrderDetailsCI. It declares supplier, order number, status, location code and reference
 * settings and reads them back with placeholder replacement. It then either queries the client's
 * CI purchase order list or opens the search dialog with a CI presenter. One options object feeds
 * both ExecuteSearchAsync and ShowSearchWindow, and the optional endpoint suffix flows from the
 * settings into the request options. Unlike the plain purchase order search, it has no purchasing
 * system or user field settings.
 */
using System.Collections.Generic;
using System.Threading;

using Microsoft.Extensions.Logging;

using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using PriraTor.Connectors.VelviNix.Financials.Common;

using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal class SearchPurchaseOrdersCI : ISearchHandler<PurchaseOrderCISearchOptions, IPurchaseOrderDetailsCI>
{
    /// <summary>
    /// AddSettingsDefinitions registers these keys and GetSearchParamsFromSettings reads them back,
    /// so both sides must keep using the same strings.
    /// </summary>
    private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
    private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
    private const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
    private const string PURCHASE_ORDER_STATUS = "PurchaseOrderStatus";
    private const string LOCATION_CODE = "LocationCode";
    private const string REFERENCE1 = "Reference1";

    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // The empty default for the suffix means the query uses the default CI endpoint until a
        // user supplies a suffix.
        setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix", "Customise the suffix to be used to query Purchase Orders Ci API endpoint, or leave blank to use the default",
            ConnectorTextBoxValidations.None, string.Empty);
        setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number", "The supplier account number to search for.");
        setting_definitions.AddTextSetting(PURCHASE_ORDER_NUMBER, "Purchase Order Number", "The purchase order number to search for.");
        setting_definitions.AddTextSetting(PURCHASE_ORDER_STATUS, "Purchase Order Status", "The purchase order status to search for.");
        setting_definitions.AddTextSetting(LOCATION_CODE, "Purchase Order Location Code", "The purchase order location code to search for.");
        setting_definitions.AddTextSetting(REFERENCE1, "Reference 1", "Filter purchase orders on the Reference1 field.");
    }

    public string DefaultDisplayValueFormat => "{OrderNumber}";

    public PurchaseOrderCISearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
    {
        return new PurchaseOrderCISearchOptions
        {
            ApiEndpointSuffix = search_settings[API_ENDPOINT_SUFFIX].Value,
            SupplierAccountNumber = context.ReplacePlaceholders(search_settings[SUPPLIER_ACCOUNT_NUMBER].Value),
            PONumber = context.ReplacePlaceholders(search_settings[PURCHASE_ORDER_NUMBER].Value),
            POStatus = context.ReplacePlaceholders(search_settings[PURCHASE_ORDER_STATUS].Value),
            LocationCode = context.ReplacePlaceholders(search_settings[LOCATION_CODE].Value),
            Reference1 = context.ReplacePlaceholders(search_settings[REFERENCE1].Value)
        };
    }

    public IApiCollection<IPurchaseOrderDetailsCI> ExecuteSearchAsync(IContext context, IFinancialsClient client,
        PurchaseOrderCISearchOptions search_params, int page_size, CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching purchase orders list");
        // A new CI mapper is built per search and turns the options into a search element over
        // PurchaseOrderCISearchFields.
        var mapper = new PurchaseOrderCISearchMapper();
        ISearchElement<PurchaseOrderCISearchFields> search = mapper.Map(search_params);
        // With page_size 25 and suffix "alt", the request becomes RequestOptions(25) carrying
        // ApiEndpointSuffix "alt"; a null or empty suffix leaves the RequestOptions default
        // untouched.
        var region = new RequestOptions(page_size);
        if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
        {
            region.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
        }
        // The CI list call on the client is used here rather than the plain purchase order list,
        // with the same request options and cancellation token.
        return client.SearchPurchaseOrderListCIAsync(search, region, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IPurchaseOrderDetailsCI) ISearchHandler<PurchaseOrderCISearchOptions, IPurchaseOrderDetailsCI>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, PurchaseOrderCISearchOptions search_params, List<IPurchaseOrderDetailsCI> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    public (ActionResult Result, IPurchaseOrderDetailsCI Selected) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, PurchaseOrderCISearchOptions search_params, List<IPurchaseOrderDetailsCI> initial_search_results)
    {
        var view = new SearchView();
        // A fresh CI presenter gets the logger, client, display fields, criteria and initial
        // results, and AttachView connects it to the new view before the dialog opens.
        var presenter = new PurchaseOrderSearchCIPresenter(context.Logger, client, display_fields, search_params, initial_search_results);
        presenter.AttachView(view);
        context.Logger.LogInformation("Showing Purchase Order Search");
        // ShowDialog places the window from form_position and parents it to the context's owner
        // window handle.
        var result = context.GetService<PriraTor.Connectors.Sdk.UI.IWindowManager>().ShowDialog(view, form_position, context.OwnerWindowHandle);
        // Only true yields Success together with the presenter's SelectedItem; every other result
        // returns Failure and a null item.
        if(result == true)
        {
            return (ActionResult.Success, presenter.SelectedItem);
        }

        return (ActionResult.Failure, null);
    }
}
