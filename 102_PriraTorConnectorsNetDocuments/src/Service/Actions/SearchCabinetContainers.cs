/*
 * Finds workspaces or folders under one configured cabinet, filtered by name and up to two custom
 * attributes. AppendSettingDefinitions registers the settings, and LoadWorkspaceSearchSettings
 * reads them back into a SearchCabinetContainersSettings. GetSearchTypesAsync uses those settings
 * for field labels, and Search uses them to build the query. Search turns the query's filters into
 * search strings, makes one client call, and maps each returned container to a SearchNode keyed by
 * a serialised moniker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.NetDocuments.Service.Actions
{
    internal class SearchCabinetContainers : ISearchHandler
    {
        /// <summary>
        /// Field ids shared by the fields that GetSearchTypesAsync exposes and the filter lookups
        /// in Search, so both must use the same values.
        /// </summary>
        private const string NAME = "Name";
        private const string CUSTOM1 = "Custom1";
        private const string CUSTOM2 = "Custom2";
        /// <summary>
        /// Setting keys registered in AppendSettingDefinitions and read by
        /// LoadWorkspaceSearchSettings.
        /// </summary>
        private const string ROOT_CABINET = "RootCabinet";
        private const string SEARCH_TYPE = "SearchType";
        private const string CUSTOM_KEY1 = "CustomKey1";
        private const string CUSTOM_NAME1 = "CustomName1";
        private const string CUSTOM_KEY2 = "CustomKey2";
        private const string CUSTOM_NAME2 = "CustomName2";

        public void AppendSettingDefinitions(ISettings action_settings)
        {
            action_settings.AddTextSetting(ROOT_CABINET, "Root Cabinet", "The Cabinet to search for Custom Attributes against");
            // The chosen text is later parsed by ContainerSearchOptionMapper.FromString, so the
            // list options and the mapper must agree.
            action_settings.AddListSetting(SEARCH_TYPE, "Search Type", "Select the search type for either searching Workspaces or Folders", "Workspaces", ContainerSearchOptionMapper.SEARCH_OPTIONS);
            action_settings.AddTextSetting(CUSTOM_KEY1, "Custom 1 Key", "The Metadata Id of Custom 1.", defaultValue: "1");
            action_settings.AddTextSetting(CUSTOM_NAME1, "Custom 1 Name", "The Name of Custom 1.", defaultValue: CUSTOM1);
            action_settings.AddTextSetting(CUSTOM_KEY2, "Custom 2 Key", "The Metadata Id of Custom 2.", defaultValue: "2");
            action_settings.AddTextSetting(CUSTOM_NAME2, "Custom 2 Name", "The Name of Custom 2.", defaultValue: CUSTOM2);
        }

        /// <summary>
        /// Returns a single search type whose custom fields keep the fixed ids CUSTOM1 and CUSTOM2
        /// but take their display labels from the CustomName settings.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            var workspace_search_settings = LoadWorkspaceSearchSettings(search_settings);
            var operators = new[] { FilterOperators.Like, FilterOperators.Equals };
            var search_type = new SearchType("SearchWorkspaces", "Search Workspaces");
            var workspaceSearchFields = new List<SearchField>()
            {
                new SearchField(NAME, NAME, operators),
                new SearchField(CUSTOM1, workspace_search_settings.CustomName1, operators),
                new SearchField(CUSTOM2, workspace_search_settings.CustomName2, operators)
            };
            search_type.Fields.AddRange(workspaceSearchFields);
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, [search_type]));
        }

        public async Task<(IEnumerable<SearchNode>, SearchNodesResult?)> Search(IContext context, NetDocumentsClient client, ISettings action_settings, SearchQuery search_query, CancellationToken cancellation_token)
        {
            var settings = LoadWorkspaceSearchSettings(action_settings);
            // Without a root cabinet, this returns InvalidData with no nodes and never calls the
            // client.
            if (string.IsNullOrEmpty(settings.RootCabinet))
                return (null, new SearchNodesResult(StatusCodes.InvalidData, $"A valid Cabinet ID is required to perform this operation"));
            // A null query or null Filters leaves the dictionary null, and the "== true" checks
            // below treat that as no filters, so every search string stays null. Two filters with
            // the same FieldId make ToDictionary throw.
            var filter_dictionary = search_query?.Filters?.ToDictionary(x => x.FieldId, x => x);
            string name_search = null;
            string custom1_search = null;
            string custom2_search = null;
            // A Like filter wraps its value in asterisks, so Like "smith" becomes "*smith*", while
            // Equals passes "smith" unchanged. Filters on any other field id are ignored.
            if (filter_dictionary?.ContainsKey(NAME) == true)
            {
                var filter = filter_dictionary[NAME];
                name_search = filter.Operator == FilterOperators.Like
                    ? $"*{filter.Value}*"
                    : filter.Value;
            }
            if (filter_dictionary?.ContainsKey(CUSTOM1) == true)
            {
                var filter = filter_dictionary[CUSTOM1];
                custom1_search = filter.Operator == FilterOperators.Like
                    ? $"*{filter.Value}*"
                    : filter.Value;
            }
            if (filter_dictionary?.ContainsKey(CUSTOM2) == true)
            {
                var filter = filter_dictionary[CUSTOM2];
                custom2_search = filter.Operator == FilterOperators.Like
                    ? $"*{filter.Value}*"
                    : filter.Value;
            }
            // The custom keys are passed even when their matching search string is null.
            var response = await client.SearchCabinetContainersAsync(settings.RootCabinet, settings.CustomKey1, custom1_search, settings.CustomKey2, custom2_search, settings.SearchType, name_search, cancellation_token).ConfigureAwait(false);
            // On success the second tuple item is null. On failure the nodes are null, and the
            // status comes from response.ToStatusCode with the response's error message.
            return response.Success
                ? (response.Value.Select(container_model =>
                {
                    // The moniker type follows the configured SearchType rather than anything in
                    // the returned container. An unrecognised option throws during ToList instead
                    // of producing a status result.
                    var moniker = settings.SearchType switch
                    {
                        ContainerSearchOption.Workspaces => new ItemMoniker(ItemTypes.Workspace, container_model.Attributes.Id),
                        ContainerSearchOption.Folders => new ItemMoniker(ItemTypes.Folder, container_model.Attributes.Id),
                        _ => throw new ArgumentException("Unsupported Search Type")
                    };
                    // Each result is marked as a container with children so callers can browse
                    // into it. The Properties keys match the names declared in NodeProperties.
                    return new SearchNode()
                    {
                        Id = moniker.Serialise(),
                        IsContainer = true,
                        Name = container_model.Attributes.Name,
                        HasChildren = true,
                        Properties = new Dictionary<string, string>()
                        {
                            { "Id", container_model.Attributes.Id },
                            { NAME, container_model.Attributes.Name }
                        }
                    };
                }).ToList(), null)
                : (null, new SearchNodesResult(response.ToStatusCode(), response.ErrorMessage));
        }

        /// <summary>
        /// Builds the settings object fresh on each call from the current setting values, so edits
        /// to the settings take effect on the next search.
        /// </summary>
        private SearchCabinetContainersSettings LoadWorkspaceSearchSettings(ISettings action_settings)
        {
            return new SearchCabinetContainersSettings()
            {
                RootCabinet = action_settings[ROOT_CABINET].Value,
                SearchType = ContainerSearchOptionMapper.FromString(action_settings[SEARCH_TYPE].Value),
                CustomKey1 = action_settings[CUSTOM_KEY1].Value,
                CustomName1 = action_settings[CUSTOM_NAME1].Value,
                CustomKey2 = action_settings[CUSTOM_KEY2].Value,
                CustomName2 = action_settings[CUSTOM_NAME2].Value
            };
        }

        /// <summary>
        /// Declares the Id and Name properties that Search fills in on every node.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } =
        [
            new ("Id", "Id", NodePropertyTypes.Search),
                new ("Name", "Name", NodePropertyTypes.Search)
        ];
    }

    /// <summary>
    /// Holds the settings values in one object. SearchType is init-only, so it can be set only when
    /// the object is constructed, as LoadWorkspaceSearchSettings does.
    /// </summary>
    class SearchCabinetContainersSettings
    {
        public string RootCabinet { get; set; }
        public ContainerSearchOption SearchType { get; init; }
        public string CustomKey1 { get; set; }
        public string CustomName1 { get; set; }
        public string CustomKey2 { get; set; }
        public string CustomName2 { get; set; }
    }
}
