/*
 * Offers accounts-payable memo types as a searchable node type, following the same pattern as the
 * invoice search. GetSearchTypesAsync publishes one "MemoType" search type with a field for each
 * entry in NODE_PROPERTIES. SearchNodesAsync sends the caller's OData query to the client and maps
 * each returned memo type to a leaf node keyed by its numeric type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.ObjectModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions;

internal class SearchMemoTypes : ISearchHandler
{
    /// <summary>
    /// The two keys here are the ones filled into each node's Properties in SearchNodesAsync, and
    /// this table is also returned as the property list for results.
    /// </summary>
    private static readonly Dictionary<string, NodeProperty> NODE_PROPERTIES = new()
    {
        {
            "Type",
            new NodeProperty("Type", "Type", NodePropertyTypes.Number)
        },
        {
            "Description",
            new NodeProperty("Description", "Description", NodePropertyTypes.Text)
        }
    };

    public Dictionary<string, NodeProperty> NodeProperties => NODE_PROPERTIES;

    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings search_settings,
        CancellationToken cancellation_token)
    {
        var search_type = new SearchType("MemoType", "Memo Type");

        // Type is a number property and Description a text property, so each field gets the
        // filters that SearchAction derives for its type.
        var fields = NODE_PROPERTIES.Values
            .Select(x => new SearchField(x.Id, x.DisplayName, SearchAction.GetFiltersFromType(x.Type)));
        search_type.Fields.AddRange(fields);

        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { search_type }));
    }

    public async Task<SearchNodesResult> SearchNodesAsync(
        IContext context,
        AccountsPayableOcrClient client,
        SearchSettings settings,
        ODataQuery odata_query,
        CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Memo Types");

        // The query's filter, order, top and skip go to the server unchanged; results are not
        // filtered or paged here.
        var response = await client.GetMemoTypesAsync(
            odata_query.Filter,
            odata_query.OrderBy,
            odata_query.Top,
            odata_query.Skip).ConfigureAwait(false);

        // When there is no response or the status is anything other than success, the server's
        // error list is returned, or "Query error" if that list is null.
        if (response == null ||
            response.Status != ApiResponseListOfAccountsPayableMemotypesDataStatus.Success)
        {
            return new SearchNodesResult(StatusCodes.CompletedWithExceptions,
                response?.Errors ?? new List<string> { "Query error" });
        }

        var node_properties = NODE_PROPERTIES.Values.ToList();
        // Missing results become an empty list; the id is the type number alone, so Type 3 gives
        // id "3", while the node is shown by its Description.
        var nodes = response.Result?.Select(memo_type => new
            SearchNode()
            {
                Id = $"{memo_type.Type}",
                IsContainer = false,
                Name = memo_type.Description,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "Type", $"{memo_type.Type}" },
                    { "Description", memo_type.Description }
                }
            }).ToList() ?? [];

        return new SearchNodesResult(
            StatusCodes.Success,
            node_properties,
            nodes);
    }
}
