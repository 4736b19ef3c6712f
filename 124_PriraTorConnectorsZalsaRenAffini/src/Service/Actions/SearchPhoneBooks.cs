/*
 * Offers a single "Phone Books" search type and answers it by turning the query into a phone book
 * request for the Affinity client. Each returned entry becomes a leaf SearchNode named by its full
 * name, and it carries nine text properties. The search type is fixed and its arguments are not
 * used. Search gives back either the nodes or an error result, never both.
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
/// Searches phone book entries (written for the build, as SearchClients: the connector registers it and no part held
/// it); offered fields are matched with Contains only.
/// </summary>
internal class SearchPhoneBooks : ISearchHandler
{
    /// <summary>
    /// These names are the keys Search writes into each node's Properties and must stay matched
    /// with them.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } =
    [
        new NodeProperty("Code", "Code"),
        new NodeProperty("SearchKey", "Search Key"),
        new NodeProperty("FullName", "Full Name"),
        new NodeProperty("Address", "Address"),
        new NodeProperty("Suburb", "Suburb"),
        new NodeProperty("State", "State"),
        new NodeProperty("PostCode", "Post Code"),
        new NodeProperty("WorkPhone", "Work Phone"),
        new NodeProperty("NName", "NName")
    ];

    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        // Every field shares this array, so each one can only be matched with Contains.
        FilterOperators[] filter_operators = [FilterOperators.Contains];
        SearchType search_type = new SearchType("PhoneBooks", "Phone Books");
        // Address, State, WorkPhone and NName are shown on results but are not offered as search
        // fields.
        search_type.Fields.AddRange(
        [
            new SearchField("Code", "Code", filter_operators),
            new SearchField("SearchKey", "Search Key", filter_operators),
            new SearchField("FullName", "Full Name", filter_operators),
            new SearchField("Suburb", "Suburb", filter_operators),
            new SearchField("PostCode", "Post Code", filter_operators)
        ]);
        // The task is already complete when it is returned, because no call is awaited.
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { search_type }));
    }

    public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token)
    {
        // A null request means the query was not an And: all entries are listed without filters.
        SearchPhoneBooksRequest request = SearchAction.QueryConvert<SearchPhoneBooksRequest>(search_query);
        // Both branches return the same result type, so a filtered search and an unfiltered
        // listing share the handling below.
        ClientResult<PaginatedPhoneBooksList> result = request != null
            ? await client.SearchPhoneBooksAsync(request).ConfigureAwait(false)
            : await client.ListPhoneBooksAsync<SearchPhoneBooksRequest>(request).ConfigureAwait(false);

        // On failure no nodes are returned, only an Error status with the client's message.
        if (!result.Success)
        {
            return (null, new SearchNodesResult(StatusCodes.Error, result.ErrorMessage));
        }

        // Deferred LINQ: each node is created when the caller enumerates the sequence, from the
        // Items of the returned list.
        IEnumerable<SearchNode> nodes = from entry in result.Value.Items
                                        select new SearchNode
                                        {
                                            // The Id comes from NName through interpolation, so it
                                            // is never null; a null NName gives an empty Id.
                                            Id = $"{entry.NName}",
                                            IsContainer = false,
                                            Name = entry.FullName,
                                            HasChildren = false,
                                            Properties = new Dictionary<string, string>
                                            {
                                                { "Code", entry.Code },
                                                { "SearchKey", entry.SearchKey },
                                                { "FullName", entry.FullName },
                                                { "Address", entry.Address },
                                                { "Suburb", entry.Suburb },
                                                { "State", entry.State },
                                                { "PostCode", entry.PostCode },
                                                { "WorkPhone", entry.WorkPhone },
                                                { "NName", $"{entry.NName}" }
                                            }
                                        };

        // A null result object means success.
        return (nodes, null);
    }
}
