/*
 * Service-side contract for search handlers. GetSearchTypesAsync yields a GetSearchTypesResult
 * from the context, connection settings, client authorisation and search settings. Search runs a
 * query through an AffinityClient and returns the found nodes together with a SearchNodesResult.
 * NodeProperties exposes the node properties as an array. Both async methods take a cancellation
 * token.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions
{
  internal interface ISearchHandler
  {
    Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token);

    Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token);
    
    NodeProperty[] NodeProperties { get; }
  }
}
