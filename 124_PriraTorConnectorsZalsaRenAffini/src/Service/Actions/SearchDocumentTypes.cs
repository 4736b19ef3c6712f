/*
 * Presents document types as a searchable list. GetSearchTypesAsync declares one search type with
 * Matter, PhoneBook and Code fields, each limited to equality. Search retrieves the document types
 * in a single client call and narrows them in memory when the query yields an evaluator. It then
 * turns each type into a leaf SearchNode keyed by its Code. A failed call returns only a
 * BadRequest result carrying the client's message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using PriraTor.Connectors.ZalsaRen.Affinity.Common;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class SearchDocumentTypes : ISearchHandler
{
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        IEnumerable<FilterOperators> filter_operators = new[] { FilterOperators.Equals };
        SearchType type = new("DocumentTypes", "Document Types");
        List<SearchField> fields = new List<SearchField>
        {
            new("Matter", "Matter", filter_operators),

            new("PhoneBook", "PhoneBook", filter_operators),

            new("Code", "Code", filter_operators)
        };

        type.Fields.AddRange(fields);
        IEnumerable<SearchType> types = new[] { type };
        // No awaited work is needed, so the result is returned as an already completed task.
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.OK, types));
    }

    public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token)
    {

        ClientResult<PaginatedDocumentTypesList> response = await client.ListAllDocumentTypesAsync<BasePaginatedRequest>(null).ConfigureAwait(false);

        // When this is null, or its Evaluator is null, the filter is skipped and every returned
        // item is kept.
        SearchExpression? search_expression = SearchAction.QueryConvert(search_query);

        if (!response.Success)
        {
            return (null, new SearchNodesResult(StatusCodes.BadRequest, response.ErrorMessage));
        }

        // Cast gives back DocumentType elements after the Where filter.
        IEnumerable<DocumentType> document_types = search_expression?.Evaluator is not null
                ? response.Value.Items.Where(search_expression.Evaluator).Cast<DocumentType>()
                : response.Value.Items;

        // Code becomes the node Id (empty string when null), while Matter, not Code, serves as the
        // display Name; Code "LTR" with Matter "Letter" yields Id "LTR" and Name "Letter". Nodes
        // are built lazily on enumeration.
        IEnumerable<SearchNode> nodes = document_types.Select(doc_type => new SearchNode
        {
            Id = doc_type.Code ?? "",
            IsContainer = false,
            Name = doc_type.Matter,
            HasChildren = false,
            Properties = new Dictionary<string, string?>()
            {
                { "Matter", doc_type.Matter },
                { "PhoneBook", doc_type.PhoneBook },
                { "Code", doc_type.Code }
            }
        });

        return (nodes, null);
    }
    /// <summary>
    /// Same three keys, in the same order, as each node's Properties.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } =
    {
        new("Matter", "Matter"),
        new("PhoneBook", "PhoneBook"),
        new("Code", "Code")
    };
}
