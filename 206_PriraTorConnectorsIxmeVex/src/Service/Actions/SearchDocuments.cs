using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.ApiClients.Models;
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;

namespace PriraTor.Connectors.IxmeVex.Service.Actions
{
    /// <summary>
    /// Handler for the "Documents" search type (written for the build: not shipped with this part; the connector registers
    /// it; as SearchMatters). It offers a keyword field and maps matching documents to result entries.
    /// </summary>
    internal class SearchDocuments : ISearchHandler
    {
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            SearchType search_type = new SearchType("Documents", "Documents");
            // The id "Keywords" must match the property on DocumentSearchRequest that QueryConvert
            // fills. The Like operator is the only filter offered.
            SearchField search_keyword = new SearchField("Keywords", "Keywords",
                new[] {FilterOperators.Like});
            var fields = new List<SearchField>() {search_keyword};
            search_type.Fields.AddRange(fields);
            var search_types = new[] {search_type};

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.SUCCESS, search_types: search_types));
        }

        public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query,
            SearchSettings search_settings, IxmeVexClient client)
        {
            // The query is converted into the typed request before calling the service. Field ids
            // that don't match the request are not carried into it.
            var search = SearchAction.QueryConvert<DocumentSearchRequest>(search_query);
            var search_results = await client.DocumentSearchAsync(search).ConfigureAwait(false);
            if (search_results.Success)
            {
                // The null-conditional operators mean a successful call with no Value or no Rows
                // returns a null sequence and a null error result, rather than throwing.
                return (search_results.Value?.Rows?.Select(document => new SearchNode
                {
                    Id = $"{document.Id}",
                    IsContainer = false,
                    Name = document.Name,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>() { { "Id", $"{document.Id}" }, {"ContainerId", $"{document.ContainerId}"},
                        {"Name", document.Name}, {"Description", document.Description}},
                }), null);
            }

            // Failure yields no entries, together with the service's error message.
            return (null, new SearchNodesResult(StatusCodes.ERROR, search_results.ErrorMessage));
        }

        /// <summary>
        /// These keys must stay in step with the dictionary keys set in Search.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = {
            new NodeProperty("Id", "Id", NodePropertyTypes.String),
            new NodeProperty("ContainerId", "Container Id", NodePropertyTypes.String),
            new NodeProperty("Name", "Name", NodePropertyTypes.String),
            new NodeProperty("Description", "Description", NodePropertyTypes.String),
        };
    }
}
