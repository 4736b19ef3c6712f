/*
 * Handles client searches for SearchAction. It advertises one Clients search type whose fields
 * accept only Contains, and turns an incoming query into a SearchClientsRequest through
 * SearchAction.QueryConvert. It calls the search endpoint with that request, or the list endpoint
 * when no request is produced. Each returned client becomes a leaf node whose property keys match
 * the NodeProperties declared in the constructor.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class SearchClients : ISearchHandler
{
    public NodeProperty[] NodeProperties { get; }

    public SearchClients()
    {
        // These column keys match the Properties keys built in Search; keep both lists in step
        // when adding a field.
        NodeProperties =
        [
            new NodeProperty("Code", "Code"),
            new NodeProperty("Contact", "Contact"),
            new NodeProperty("Partner", "Partner"),
            new NodeProperty("ClientType", "Client Type"),
            new NodeProperty("Name", "Name"),
            new NodeProperty("Entity", "Entity"),
            new NodeProperty("NClient", "NClient"),
            new NodeProperty("ClientName", "Client Name")
        ];
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        // Because only Contains is offered, a query built from these fields gets the CONTAINS
        // method from QueryConvert.
        FilterOperators[] filter_operators = new FilterOperators[1] { FilterOperators.Contains };
        SearchType searchType = new SearchType("Clients", "Clients");
        List<SearchField> values = new List<SearchField>
        {
            new SearchField("ClientName", "Client Name", filter_operators),
            new SearchField("ClientType", "Client Type", filter_operators),
            new SearchField("Contact", "Contact", filter_operators),
            new SearchField("IndustryClassification", "Industry Classification", filter_operators)
        };
        searchType.Fields.AddRange(values);
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new SearchType[1] { searchType }));
    }

    /// <summary>
    /// Returns a tuple with exactly one side set: the nodes on success, or an error result on
    /// failure.
    /// </summary>
    public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token)
    {
        ClientResult<Models.PaginatedClientsList> result = null;

        // A null request means the query was not an And query; ListClientsAsync is then called
        // with that null request, so no filters are passed.
        SearchClientsRequest request = SearchAction.QueryConvert<SearchClientsRequest>(search_query);
        if (request != null)
        {
            result = await client.SearchClientsAsync(request).ConfigureAwait(continueOnCapturedContext: false);
        }
        else
        {
            result = await client.ListClientsAsync<SearchClientsRequest>(request).ConfigureAwait(continueOnCapturedContext: false);
        }

        // An unsuccessful result goes back as the error half of the tuple, with no nodes.
        if (!result.Success)
        {
            return (null, new SearchNodesResult(StatusCodes.Error, result.ErrorMessage));
        }

        // The projection is lazy, so nodes are built only when the caller enumerates them.
        IEnumerable<SearchNode> values = from af_client in result.Value.Items
                                         select new SearchNode
                                         {
                                             // A client without an NClient gets an empty id
                                             // instead of null; Name feeds both the node name and
                                             // the Name property.
                                             Id = af_client.NClient ?? "",
                                             IsContainer = false,
                                             Name = af_client.Name,
                                             HasChildren = false,
                                             Properties = new Dictionary<string, string>
                                             {
                                                 { "Code", af_client.Code },
                                                 { "Contact", af_client.Contact },
                                                 { "Partner", af_client.Partner },
                                                 { "ClientType", af_client.ClientType },
                                                 { "Name", af_client.Name },
                                                 { "Entity", af_client.Entity },
                                                 { "NClient", af_client.NClient },
                                                 { "ClientName", af_client.ClientName }
                                             }
                                         };

        return (values, null);
    }
}
