/*
 * Provides one fixed "Documents" search type over the client's document view and runs searches
 * against it. The number of results is capped by a setting. GetSearchTypesAsync and
 * SearchNodesAsync each open their own pooled connection through the connector and pass the work
 * to IndexSearchHelper. Each disposes the connection in finally. A failed connection returns its
 * status code and message, and an exception becomes an Error result carrying the exception
 * message.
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

internal class DocumentSearchProvider(CmisConnector connector) : ISearch {
	/// <summary>
	/// The same key registers the setting in SettingDefinitions and reads it in LoadSettings, so
	/// the two must stay in step.
	/// </summary>
	private const string MAX_RESULTS = "MaxResults";

	private readonly CmisConnector _connector = connector;

	public bool SettingDefinitions(IContext context, ISettings search_settings) {
		// The text box accepts only numbers and defaults to "200".
		search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Maximum size of search results", TextBoxValidations.Numbers, "200");
		return true;
	}

	private static SearchProviderSettings LoadSettings(ISettings action_settings) {
		return new SearchProviderSettings {
			MaxResults = action_settings[MAX_RESULTS].Value.ForceConvertToInteger(200)!
		};
	}

	public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token) {
		IPooledConnection? connection = null;
		try {
			var status = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
			if (status.Code != StatusCodes.Ok) {
				context.Logger.LogWarning(status.Message);
				return new GetSearchTypesResult(status.Code, status.Message!);
			}

			var client = connection!.Instance;

			var helper = new IndexSearchHelper(context.Logger, client);

			// The document view name is taken from the client and asserted non-null, and the type
			// is always labelled "Documents".
			var search_type = helper.GetSearchType(client.DocumentViewName!, "Documents");

			return new GetSearchTypesResult(StatusCodes.Ok, [search_type]);
		} catch (Exception e) {
			context.Logger.LogWarning(e, e.ToString());

			return new GetSearchTypesResult(StatusCodes.Error, e.Message);
		} finally {
			connection?.Dispose();
		}
	}

	/// <summary>
	/// These properties are left out of search results for this provider. IndexSearchProvider
	/// passes an empty list instead.
	/// </summary>
	private static readonly string[] EXCLUDE_PROPERTIES = ["cmis:documentExtract"];

	public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string? parent_id, CancellationToken cancellation_token) {
		IPooledConnection? connection = null;
		try {
			// Settings are read before any connection is opened. If reading fails, connection is
			// still null and finally has nothing to dispose.
			var settings = LoadSettings(search_settings);

			var status = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
			if (status.Code != StatusCodes.Ok) {
				context.Logger.LogWarning(status.Message);
				return new SearchNodesResult(status.Code, status.Message!);
			}

			var client = connection!.Instance;

			var helper = new IndexSearchHelper(context.Logger, client);

			var results = helper.GetSearchResults(search_query, EXCLUDE_PROPERTIES, settings.MaxResults);
			// Item1 holds the nodes and Item2 the properties, but the result constructor takes
			// properties first, so the order is swapped here.
			return new SearchNodesResult(StatusCodes.Ok, results.Item2, results.Item1);
		} catch (Exception e) {
			context.Logger.LogWarning(e, e.ToString());

			return new SearchNodesResult(StatusCodes.Error, e.Message);
		} finally {
			connection?.Dispose();
		}
	}

}
