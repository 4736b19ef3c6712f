/*
 * Searches a site's people for users, groups or both. SettingDefinitions declares the search
 * settings, and GetSearchTypesAsync validates the chosen type and offers it as the only search
 * type, with a single Name field. SearchNodesAsync opens a connection, picks the site, runs the
 * people search on the first filter's value and returns each match as a leaf node. Failures come
 * back as status codes in the result rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.SharePointOnline.Client;

namespace PriraTor.Connectors.SharePointOnline.Service.Actions
{
    /// <summary>
    /// The service connector's user and group search (registered by Service.Connector as "UserAndGroup"): the site's
    /// people picker, limited to users, groups or both and optionally to the members of one group.
    /// </summary>
    internal class UserAndGroupSearchProvider : ISearch
    {
        /// <summary>
        /// These are the setting keys: SettingDefinitions declares them, and the search methods
        /// read the settings back by the same names.
        /// </summary>
        private const string SEARCH_TYPE = "SearchType";
        private const string SITE_URL = "SiteUrl";
        private const string MAX_RESULTS = "MaxResults";
        private const string USER_GROUP = "UserGroup";

        /// <summary>
        /// The type names also serve as type ids: GetSearchTypesAsync offers the chosen name as the
        /// id, and SearchNodesAsync matches search_query.TypeId against these constants.
        /// </summary>
        private const string GROUPS = "Groups";
        private const string USERS = "Users";
        private const string USERS_AND_GROUPS = "Users and Groups";
        private static readonly string[] SEARCH_TYPES = [GROUPS, USERS, USERS_AND_GROUPS];

        private readonly Connector _connector;

        public UserAndGroupSearchProvider(Connector connector) => _connector = connector;

        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            search_settings.AddListSetting(SEARCH_TYPE, "Search Type", "The type of objects to search for", USERS_AND_GROUPS, SEARCH_TYPES);
            search_settings.AddTextSetting(SITE_URL, "Site Url", "The site or library url to search in");
            search_settings.AddTextSetting(USER_GROUP, "User Group", "Use this to limit the Person lookup to people within the specified group, or leave blank to lookup all users");
            // Max Results defaults to "200" and is validated as an integer, and SearchNodesAsync
            // reads it with 200 as the fallback argument.
            search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.IsInteger, "200");
            return true;
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // A missing setting yields null, which is not in SEARCH_TYPES, so it is reported as an
            // invalid type.
            var search_type = search_settings[SEARCH_TYPE]?.Value;
            if (!SEARCH_TYPES.Contains(search_type))
            {
                context.Logger.LogWarning($"Invalid search type '{search_type}'");
                return Task.FromResult(new GetSearchTypesResult(StatusCodes.GeneralFailure, $"Invalid search type '{search_type}'"));
            }

            // Searching reads the first filter's value only, so one field is offered.
            var fields = new List<SearchField> { new SearchField("Name", "Name", new[] { FilterOperators.Contains }, "") };
            // Only the configured type is offered, with its name used as both the id and the
            // display name.
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, [new SearchType(search_type, search_type, fields)]));
        }

        public Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            try
            {
                // A failed connection returns its status and message before the using block is
                // entered.
                var (status_code, client, error_message) = _connector.CreateConnection(context, connection_settings, client_authorisation);
                if (status_code != StatusCodes.Success)
                    return Task.FromResult(new SearchNodesResult(status_code, error_message));

                using (client)
                {
                    // With no parent id, the search site comes from the SiteUrl setting, and an
                    // empty setting falls back to the connection's own site. For example, a null
                    // parent_id with SiteUrl "" searches client.SiteUrl.
                    if (string.IsNullOrEmpty(parent_id))
                        parent_id = string.IsNullOrEmpty(search_settings[SITE_URL].Value) ? client.SiteUrl : search_settings[SITE_URL].Value;

                    (bool users, bool groups) include;
                    // The type id in the query, not the setting, decides whether users, groups or
                    // both are searched. An id outside the three names fails without any search
                    // being run.
                    switch (search_query.TypeId)
                    {
                        case USERS: include = (true, false); break;
                        case GROUPS: include = (false, true); break;
                        case USERS_AND_GROUPS: include = (true, true); break;
                        default:
                            return Task.FromResult(new SearchNodesResult(StatusCodes.GeneralFailure, $"Search type '{search_query.TypeId}' is not supported"));
                    }

                    // These property definitions are returned with the nodes, and their ids match
                    // the keys filled into each node's Properties.
                    var properties = new List<NodeProperty>
                    {
                        new NodeProperty("Name", "Name", NodePropertyTypes.Text_Type),
                        new NodeProperty("Key", "Key", NodePropertyTypes.Text_Type),
                        new NodeProperty("Description", "Description", NodePropertyTypes.Text_Type),
                    };
                    // The searcher is created per call and disposed with it. The UserGroup setting
                    // is passed through to limit matches to that group's members.
                    using var people_searcher = client.CreatePeopleSearcher(parent_id, include.users, include.groups, search_settings[USER_GROUP].Value);
                    // Only the first filter's value is searched. First throws on an empty filter
                    // list, and that surfaces as GeneralFailure through the catch below.
                    var members = people_searcher.Search(search_query.Filters.First().Value, search_settings[MAX_RESULTS].ValueAsInt32(200));
                    // Each node's Id comes from GetFieldValueForLoginName applied to the member
                    // key, while the raw key is kept as the Key property. Nodes are always leaves
                    // with no children.
                    var nodes = members.Select(member => new SearchNode
                    {
                        Id = people_searcher.GetFieldValueForLoginName(member.Key),
                        Name = member.DisplayText,
                        IsContainer = false,
                        HasChildren = false,
                        Properties = new Dictionary<string, string>
                        {
                            { "Name", member.DisplayText },
                            { "Key", member.Key },
                            { "Description", member.Description }
                        }
                    }).ToList();
                    return Task.FromResult(new SearchNodesResult(StatusCodes.Success, properties, nodes));
                }
            }
            catch (ConnectionException e)
            {
                // A ConnectionException keeps its own status code and message and is not logged.
                return Task.FromResult(new SearchNodesResult(e.StatusCode, e.Message));
            }
            catch (Exception e)
            {
                // Any other exception is logged in full and reported as GeneralFailure with only
                // its message.
                context.Logger.LogWarning(e, e.ToString());
                return Task.FromResult(new SearchNodesResult(StatusCodes.GeneralFailure, e.Message));
            }
        }
    }
}
