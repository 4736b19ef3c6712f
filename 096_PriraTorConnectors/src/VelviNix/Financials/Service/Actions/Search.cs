/*
 * Runs a paged remote search for one record type and turns the results into search nodes with
 * display columns. The generic class owns the shared flow: client creation, settings, paging,
 * limits, error mapping and disposal. The injected ISearchHandler supplies the type-specific
 * parts: extra settings, search types, query conversion, request options, the remote call and node
 * building. SearchNodesAsync calls the handler in a fixed order: criteria and options first, then
 * the search, then column properties, then nodes page by page.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using PriraTor.Connectors.VelviNix.Financials.Common;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
	internal class Search<TSearchField, TSearchResult> : ISearch where TSearchField : struct
	{
		private const string DISPLAY_FIELDS = "DisplayFields";
		private const string RESULTS_LIMIT = "ResultsLimit";

		/// <summary>
		/// Splits the display field text on commas, absorbing spaces around each comma, so "Account
		/// , ChartName" gives "Account" and "ChartName". Spaces at the very start or end of the
		/// whole text are kept.
		/// </summary>
		private static readonly Regex DELIMITER_REGEX = new Regex("\\s*,\\s*");

		private readonly Connector _connector;
		private readonly ISearchHandler<TSearchField, TSearchResult> _searchHandler;

		public Search(Connector connector, ISearchHandler<TSearchField, TSearchResult> search_handler)
		{
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
			_searchHandler = search_handler ?? throw new ArgumentNullException(nameof(search_handler));
		}

		/// <summary>
		/// The handler's own settings are registered before the two shared ones.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			_searchHandler.AddSettingsDefinitions(setting_definitions);

			setting_definitions.AddTextSetting(DISPLAY_FIELDS, "Display Fields", "Display these fields as search results columns.", TextBoxValidations.None, "");
			// Unlike the user lookup, results here default to a limit of 200.
			setting_definitions.AddTextSetting(RESULTS_LIMIT, "Results Limit", "Specify the maximum number of results that search can return. Leave set to 0 for unlimited.", TextBoxValidations.Integer, "200");
			return true;
		}

		/// <summary>
		/// Empty pieces are dropped, so a blank setting yields an empty list, which
		/// SearchComponentCharts treats as all fields.
		/// </summary>
		private static SearchSettings LoadSettings(ISettings action_settings)
		{
			return new SearchSettings
			{
				DisplayFields = DELIMITER_REGEX.Split(action_settings[DISPLAY_FIELDS].Value).Where(x => !string.IsNullOrEmpty(x)).ToList(),
				ResultsLimit = action_settings[RESULTS_LIMIT].ValueAsInt32(0)
			};
		}

		/// <summary>
		/// Needs no client: the handler builds the search types using the connection's
		/// localisation.
		/// </summary>
		public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
		{
			var localisation = _connector.GetLocalisationHelper(connection_settings);
			return _searchHandler.GetSearchTypesAsync(context, localisation, cancellation_token);
		}

		public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
		{
			IFinancialsClient client = null;

			try
			{
				var connection_result = _connector.CreateClient(context, connection_settings, client_authorisation, out client);

				if (connection_result.Status != StatusCodes.OK)
				{
					return new SearchNodesResult(connection_result.Status, connection_result.Errors);
				}

				var settings = LoadSettings(search_settings);
				var localisation = _connector.GetLocalisationHelper(connection_settings);

				// Criteria and options are built before the inner try, so a conversion failure
				// falls to the outer catch.
				var search_expression = _searchHandler.LoadSearchParams(search_settings, localisation, search_query);
				var request_options = _searchHandler.LoadRequestOptions(search_settings);

				IApiCollection<TSearchResult> search_results;

				try
				{
					// The handler returns the collection, and its first page is awaited here
					// before TotalCount or Items are read.
					search_results = _searchHandler.ExecuteSearchAsync(context, client, search_expression, request_options);
					await search_results.GetFirstPageAsync(cancellation_token).ConfigureAwait(false);
					context.Logger.LogInformation($"{search_results.TotalCount} results found");
				}
				catch (Exception ex)
				{
					context.Logger.LogWarning(ex, ex.ToString());
					return new SearchNodesResult(StatusCodes.ConnectionError, ex.Message);
				}

				if (search_results.TotalCount == 0)
				{
					context.Logger.LogInformation("No items to return");
					return new SearchNodesResult(StatusCodes.OK, Enumerable.Empty<ISearchNode>());
				}

				var properties = _searchHandler.MakeSearchNodeProperties(settings.DisplayFields, localisation);
				// A positive limit caps the output; otherwise the reported TotalCount is the cap.
				var limit = settings.ResultsLimit > 0 ? settings.ResultsLimit : search_results.TotalCount;
				var nodes = new List<ISearchNode>();

				// Each pass converts the current page and adds nodes up to the cap. Example: with
				// a limit of 200, a TotalCount of 450 and pages of 100 items, page one adds 100. A
				// second page is fetched and adds 100, and the count reaches 200, so the loop
				// stops without fetching a third page.
				while (nodes.Count < limit)
				{
					var page_nodes = _searchHandler.MakeSearchNodes(search_results.Items, properties);

					foreach (var item in page_nodes)
					{
						if (nodes.Count >= limit)
						{
							break;
						}

						nodes.Add(item);
					}

					// The limit is checked first, so GetNextPageAsync is not called once the cap
					// is met. A false result means no more pages, which ends the loop.
					if (nodes.Count >= limit || !await search_results.GetNextPageAsync(cancellation_token).ConfigureAwait(false))
					{
						break;
					}
				}

				context.Logger.LogInformation("Returning {ItemCount} items", nodes.Count);
				return new SearchNodesResult(StatusCodes.OK, properties, nodes);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return new SearchNodesResult(StatusCodes.ConnectionError, ex.Message);
			}
			finally
			{
				(client as IDisposable)?.Dispose();
			}
		}
	}
}
