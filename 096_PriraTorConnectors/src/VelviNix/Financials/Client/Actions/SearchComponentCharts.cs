/*
 * Registers component chart search settings, turns the saved values into search options, runs the
 * list search through the financials client and shows a modal search window for picking one chart.
 * GetSearchParamsFromSettings reads settings back by the same key constants that
 * AddSettingsDefinitions registers, so the two methods must stay in step. ExecuteSearchAsync maps
 * the options to API search fields with the mapper held by the instance. ShowSearchWindow pairs a
 * new view with a presenter and returns the presenter's selection on Ok, or null on Cancel.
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

internal class SearchComponentCharts : ISearchHandler<ComponentChartSearchOptions, IComponentChartDetails>
{
	/// <summary>
	/// Created once per handler and reused by every ExecuteSearchAsync call on this instance.
	/// </summary>
	private readonly ComponentChartSearchMapper _componentChartSearchMapper = new();

	/// <summary>
	/// Each key is used both to register a setting and to read it back. Renaming one changes both
	/// the registration and the lookup.
	/// </summary>
	private const string FILTER_EXPRESSION = "FilterExpression";
	private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
	private const string ACCOUNT = "Account";
	private const string ACCOUNT_NAME = "AccountName";
	private const string ACCOUNT_NAME2 = "AccountName2";
	private const string CHART_NAME = "ChartName";
	private const string DATA_ENTRY_STATUS_CODE = "DataEntryStatusCode";
	private const string SHORT_NAME = "ShortName";
	public void AddSettingsDefinitions(ISettings setting_definitions)
	{
		// The filter expression text is registered with no validation, so any text, including an
		// empty value, reaches GetSearchParamsFromSettings.
		setting_definitions.AddTextSetting(FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search", ConnectorTextBoxValidations.None);
		setting_definitions.AddCheckBoxSetting(USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW, "Use the Filter Expression in the Search Window", "Use the filter expression during searches with the search window");

		// The key string is also the label here, unlike the other text settings.
		setting_definitions.AddTextSetting(ACCOUNT, ACCOUNT, "The Account to search.");
		setting_definitions.AddTextSetting(ACCOUNT_NAME, "Account Name", "The Account Name to search.");
		setting_definitions.AddTextSetting(ACCOUNT_NAME2, "Account Name 2", "The Account Name 2 to search.");
		setting_definitions.AddTextSetting(CHART_NAME, "Chart Name", "The Chart Name to search.");
		setting_definitions.AddTextSetting(DATA_ENTRY_STATUS_CODE, "Data Entry Status Code", "The Data Entry Status Code to search for.");
		setting_definitions.AddTextSetting(SHORT_NAME, "Short Name", "The Short Name to search for.");
	}

	/// <summary>
	/// The name in braces matches the AccountName property that the search options carry.
	/// </summary>
	public string DefaultDisplayValueFormat => "{AccountName}";

	public ComponentChartSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
	{
		// Every text value goes through ReplacePlaceholders, so placeholders typed into a setting
		// are resolved against this context each time options are built. The checkbox is read
		// through Checked with no substitution.
		return new ComponentChartSearchOptions
		{
			FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
			UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked,
			Account = context.ReplacePlaceholders(search_settings[ACCOUNT].Value),
			AccountName = context.ReplacePlaceholders(search_settings[ACCOUNT_NAME].Value),
			AccountName2 = context.ReplacePlaceholders(search_settings[ACCOUNT_NAME2].Value),
			ChartName = context.ReplacePlaceholders(search_settings[CHART_NAME].Value),
			DataEntryStatusCode = context.ReplacePlaceholders(search_settings[DATA_ENTRY_STATUS_CODE].Value),
			ShortName = context.ReplacePlaceholders(search_settings[SHORT_NAME].Value),
		};
	}

    /// <summary>
    /// Nothing is awaited here. The method logs, maps the options, and passes the client's
    /// collection straight back, with page_size wrapped in RequestOptions and the cancellation
    /// token passed on unchanged.
    /// </summary>
    public IApiCollection<IComponentChartDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, ComponentChartSearchOptions search_params, int page_size, CancellationToken cancellation_token)
    {
		context.Logger.LogInformation("Searching Component Chart list");

		var componentChartSearchFields = _componentChartSearchMapper.Map(search_params);
        return client.SearchComponentChartListAsync(componentChartSearchFields, new RequestOptions(page_size), cancellation_token);
    }

	/// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
	(ActionResult, IComponentChartDetails) ISearchHandler<ComponentChartSearchOptions, IComponentChartDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
	    IEnumerable<string> display_fields, ComponentChartSearchOptions search_params, List<IComponentChartDetails> initial_search_results) =>
	    ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

	/// <summary>
	/// The explicit interface member forwards here. The localisation argument is accepted but not
	/// passed to the view or the presenter.
	/// </summary>
	public (ActionResult result, IComponentChartDetails selected) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, ComponentChartSearchOptions search_params, List<IComponentChartDetails> initial_search_results)
	{
		var search_view = new SearchView();
		// The presenter gets the logger, client, display fields, options and any initial results.
		// The selection comes from it, not from the view.
		var presenter = new ComponentChartSearchPresenter(context.Logger, client, display_fields, search_params, initial_search_results);
		// The presenter is attached before the dialog is shown, so it is wired to the view when
		// the window opens.
		presenter.AttachView(search_view);
		context.Logger.LogInformation("Showing Component Chart Search");
		// Only a true dialog result counts as Ok. Any other result goes to the Cancel branch. The
		// dialog is placed using form_position and owned by the context's owner window.
		if (context.GetService<IWindowManager>().ShowDialog(search_view, form_position, context.OwnerWindowHandle) == true)
		{
			// SelectedItem is read after the dialog has closed, so it reflects the user's final
			// choice.
			return (ActionResult.Ok, presenter.SelectedItem);
		}
		else
			return (ActionResult.Cancel, null);
	}
}
