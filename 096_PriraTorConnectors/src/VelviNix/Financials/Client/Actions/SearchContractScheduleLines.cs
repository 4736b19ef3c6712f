/*
 * Implements the contract schedule line search: it declares the search settings, turns saved
 * settings into a ContractScheduleLineSearchOptions, runs an API search with a given page size,
 * and opens a modal search window. The constants are setting keys shared by AddSettingsDefinitions
 * and GetSearchParamsFromSettings, so a setting defined under a key is read back under the same
 * key. ExecuteSearchAsync passes the options through the mapper field to the client.
 * ShowSearchWindow instead hands the options and any initial results to a presenter attached to a
 * new view, and the explicit interface member forwards to it.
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
/// The type that provides the contract schedule line search implementation.
/// </summary>
internal class SearchContractScheduleLines : ISearchHandler<ContractScheduleLineSearchOptions, IContractScheduleLineDetails>
{
    #region Constants

    /// <summary>
    /// Each key is used twice: once in AddSettingsDefinitions and again in the indexer lookups of
    /// GetSearchParamsFromSettings. Keeping both on one constant means a changed string moves the
    /// definition and the lookup together.
    /// </summary>
    private const string FILTER_EXPRESSION = "FilterExpression";
    private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
    private const string CONTRACT_SYSTEM = "ContractSystem";
    private const string CONTRACT_NUMBER = "ContractNumber";
    private const string CONTRACT_SCHEDULE_NUMBER = "ContractScheduleNumber";
    private const string CONTRACT_SCHEDULE_LINE_NUMBER = "ContractScheduleLineNumber";
    private const string DESCRIPTION = "Description";
    private const string REFERENCE = "Reference";
    private const string STATUS = "Status";
    private const string INVOICE_AMOUNT_INCLUSIVE = "InvoiceAmountInclusive";

    #endregion

    #region Fields

    /// <summary>
    /// A single mapper per handler instance, reused by every ExecuteSearchAsync call to turn the
    /// options object into the client's search element.
    /// </summary>
    private readonly ContractScheduleLineSearchMapper _searchMapper = new();

    #endregion

    #region Public methods

    /// <inheritdoc />
    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        // Every key read in GetSearchParamsFromSettings is added here, so the definitions and the
        // lookups stay paired one for one.
        setting_definitions.AddTextSetting(
            FILTER_EXPRESSION,
            "Filter Expression",
            "The filter expression to use for the search");

        // Unlike the text settings, this one is read back through Checked rather than Value. The
        // flag therefore reaches the options as a bool and never goes through placeholder
        // replacement.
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

        setting_definitions.AddTextSetting(
            CONTRACT_SCHEDULE_NUMBER,
            "Contract Schedule Number",
            "Search for an exact match of this Contract Schedule Number, or leave blank to ignore.");

        setting_definitions.AddTextSetting(
            CONTRACT_SCHEDULE_LINE_NUMBER,
            "Contract Schedule Line Number",
            "Search for a specific Contract Schedule Line Number, or leave blank to ignore.");

        // DESCRIPTION serves as both key and display label, as do REFERENCE and STATUS below, so
        // editing the constant's value changes the label as well.
        setting_definitions.AddTextSetting(
            DESCRIPTION,
            DESCRIPTION,
            "Search for an exact match of this Description, or leave blank to ignore.");

        setting_definitions.AddTextSetting(
            REFERENCE,
            REFERENCE,
            "Search for an exact match of this Reference, or leave blank to ignore.");

        setting_definitions.AddTextSetting(
            STATUS,
            STATUS,
            "Search for an exact match of this Status, or leave blank to ignore.");

        setting_definitions.AddTextSetting(
            INVOICE_AMOUNT_INCLUSIVE,
            "Invoice Amount Inclusive",
            "Search for an exact match of the Invoice Amount Inclusive, or leave blank to ignore.");
    }

    /// <inheritdoc />
    public string DefaultDisplayValueFormat => "{ContractScheduleNumber}";

    /// <inheritdoc />
    public ContractScheduleLineSearchOptions GetSearchParamsFromSettings(
        IContext context,
        ISettings search_settings) =>
        new()
        {
            ContractNumber = context.ReplacePlaceholders(search_settings[CONTRACT_NUMBER].Value),
            ContractScheduleLineNumber = context.ReplacePlaceholders(search_settings[CONTRACT_SCHEDULE_LINE_NUMBER].Value),
            ContractScheduleNumber = context.ReplacePlaceholders(search_settings[CONTRACT_SCHEDULE_NUMBER].Value),
            ContractSystem = context.ReplacePlaceholders(search_settings[CONTRACT_SYSTEM].Value),
            Description = context.ReplacePlaceholders(search_settings[DESCRIPTION].Value),
            FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
            InvoiceAmountInclusive = context.ReplacePlaceholders(search_settings[INVOICE_AMOUNT_INCLUSIVE].Value),
            Reference = context.ReplacePlaceholders(search_settings[REFERENCE].Value),
            Status = context.ReplacePlaceholders(search_settings[STATUS].Value),
            UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked
        };

    /// <inheritdoc />
    public IApiCollection<IContractScheduleLineDetails> ExecuteSearchAsync(
        IContext context,
        IFinancialsClient client,
        ContractScheduleLineSearchOptions search_params,
        int page_size,
        CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Contract Schedule Line list");

        // Converts the options into the typed search element the client expects; the second
        // argument is true in each handler shown.
        ISearchElement<ContractScheduleLineSearchFields> search = _searchMapper.Map(search_params, true);
        // Only the page size is carried in the request options; the cancellation token goes to the
        // client call separately.
        RequestOptions request_options = new(page_size);

        // The client's collection is returned as is. This method neither awaits nor enumerates it,
        // so any request work happens in the client or when the caller consumes the collection.
        return client.SearchContractScheduleLineListAsync(search, request_options, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IContractScheduleLineDetails) ISearchHandler<ContractScheduleLineSearchOptions, IContractScheduleLineDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, ContractScheduleLineSearchOptions search_params, List<IContractScheduleLineDetails> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    /// <inheritdoc />
    public (ActionResult ActionResult, IContractScheduleLineDetails Result)
        ShowSearchWindow(
            IContext context,
            IFinancialsClient client,
            LocalisationHelper localisation,
            ISetting form_position,
            IEnumerable<string> display_fields,
            ContractScheduleLineSearchOptions search_params,
            List<IContractScheduleLineDetails> initial_search_results)
    {
        // A fresh view and presenter are built per call, so nothing carries over from one window
        // to the next.
        SearchView view = new();

        ContractScheduleLineSearchPresenter presenter = new(
            context.Logger,
            client,
            display_fields,
            search_params,
            initial_search_results);

        // Attaching must happen before ShowDialog, which blocks until the window closes; the
        // presenter has to be wired to the view before the user can act.
        presenter.AttachView(view);

        context.Logger.LogInformation("Showing Contract Schedule Line Search");

        // The window manager is looked up from the context on every call. The form_position
        // setting and the owner handle place the dialog, centred on the owner window.
        bool? dialog_result = context.GetService<IWindowManager>()
            .ShowDialog(view, form_position, context.OwnerWindowHandle, WindowStartupLocation.CenterOwner);

        // Only an explicit true counts as confirmation, and both false and null give (Cancel,
        // null). presenter.SelectedItem is read only on OK, after the dialog has closed.
        return dialog_result == true
            ? (ActionResult.OK, presenter.SelectedItem)
            : (ActionResult.Cancel, null);
    }

    #endregion
}
