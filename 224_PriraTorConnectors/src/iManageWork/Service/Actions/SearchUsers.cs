/*
 * Lets users be found by name. It advertises one "Users" search type whose Name field supports
 * only StartsWith, and lists Id and Full Name as display columns. A search passes the first
 * filter's value to the REST user search, and the users that come back become leaf nodes sorted by
 * full name.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal class SearchUsers : ISearchHandler
{
    #region ISearchHandler Overrides

    /// <inheritdoc/>
    public void AppendSettingDefinitions(ISettings action_settings)
    {
    }

    /// <inheritdoc/>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        Library.IReadOnlyDatabasePropertyCache database_property_cache,
        ISettings search_settings,
        CancellationToken cancellation_token)
    {
        var searchType = new SearchType(
            "Users",
            "Users");

        // Name is the only searchable field, and StartsWith is its only operator.
        searchType.Fields.Add(
            new SearchField(
                "Name",
                "Name",
                new[] { FilterOperators.StartsWith }));

        return Task.FromResult(
            new GetSearchTypesResult(
                StatusCodes.Ok,
                new[] { searchType }));
    }

    /// <inheritdoc/>
    public Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(
        Library.IReadOnlyDatabasePropertyCache database_property_cache,
        CancellationToken cancellation_token)
    {
        var props = new List<NodeProperty>
        {
            new NodeProperty("Id", "Id"),
            new NodeProperty("FullName", "Full Name")
        };

        return Task.FromResult((IEnumerable<NodeProperty>)props);
    }
    #endregion

    #region ISearchHandler Implementation
    
    /// <inheritdoc/>
    public async Task<(IEnumerable<SearchNode>, SearchNodesResult?)> Search(
        IContext context,
        IRestClient client,
        ISettings action_settings,
        int max_results,
        SearchQuery search_query,
        CancellationToken cancellation_token)
    {
        // Only the first filter is read; with no filters, filter is null and Query is left null.
        var filter = search_query.Filters.FirstOrDefault();

        var query_params = new UsersQueryParams
        {
            Query = filter?.Value
        };

        var users = await client
            .SearchUsersAsync(query_params, cancellation_token)
            .ConfigureAwait(false);

        // OrderBy and Select are deferred, so nodes are built when the caller enumerates the
        // sequence, not here. The Id and FullName keys must stay in step with the ids returned by
        // GetDisplayPropertiesAsync.
        var nodes = users.Data
            .OrderBy(user => user.FullName)
            .Select(user => new SearchNode
            {
                Id = user.Id,
                IsContainer = false,
                Name = user.FullName,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "Id", user.Id },
                    { "FullName", user.FullName },
                }
            });

        // The second tuple element is null, so no SearchNodesResult accompanies the nodes.
        return (nodes, null);
    }

    #endregion
}
