/*
 * Exposes document profiles as a flat, filterable search source. GetSearchTypesAsync advertises a
 * single search type whose five fields accept only equality filters. Search fetches the profile
 * list in one client call, optionally filters it in memory with the expression converted from the
 * query, and maps each profile to a leaf SearchNode. Each return from Search carries either the
 * nodes or an error result, never both. NodeProperties lists the same five keys that fill each
 * node's Properties dictionary.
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

internal class SearchDocumentProfiles : ISearchHandler
{
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        // Equality is the only operator offered, so every field below shares this one-element
        // array.
        IEnumerable<FilterOperators> filter_operators = new[] { FilterOperators.Equals };
        SearchType type = new("DocumentProfiles", "Document Profiles");
        List<SearchField> fields = new List<SearchField>
        {
            new("Nprofile", "Nprofile", filter_operators),

            new("Name", "Name", filter_operators),

            new("Description", "Description", filter_operators),

            new("Active", "Active", filter_operators),

            new("Caption", "Caption", filter_operators)
        };

        type.Fields.AddRange(fields);
        IEnumerable<SearchType> types = new[] { type };
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.OK, types));
    }

    public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token)
    {
        // No request object is passed, so any narrowing by the query is done locally on what this
        // call returns.
        ClientResult<PaginatedDocumentProfilesList> response = await client.ListDocumentProfilesAsync<BasePaginatedRequest>(null).ConfigureAwait(false);

        // The query is converted before the success check; a null expression or a null Evaluator
        // means every returned profile is kept.
        SearchExpression? search_expression = SearchAction.QueryConvert(search_query);

        if (!response.Success)
        {
            return (null, new SearchNodesResult(StatusCodes.BadRequest, response.ErrorMessage));
        }

        // Cast restores the DocumentProfile element type after filtering with the Evaluator.
        IEnumerable<DocumentProfile> document_profiles = (search_expression?.Evaluator is not null
        ? response.Value.Items?.Where(search_expression.Evaluator).Cast<DocumentProfile>()
        : response.Value.Items)!;
        // The projection is deferred, so nodes are built only when the caller enumerates them. A
        // profile with no NPROFILE gets an empty-string Id; a profile with NPROFILE "P1" and Name
        // "Standard" becomes a leaf node with Id "P1" and Name "Standard".
        IEnumerable<SearchNode> nodes = document_profiles.Select(doc_profile => new SearchNode
        {
            Id = doc_profile.NPROFILE ?? "",
            IsContainer = false,
            Name = doc_profile.Name,
            HasChildren = false,
            Properties = new Dictionary<string, string?>()
            {
                { "Nprofile", doc_profile.NPROFILE },
                { "Name", doc_profile.Name },
                { "Description", doc_profile.Description },
                { "Active", doc_profile.Active },
                { "Caption", doc_profile.Caption }
            }
        });

        return (nodes, null);
    }
    /// <summary>
    /// Keys match the Properties dictionary built in Search, each paired with its display label.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } =
    {
        new("Nprofile", "Nprofile"),
        new("Name", "Name"),
        new("Description", "Description"),
        new("Active", "Active"),
        new("Caption", "Caption")
    };
}
