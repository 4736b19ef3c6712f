/*
 * Implements the contract search on the same pattern as the schedule and schedule line handlers.
 * Settings for a filter expression, its search window flag, contract system, contract number and
 * status code are defined, then read back into a ContractSearchOptions. ExecuteSearchAsync maps
 * those options to a search element and returns the client's contract list. ShowSearchWindow lets
 * the user pick one contract in a modal window driven by a presenter.
 */
using System.Threading;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;

using Microsoft.Extensions.Logging;

using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

/// <summary>
/// The type that provides the contract search implementation.
/// </summary>
internal class SearchContracts : ISearchHandler<ContractSearchOptions, IContractDetails>
{
    #region Constants

    /// <summary>
    /// Keys shared between AddSettingsDefinitions and GetSearchParamsFromSettings; STATUS_CODE is
    /// the filter this handler adds beyond system and number.
    /// </summary>
    private const string FILTER_EXPRESSION = "FilterExpression";
    private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
    private const string CONTRACT_SYSTEM = "ContractSystem";
    private const string CONTRACT_NUMBER = "ContractNumber";
    private const string STATUS_CODE = "StatusCode";

    #endregion

    #region Fields

    /// <summary>
    /// One mapper per handler, reused across every contract search call.
    /// </summary>
    private readonly ContractSearchMapper _searchMapper = new();

    #endregion

    #region Public methods

    /// <inheritdoc />
    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // Each setting added here is later read by the same key, so a new filter needs a constant,
        // a definition and a lookup.
        setting_definitions.AddTextSetting(
            FILTER_EXPRESSION,
            "Filter Expression",
            "The filter expression to use for the search");

        // Read back through Checked, so this value skips placeholder replacement and arrives in
        // the options as a bool.
        setting_definitions.AddCheckBoxSetting(
            USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW,
            "Use the Filter Expression in the Search Window",
            "Use the filter expression during searches with the search window",
            "true",
            "false",
            false);

        setting_definitions.AddTextSetting(
            CONTRACT_SYSTEM,
            "Contract System",
            "Search for an exact match of this Contract System, or leave blank to ignore.");

        setting_definitions.AddTextSetting(
            CONTRACT_NUMBER,
            "Contract Number",
            "Search for an exact match of this Contract Number, or leave blank to ignore.");

        // Status code is a plain text setting, so like the other text filters it passes through
        // placeholder replacement when read.
        setting_definitions.AddTextSetting(
            STATUS_CODE,
            "Status Code",
            "Search for an exact match of this Status Code, or leave blank to ignore.");
    }

    /// <inheritdoc />
    public string DefaultDisplayValueFormat => "{ContractNumber}";

    /// <inheritdoc />
    public ContractSearchOptions GetSearchParamsFromSettings(
        IContext context,
        ISettings search_settings) =>
        new()
        {
            ContractNumber = context.ReplacePlaceholders(search_settings[CONTRACT_NUMBER].Value),
            ContractSystem = context.ReplacePlaceholders(search_settings[CONTRACT_SYSTEM].Value),
            FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
            StatusCode = context.ReplacePlaceholders(search_settings[STATUS_CODE].Value),
            UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked
        };

    /// <inheritdoc />
    public IApiCollection<IContractDetails> ExecuteSearchAsync(
        IContext context,
        IFinancialsClient client,
        ContractSearchOptions search_params,
        int page_size,
        CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Contract list");

        // Maps the options into the contract search element; the true argument matches the other
        // handlers.
        ISearchElement<ContractSearchFields> search = _searchMapper.Map(search_params, true);
        // The page size from the caller is the only request option set.
        RequestOptions request_options = new(page_size);

        // The returned collection comes straight from the client and is not awaited here.
        return client.SearchContractListAsync(search, request_options, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IContractDetails) ISearchHandler<ContractSearchOptions, IContractDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, ContractSearchOptions search_params, List<IContractDetails> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    /// <inheritdoc />
    public (ActionResult ActionResult, IContractDetails Result)
        ShowSearchWindow(
            IContext context,
            IFinancialsClient client,
            LocalisationHelper localisation,
            ISetting form_position,
            IEnumerable<string> display_fields,
            ContractSearchOptions search_params,
            List<IContractDetails> initial_search_results)
    {
        SearchView view = new();

        // The presenter receives the logger, client, display fields, options and initial results,
        // and exposes SelectedItem once the dialog ends.
        ContractSearchPresenter presenter = new(
            context.Logger,
            client,
            display_fields,
            search_params,
            initial_search_results);

        // The view must be attached before the blocking ShowDialog call below, or the presenter
        // would not be connected during the search.
        presenter.AttachView(view);

        context.Logger.LogInformation("Showing Contract Search");

        // The window manager comes from the context; the window opens centred on the owner, with
        // form_position supplying its placement.
        bool? dialog_result = context.GetService<IWindowManager>()
            .ShowDialog(view, form_position, context.OwnerWindowHandle, WindowStartupLocation.CenterOwner);

        // Example: a dialog result of true yields (OK, the presenter's selected contract), while
        // false or null yields (Cancel, null).
        return dialog_result == true
            ? (ActionResult.OK, presenter.SelectedItem)
            : (ActionResult.Cancel, null);
    }

    #endregion
}
