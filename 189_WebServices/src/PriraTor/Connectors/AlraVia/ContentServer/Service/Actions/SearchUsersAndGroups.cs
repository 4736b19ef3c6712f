/*
 * Provides a directory search for users and groups through the connector's SOAP client.
 * SettingDefinitions registers three settings: whether users can be searched, whether groups can
 * be searched, and an optional parent group id. GetSearchTypesAsync uses the two switches to
 * decide which search types to offer, and each type exposes the same four "starts with" fields.
 * SearchNodesAsync then turns the chosen type, the optional parent group and at most one filter
 * into a single SearchMembersAsync call. It maps each returned member into a node whose property
 * keys match the display properties.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

using static PriraTor.Connectors.AlraVia.ContentServer.Library.Models.MemberSearchColumns;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service.Actions {

    /// <summary>
    /// Implements ISearch, keeping only the injected connector as state, so one instance can serve
    /// many calls.
    /// </summary>
    internal class SearchUsersAndGroups : ISearch
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SearchUsersAndGroups(Connector connector)
        {
            // A missing connector fails at construction, so later calls can use _connector without
            // a null check.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Called by the PriraTor Process Coordinator to setup the service provider. Return true to indicate success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Create the search settings
            setting_definitions.AddCheckBoxSetting(SEARCH_GROUPS, "Search for Groups", "Allow searching for groups.", "true", "false", true);
            // Both search switches default to checked, so a fresh configuration offers users and
            // groups.
            setting_definitions.AddCheckBoxSetting(SEARCH_USERS, "Search for Users", "Allow searching for users.", "true", "false", true);
            // The empty default leaves the search unrestricted, because SearchNodesAsync then
            // keeps parent group id 0.
            setting_definitions.AddTextSetting(PARENT_GROUP_ID, "Search Within Group", "Search for users/groups within the specified group id.", TextBoxValidations.None, "");
            return true;
        }

        /// <summary>
        /// Get the search types.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // Each call builds a new list, so the Users and Groups types never share one field
            // collection.
            IEnumerable<SearchField> MakeSearchFields()
            {
                var fields = new List<SearchField>();
                fields.Add(new SearchField(SearchFieldIds.FULL_NAME, "Full Name", new[] { FilterOperators.StartsWith }));
                fields.Add(new SearchField(SearchFieldIds.FIRST_NAME, "First Name", new[] { FilterOperators.StartsWith }));
                fields.Add(new SearchField(SearchFieldIds.LAST_NAME, "Last Name", new[] { FilterOperators.StartsWith }));
                fields.Add(new SearchField(SearchFieldIds.EMAIL_ADDRESS, "Email Address", new[] { FilterOperators.StartsWith }));
                return fields;
            }

            // Users is added before Groups, so when both are enabled the types appear in that
            // order.
            var searchTypes = new List<SearchType>();

            // Check if we are searching for Users.
            if (search_settings[SEARCH_USERS].Checked)
            {
                var search_type = new SearchType(SearchTypeIds.USERS, "Users", MakeSearchFields());
                searchTypes.Add(search_type);
            }

            // Check if we are searching for Groups
            if (search_settings[SEARCH_GROUPS].Checked)
            {
                var search_type = new SearchType(SearchTypeIds.GROUPS, "Groups", MakeSearchFields());
                searchTypes.Add(search_type);
            }

            // Return the result.
            if (searchTypes.Any())
            {
                return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, searchTypes));
            }
            else
            {
                // With both switches cleared the list is empty, and an error result is returned
                // instead of an empty success.
                context.Logger.LogWarning("No search types are enabled.");
                return Task.FromResult(new GetSearchTypesResult(StatusCodes.Error, "No search types are enabled."));
            }
        }

        /// <summary>
        /// Perform the actual search.
        /// </summary>
        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            try
            {
                // Create the SOAP client.
                var (status, connection, message) = await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);
                // If the client cannot be created, its status and message are passed back
                // unchanged and no search is attempted.
                if (status != StatusCodes.Success)
                {
                    return new SearchNodesResult(status, message);
                }

                // If no parent group id is specified, we search for all.
                var parent_group_id = 0L;
                var parent_group_id_txt = search_settings[PARENT_GROUP_ID].Value;
                // An empty value keeps 0, and "42" parses to 42. A value such as "abc" fails to
                // parse and ends the search with an error.
                if (!string.IsNullOrEmpty(parent_group_id_txt) && !long.TryParse(parent_group_id_txt, out parent_group_id))
                {
                    context.Logger.LogWarning("Parent group id is not valid: Value=" + parent_group_id_txt);
                    return new SearchNodesResult(StatusCodes.Error, "Parent group id is not valid: Value=" + parent_group_id_txt);
                }

                // We can only search for Groups or Users.
                MemberSearchTypes searchType;
                // The type id must be one of the SearchTypeIds values offered by
                // GetSearchTypesAsync. Any other id is reported as unsupported.
                switch (search_query.TypeId)
                {
                    case SearchTypeIds.GROUPS:
                        searchType = MemberSearchTypes.Group;
                        break;
                    case SearchTypeIds.USERS:
                        searchType = MemberSearchTypes.User;
                        break;
                    default:
                        context.Logger.LogWarning("Search type '" + search_query.TypeId + "' is not supported.");
                        return new SearchNodesResult(StatusCodes.Error, "Search type '" + search_query.TypeId + "' is not supported.");
                }

                // We can only search using 1 condition on a 'starts with'.
                MemberSearchColumns column;
                string starts_with;
                // With no filters, the Name column is searched with an empty prefix.
                if (search_query.Filters.Count == 0)
                {
                    column = Name;
                    starts_with = "";
                }
                else if (search_query.Filters.Count == 1)
                {
                    var filter = search_query.Filters.First();
                    // The filter's value becomes the prefix, and its field id picks the member
                    // column to match.
                    starts_with = filter.Value;
                    switch (filter.FieldId)
                    {
                        // Each case maps one SearchFieldIds constant to a column. A field added to
                        // MakeSearchFields needs a case here, or it is rejected as unsupported.
                        case SearchFieldIds.FULL_NAME: column = Name; break;
                        case SearchFieldIds.FIRST_NAME: column = FirstName; break;
                        case SearchFieldIds.LAST_NAME: column = LastName; break;
                        case SearchFieldIds.EMAIL_ADDRESS: column = MailAddress; break;
                        default:
                            context.Logger.LogWarning("Search field '" + filter.FieldId + "' is not supported.");
                            return new SearchNodesResult(StatusCodes.Error, "Search field '" + filter.FieldId + "' is not supported.");
                    }
                }
                else
                {
                    // Two or more filters are rejected, because one SearchMembersAsync call takes
                    // a single column and prefix.
                    context.Logger.LogWarning("Only a single search condition is allowed.");
                    return new SearchNodesResult(StatusCodes.Error, "Only a single search condition is allowed.");
                }

                // Perform the search.
                context.Logger.LogInformation($"Searching members: ParentGroupId='{parent_group_id}' Type='{searchType}' Comlumn='{column}' StartsWith='{starts_with}'");
                // Parent group, member type, column and prefix are the only inputs passed to the
                // service.
                var searchMembers = await connection.Instance.SearchMembersAsync(parent_group_id, searchType, column, starts_with).ConfigureAwait(false);
                // A failed service result keeps its own status code and error message.
                if (!searchMembers.Success)
                {
                    return new SearchNodesResult(searchMembers.StatusCode, searchMembers.ErrorMessage);
                }

                var display_properties = GetDisplayProperties();
                // Nodes keep the order in which the service returned the members.
                var nodes = searchMembers.Value.Select(ConvertMemberInfoToSearchNode).ToList();
                return new SearchNodesResult(StatusCodes.Success, display_properties, nodes);
            }
            catch (Exception ex)
            {
                // Any exception thrown above is logged in full and returned as an Error result
                // carrying only the exception message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new SearchNodesResult(StatusCodes.Error, ex.Message);
            }
        }


        /// <summary>
        /// The properties to display (also the sort order)
        /// </summary>
        private static IEnumerable<NodeProperty> GetDisplayProperties()
        {
            // The list order is also the sort order. Id and GroupId are hidden but still carried
            // on each node.
            return new List<NodeProperty>()
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.HIDDEN),
                new NodeProperty("GroupId", "GroupId", NodePropertyTypes.HIDDEN),
                new NodeProperty("UserName", "User Name"),
                new NodeProperty("FirstName", "First Name"),
                new NodeProperty("LastName", "Last Name"),
                new NodeProperty("Department", "Department"),
                new NodeProperty("Email", "Email"),
            };
        }

        /// <summary>
        /// Every property key here must match a NodeProperty id in GetDisplayProperties. Groups are
        /// marked as containers through IsContainer. The node's Id and Name come from the member's
        /// ID and UserName.
        /// </summary>
        private static SearchNode ConvertMemberInfoToSearchNode(MemberInfo member) => new SearchNode()
        {
            Id = member.ID.ToString(),
            IsContainer = member.IsGroup,
            Name = member.UserName,
            Properties = new Dictionary<string, string>()
            {
                { "Id", member.ID.ToString() },
                { "GroupId", member.GroupID.ToString() },
                { "UserName", member.UserName },
                { "FirstName", member.FirstName },
                { "LastName", member.LastName },
                { "Department", member.Department },
                { "Email", member.Email },
            }
        };

        /// <summary>
        /// Search field ids.
        /// </summary>
        private static class SearchFieldIds
        {
            /// <summary>
            /// These ids are sent in each SearchField and come back as filter field ids, so they
            /// must stay in step with the switch in SearchNodesAsync.
            /// </summary>
            public const string FULL_NAME = "FullName";
            public const string FIRST_NAME = "FirstName";
            public const string LAST_NAME = "LastName";
            public const string EMAIL_ADDRESS = "EmailAddress";
        }

        /// <summary>
        /// Search type ids.
        /// </summary>
        private static class SearchTypeIds
        {
            /// <summary>
            /// These ids are offered as search types and matched again against search_query.TypeId.
            /// </summary>
            public const string USERS = "Users";
            public const string GROUPS = "Groups";
        }

        /// <summary>
        /// These setting keys are used both when the settings are defined and when search_settings
        /// is read, so each pair must stay identical.
        /// </summary>
        private const string SEARCH_GROUPS = "SearchGroups";
        private const string SEARCH_USERS = "SearchUsers";
        private const string PARENT_GROUP_ID = "ParentGroupId";

        /// <summary>
        /// Creates the SOAP client that SearchNodesAsync uses for each search.
        /// </summary>
        private readonly Connector _connector;
    }
}
