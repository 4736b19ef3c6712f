/*
 * Searches workspaces by name, description and the two custom properties. The search type and
 * display properties take their custom labels from the database property cache. Search maps each
 * incoming filter to a profile field, applies its operator to the value, and sends one value per
 * field to the REST client. Each workspace becomes a container node whose id is a serialised
 * workspace moniker and whose property keys match the display property names.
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

namespace PriraTor.Connectors.iManageWork.Actions;

internal class SearchWorkspaces : ISearchHandler
{
    public void AppendSettingDefinitions(ISettings action_settings)
    {
    }

    public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token)
    {
        // Both captions are read before the fields are built, so the custom field labels show the
        // database's captions or their defaults.
        string custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        string custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);

        // The search type reuses the Name field id as its own id.
        var search_type = new SearchType(SearchFoldersFieldIds.NAME, "Workspaces");

        search_type.Fields.Add(new SearchField(SearchFoldersFieldIds.NAME, "Name", new[] { FilterOperators.Contains }));
        search_type.Fields.Add(new SearchField(SearchFoldersFieldIds.DESCRIPTION, "Description", new[] { FilterOperators.Contains }));
        search_type.Fields.Add(new SearchField(SearchFoldersFieldIds.CUSTOM_PROPERTY1, custom_1_label, new[] { FilterOperators.Contains }));
        search_type.Fields.Add(new SearchField(SearchFoldersFieldIds.CUSTOM_PROPERTY2, custom_2_label, new[] { FilterOperators.Contains }));

        return new GetSearchTypesResult(StatusCodes.Success, new[] { search_type });
    }

    public async Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
    {
        string custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        string custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);

        // Each custom property gets a second Alias column labelled with the caption plus " Alias";
        // for example, a caption of Client yields Client Alias. These names must match the keys
        // Search puts in each node's Properties.
        return new[]
        {
            new NodeProperty("Name", "Name", NodePropertyTypes.String),
            new NodeProperty("Description", "Description", NodePropertyTypes.String),
            new NodeProperty("CustomProperty1", custom_1_label, NodePropertyTypes.String),
            new NodeProperty("CustomProperty1Alias", custom_1_label + " Alias", NodePropertyTypes.String),
            new NodeProperty("CustomProperty2", custom_2_label, NodePropertyTypes.String),
            new NodeProperty("CustomProperty2Alias", custom_2_label + " Alias", NodePropertyTypes.String)
        };
    }

    public async Task<(IEnumerable<SearchNode> Nodes, SearchNodesResult Result)> Search(IContext context, IRestClient client, ISettings action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
    {
        // Each filter becomes a profile search filter. The match is case sensitive only for an
        // Equals filter on the Name field; every other operator and field combination passes false
        // to ApplyOperators.
        var search_filters = search_query.Filters.Select(search_filter =>
        {
            // GetProfileSearchField maps the incoming field id to a ProfileSearchFields value.
            // ApplyOperators then turns the operator and value into the search value.
            var profile_search_field = SearchAction.GetProfileSearchField(search_filter.FieldId);
            bool case_sensitive = (search_filter.Operator == FilterOperators.Equals) && (profile_search_field == ProfileSearchFields.Name);

            var search_value = SearchAction.ApplyOperators(search_filter.Operator, search_filter.Value, case_sensitive);

            var profile_search_filter = new ProfileSearchFilter(profile_search_field, search_value);

            return profile_search_filter;

        }).ToList();

        // When two filters map to the same profile field, the first one is used.
        var search_kvp = search_filters.GroupBy(f => f.Field).ToDictionary(g => g.Key, g => g.First().Value);

        // Fields with no matching filter leave their variable null. For filters Name contains abc
        // and Description contains x, name and description get the operator-applied values while
        // custom1 and custom2 stay null.
        search_kvp.TryGetValue(ProfileSearchFields.Name, out string? name);
        search_kvp.TryGetValue(ProfileSearchFields.Description, out string? description);
        search_kvp.TryGetValue(ProfileSearchFields.CustomProperty1, out string? custom1);
        search_kvp.TryGetValue(ProfileSearchFields.CustomProperty2, out string? custom2);
        search_kvp.TryGetValue(ProfileSearchFields.ObjectId, out string? workspace_id);

        var search_params = new WorkspacesQueryParams
        {
            Name = name,
            Description = description,
            Custom1 = custom1,
            Custom2 = custom2
        };

        var search_workspaces_result = await client.SearchWorkspacesAsync(search_params, cancellation_token).ConfigureAwait(false);
        // Each workspace's Customs and CustomDescriptions are read at indexes 1 and 2 for custom
        // properties 1 and 2, which fill the value column and the Alias column.
        IList<Workspace> workspaces = search_workspaces_result.Data;

        // Sorting is by name, and workspaces with the same name are ordered by
        // their descriptions.
        var search_nodes = workspaces
            .OrderBy(workspace => workspace.Name)
            .ThenBy(workspace => workspace.Description)
            .Select(workspace => new SearchNode
            {
                Id = new FolderItemMoniker(FolderItemTypes.Workspace, workspace.Id).Serialise(),
                IsContainer = true,
                Name = workspace.Name,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    {"Id", workspace.Id},
                    {"Name", workspace.Name},
                    {"Description", workspace.Description},
                    {"CustomProperty1", workspace.Customs[1]},
                    {"CustomProperty1Alias", workspace.CustomDescriptions[1]},
                    {"CustomProperty2", workspace.Customs[2]},
                    {"CustomProperty2Alias", workspace.CustomDescriptions[2]}
                }
            });

        // The nodes are produced lazily on enumeration. Each is marked IsContainer true but
        // HasChildren false, and no result object accompanies them.
        return (search_nodes, null);
    }
}
