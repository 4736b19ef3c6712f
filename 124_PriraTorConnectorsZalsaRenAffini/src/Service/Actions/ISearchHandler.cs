/*
 * Contract for one searchable kind of entity: SearchAction hands both the search-type description
 * and the query itself to an implementation, and reports its NodeProperties with the nodes it
 * returns.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal interface ISearchHandler
{
	NodeProperty[] NodeProperties { get; }

	/// <summary>
	/// Returns nodes with a null result, or a non-null failure result that SearchAction returns
	/// unchanged.
	/// </summary>
	Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token);

	Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token);
}
