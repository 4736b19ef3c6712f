/*
 * Turns document searches into SearchNodes and hands the filtering to the client call rather than
 * doing it in memory. Search first tries to convert the query into a typed SearchDocumentsRequest.
 * When that yields a request it calls the search endpoint with it; when it yields null it falls
 * back to listing documents with no request. Either way, a successful response is projected into
 * leaf nodes keyed by DocId, and a failure becomes a BadRequest result. The six searchable fields
 * advertised by GetSearchTypesAsync differ from the four properties each node carries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class SearchDocuments : ISearchHandler
{
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        IEnumerable<FilterOperators> filter_operators = new[] { FilterOperators.Equals };
        SearchType type = new("Documents", "Documents");
        List<SearchField> fields = new List<SearchField>
        {
            new("Matter", "Matter", filter_operators),

            new("Description", "Description", filter_operators),

            new("Type", "Type", filter_operators),

            new("Category", "Category", filter_operators),

            new("Phonebook", "Phonebook", filter_operators),

            new("Branch", "Branch", filter_operators)
        };

        type.Fields.AddRange(fields);
        IEnumerable<SearchType> types = new[] { type };
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.OK, types));
    }

    public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token)
    {
        // Both branches below assign this, so the null start value is never read.
        ClientResult<PaginatedDocumentsList>? response = null;

        // A null result means the query did not convert to a request, which selects the unfiltered
        // list call.
        SearchDocumentsRequest? search_criteria = SearchAction.QueryConvert<SearchDocumentsRequest>(search_query);

        if (search_criteria is not null)
        {
            response = await client.SearchDocumentsAsync(search_criteria).ConfigureAwait(false);
        }
        else
        {
            response = await client.ListDocumentsAsync<SearchDocumentsRequest>(null).ConfigureAwait(false);
        }

        if (response.Success)
        {
            // The projection is deferred, so nodes are created only when enumerated. Description
            // is both the node Name and a property, and a missing DocId gives an empty Id.
            IEnumerable<SearchNode> nodes = response.Value.Items.Select(document =>
            {
                var node = new SearchNode
                {
                    Id = document.DocId ?? "",
                    IsContainer = false,
                    Name = document.Description,
                    HasChildren = false,
                    Properties = new Dictionary<string, string?>()
                    {
                        { "Description", document.Description },
                        { "DocId", document.DocId },
                        { "Branch", document.Branch },
                        { "Operator", document.Operator }
                    }
                };
                return node;
            });

            return (nodes, null);
        }
        // Reached only when Success is false; no nodes accompany the error.
        return (null, new SearchNodesResult(StatusCodes.BadRequest, response.ErrorMessage));
    }
    /// <summary>
    /// Keys mirror the Properties dictionary built in Search, not the searchable fields.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } =
    {
        new("Description", "Description"),
        new("DocId", "DocId"),
        new("Branch", "Branch"),
        new("Operator", "Operator")
    };
}
