/*
 * Searches one user's matters, either "My Matters" or "Recent Matters" as fixed by the constructor
 * argument; AllMatters or any other value throws whenever search types or matters are requested. A
 * UserId action setting names the user whose list is fetched. Search fetches that whole list from
 * the REST client, keeps only matters passing the first Name filter with a case-insensitive
 * comparison done locally, sorts by name, and projects each into a container SearchNode. Filters
 * on other fields are ignored.
 */
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using static PriraTor.Connectors.Sdk.Service.Actions.Search.STID;
using static PriraTor.Connectors.iManageWork.Service.Actions.SearchAction;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal class SearchMatters(SearchMattersType matters_type) : ISearchHandler
{
    /// <summary>
    /// Fixed at construction; decides both the search type's name and which client call
    /// GetMattersAsync makes.
    /// </summary>
    private readonly SearchMattersType _mattersType = matters_type;

    /// <summary>
    /// USER_ID is the key both for the setting declared in AppendSettingDefinitions and for the
    /// lookup in Search.
    /// </summary>
    private const string USER_ID     = "UserId";
    private const string ID          = "Id";
    /// <summary>
    /// ID and NAME serve as display property ids, captions, and keys in each node's Properties.
    /// </summary>
    private const string NAME        = "Name";

    public void AppendSettingDefinitions(ISettings action_settings)
    {
        // The setting has no validation and defaults to an empty string.
        action_settings.AddTextSetting(USER_ID, "User Id", "Enter the User Id to search My Matters of that User.", TextBoxValidations.None, string.Empty);
    }

    public async Task<GetSearchTypesResult?> GetSearchTypesAsync(IContext? context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings? search_settings, CancellationToken cancellation_token)
    {
        // Throws for AllMatters and unknown values, so such a handler fails as soon as its search
        // types are requested.
        string search_type_name = _mattersType switch
        {
            SearchMattersType.MyMatters => "My Matters",
            SearchMattersType.RecentMatters => "Recent Matters",
            SearchMattersType.AllMatters => throw new ArgumentOutOfRangeException(nameof(_mattersType), _mattersType, "Matter search type cannot be All Matters, it must be My Matters or Recent Matters."),
            _ => throw new ArgumentOutOfRangeException(nameof(_mattersType), _mattersType, "Unknown matter search type.")
        };

        var folder_re = GetFolderItemGlobalIdRegex(FolderItemTypes.Matter);

        return new GetSearchTypesResult
        {
            SearchTypes =
            [
                new SearchTypeDef
                {
                    // The container type equals the type itself, and the mapping below sends
                    // matter parents to the same type, so matters nest under matters.
                    Id = new STID(ST_SEARCH, ST_FOLDER_ITEM, ST_MATTER),
                    IdRegExp = folder_re,
                    Name = search_type_name,
                    ContainerSearchTypeId = new STID(ST_SEARCH, ST_FOLDER_ITEM, ST_MATTER),
                }
            ],
            SearchTypeMapping =
            [
                new SearchTypeMapping
                {
                    ParentGlobalIdRegExp = folder_re,
                    ChildSearchTypeId = new STID(ST_SEARCH, ST_FOLDER_ITEM, ST_MATTER)
                }
            ]
        };
    }

    /// <summary>
    /// The column list is fixed and needs no cache lookup, so it returns a completed task.
    /// </summary>
    public Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
    {
        return Task.FromResult<IEnumerable<NodeProperty>>(
        [
            new NodeProperty(ID, ID, NodePropertyTypes.String),
            new NodeProperty(NAME, NAME, NodePropertyTypes.String)
        ]);
    }

    public async Task<(IEnumerable<SearchNode>? search_nodes, SearchNodesResult? extended_result)> Search(IContext context, IRestClient client, ISettings? action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
    {   
        // Only the first filter with field id Name counts; further Name filters are ignored.
        var name_filter = search_query.Filters.FirstOrDefault(x => x.FieldId == NAME);
        
        string user_id = action_settings[USER_ID].Value;

        // The full list is fetched first and filtered in memory, so the query does not narrow the
        // server call.
        var iManageMatters = await GetMattersAsync(client, user_id, cancellation_token).ConfigureAwait(false);
        
        // A null or empty name value skips filtering and returns every matter.
        if (!string.IsNullOrEmpty(name_filter?.Value))
        {
            var evaluator = CreateEvaluator(name_filter.Operator, name_filter.Value);
            
            // ToList applies the filter now, so the later ordering sees a fixed list.
            iManageMatters = iManageMatters.Where(x => evaluator(x.Name)).ToList();
        }

        var search_nodes = iManageMatters.OrderBy(workspace => workspace.Name).Select(MakeSearchNode);

        return (search_nodes, null);
    }
    
    /// <summary>
    /// Each supported type calls its own client method and returns the response's Data as a list of
    /// IShortcut.
    /// </summary>
    private async Task<IList<IShortcut>> GetMattersAsync(IRestClient client, string user_id, CancellationToken cancellation_token)
    {
        switch (_mattersType)
        {
            case SearchMattersType.MyMatters:
                return (await client.GetMyMattersAsync(user_id, cancellation_token).ConfigureAwait(false)).Data;

            case SearchMattersType.RecentMatters:
                return (await client.GetRecentMattersAsync(user_id, cancellation_token)
                    .ConfigureAwait(false)).Data.Cast<IShortcut>().ToList();

            default:
                throw new ArgumentOutOfRangeException(nameof(_mattersType), _mattersType, "Unsupported Matter Type");
        }
    }

    /// <summary>
    /// Builds a case-insensitive matcher: Contains "acme" accepts "ACME Holdings" and EndsWith
    /// "ltd" accepts "Foo Ltd"; any other operator throws as soon as a non-empty Name filter is
    /// given.
    /// </summary>
    private static Func<string, bool> CreateEvaluator(FilterOperators filter_operator, string search_value)
    {
        return filter_operator switch
        {
            FilterOperators.Contains => x => x.IndexOf(search_value, StringComparison.InvariantCultureIgnoreCase) != -1,
            FilterOperators.EndsWith => x => x.EndsWith(search_value, StringComparison.InvariantCultureIgnoreCase),
            FilterOperators.StartsWith => x => x.StartsWith(search_value, StringComparison.InvariantCultureIgnoreCase),
            FilterOperators.Equals => x => x.Equals(search_value, StringComparison.InvariantCultureIgnoreCase),
            _ => throw new ArgumentOutOfRangeException(nameof(filter_operator), filter_operator, "Unsupported filter operator")
        };
    }

    /// <summary>
    /// Each node's id is a serialised Workspace moniker, and Properties carries the same Id and
    /// Name values shown as columns.
    /// </summary>
    private static SearchNode MakeSearchNode(IShortcut workspace)
    {
        return new SearchNode
        {
            Id          = new FolderItemMoniker(FolderItemTypes.Workspace, workspace.Id).Serialise(),
            IsContainer = true,
            Name        = workspace.Name,
            HasChildren = false,

            Properties  = new Dictionary<string, string?>
            {
                { ID, workspace.Id },
                { NAME, workspace.Name }
            }
        };
    }
}
