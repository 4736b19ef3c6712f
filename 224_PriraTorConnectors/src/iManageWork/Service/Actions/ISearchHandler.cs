using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.iManageWork.RestApi;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

/// <summary>
/// What SearchAction hands on to each kind of search (documents, folders, matters, ...): its own
/// settings, search types, display properties and the search itself.
/// </summary>
internal interface ISearchHandler
{
    void AppendSettingDefinitions(ISettings action_settings);

    Task<GetSearchTypesResult?> GetSearchTypesAsync(IContext? context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings? search_settings, CancellationToken cancellation_token);

    /// <summary>
    /// Keys returned here match the keys in each node's Properties dictionary.
    /// </summary>
    Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token);

    /// <summary>
    /// The nodes found, or a result (an error) that ends the search.
    /// </summary>
    Task<(IEnumerable<SearchNode>? search_nodes, SearchNodesResult? extended_result)> Search(IContext context, IRestClient client, ISettings? action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token);
}
