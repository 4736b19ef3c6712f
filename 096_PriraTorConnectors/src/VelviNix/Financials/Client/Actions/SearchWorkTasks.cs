/*
 * Exposes the work task search as a connector search handler. It declares five search settings and
 * turns their saved values into a WorkTaskSearchOptions. It then either runs a paged search
 * through the financials client or opens a modal search window. The same string constants name
 * each setting both when it is defined and when it is read back, so renaming a key in only one
 * place would make the two no longer match. ExecuteSearchAsync and ShowSearchWindow both take
 * options already built by GetSearchParamsFromSettings.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search.SearchFields;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal sealed class SearchWorkTasks
	: ISearchHandler<WorkTaskSearchOptions, IWorkTaskDetails>
{
	/// <summary>
	/// One mapper instance is kept per handler and reused for every call to ExecuteSearchAsync.
	/// </summary>
	private readonly WorkTaskSearchMapper _searchMapper = new WorkTaskSearchMapper();

	private const string FILTER_EXPRESSION = "FilterExpression";
	private const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
	private const string WORK_SYSTEM = "WorkSystem";
	private const string TASK_STATUS = "TaskStatus";
	private const string TASK_NUMBER = "TaskNumber";

	public void AddSettingsDefinitions(ISettings setting_definitions)
	{
		setting_definitions.AddTextSetting(
			FILTER_EXPRESSION,
			"Filter Expression",
			"The filter expression to use for the search",
			ConnectorTextBoxValidations.Disabled,
			"",
			null,
			null);

		setting_definitions.AddCheckBoxSetting(
			USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW,
			"Use the Filter Expression in the Search Window",
			"Use the filter expression during searches with the search window",
			"true",
			"false",
			false,
			null,
			null);

		setting_definitions.AddTextSetting(
			WORK_SYSTEM,
			"Work System",
			"Search for an exact match of this Work System, or leave blank to ignore.",
			ConnectorTextBoxValidations.Disabled,
			"",
			null,
			null);
		
		setting_definitions.AddTextSetting(
			TASK_STATUS,
			"Task Status",
			"Search for an exact match of this Task Status, or leave blank to ignore.",
			ConnectorTextBoxValidations.Disabled,
			"",
			null,
			null);
		
		setting_definitions.AddTextSetting(
			TASK_NUMBER,
			"Task Number",
			"Search for an exact match of this Task Number, or leave blank to ignore.",
			ConnectorTextBoxValidations.Disabled,
			"",
			null,
			null);
	}

	public string DefaultDisplayValueFormat => "{TaskNumber}";

	/// <summary>
	/// Each text setting goes through the context's placeholder replacement before it is stored, so
	/// a setting may hold placeholders that are resolved for the current context. The checkbox is
	/// read only as its Checked flag, with no replacement.
	/// </summary>
	public WorkTaskSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
	{
		return new WorkTaskSearchOptions
		{
			TaskNumber = 
				context.ReplacePlaceholders(
					search_settings[TASK_NUMBER].Value),
			TaskStatus = 
				context.ReplacePlaceholders(
					search_settings[TASK_STATUS].Value),
			WorkSystem =
				context.ReplacePlaceholders(
					search_settings[WORK_SYSTEM].Value),
			FilterExpression =
				context.ReplacePlaceholders(
					search_settings[FILTER_EXPRESSION].Value),
			UseFilterExpressionInSearchWindow =
				search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked,
		};
	}

	/// <summary>
	/// Despite its name this method is not async. It wraps page_size in RequestOptions and returns
	/// the collection from SearchTaskListAsync directly, leaving enumeration to whoever consumes
	/// it.
	/// </summary>
	public IApiCollection<IWorkTaskDetails> ExecuteSearchAsync(
		IContext context,
		IFinancialsClient client,
		WorkTaskSearchOptions search_params,
		int page_size,
		CancellationToken cancellation_token)
	{
		context.Logger.LogInformation("Searching Task list");

		var search_request =
			_searchMapper.Map(search_params, true);

		var request_options = new RequestOptions(page_size);

		return client
			.SearchTaskListAsync(
				search_request,
				request_options,
				cancellation_token);
	}

	public (ActionResult, IWorkTaskDetails?) ShowSearchWindow(
		IContext context,
		IFinancialsClient client,
		LocalisationHelper localisation,
		ISetting form_position,
		IEnumerable<string> display_fields,
		WorkTaskSearchOptions search_params,
		List<IWorkTaskDetails>? initial_search_results)
	{
		var view = new SearchView();

		var presenter = new WorkTaskSearchPresenter(
			context.Logger,
			client,
			display_fields,
			search_params,
			initial_search_results);

		presenter.AttachView(view);

		context.Logger.LogInformation("Showing Task Search");
		bool? show_result = context
			.GetService<IWindowManager>()
			.ShowDialog(
				view,
				form_position,
				context.OwnerWindowHandle);

		// ShowDialog returns a nullable bool and only an explicit true counts as acceptance. False
		// and null both fall through to Cancelled with no item.
		if (show_result == true)
		{
			return (ActionResult.Ok,
				presenter.SelectedItem);
		}

		return (ActionResult.Cancelled,
			null);
	}
}
