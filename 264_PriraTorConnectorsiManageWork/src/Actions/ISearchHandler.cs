/*
 * Defines the contract each search handler meets: it adds its own setting definitions, describes
 * the search types and filterable fields it offers, lists the properties shown for each result,
 * and runs a query through the REST client.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.WebApps.Connectors.Common;

namespace PriraTor.Connectors.iManageWork.Actions
{
    public interface ISearchHandler
    {
        void AppendSettingDefinitions(ISettings action_settings);

        Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token);

        Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token);

        /// <summary>
        /// Returns the matching nodes paired with a result object; both handlers here return null
        /// for the result.
        /// </summary>
        Task<(IEnumerable<SearchNode> Nodes, SearchNodesResult Result)> Search(IContext context, IRestClient client, ISettings action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token);
    }
}
