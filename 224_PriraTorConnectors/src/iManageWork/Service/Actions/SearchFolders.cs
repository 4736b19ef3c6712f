/*
 * Provides folder search: it declares one folder search type, lists the result columns, and runs
 * the search. Search copies each recognised filter onto a FoldersQueryParams by field id, queries
 * the REST client once, sorts folders by description, and projects each one into a container
 * SearchNode. The folder search type's id is the container id named by the document search type.
 * Column captions for the custom properties come from the database property cache, and no state is
 * kept between calls.
 */
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.iManageWork.Library.Extensions;
using PriraTor.Connectors.Sdk.Client.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;
using static PriraTor.Connectors.Sdk.Service.Actions.Search.STID;
using static PriraTor.Connectors.iManageWork.Service.Actions.SearchAction;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal class SearchFolders : ISearchHandler
{
    public void AppendSettingDefinitions(ISettings action_settings)
    {
    }

    public async Task<GetSearchTypesResult?> GetSearchTypesAsync(IContext? context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings? search_settings, CancellationToken cancellation_token)
    {
        var custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        var custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);

        return new GetSearchTypesResult
        {
            SearchTypes =
            [
                new SearchTypeDef
                {
                    // This STID is the ContainerSearchTypeId used by SearchDocuments, which links
                    // document searches to this type.
                    Id = new STID(ST_SEARCH, ST_FOLDER_ITEM, ST_FOLDER_ITEM),
                    IdRegExp = GetFolderItemGlobalIdRegex(FolderItemTypes.Folder),
                    Name = "Folders",
                }
            ]
        };
    }

    /// <summary>
    /// The ids here match the keys of the Properties dictionary built in Search; custom columns
    /// take cached captions, with " Alias" added for the alias columns.
    /// </summary>
    public async Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
    {
        var custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        var custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        
        return
        [
            new NodeProperty("ParentId", "Parent ID", NodePropertyTypes.String),
            new NodeProperty("Name", "Name", NodePropertyTypes.String),
            new NodeProperty("Description", "Description", NodePropertyTypes.String),
            new NodeProperty("CustomProperty1", custom_1_label, NodePropertyTypes.String),
            new NodeProperty("CustomProperty1Alias", custom_1_label + " Alias", NodePropertyTypes.String),
            new NodeProperty("CustomProperty2", custom_2_label, NodePropertyTypes.String),
            new NodeProperty("CustomProperty2Alias", custom_2_label + " Alias", NodePropertyTypes.String)
        ];
    }

    public async Task<(IEnumerable<SearchNode>? search_nodes, SearchNodesResult? extended_result)> Search(IContext context, IRestClient client, ISettings? action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
    {
        var query_params = new FoldersQueryParams();

        // Filters are applied in order, so a later filter on the same field overwrites an earlier
        // one; SearchDocuments keeps the first instead.
        foreach (var filter in search_query.Filters)
        {
            var value = ApplyOperators(filter.Operator, filter.Value, false);

            // Field ids not listed here are ignored without error.
            switch (filter.FieldId)
            {
                case "Name":
                    query_params.Name = value;
                    break;

                // A Description filter is sent as NameOrDescription, not as a description-only
                // criterion.
                case "Description":
                    query_params.NameOrDescription = value;
                    break;

                case "CustomProperty1":
                    query_params.Custom1 = value;
                    break;

                case "CustomProperty2":
                    query_params.Custom2 = value;
                    break;

                // An empty or null ObjectId adds no id restriction; a value restricts results to
                // that one id and replaces any earlier ObjectId filter.
                case "ObjectId":
                    if (string.IsNullOrEmpty(value))
                    {
                        break;
                    }

                    query_params.IncludeIds = [value];
                    break;
                
                case "ContainerId":
                    query_params.ContainerId = value;
                    break;
            }
        }

        var imFolders = (await client.SearchFoldersAsync(query_params, "",  cancellation_token).ConfigureAwait(false)).Data;

        // The list is sorted by Description, which is also the node name, so nodes appear ordered
        // by their displayed name; the projection runs only on enumeration.
        var search_nodes = imFolders.OrderBy(folder => folder.Description)
            .Select(
                folder =>
                {
                    // Folders are marked as containers but report HasChildren false.
                    var search_node = new SearchNode
                    {
                        Id          = new FolderItemMoniker(FolderItemTypes.Folder, folder.Id).Serialise(),
                        IsContainer = true,
                        Name        = folder.Description,
                        HasChildren = false
                    };

                    // The null-conditional chain on Profile gives null custom values for a folder
                    // without a profile instead of throwing.
                    search_node.Properties = new Dictionary<string, string?>
                    {
                        { "Id", folder.Id },
                        { "Name", folder.Name },
                        { "Description", folder.Description },
                        { "CustomProperty1", folder?.Profile?.Customs[1] },
                        { "CustomProperty1Alias", folder?.Profile?.CustomDescriptions[1] },
                        { "CustomProperty2", folder?.Profile?.Customs[2] },
                        { "CustomProperty2Alias", folder?.Profile?.CustomDescriptions[2] },
                        { "ParentId", folder?.ParentId }
                    };

                    return search_node;
                }
            );

        // No extended result is produced for folder searches.
        return (search_nodes, null);
    }
}
