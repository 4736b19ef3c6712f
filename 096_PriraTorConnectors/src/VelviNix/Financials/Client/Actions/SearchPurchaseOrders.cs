/*
 * Runs the purchase order search. Settings are declared under the key constants and read back into
 * a PurchaseOrderSearchOptions, which is then used either to run a paged query against the client
 * or to open the shared search dialog with a purchase order presenter. The options object links
 * GetSearchParamsFromSettings to ExecuteSearchAsync and ShowSearchWindow. The optional API
 * endpoint suffix travels from the settings, through the options, into the RequestOptions of the
 * query. No state is kept between calls, because each search builds its own mapper.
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

internal class SearchPurchaseOrders : ISearchHandler<PurchaseOrderSearchOptions, IPurchaseOrderDetails>
{
    /// <summary>
    /// These are the setting keys shared by AddSettingsDefinitions and GetSearchParamsFromSettings;
    /// renaming a value changes the key both of them use, so settings stored under the old key stop
    /// being found.
    /// </summary>
    private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
    private const string PURCHASING_SYSTEM = "PurchasingSystem";
    private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
    private const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
    private const string PURCHASE_ORDER_STATUS = "PurchaseOrderStatus";
    private const string REFERENCE1 = "Reference1";
    private const string REFERENCE2 = "Reference2";
    private const string USER_FIELD1 = "UserField1";
    private const string USER_FIELD2 = "UserField2";
    private const string USER_FIELD3 = "UserField3";

    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // The suffix defaults to empty, and ExecuteSearchAsync treats an empty suffix as "leave
        // RequestOptions untouched", so the client's usual endpoint is queried.
        setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix", "Customise the suffix to be used to query Purchase Orders API endpoint, or leave blank to use the default",
            ConnectorTextBoxValidations.None, string.Empty);
        // Purchasing System is the only setting here with a non-blank default, so a new search
        // definition starts with that register already filled in.
        setting_definitions.AddTextSetting(PURCHASING_SYSTEM, "Purchasing System", "The document register to search.", defaultValue: "CAUP");
        setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number", "The supplier account number to search for.");
        setting_definitions.AddTextSetting(PURCHASE_ORDER_NUMBER, "Purchase Order Number", "The purchase order number to search for.");
        setting_definitions.AddTextSetting(PURCHASE_ORDER_STATUS, "Purchase Order Status", "The purchase order status to search for.");
        setting_definitions.AddTextSetting(REFERENCE1, "Reference 1", "Filter purchase orders on the Reference1 field.");
        setting_definitions.AddTextSetting(REFERENCE2, "Reference 2", "Filter purchase orders on the Reference2 field.");
        // The user field settings pass validation None and an empty default explicitly, as the
        // suffix does, while the other text settings rely on the AddTextSetting defaults.
        setting_definitions.AddTextSetting(USER_FIELD1, "User Field 1", "Filter purchase orders on the UserField1 field.", ConnectorTextBoxValidations.None, string.Empty);
        setting_definitions.AddTextSetting(USER_FIELD2, "User Field 2", "Filter purchase orders on the UserField2 field.", ConnectorTextBoxValidations.None, string.Empty);
        setting_definitions.AddTextSetting(USER_FIELD3, "User Field 3", "Filter purchase orders on the UserField3 field.", ConnectorTextBoxValidations.None, string.Empty);
    }

    public string DefaultDisplayValueFormat => "{OrderNumber}";

    public PurchaseOrderSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
    {
        return new PurchaseOrderSearchOptions
        {
            ApiEndpointSuffix = search_settings[API_ENDPOINT_SUFFIX].Value,
            PurchasingSystem = context.ReplacePlaceholders(search_settings[PURCHASING_SYSTEM].Value),
            SupplierAccountNumber = context.ReplacePlaceholders(search_settings[SUPPLIER_ACCOUNT_NUMBER].Value),
            PONumber = context.ReplacePlaceholders(search_settings[PURCHASE_ORDER_NUMBER].Value),
            POStatus = context.ReplacePlaceholders(search_settings[PURCHASE_ORDER_STATUS].Value),
            Reference1 = context.ReplacePlaceholders(search_settings[REFERENCE1].Value),
            Reference2 = context.ReplacePlaceholders(search_settings[REFERENCE2].Value),
            UserField1 = context.ReplacePlaceholders(search_settings[USER_FIELD1].Value),
            UserField2 = context.ReplacePlaceholders(search_settings[USER_FIELD2].Value),
            UserField3 = context.ReplacePlaceholders(search_settings[USER_FIELD3].Value)
        };
    }

    public IApiCollection<IPurchaseOrderDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client,
        PurchaseOrderSearchOptions search_params, int page_size, CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching purchase orders list");
        // A new mapper is built for each search, so nothing carries over from one call to the
        // next.
        var mapper = new PurchaseOrderSearchMapper();
        ISearchElement<PurchaseOrderSearchFields> search = mapper.Map(search_params);
        // For example, page_size 50 with suffix "v2" gives RequestOptions(50) with
        // ApiEndpointSuffix "v2", while a null or empty suffix skips the assignment and keeps
        // whatever suffix RequestOptions starts with.
        var region = new RequestOptions(page_size);
        if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
        {
            region.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
        }
        // The client call receives the mapped criteria, the request options and the caller's
        // cancellation token, and its collection is returned unchanged.
        return client.SearchPurchaseOrderListAsync(search, region, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IPurchaseOrderDetails) ISearchHandler<PurchaseOrderSearchOptions, IPurchaseOrderDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, PurchaseOrderSearchOptions search_params, List<IPurchaseOrderDetails> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    public (ActionResult Result, IPurchaseOrderDetails Selected) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, PurchaseOrderSearchOptions search_params, List<IPurchaseOrderDetails> initial_search_results)
    {
        var view = new SearchView();
        // The view and presenter are created fresh for every dialog; the presenter receives the
        // same options that drive ExecuteSearchAsync, together with any results already found.
        var presenter = new PurchaseOrderSearchPresenter(context.Logger, client, display_fields, search_params, initial_search_results);
        presenter.AttachView(view);
        context.Logger.LogInformation("Showing Purchase Order Search");
        // The dialog is shown through the window manager service, positioned by form_position and
        // owned by the context's window handle.
        var result = context.GetService<PriraTor.Connectors.Sdk.UI.IWindowManager>().ShowDialog(view, form_position, context.OwnerWindowHandle);
        // Any result other than true, such as a closed or cancelled dialog, falls through to
        // Failure with no selection.
        if(result == true)
        {
            // The selection comes from the presenter's SelectedItem once the dialog has returned
            // true.
            return (ActionResult.Success, presenter.SelectedItem);
        }

        return (ActionResult.Failure, null);
    }
}
