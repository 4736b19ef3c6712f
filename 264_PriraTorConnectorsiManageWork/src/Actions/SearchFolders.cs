/*
 * Serves folder search: it advertises one search type with six filter fields, labels result
 * columns from the database's custom property captions, and queries folders through the REST
 * client. Search walks the incoming filters in order and writes each recognised FieldId into one
 * FoldersQueryParams property, with the operator already applied to the value. It then sorts the
 * returned folders by description and projects them into leaf SearchNodes. No profile-field
 * mapping is used here: field ids are matched as literal strings, which must stay in step with the
 * ids declared in GetSearchTypesAsync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;

namespace PriraTor.Connectors.iManageWork.Actions
{
    /// <summary>
    /// Holds no state; each method works only from its arguments.
    /// </summary>
    internal class SearchFolders : ISearchHandler
    {
        /// <summary>
        /// Adds no settings for this action.
        /// </summary>
        public void AppendSettingDefinitions(ISettings action_settings)
        {

        }

        /// <summary>
        /// Completes synchronously, as it has no await.
        /// </summary>
        public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token)
        {
            var folder_search_type = "Matter Folders";

            // ObjectId and ContainerId accept only Contains and Equals, while the four text fields
            // accept Contains, StartsWith and EndsWith. Search applies the chosen operator to the
            // value before sending it.
            var search_types = new[]
            {
                new SearchType
                {
                    Id = folder_search_type,
                    Name = folder_search_type,
                    Description = "Search for folders",
                    SearchFields = new []
                    {
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "Name",
                            Name = "Name",
                            Description = "Folder Name",
                            SupportedOperators = new []{ FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "Description",
                            Name = "Description",
                            Description = "Folder description",
                            SupportedOperators = new []{ FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "CustomProperty1",
                            Name = "CustomProperty1",
                            Description = "CustomProperty1",
                            SupportedOperators = new []{ FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "CustomProperty2",
                            Name = "CustomProperty2",
                            Description = "CustomProperty2",
                            SupportedOperators = new []{ FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "ObjectId",
                            Name = "ObjectId",
                            Description = "Folder ObjectId",
                            SupportedOperators = new []{ FilterOperators.Contains, FilterOperators.Equals}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "ContainerId",
                            Name = "ContainerId",
                            Description = "Folder ContainerId",
                            SupportedOperators = new []{ FilterOperators.Contains, FilterOperators.Equals}
                        }
                    }
                }
            };

            return new GetSearchTypesResult
            {
                SearchTypes = search_types.ToList(),
                DefaultSearchType = search_types.BeltafenFirstOrDefault().Id
            };
        }

        /// <summary>
        /// Keys here line up with the Properties keys written by Search, and ParentId is declared
        /// as the first column.
        /// </summary>
        public async Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
        {

            var custom_1_label = await database_property_cache
                .GetCustomProperty1CaptionOrDefaultAsync(cancellation_token)
                .ConfigureAwait(false);

            var custom_2_label = await database_property_cache
                .GetCustomProperty2CaptionOrDefaultAsync(cancellation_token)
                .ConfigureAwait(false);

            // Alias columns append " Alias" to the caption, so a caption of "Matter" gives "Matter
            // Alias".
            return new[] 
            {
                    new NodeProperty("ParentId", "Parent ID"),
                    new NodeProperty("Name", "Name"),
                    new NodeProperty("Description", "Description"),
                    new NodeProperty("CustomProperty1", custom_1_label),
                    new NodeProperty("CustomProperty1Alias", $"{custom_1_label} Alias"),
                    new NodeProperty("CustomProperty2", custom_2_label),
                    new NodeProperty("CustomProperty2Alias", $"{custom_2_label} Alias"),
                };
        }

        public async Task<(IEnumerable<SearchNode> Nodes, SearchNodesResult Result)> Search(IContext context, IRestClient client, ISettings action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
        {
            // All parameters start unset and only filters present in the query fill them, so an
            // empty filter list sends a query with no criteria.
            var search_params = new FoldersQueryParams();
            // If two filters share a FieldId, the later one overwrites the earlier, because each
            // case assigns rather than combines.
            foreach (var search_filter in search_query.Filters)
            {
                var search_value = SearchAction.ApplyOperators(search_filter.Operator, search_filter.Value);
                
                // Field ids that match no case are ignored without error.
                switch (search_filter.FieldId)
                {
                    case "Name":
                        search_params.Name = search_value;
                        break;
                    
                    // The Description field fills NameOrDescription rather than a description-only
                    // parameter.
                    case "Description":
                        search_params.NameOrDescription = search_value;
                        break;

                    case "CustomProperty1":
                        search_params.Custom1 = search_value;
                        break;

                    case "CustomProperty2":
                        search_params.Custom2 = search_value;
                        break;

                    case "ObjectId":
                        // An empty ObjectId leaves IncludeIds as it was instead of sending a list
                        // that holds an empty id; a non-empty one replaces the list with that
                        // single id.
                        if (string.IsNullOrEmpty(search_value)) break;
                        search_params.IncludeIds = new List<string> { search_value };
                        break;

                    case "ContainerId":
                        search_params.ContainerId = search_value;
                        break;
                }
            }

            var search_folders_result = await client
                .SearchFoldersAsync(search_params, "", cancellation_token)
                .ConfigureAwait(false);
            
            var folders = search_folders_result.Data;
            
            // OrderBy uses the default string comparer, which sorts folders with a null
            // Description ahead of the rest, and like Select it is deferred until enumeration.
            // Node Name is the folder Description, while folder.Name appears only in Properties.
            // For a folder with no Profile, the null-conditional chain yields null for the custom
            // entries instead of throwing; Customs and CustomDescriptions are read at indexes 1
            // and 2.
            var search_nodes = folders
                // Order for enhanced user experience.
                .OrderBy(folder => folder.Description)
                .Select(folder => new SearchNode
                {
                    Id = new FolderItemMoniker(FolderItemTypes.Folder, folder.Id).Serialise(),
                    IsContainer = false,
                    Name = folder.Description,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>
                    {
                        { "Id", folder.Id },
                        { "Name", folder.Name },
                        { "Description", folder.Description },
                        { "CustomProperty1", folder?.Profile?.Customs[1] },
                        { "CustomProperty1Alias", folder?.Profile?.CustomDescriptions[1] },
                        { "CustomProperty2", folder?.Profile?.Customs[2] },
                        { "CustomProperty2Alias", folder?.Profile?.CustomDescriptions[2] },
                        { "ParentId", folder?.ParentId }
                    }
                });
            
            // No SearchNodesResult is produced; the second tuple item is null.
            return (search_nodes, null);
        }
    }
}
