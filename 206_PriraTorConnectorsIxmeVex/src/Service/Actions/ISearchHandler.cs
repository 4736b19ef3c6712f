/*
 * Service-side search contract: each handler exposes its node properties and reports the available
 * search types asynchronously for the given connection, authorisation and action settings. It also
 * runs a query, returning the found nodes and a SearchNodesResult together as a tuple.
 */
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.IxmeVex.Service.Actions;

internal interface ISearchHandler
{
    public NodeProperty[] NodeProperties { get; }

    Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings action_settings, CancellationToken cancellation_token);

    Task<(IEnumerable<SearchNode> search_nodes, SearchNodesResult search_results)> Search(SearchQuery search_query,
        SearchSettings search_settings, IxmeVexClient client);
}
