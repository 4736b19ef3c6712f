/*
 * Defines a selection-code search for the connector's search-handler contract.
 * AddSettingsDefinitions registers the settings under the constant keys, and
 * GetSearchParamsFromSettings later reads the same keys back into a SelectionCodeSearchOptions.
 * That options object then drives one of two paths. ExecuteSearchAsync maps it to a request and
 * returns the client's paged collection. ShowSearchWindow hands it to a presenter behind a modal
 * search view and returns Ok with the chosen item, or Cancel with none.
 */
#nullable enable

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.Service;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

class SearchSelectionCodes : ISearchHandler<SelectionCodeSearchOptions, ISelectionCodeDetail>
{
    /// <summary>
    /// Setting keys. Each is used once to register a setting and once to read it back, so both uses
    /// must name the same key.
    /// </summary>
    const string FILTER_EXPRESSION = "FilterExpression";
    const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";

    const string DESCRIPTION = "Description";
    const string SELECTION_CODE = "SelectionCode";
    const string SELECTION_TYPE = "SelectionType";
    const string SHORT_DESCRIPTION = "ShortDescription";
    const string STATUS_CODE = "StatusCode";
    /// <summary>
    /// A single mapper instance, created with the handler and reused for every search it runs.
    /// </summary>
    readonly SelectionCodeSearchMapper _selectionCodeSearchMapper = new SelectionCodeSearchMapper();

    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search");
        setting_definitions.AddCheckBoxSetting(USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW, "Use the Filter Expression in the Search Window", "Use the filter expression during searches with the search window", "true", "false");

        setting_definitions.AddTextSetting(DESCRIPTION, DESCRIPTION, "The Description to search.");
        setting_definitions.AddTextSetting(SELECTION_CODE, "Selection Code", "The Selection Code to search.");
        setting_definitions.AddTextSetting(SELECTION_TYPE, "Selection Type", "The Selection Type to search.");
        setting_definitions.AddTextSetting(SHORT_DESCRIPTION, "Short Description", "The Short Description to search.");
        setting_definitions.AddTextSetting(STATUS_CODE, "Status Code", "The Status Code to search.");
    }

    public string DefaultDisplayValueFormat => "{Description}";

    public SelectionCodeSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
    {
        // Each text setting goes through ReplacePlaceholders when the options are built, so
        // placeholders resolve against the context of this call. The checkbox is read through
        // Checked and is not substituted. Each assignment reads a separate key, so their order has
        // no effect.
        return new SelectionCodeSearchOptions
        {
            FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
            UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked,
            Description = context.ReplacePlaceholders(search_settings[DESCRIPTION].Value),
            SelectionType = context.ReplacePlaceholders(search_settings[SELECTION_TYPE].Value),
            ShortDescription = context.ReplacePlaceholders(search_settings[SHORT_DESCRIPTION].Value),
            StatusCode = context.ReplacePlaceholders(search_settings[STATUS_CODE].Value),
            SelectionCode = context.ReplacePlaceholders(search_settings[SELECTION_CODE].Value)
        };
    }

    public IApiCollection<ISelectionCodeDetail> ExecuteSearchAsync(IContext context, IFinancialsClient client, SelectionCodeSearchOptions search_params, int page_size, CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Selection Codes");

        // The search options are mapped to the client's request type before the call, with true
        // passed as the mapper's second argument.
        var selectioncodesearch = _selectionCodeSearchMapper.Map(search_params, true);
        // The caller's page size goes into the request options unchanged, so paging is set by the
        // caller and not by any setting.
        RequestOptions options = new RequestOptions(page_size);
        // The client's collection is returned directly; this method neither awaits nor enumerates
        // it.
        return client.SearchSelectionCodesAsync(selectioncodesearch, options, cancellation_token);
    }


    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, ISelectionCodeDetail) ISearchHandler<SelectionCodeSearchOptions, ISelectionCodeDetail>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, SelectionCodeSearchOptions search_params, List<ISelectionCodeDetail> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    /// <summary>
    /// Public form whose selected item is nullable. It is null whenever the dialog is not
    /// confirmed, and the explicit interface member above forwards here.
    /// </summary>
    public (ActionResult action_result, ISelectionCodeDetail? selected_item) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, SelectionCodeSearchOptions search_params, List<ISelectionCodeDetail>? initial_search_results)
    {
        SearchView view = new SearchView();

        SelectionCodeSearchPresenter presenter = new SelectionCodeSearchPresenter(
            context.Logger,
            client,
            display_fields,
            search_params,
            initial_search_results);

        // The presenter is attached before the dialog opens, and its SelectedItem is read only
        // after the dialog returns.
        presenter.AttachView(view);

        context.Logger.LogInformation("Showing Selection Codes Search");
        // Only a result of true counts as confirmation. False, or null if the dialog returns a
        // nullable value, falls through to Cancel.
        if (context.GetService<IWindowManager>().ShowDialog(view, form_position, context.OwnerWindowHandle) == true)
        {
            return (ActionResult.Ok, presenter.SelectedItem);
        }
        else
        {
            // Cancel always carries a null item, whatever the presenter currently holds.
            return (ActionResult.Cancel, null);
        }
    }
}
