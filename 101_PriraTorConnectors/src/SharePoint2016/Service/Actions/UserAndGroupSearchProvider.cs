/*
 * Offers SharePoint user and group lookup as a search provider. SettingDefinitions registers the
 * settings that the other methods read back by the same keys. GetSearchTypesAsync turns the chosen
 * Search Type into one search type with a single Name field. SearchNodesAsync opens a client
 * through the connector, resolves the parent site, runs a people search limited to users, groups
 * or both, and maps each match to a leaf node. Exceptions inside either async method come back as
 * status results instead of propagating.
 */
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.SharePoint2016.Library;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.SharePoint2016.Service.Actions;

internal class UserAndGroupSearchProvider : ISearch
{
    /// <summary>
    /// Choices offered by the Search Type list setting; each entry needs a matching case in
    /// SearchNodesAsync.
    /// </summary>
    private readonly string[] SEARCH_TYPES = [GROUPS, USERS, USERS_AND_GROUPS];

    /// <summary>
    /// Setting keys shared between SettingDefinitions and the readers below, so renaming one here
    /// changes both the stored and the looked-up key.
    /// </summary>
    private const string SEARCH_TYPE = "SearchType";
    private const string SITE_URL = "SiteUrl";
    private const string MAX_RESULTS = "MaxResults";
    private const string USER_GROUP = "UserGroup";

    /// <summary>
    /// These values serve as both id and display name of a search type, so search_query.TypeId is
    /// compared directly against them.
    /// </summary>
    private const string GROUPS = "Groups";
    private const string USERS = "Users";
    private const string USERS_AND_GROUPS = "Users and Groups";

    /// <summary>
    /// Used to open a new SharePoint client on each search call.
    /// </summary>
    private readonly Connector _connectionManager;

    public UserAndGroupSearchProvider(Connector connection_manager)
    {
        _connectionManager = connection_manager;
    }

    /// <summary>
    /// Search Type defaults to USERS_AND_GROUPS and Max Results to "200", which is validated as a
    /// number.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        search_settings.AddListSetting(SEARCH_TYPE, "Search Type", "The type of objects to search for", USERS_AND_GROUPS, SEARCH_TYPES);
        search_settings.AddTextSetting(SITE_URL, "Site Url", "The site or library url to search in");
        search_settings.AddTextSetting(USER_GROUP, "User Group", "Use this to limit the Person lookup to people within the specified group, or leave blank to lookup all users");
        search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Number, "200");
        return true;
    }

    public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        try
        {
            // A missing setting yields null, which fails every comparison below and lands in the
            // warning path.
            var config = search_settings[SEARCH_TYPE]?.Value;
            if (config == USERS_AND_GROUPS || config == USERS || config == GROUPS)
            {
                var fields = new List<SearchField>() 
                { 
                    new SearchField("Name", "Name", new[] { FilterOperators.Equals }, ""),
                };
                // For example, config "Groups" produces SearchType("Groups", "Groups", fields),
                // whose id later selects the GROUPS case in SearchNodesAsync.
                var search_type = new SearchType(config, config, fields);

                return new GetSearchTypesResult(StatusCodes.Ok, [search_type]);
            }

            context.Logger.LogWarning("Invalid search type '{config}'", config);
            return new GetSearchTypesResult(StatusCodes.InternalError, $"Invalid search type '{config}'");
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, "{ex}", ex);
            return new GetSearchTypesResult(StatusCodes.InternalError, ex.Message);
        }
    }

    /// <summary>
    /// Precedence is the supplied node id, then the SiteUrl search setting, then the connected
    /// client's site url; with both node_id and SiteUrl empty the result is client.SiteUrl.
    /// </summary>
    private static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings search_settings, string node_id)
    {
        if (string.IsNullOrEmpty(node_id))
        {
            if (!string.IsNullOrEmpty(search_settings[SITE_URL]!.Value))
            {
                context.Logger.LogInformation("Using browse site url as parent id");
                node_id = search_settings[SITE_URL]!.Value;
            }
            else
            {
                context.Logger.LogInformation("Using connection site url as node id");
                node_id = client.SiteUrl;
            }
        }

        return node_id;
    }

    public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
    {
        try
        {
            // A non-Ok connection status is returned as is, with its error message, before any
            // search runs.
            var connection_result = _connectionManager.CreateConnection(context, connection_settings, client_authorisation);
            if (connection_result.Status != StatusCodes.Ok)
                return new SearchNodesResult(connection_result.Status, connection_result.ErrorMessage);

            // The client is disposed when the method returns, after the node lists have been fully
            // built.
            using var client = connection_result.SharePointClient;

            parent_id = GetRootNodeIdIfBlank(context, client, search_settings, parent_id);
            var user_group_limit = search_settings[USER_GROUP]!.Value;
            // 200 is passed to ValueAsInt32 as the fallback, matching the default registered in
            // SettingDefinitions.
            int max_results = search_settings[MAX_RESULTS].ValueAsInt32(200);

            // The three cases differ only in the two flags given to CreatePeopleSearcher:
            // true/false for users, false/true for groups, true/true for both. Any other TypeId
            // falls through to the unsupported-type result.
            switch (search_query.TypeId)
            {
                case USERS:
                {
                    var properties = new List<NodeProperty> 
                    { 
                        new NodeProperty("Name", "Name", NodePropertyTypes.String),
                        new NodeProperty("Key", "Key", NodePropertyTypes.String),
                        new NodeProperty("Description", "Description", NodePropertyTypes.String),
                    };

                    using var people_searcher = client.CreatePeopleSearcher(parent_id, true, false, user_group_limit);
                    // Only the first filter's value is used as the search text; an empty filter
                    // list ends in the general catch as InternalError. ToList runs the query while
                    // people_searcher is still alive, because it is disposed at the end of this
                    // block.
                    var nodes = people_searcher.Search(search_query.Filters.FirstOrDefault()!.Value, max_results).Select(item =>
                    {
                        return ConvertToSearchNode(people_searcher, item);
                    }).ToList();

                    return new SearchNodesResult(StatusCodes.Ok, properties, nodes);
                }

                case GROUPS:
                {
                    var properties = new List<NodeProperty> 
                    { 
                        new NodeProperty("Name", "Name", NodePropertyTypes.String),
                        new NodeProperty("Key", "Key", NodePropertyTypes.String),
                        new NodeProperty("Description", "Description", NodePropertyTypes.String),
                    };

                    using var people_searcher = client.CreatePeopleSearcher(parent_id, false, true, user_group_limit);
                    var nodes = people_searcher.Search(search_query.Filters.FirstOrDefault()!.Value, max_results).Select(item =>
                    {
                        return ConvertToSearchNode(people_searcher, item);
                    }).ToList();

                    return new SearchNodesResult(StatusCodes.Ok, properties, nodes);
                }

                case USERS_AND_GROUPS:
                {
                    var properties = new List<NodeProperty> 
                    { 
                        new NodeProperty("Name", "Name", NodePropertyTypes.String),
                        new NodeProperty("Key", "Key", NodePropertyTypes.String),
                        new NodeProperty("Description", "Description", NodePropertyTypes.String),
                    };

                    using var people_searcher = client.CreatePeopleSearcher(parent_id, true, true, user_group_limit);
                    var nodes = people_searcher.Search(search_query.Filters.FirstOrDefault()!.Value, max_results).Select(item =>
                    {
                        return ConvertToSearchNode(people_searcher, item);
                    }).ToList();

                    return new SearchNodesResult(StatusCodes.Ok, properties, nodes);
                }
            }

            return new SearchNodesResult(StatusCodes.InternalError, $"Search type '{search_query.TypeId}' is not supported");
        }
        catch (ConnectionException ex)
        {
            return new SearchNodesResult(ex.StatusCode, ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, "{ex}", ex);
            return new SearchNodesResult(StatusCodes.InternalError, ex.Message);
        }
    }

    /// <summary>
    /// Id comes from the searcher's field value for the member's login key rather than the raw key,
    /// and the node is a leaf with no children. The property keys match the NodeProperty ids
    /// declared in each search case.
    /// </summary>
    private static SearchNode ConvertToSearchNode(PeopleSearcher people_searcher, MemberInfo member_info)
    {
        return new SearchNode()
        {
            Id = people_searcher.GetFieldValueForLoginName(member_info.Key),
            Name = member_info.DisplayText,
            IsContainer = false,
            HasChildren = false,
            Properties = new Dictionary<string, string>()
            {
                { "Name", member_info.DisplayText },
                { "Key", member_info.Key },
                { "Description", member_info.Description }
            }
        };
    }
}
