/*
 * Offers a single "Matters" search type and answers it by turning the query into a matters request
 * and calling the Affinity client. Each returned matter becomes a leaf SearchNode that carries ten
 * text properties. GetSearchTypesAsync builds the same fixed description on every call and does
 * not use its arguments. Search gives back either the nodes or an error result, never both, so a
 * caller checks which element of the pair is null.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

/// <summary>
/// Searches matter records (written for the build, as SearchClients: the connector registers it and no part held it);
/// offered fields are matched with Contains only.
/// </summary>
internal class SearchMatters : ISearchHandler
{
    /// <summary>
    /// These names are the keys Search puts into each node's Properties, so an entry added here
    /// also needs a matching key there.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } =
    [
        new NodeProperty("MatterId", "Matter Id"),
        new NodeProperty("ClientCode", "Client Code"),
        new NodeProperty("ClientName", "Client Name"),
        new NodeProperty("Description", "Description"),
        new NodeProperty("Partner", "Partner"),
        new NodeProperty("Author", "Author"),
        new NodeProperty("Type", "Type"),
        new NodeProperty("Branch", "Branch"),
        new NodeProperty("Department", "Department"),
        new NodeProperty("NMatter", "NMatter")
    ];

    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        // One operator array is shared by every field, so each field offers Contains and nothing
        // else.
        FilterOperators[] filter_operators = [FilterOperators.Contains];
        SearchType search_type = new SearchType("Matters", "Matters");
        // Only these five fields can be filtered on; Author, Type, Branch, Department and NMatter
        // appear on results but cannot be searched.
        search_type.Fields.AddRange(
        [
            new SearchField("Matter", "Matter", filter_operators),
            new SearchField("ClientCode", "Client Code", filter_operators),
            new SearchField("ClientName", "Client Name", filter_operators),
            new SearchField("Description", "Description", filter_operators),
            new SearchField("Partner", "Partner", filter_operators)
        ]);
        // Nothing here awaits, so the result is wrapped in an already-completed task.
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { search_type }));
    }

    public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token)
    {
        // A null request means the query was not an And: all matters are listed without filters.
        SearchMattersRequest request = SearchAction.QueryConvert<SearchMattersRequest>(search_query);
        // Both branches produce a ClientResult<PaginatedMattersList>, so the error check and the
        // mapping below serve a filtered search and a plain listing alike.
        ClientResult<PaginatedMattersList> result = request != null
            ? await client.SearchMattersAsync(request).ConfigureAwait(false)
            : await client.ListMattersAsync<SearchMattersRequest>(request).ConfigureAwait(false);

        // A failed call gives null nodes together with an Error status carrying the client's
        // message.
        if (!result.Success)
        {
            return (null, new SearchNodesResult(StatusCodes.Error, result.ErrorMessage));
        }

        // The query is deferred: nodes are built only when the caller enumerates them, and only
        // from the Items of the list that came back.
        IEnumerable<SearchNode> nodes = from matter in result.Value.Items
                                        select new SearchNode
                                        {
                                            // An absent MatterId becomes an empty Id, while the
                                            // same null is kept as is in the MatterId property
                                            // below.
                                            Id = matter.MatterId ?? "",
                                            IsContainer = false,
                                            Name = matter.Description,
                                            HasChildren = false,
                                            Properties = new Dictionary<string, string>
                                            {
                                                { "MatterId", matter.MatterId },
                                                { "ClientCode", matter.ClientCode },
                                                { "ClientName", matter.ClientName },
                                                { "Description", matter.Description },
                                                { "Partner", matter.Partner },
                                                { "Author", matter.Author },
                                                { "Type", matter.Type },
                                                { "Branch", matter.Branch },
                                                { "Department", matter.Department },
                                                { "NMatter", $"{matter.NMatter}" }
                                            }
                                        };

        // A null second element tells the caller the search succeeded.
        return (nodes, null);
    }
}
