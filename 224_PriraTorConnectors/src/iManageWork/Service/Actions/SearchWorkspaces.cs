/*
 * Searches workspaces. The display columns combine fixed fields with captions for the first two
 * custom properties, read from the database property cache. Search turns the query's filters into
 * profile-field values for the REST workspace search. Returned workspaces become container nodes,
 * sorted and labelled by description, whose ids are serialised workspace monikers and whose
 * property keys match the display property ids.
 */
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal partial class SearchWorkspaces : ISearchHandler
{
    #region ISearchHandler Overrides

    /// <inheritdoc/>
    public void AppendSettingDefinitions(ISettings action_settings)
    {
    }

    /// <inheritdoc />
    public async Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(
        IReadOnlyDatabasePropertyCache database_property_cache,
        CancellationToken cancellation_token)
    {
        // The column labels come from the cache's captions, or its defaults. Each alias column
        // reuses its caption with " Alias" appended, so a caption of Client gives Client Alias.
        var custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(
            cancellation_token).ConfigureAwait(false);

        var custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(
            cancellation_token).ConfigureAwait(false);

        var props = new List<NodeProperty>
        {
            new NodeProperty("Name", "Name"),
            new NodeProperty("Description", "Description"),
            new NodeProperty("CustomProperty1", custom_1_label),
            new NodeProperty("CustomProperty1Alias", custom_1_label + " Alias"),
            new NodeProperty("CustomProperty2", custom_2_label),
            new NodeProperty("CustomProperty2Alias", custom_2_label + " Alias")
        };

        return props;
    }

    #endregion

    #region ISearchHandler Implementation

    /// <inheritdoc />
    public async Task<(IEnumerable<SearchNode>, SearchNodesResult?)> Search(
        IContext context,
        IRestClient client,
        ISettings action_settings,
        int max_results,
        SearchQuery search_query,
        CancellationToken cancellation_token)
    {
        // Each filter's field id is mapped to a profile search field, and its operator and value
        // are combined by SearchAction.ApplyOperators. Exact matching is requested only for Equals
        // on Name. Grouping by field then keeps the first filter for each field, so two Name
        // filters yield only the first one's value.
        var filters = search_query
            .Filters
            .Select(search_filter =>
            {
                var field = SearchAction.GetProfileSearchField(search_filter.FieldId);

                var exact_match = search_filter.Operator == FilterOperators.Equals
                                  && field == ProfileSearchFields.Name;

                var combined = SearchAction.ApplyOperators(
                    search_filter.Operator,
                    search_filter.Value,
                    exact_match);

                return new ProfileSearchFilter(field, combined);
            })
            .ToList()
            .GroupBy(f => f.Field)
            .ToDictionary(g => g.Key, g => g.First().Value);
        
        // A field with no filter leaves its variable at its default, so the matching query
        // parameter is not set from any filter.
        filters.TryGetValue(ProfileSearchFields.Name, out var name);
        filters.TryGetValue(ProfileSearchFields.Description, out var description);
        filters.TryGetValue(ProfileSearchFields.CustomProperty1, out var custom1);
        filters.TryGetValue(ProfileSearchFields.CustomProperty2, out var custom2);
        filters.TryGetValue(ProfileSearchFields.ObjectId, out var objectid);

        var parameters = new WorkspacesQueryParams
        {
            Name = name,
            Description = description,
            Custom1 = custom1,
            Custom2 = custom2,
        };

        var workspaces = await client
            .SearchWorkspacesAsync(
                parameters,
                cancellation_token)
            .ConfigureAwait(false);

        // Id is a serialised FolderItemMoniker of type Workspace, so it carries the item type as
        // well as the raw id, which is also kept in Properties. Nodes are containers yet report
        // HasChildren as false. Customs and CustomDescriptions entries 1 and 2 fill the
        // CustomProperty1 and CustomProperty2 columns and their alias columns.
        var nodes = workspaces.Data.OrderBy(workspace => workspace.Description)
            .Select(workspace => new SearchNode
            {
                Id = new FolderItemMoniker(FolderItemTypes.Workspace, workspace.Id).Serialise(),
                IsContainer = true,
                Name = workspace.Description,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "Id", workspace.Id },
                    { "Name", workspace.Name },
                    { "Description", workspace.Description },
                    { "CustomProperty1", workspace.Customs[1] },
                    { "CustomProperty1Alias", workspace.CustomDescriptions[1] },
                    { "CustomProperty2", workspace.Customs[2] },
                    { "CustomProperty2Alias", workspace.CustomDescriptions[2] },
                }
            });

        // As in the user search, no SearchNodesResult is returned alongside the nodes.
        return (nodes, null);
    }

    #endregion
}
