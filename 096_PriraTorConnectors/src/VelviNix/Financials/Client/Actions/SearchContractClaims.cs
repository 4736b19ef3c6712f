/*
 * Registers contract claim search settings, builds search options from them, runs the claim list
 * search through the financials client and shows a modal window for choosing one claim. The same
 * key constants serve both registration and lookup, so the two methods must stay in step. Text
 * values are resolved with ReplacePlaceholders, and the checkbox is read directly.
 * ShowSearchWindow builds a view and presenter and returns the presenter's selection on Ok, or
 * null on Cancel.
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

internal class SearchContractClaims : ISearchHandler<ContractClaimSearchOptions, IContractClaimDetails>
{
	/// <summary>
	/// A single mapper per handler instance, reused by each search.
	/// </summary>
	private readonly ContractClaimSearchMapper _searchMapper = new();

	/// <summary>
	/// These keys are shared by AddSettingsDefinitions and GetSearchParamsFromSettings. Renaming
	/// one changes both sides at once.
	/// </summary>
	private const string FILTER_EXPRESSION = "FilterExpression";
	private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
	private const string CONTRACT_SYSTEM = "ContractSystem";
	private const string CONTRACT_NUMBER = "ContractNumber";
	public void AddSettingsDefinitions(ISettings setting_definitions)
	{
		// The filter expression is registered with no validation, so any text, including an empty
		// value, is accepted.
		setting_definitions.AddTextSetting(FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search", ConnectorTextBoxValidations.None);
		setting_definitions.AddCheckBoxSetting(USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW, "Use the Filter Expression in the Search Window", "Use the filter expression during searches with the search window");
		setting_definitions.AddTextSetting(CONTRACT_SYSTEM, "Contract System", "Search for an exact match of this Contract System, or leave blank to ignore.");
		setting_definitions.AddTextSetting(CONTRACT_NUMBER, "Contract Number", "Search for an exact match of this Contract Number, or leave blank to ignore.");
	}

	/// <summary>
	/// The name in braces is a claim field. It is not one of the search settings registered above.
	/// </summary>
	public string DefaultDisplayValueFormat => "{ClaimNumber}";

	public ContractClaimSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
	{
		// Each text setting is passed through ReplacePlaceholders when the options are built. The
		// checkbox value is copied from Checked as it is.
		return new ContractClaimSearchOptions
		{
			ContractNumber = context.ReplacePlaceholders(search_settings[CONTRACT_NUMBER].Value),
			ContractSystem = context.ReplacePlaceholders(search_settings[CONTRACT_SYSTEM].Value),
			FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
			UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked
		};
	}

	/// <summary>
	/// The client's collection is returned without awaiting. page_size travels inside
	/// RequestOptions, and the token is passed on unchanged.
	/// </summary>
	public IApiCollection<IContractClaimDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, ContractClaimSearchOptions search_params, int page_size, CancellationToken cancellation_token)
	{
		context.Logger.LogInformation("Searching Contract Claim list");

		var searchFields = _searchMapper.Map(search_params);
		return client.SearchContractClaimListAsync(searchFields, new RequestOptions(page_size), cancellation_token);
	}

	/// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
	(ActionResult, IContractClaimDetails) ISearchHandler<ContractClaimSearchOptions, IContractClaimDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
	    IEnumerable<string> display_fields, ContractClaimSearchOptions search_params, List<IContractClaimDetails> initial_search_results) =>
	    ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

	/// <summary>
	/// The explicit interface member forwards here. The localisation argument is not used in this
	/// method.
	/// </summary>
	public (ActionResult result, IContractClaimDetails selected) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, ContractClaimSearchOptions search_params, List<IContractClaimDetails> initial_search_results)
	{
		var search_view = new SearchView();
		var presenter = new ContractClaimSearchPresenter(context.Logger, client, display_fields, search_params, initial_search_results);
		// The view is attached before ShowDialog, so the presenter is connected when the window
		// appears.
		presenter.AttachView(search_view);
		context.Logger.LogInformation("Showing Contract Claim Search");
		// Any dialog result other than true leads to Cancel with a null selection. The window is
		// positioned with form_position and owned by the context's owner window.
		if (context.GetService<IWindowManager>().ShowDialog(search_view, form_position, context.OwnerWindowHandle) == true)
		{
			// The selection is taken from the presenter once the modal dialog has returned.
			return (ActionResult.Ok, presenter.SelectedItem);
		}
		else
			return (ActionResult.Cancel, null);
	}
	

}
