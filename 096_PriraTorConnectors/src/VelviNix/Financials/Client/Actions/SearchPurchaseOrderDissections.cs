/*
 * Connects the purchase order dissection search to the host's settings, the API client and the
 * search dialog. AddSettingsDefinitions registers the settings under the key constants, and
 * GetSearchParamsFromSettings reads those same keys back into a
 * PurchaseOrderDissectionSearchOptions. That options object drives both paths: ExecuteSearchAsync
 * maps it to a search element and queries the client for one page size, while ShowSearchWindow
 * hands it to a presenter as the dialog's starting criteria. The only state kept between calls is
 * the single mapper held in _searchMapper.
 */
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

using PriraTor.Connectors.Sdk.Client;

using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using PriraTor.Connectors.VelviNix.Financials.Common;
using System.Threading;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal sealed class SearchPurchaseOrderDissections : ISearchHandler<PurchaseOrderDissectionSearchOptions, IPurchaseOrderDissectionDetails>
{
    /// <summary>
    /// These strings are the setting keys that AddSettingsDefinitions registers and
    /// GetSearchParamsFromSettings looks up, so changing a value changes the key for both, and
    /// settings saved under the old key are no longer matched.
    /// </summary>
    private const string FILTER_EXPRESSION = "FilterExpression";
    private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
    private const string PURCHASE_SYSTEM = "PurchaseSystem";
    private const string ORDER_NUMBER = "OrderNumber";
    private const string ACCOUNT_NUMBER = "AccountNumber";
    private const string LEDGER_CODE = "LedgerCode";

    /// <summary>
    /// This one mapper is created with the handler and reused by every ExecuteSearchAsync call on
    /// this instance, whereas the purchase order handlers build a new mapper for each search.
    /// </summary>
    private readonly PurchaseOrderDissectionSearchMapper _searchMapper = new();

    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // The descriptions tell users that a blank value is ignored, but nothing in this class
        // checks for blanks, so that behaviour depends on how the options are mapped.
        setting_definitions.AddTextSetting(FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search");
        setting_definitions.AddCheckBoxSetting(USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW, "Use the Filter Expression in the Search Window",
            "Use the filter expression during searches with the search window");
        setting_definitions.AddTextSetting(PURCHASE_SYSTEM, "Purchase System", "Search for an exact match of this Purchase System, or leave blank to ignore.");
        setting_definitions.AddTextSetting(ORDER_NUMBER, "Order Number", "Search for an exact match of this Order Number, or leave blank to ignore.");
        setting_definitions.AddTextSetting(ACCOUNT_NUMBER, "Account Number", "Search for an exact match of this Account Number, or leave blank to ignore.");
        setting_definitions.AddTextSetting(LEDGER_CODE, "Ledger Code", "Search for an exact match of this Ledger Code, or leave blank to ignore.");
    }

    public string DefaultDisplayValueFormat => "{OrderNumber}";

    public PurchaseOrderDissectionSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
    {
        // Each text value goes through context.ReplacePlaceholders every time this runs, so
        // placeholders are resolved against the current context; the checkbox is read from Checked
        // and passed on unchanged.
        return new PurchaseOrderDissectionSearchOptions
        {
            AccountNumber = context.ReplacePlaceholders(search_settings[ACCOUNT_NUMBER].Value),
            LedgerCode = context.ReplacePlaceholders(search_settings[LEDGER_CODE].Value),
            OrderNumber = context.ReplacePlaceholders(search_settings[ORDER_NUMBER].Value),
            PurchaseSystem = context.ReplacePlaceholders(search_settings[PURCHASE_SYSTEM].Value),
            FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
            UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked
        };
    }

    public IApiCollection<IPurchaseOrderDissectionDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client,
        PurchaseOrderDissectionSearchOptions search_params, int page_size, CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Purchase Order Dissection list");
        // The constant true is passed to the mapper as a second argument; the purchase order
        // handlers call Map with the options alone.
        ISearchElement<PurchaseOrderDissectionSearchFields> search = _searchMapper.Map(search_params, true);
        // Only the page size is set here: this handler has no endpoint suffix setting, so the
        // RequestOptions defaults apply.
        var region = new RequestOptions(page_size);
        // The collection is returned straight from the client, with no filtering or paging added
        // here, and the cancellation token is passed through unchanged.
        return client.SearchPurchaseOrderDissectionListAsync(search, region, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IPurchaseOrderDissectionDetails) ISearchHandler<PurchaseOrderDissectionSearchOptions, IPurchaseOrderDissectionDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, PurchaseOrderDissectionSearchOptions search_params, List<IPurchaseOrderDissectionDetails> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    public (ActionResult Result, IPurchaseOrderDissectionDetails Selected) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, PurchaseOrderDissectionSearchOptions search_params, List<IPurchaseOrderDissectionDetails> initial_search_results)
    {
        // A new view and presenter are built on every call, and AttachView runs before ShowDialog,
        // so the presenter is already connected to the view when the dialog appears.
        var view = new SearchView();
        // The presenter receives the client, display fields, criteria and any initial results, and
        // it holds the item the user picks, not this method.
        var presenter = new PurchaseOrderDissectionSearchPresenter(context.Logger, client, display_fields, search_params, initial_search_results);
        presenter.AttachView(view);
        context.Logger.LogInformation("Showing Purchase Order Dissection Search");
        // The window manager is fetched from the context's services on each call, and the dialog
        // is placed using form_position and owned by the context's owner window.
        var result = context.GetService<PriraTor.Connectors.Sdk.UI.IWindowManager>().ShowDialog(view, form_position, context.OwnerWindowHandle);
        // Only a dialog result equal to true counts as success; false or any other value returns
        // Failure with a null item, so callers should check Result before using Selected.
        if(result == true)
        {
            // Selected is whatever the presenter holds as SelectedItem when the dialog closes.
            return (ActionResult.Success, presenter.SelectedItem);
        }

        return (ActionResult.Failure, null);
    }
}
