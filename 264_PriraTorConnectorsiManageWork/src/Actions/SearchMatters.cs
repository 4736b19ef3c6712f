/*
 * Lists a user's matters, either My Matters or Recent Matters as chosen at construction, and
 * filters them by name. A UserId setting defined in AppendSettingDefinitions is read back in
 * Search and passed to the REST call that GetMattersAsync picks from the stored matter type. The
 * whole list is fetched, then narrowed in memory by the first Name filter through a
 * case-insensitive predicate from CreateEvaluator, sorted by name and projected into container
 * nodes.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Actions
{
    internal class SearchMatters : ISearchHandler
    {
        /// <summary>
        /// Fixed for the life of the instance; it decides both the search type name and which REST
        /// call fetches the matters.
        /// </summary>
        private readonly SearchMattersType _mattersType;

        /// <summary>
        /// Must equal the literal "UserId" given to AddTextSetting, so the two must change together
        /// for Search to read the setting.
        /// </summary>
        private const string USER_ID = "UserId";
        private const string ID = "Id";
        private const string NAME = "Name";

        public SearchMatters(SearchMattersType matters_type)
        {
            _mattersType = matters_type;
        }

        public void AppendSettingDefinitions(ISettings action_settings)
        {
            // The setting accepts free text and defaults to an empty string, so Search may pass an
            // empty user id to the REST client.
            action_settings.AddTextSetting("UserId", "User Id", "Enter the User Id to search My Matters of that User.", TextBoxValidations.Free, string.Empty);
        }

        /// <summary>
        /// One search type, named for the matter list, with the Name field and the operators that
        /// the in-memory filter evaluates.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token)
        {
            // Any value other than MyMatters, including RecentMatters, is labelled "Recent
            // Matters".
            var name = _mattersType == SearchMattersType.MyMatters ? "My Matters" : "Recent Matters";
            var search_type = new SearchType(name, name);
            search_type.Fields.Add(new SearchField(NAME, NAME, new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Equals }));

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { search_type }));
        }

        public Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
        {
            return Task.FromResult<IEnumerable<NodeProperty>>(new List<NodeProperty>
            {
                new NodeProperty(ID, ID),
                new NodeProperty(NAME, NAME)
            });
        }

        public async Task<(IEnumerable<SearchNode> Nodes, SearchNodesResult Result)> Search(IContext context, IRestClient client, ISettings action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
        {
            // Only the first filter on Name is honoured; other filters and any later Name filters
            // are ignored.
            var name_filter = search_query.Filters.FirstOrDefault(x => x.FieldId == NAME);
            var user_id = action_settings[USER_ID].Value;

            var workspaces = await GetMattersAsync(client, user_id, cancellation_token).ConfigureAwait(false);

            // A missing filter or an empty value skips filtering, so every fetched matter is
            // returned.
            if (!string.IsNullOrEmpty(name_filter?.Value))
            {
                var evaluator = CreateEvaluator(name_filter.Operator, name_filter.Value);
                // ToList materialises the filtered matters, so the evaluator runs once per matter.
                workspaces = workspaces.Where(x => evaluator(x.Name)).ToList();
            }

            var search_nodes = workspaces
                .OrderBy(workspace => workspace.Name)
                .Select(MakeSearchNode);

            return (search_nodes, null);
        }

        private async Task<IList<IShortcut>> GetMattersAsync(IRestClient client, string user_id, CancellationToken cancellation_token)
        {
            switch (_mattersType)
            {
                case SearchMattersType.MyMatters:
                    var my_matters_result = await client.GetMyMattersAsync(user_id, cancellation_token).ConfigureAwait(false);
                    return my_matters_result.Data;
                case SearchMattersType.RecentMatters:
                    var recent_matters_result = await client.GetRecentMattersAsync(user_id, cancellation_token).ConfigureAwait(false);
                    // Recent matters are cast element by element to IShortcut, so both branches
                    // return the same list type.
                    return recent_matters_result.Data.Cast<IShortcut>().ToList();
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(_mattersType), _mattersType, "Unsupported Matter Type");
            }
        }

        /// <summary>
        /// Comparisons use the invariant culture and ignore case: with Contains and "acme", a
        /// matter named "ACME Holdings" matches, while Equals requires the whole name to match.
        /// </summary>
        private static System.Func<string, bool> CreateEvaluator(FilterOperators filter_operator, string search_value)
        {
            switch (filter_operator)
            {
                case FilterOperators.Contains:
                    return (x) => x.IndexOf(search_value, System.StringComparison.InvariantCultureIgnoreCase) != -1;
                case FilterOperators.EndsWith:
                    return (x) => x.EndsWith(search_value, System.StringComparison.InvariantCultureIgnoreCase);
                case FilterOperators.StartsWith:
                    return (x) => x.StartsWith(search_value, System.StringComparison.InvariantCultureIgnoreCase);
                case FilterOperators.Equals:
                    return (x) => x.Equals(search_value, System.StringComparison.InvariantCultureIgnoreCase);
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(filter_operator), filter_operator, "Unsupported filter operator");
            }
        }

        /// <summary>
        /// Matters become container nodes identified by a serialised Workspace moniker, with
        /// HasChildren false.
        /// </summary>
        private static SearchNode MakeSearchNode(IShortcut workspace)
            => new SearchNode
            {
                Id = new FolderItemMoniker(FolderItemTypes.Workspace, workspace.Id).Serialise(),
                IsContainer = true,
                Name = workspace.Name,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { ID, workspace.Id },
                    { NAME, workspace.Name },
                }
            };
    }
}
