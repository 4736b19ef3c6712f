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
    /// Handler for the "Matters" search type. It offers a single keyword field and maps matching
    /// matters to result entries.
    /// </summary>
    internal class SearchMatters : ISearchHandler
    {
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // create a SearchType for each of the searchable things in your connector - in this case Matter and Invoice
            // give the search type an id and display name
            // each search type can then have a list of SearchFields, in this case we will look for keywords
            // when the user presses search in scan, the SearchQuery which is sent to the Search function contains the
            // search type id and the search fields
            SearchType matterSearchType = new SearchType("Matters", "Matters");
            // The id "Keywords" must match the property on MatterSearchRequest that QueryConvert
            // fills. The Like operator is the only filter offered.
            SearchField search_keyword = new SearchField("Keywords", "Keywords",
                new[] {FilterOperators.Like});
            var fields = new List<SearchField>() {search_keyword};
            matterSearchType.Fields.AddRange(fields);
            var matter_search_type = new[] {matterSearchType};

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.SUCCESS, search_types: matter_search_type));
        }

        public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query,
            SearchSettings search_settings, IxmeVexClient client)
        {
            // The query is converted into the typed request before calling the service. Field ids
            // that don't match the request are not carried into it.
            var search = SearchAction.QueryConvert<MatterSearchRequest>(search_query);
            var search_results = await client.MatterSearchAsync(search).ConfigureAwait(false);
            if (search_results.Success)
            {
                // The null-conditional operators mean a successful call with no Value or no Rows
                // returns a null sequence and a null error result, rather than throwing.
                return (search_results.Value?.Rows?.Select(matter => new SearchNode
                {
                    Id = $"{matter.Id}",
                    IsContainer = false,
                    Name = matter.Title,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>() { { "Id", $"{matter.Id}" }, {"MatterNumber", matter.MatterNumber},
                        {"ClientName", matter.ClientName}, {"Title", matter.Title}},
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
            new NodeProperty("MatterNumber", "Matter Number", NodePropertyTypes.String),
            new NodeProperty("ClientName", "Client Name", NodePropertyTypes.String),
            new NodeProperty("Title", "Title", NodePropertyTypes.String),
        };
    }
}
