/*
 * Offers one search type for each ECM view listed in the action settings and runs index searches
 * through those types. The settings hold a comma-separated list of view names and a result cap.
 * GetSearchTypesAsync rejects an empty list before connecting. It then reads the server's views
 * once and checks every configured name against them, building each type with IndexSearchHelper
 * under the view's display name. SearchNodesAsync does not check the views again. It passes the
 * query straight to the helper with no excluded properties. Each method opens and disposes its own
 * pooled connection.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

internal class IndexSearchProvider(CmisConnector connector) : ISearch {
	/// <summary>
	/// These keys are shared by SettingDefinitions and LoadSettings, so a rename must change both
	/// uses.
	/// </summary>
	private const string SEARCH_VIEWS = "SearchViews";
	private const string MAX_RESULTS = "MaxResults";

	private readonly CmisConnector _connector = connector;

	public bool SettingDefinitions(IContext context, ISettings search_settings) {
		search_settings.AddTextSetting(SEARCH_VIEWS, "Search Views", "Comma delimited list of view ids to search.");
		search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Maximum size of search results", TextBoxValidations.Numbers, "200");
		return true;
	}

	private static IndexSearchProviderSettings LoadSettings(ISettings action_settings) {
		return new IndexSearchProviderSettings {
			SearchViews = action_settings[SEARCH_VIEWS].Value?.Split(",", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? [],
			MaxResults = action_settings[MAX_RESULTS].Value.ForceConvertToInteger(200)!
		};
	}

	public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token) {
		IPooledConnection? connection = null;
		try {
			var settings = LoadSettings(search_settings);

			// This check runs before connecting, so a misconfigured action fails without a round
			// trip to the server.
			if (!settings.SearchViews.Any()) {
				return new GetSearchTypesResult(StatusCodes.Error, "Search settings are not configured correctly. One or more search views are required.");
			}

			var status = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
			if (status.Code != StatusCodes.Ok) {
				context.Logger.LogWarning(status.Message);
				return new GetSearchTypesResult(status.Code, status.Message!);
			}

			var client = connection!.Instance;

			context.Logger.LogInformation("Getting views list");

			// The view list is fetched once and reused for every configured name in the loop
			// below.
			var view_list_result = client.GetViews(true);
			if (!view_list_result.Success) {
				return new GetSearchTypesResult(StatusCodes.Error, view_list_result.ErrorMessage);
			}

			// A null list is treated as empty, so every configured view then fails the existence
			// check.
			var views = view_list_result.Value ?? [];
			var search_types = new List<SearchType>();
			foreach (var view_id in settings.SearchViews) {
				// Ensure the view requested actually exists.

				var view_level_info = views.FirstOrDefault(view => view.ViewName.Equals(view_id));
				// The name match is exact and case-sensitive. The first missing view aborts the
				// whole call, and no partial list is returned.
				if (view_level_info == null) {
					context.Logger.LogWarning($"Could not find view '{view_id}'");
					return new GetSearchTypesResult(StatusCodes.Error, $"Could not find view '{view_id}'");
				}

				var helper = new IndexSearchHelper(context.Logger, client);

				// The view name and display name are passed in the same way DocumentSearchProvider
				// passes its document view name and "Documents" label.
				var search_type = helper.GetSearchType(view_id, view_level_info.DisplayName);

				search_types.Add(search_type);
			}

			// Search types come back in the order the views were configured.
			return new GetSearchTypesResult(StatusCodes.Ok, search_types);
		} catch (Exception e) {
			context.Logger.LogWarning(e, e.ToString());

			return new GetSearchTypesResult(StatusCodes.Error, e.Message);
		} finally {
			connection?.Dispose();
		}
	}

	public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string? parent_id, CancellationToken cancellation_token) {
		IPooledConnection? connection = null;
		try {
			var settings = LoadSettings(search_settings);

			var status = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
			if (status.Code != StatusCodes.Ok) {
				context.Logger.LogWarning(status.Message);
				return new SearchNodesResult(status.Code, status.Message!);
			}

			var client = connection!.Instance;

			var helper = new IndexSearchHelper(context.Logger, client);

			// The empty array excludes no properties, unlike DocumentSearchProvider, which drops
			// cmis:documentExtract.
			var results = helper.GetSearchResults(search_query, [], settings.MaxResults);
			// The tuple holds nodes first and properties second, and the constructor below takes
			// them in the reverse order.
			var (searchNodes, nodeProperties) = results;

			return new SearchNodesResult(StatusCodes.Ok, nodeProperties, searchNodes);
		} catch (Exception e) {
			context.Logger.LogWarning(e, e.ToString());

			return new SearchNodesResult(StatusCodes.Error, e.Message);
		} finally {
			connection?.Dispose();
		}
	}
}

/// <summary>
/// Holds the parsed action settings. LoadSettings always sets SearchViews to a non-null sequence,
/// possibly empty, and MaxResults falls back to 200.
/// </summary>
internal record IndexSearchProviderSettings {
	public IEnumerable<string> SearchViews { get; init; } = null!;
	public int MaxResults { get; init; }
}
