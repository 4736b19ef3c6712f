/*
 * Implements the contract schedule search with the same flow as the other search handlers. Keyed
 * settings are defined and then read back into a ContractScheduleSearchOptions, with text values
 * passed through placeholder replacement. The options are mapped to a search element and sent to
 * the client for a list search. Alternatively, they seed a presenter behind a modal search window
 * that returns the chosen schedule.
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
/// The type that provides the contract schedule search implementation.
/// </summary>
internal class SearchContractSchedules : ISearchHandler<ContractScheduleSearchOptions, IContractScheduleDetails>
{
    #region Constants

    /// <summary>
    /// The setting keys serve both definition and lookup. Only contract system and contract number
    /// are exposed as field filters here, next to the filter expression pair.
    /// </summary>
    private const string FILTER_EXPRESSION = "FilterExpression";
    private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
    private const string CONTRACT_SYSTEM = "ContractSystem";
    private const string CONTRACT_NUMBER = "ContractNumber";

    #endregion

    #region Fields

    /// <summary>
    /// The mapper is kept for the handler's lifetime and shared by all searches it runs.
    /// </summary>
    private readonly ContractScheduleSearchMapper _searchMapper = new();

    #endregion

    #region Public methods

    /// <inheritdoc />
    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // Defines the four settings that GetSearchParamsFromSettings reads by the same constants.
        setting_definitions.AddTextSetting(
            FILTER_EXPRESSION,
            "Filter Expression",
            "The filter expression to use for the search");

        // This flag is read back as a bool via Checked, not through placeholder replacement like
        // the text settings.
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
    }

    /// <inheritdoc />
    public string DefaultDisplayValueFormat => "{ContractSchedule}";

    /// <inheritdoc />
    public ContractScheduleSearchOptions GetSearchParamsFromSettings(
        IContext context,
        ISettings search_settings) =>
        new()
        {
            ContractNumber = context.ReplacePlaceholders(search_settings[CONTRACT_NUMBER].Value),
            ContractSystem = context.ReplacePlaceholders(search_settings[CONTRACT_SYSTEM].Value),
            FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
            UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked
        };

    /// <inheritdoc />
    public IApiCollection<IContractScheduleDetails> ExecuteSearchAsync(
        IContext context,
        IFinancialsClient client,
        ContractScheduleSearchOptions search_params,
        int page_size,
        CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Contract Schedule list");

        // Builds the typed search element from the options; the second argument is true, as in the
        // sibling handlers.
        ISearchElement<ContractScheduleSearchFields> search = _searchMapper.Map(search_params, true);
        // Page size is the only value placed in the request options.
        RequestOptions request_options = new(page_size);

        // Returns the client's collection directly without awaiting it, so the caller decides when
        // results are fetched.
        return client.SearchContractScheduleListAsync(search, request_options, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IContractScheduleDetails) ISearchHandler<ContractScheduleSearchOptions, IContractScheduleDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, ContractScheduleSearchOptions search_params, List<IContractScheduleDetails> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    /// <inheritdoc />
    public (ActionResult ActionResult, IContractScheduleDetails Result)
        ShowSearchWindow(
            IContext context,
            IFinancialsClient client,
            LocalisationHelper localisation,
            ISetting form_position,
            IEnumerable<string> display_fields,
            ContractScheduleSearchOptions search_params,
            List<IContractScheduleDetails> initial_search_results)
    {
        // A new view and presenter per window keep each search independent.
        SearchView view = new();

        ContractScheduleSearchPresenter presenter = new(
            context.Logger,
            client,
            display_fields,
            search_params,
            initial_search_results);

        // Must precede ShowDialog, because that call blocks until the user closes the window.
        presenter.AttachView(view);

        context.Logger.LogInformation("Showing Contract Schedule Search");

        // Opens the view modally, placed by the form_position setting and centred on the owner
        // handle from the context.
        bool? dialog_result = context.GetService<IWindowManager>()
            .ShowDialog(view, form_position, context.OwnerWindowHandle, WindowStartupLocation.CenterOwner);

        // A result of false or null both map to Cancel with no item; the selected item is taken
        // from the presenter only when the dialog returned true.
        return dialog_result == true
            ? (ActionResult.OK, presenter.SelectedItem)
            : (ActionResult.Cancel, null);
    }

    #endregion
}
