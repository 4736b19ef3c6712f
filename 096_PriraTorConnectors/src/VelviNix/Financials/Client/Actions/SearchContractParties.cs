/*
 * Registers contract party search settings, builds search options from them, runs the party list
 * search through the financials client and opens a modal window for choosing one party. The key
 * constants are shared by registration and lookup, so the settings must be registered under the
 * names GetSearchParamsFromSettings reads. Text values pass through ReplacePlaceholders, and the
 * checkbox is read directly. ShowSearchWindow returns the presenter's selection on Ok, or null on
 * Cancel.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal class SearchContractParties : ISearchHandler<ContractPartySearchOptions, IContractPartyDetails>
{
	/// <summary>
	/// Held for the life of the handler and reused by each ExecuteSearchAsync call.
	/// </summary>
	private readonly ContractPartySearchMapper _searchMapper = new();

	/// <summary>
	/// Each key both names a setting when it is registered and finds it again when options are
	/// built.
	/// </summary>
	private const string FILTER_EXPRESSION = "FilterExpression";
	private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
	private const string CONTRACT_SYSTEM = "ContractSystem";
	private const string CONTRACT_NUMBER = "ContractNumber";
	public void AddSettingsDefinitions(ISettings setting_definitions)
	{
		// No validation is applied to the filter expression, so empty or free-form text is
		// accepted.
		setting_definitions.AddTextSetting(FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search", ConnectorTextBoxValidations.None);
		setting_definitions.AddCheckBoxSetting(USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW, "Use the Filter Expression in the Search Window", "Use the filter expression during searches with the search window");
		setting_definitions.AddTextSetting(CONTRACT_SYSTEM, "Contract System", "Search for an exact match of this Contract System, or leave blank to ignore.");
		setting_definitions.AddTextSetting(CONTRACT_NUMBER, "Contract Number", "Search for an exact match of this Contract Number, or leave blank to ignore.");
	}

	/// <summary>
	/// The name in braces is a party field rather than one of the registered search settings.
	/// </summary>
	public string DefaultDisplayValueFormat => "{Party}";

	public ContractPartySearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
	{
		// Text settings are resolved against the current context through ReplacePlaceholders. The
		// checkbox is taken from Checked without substitution.
		return new ContractPartySearchOptions
		{
			ContractNumber = context.ReplacePlaceholders(search_settings[CONTRACT_NUMBER].Value),
			ContractSystem = context.ReplacePlaceholders(search_settings[CONTRACT_SYSTEM].Value),
			FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
			UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked
		};
	}

	/// <summary>
	/// Returns the client's collection directly, without awaiting it. The page size goes in
	/// RequestOptions, and the cancellation token is passed through.
	/// </summary>
	public IApiCollection<IContractPartyDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, ContractPartySearchOptions search_params, int page_size, CancellationToken cancellation_token)
	{
		context.Logger.LogInformation("Searching Contract Party list");

		var searchFields = _searchMapper.Map(search_params);
		return client.SearchContractPartyListAsync(searchFields, new RequestOptions(page_size), cancellation_token);
	}

	/// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
	(ActionResult, IContractPartyDetails) ISearchHandler<ContractPartySearchOptions, IContractPartyDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
	    IEnumerable<string> display_fields, ContractPartySearchOptions search_params, List<IContractPartyDetails> initial_search_results) =>
	    ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

	/// <summary>
	/// The explicit interface member forwards here. The localisation parameter is not passed on.
	/// </summary>
	public (ActionResult result, IContractPartyDetails selected) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, ContractPartySearchOptions search_params, List<IContractPartyDetails> initial_search_results)
	{
		var search_view = new SearchView();
		var presenter = new ContractPartySearchPresenter(context.Logger, client, display_fields, search_params, initial_search_results);
		// The presenter is attached before the dialog is shown, so it handles the view from the
		// moment the window opens.
		presenter.AttachView(search_view);
		context.Logger.LogInformation("Showing Contract Party Search");
		// Only a true result gives Ok. Anything else returns Cancel with a null party. The dialog
		// uses form_position and the context's owner window.
		if (context.GetService<IWindowManager>().ShowDialog(search_view, form_position, context.OwnerWindowHandle) == true)
		{
			// SelectedItem is read after the modal dialog closes.
			return (ActionResult.Ok, presenter.SelectedItem);
		}
		else
			return (ActionResult.Cancel, null);
	}
}
