/*
 * Searches users by a single text value. The search type offers one Name field with the Contains
 * operator, and Search sends the first filter's value as the query. Each returned user becomes a
 * leaf node, sorted by full name. No settings are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;

namespace PriraTor.Connectors.iManageWork.Actions
{
    internal class SearchUsers : ISearchHandler
    {
        public void AppendSettingDefinitions(ISettings action_settings)
        {
        }

        /// <summary>
        /// Field ids here are plain strings rather than shared constants. The result is already
        /// complete, so it is wrapped in a finished task.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token)
        {
            var search_type = new SearchType("Users", "Users");

            search_type.Fields.Add(new SearchField("Name", "Name", new[] { FilterOperators.Contains }));

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { search_type }));
        }

        public Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
        {
            return Task.FromResult<IEnumerable<NodeProperty>>(new[]
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.String),
                new NodeProperty("FullName", "Full Name", NodePropertyTypes.String)
            });
        }

		public async Task<(IEnumerable<SearchNode> Nodes, SearchNodesResult Result)> Search(IContext context, IRestClient client, ISettings action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
        {
            // Only the first filter's value is sent, and its operator is ignored. With no filters,
            // FirstOrDefault yields null, so Query is null; any filters after the first have no
            // effect.
            var search_params = new UsersQueryParams
            {
                Query = search_query.Filters.FirstOrDefault()?.Value
            };

			var search_users_result = await client.SearchUsersAsync(search_params, cancellation_token).ConfigureAwait(false);
            IList<User> users = search_users_result.Data;

            // The nodes are built lazily and sorted when they are enumerated. Their Properties
            // keys match the Id and FullName display properties, and each node's Id is the raw
            // user id rather than a serialised moniker.
            var search_nodes = users
                .OrderBy(user => user.FullName)
                .Select(user => new SearchNode
                {
                    Id = user.Id,
                    IsContainer = false,
                    Name = user.FullName,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>
                    {
                        {"Id", user.Id},
                        {"FullName", user.FullName}
                    }
                });

            // No result object is returned with the nodes.
            return (search_nodes, null);
        }
    }
}
