/*
 * Exposes member search on the content server's REST API as a connector search action that offers
 * two search types, users and groups. SettingDefinitions registers a checkbox for each type, and
 * GetSearchTypesAsync reads those same checkboxes to decide which types to offer, giving each type
 * the four equality-only fields from SearchFields. SearchNodesAsync turns the chosen type into a
 * numeric member type and each filter into one argument of SearchMember2Async. It then converts
 * every returned member into a SearchNode whose property keys match the columns from
 * GetDisplayProperties. Its whole body sits inside a catch, so its failures come back as results
 * rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    internal class SearchUsersAndGroups : ISearch
    {
        /// <summary>
        /// SettingDefinitions registers these keys and GetSearchTypesAsync indexes the settings by
        /// them, so both methods depend on these exact strings.
        /// </summary>
        private const string SearchGroups = "SearchGroups";
        private const string SearchUsers = "SearchUsers";


        /// <summary>
        /// The client factory used by every search, checked for null once at construction.
        /// </summary>
        private readonly Connector _connector;

        public SearchUsersAndGroups(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        {
            settingDefinitions.AddCheckBoxSetting(SearchGroups, "Search for Groups", "Allow searching for groups.",
                "true", "false", true);

            settingDefinitions.AddCheckBoxSetting(SearchUsers, "Search for Users", "Allow searching for users.",
                "true", "false", true);

            return true;
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connectionSettings,
            Authorisation.ClientAuthorisation clientAuthorisation, ISettings searchSettings,
            CancellationToken cancellationToken)
        {
            var result = new List<SearchType>();

            // Users is checked before Groups, so when both are enabled the list holds Users first
            // and then Groups.
            if (searchSettings[SearchUsers].Checked)
            {
                var searchType = new SearchType(SearchTypeIds.Users, "Users", SearchFields());

                result.Add(searchType);
            }

            if (searchSettings[SearchGroups].Checked)
            {
                var searchType = new SearchType(SearchTypeIds.Groups, "Groups", SearchFields());

                result.Add(searchType);
            }

            // With both checkboxes cleared the list is empty, and the caller gets a Failed result
            // with a message instead of an empty successful list.
            if (result.Any())
            {
                return Task.FromResult(new GetSearchTypesResult(StatusCodes.Successful, result));
            }

            context.Logger.LogWarning("No search types are enabled.");

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Failed, "No search types are enabled."));
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connectionSettings,
            Authorisation.ClientAuthorisation clientAuthorisation, ISettings searchSettings, SearchQuery searchQuery,
            string parentId, CancellationToken cancellationToken)
        {
            try
            {
                // The client from the tuple is used only after its paired result reports
                // Successful. Otherwise that result is passed back converted to a
                // SearchNodesResult.
                var (createContentServerClientResult, contentServerClient) =
                    _connector.CreateContentServerClient(context.Logger, connectionSettings);

                if (createContentServerClientResult.Status != StatusCodes.Successful)
                {
                    //all done report error to caller
                    return createContentServerClientResult.AsType<SearchNodesResult>();
                }

                // Groups maps to member type 1 and Users to 0. Any other type id throws here, and
                // the catch below turns it into a Failed result carrying the "not supported"
                // message.
                var searchType = searchQuery.TypeId switch
                {
                    SearchTypeIds.Groups => 1, //Groups
                    SearchTypeIds.Users => 0, //Users
                    _ => throw new NotSupportedException($"Search type '{searchQuery.TypeId}' is not supported")
                };

                // A field that no filter names stays null and is passed to SearchMember2Async as
                // null.
                string? whereName = null;
                string? whereFirstName = null;
                string? whereLastName = null;
                string? whereBusinessEmail = null;

                // A later filter on the same field overwrites an earlier one. For example,
                // FirstName "Ann" followed by FirstName "Bob" leaves whereFirstName as "Bob". The
                // filter's operator is never read, because SearchFields offers only Equals.
                foreach (var filter in searchQuery.Filters)
                {
                    context.Logger.LogInformation("Adding filter '{FieldId}' equals '{Value}'", filter.FieldId,
                        filter.Value);

                    switch (filter.FieldId)
                    {
                        case SearchFieldIds.FullName:
                            whereName = filter.Value;
                            break;
                        case SearchFieldIds.FirstName:
                            whereFirstName = filter.Value;
                            break;
                        case SearchFieldIds.LastName:
                            whereLastName = filter.Value;
                            break;
                        case SearchFieldIds.EmailAddress:
                            whereBusinessEmail = filter.Value;
                            break;
                        // An unknown field ends the whole search with Failed before any request is
                        // sent, even if other filters were valid.
                        default:
                        {
                            context.Logger.LogWarning("Search field '{FieldId}' is not supported", filter.FieldId);

                            return new SearchNodesResult(StatusCodes.Failed,
                                $"Search field '{filter.FieldId}' is not supported.");
                        }
                    }
                }

                context.Logger.LogInformation("Searching members for type {SearchType}", searchType);

                // The arguments are positional in the order type, business email, name, first
                // name, last name, so swapping any of them changes which member attribute is
                // matched.
                var searchResult = await contentServerClient.SearchMember2Async(
                    searchType,
                    whereBusinessEmail,
                    whereName,
                    whereFirstName,
                    whereLastName,
                    cancellationToken: cancellationToken).ConfigureAwait(false);

                if (!searchResult.Success)
                {
                    // The unsuccessful API response is converted into the action's result type
                    // instead of being thrown.
                    return searchResult.ToActionResult<SearchNodesResult>();
                }

                var displayProperties = GetDisplayProperties();
                // Members are converted one by one, in the order the API returned them.
                var searchNodes = searchResult.Value.Results.Select(ConvertMemberInfoToSearchNode).ToList();

                return new SearchNodesResult(StatusCodes.Successful, displayProperties, searchNodes);
            }
            catch (Exception e)
            {
                // The full exception text, including its stack trace, is logged as the message,
                // while the caller receives only e.Message.
                context.Logger.LogWarning(e, e.ToString());

                return new SearchNodesResult(StatusCodes.Failed, e.Message);
            }
        }

        /// <summary>
        /// These property ids must match the dictionary keys built in
        /// ConvertMemberInfoToSearchNode. The "Department" column is filled from OfficeLocation.
        /// </summary>
        private static IEnumerable<NodeProperty> GetDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.Integer),
                new NodeProperty("GroupId", "GroupId", NodePropertyTypes.Integer),
                new NodeProperty("UserName", "User Name", NodePropertyTypes.Text),
                new NodeProperty("FirstName", "First Name", NodePropertyTypes.Text),
                new NodeProperty("LastName", "Last Name", NodePropertyTypes.Text),
                new NodeProperty("Department", "Department", NodePropertyTypes.Text),
                new NodeProperty("Email", "Email", NodePropertyTypes.Text),
            };
        }

        private static SearchNode ConvertMemberInfoToSearchNode(
            global::AlraVia.ContentServer.Rest.Api.Models.Base.MembersV2ResultMembersSearch memberSearchResult)
        {
            // All displayed values come from Data.Properties of each search result.
            var member = memberSearchResult.Data.Properties;

            // IsContainer is true when the member's Type is 1, the same code SearchNodesAsync
            // sends for Groups. The node Id is the numeric member id written as a string.
            var searchNode = new SearchNode
            {
                Id = member.Id.ToString(),
                IsContainer = member.Type == 1,
                Name = member.Name,

                Properties = new Dictionary<string, string?>
                {
                    { "Id", member.Id.ToString() },
                    { "GroupId", member.GroupId.ToString() },
                    { "UserName", member.Name },
                    { "FirstName", member.FirstName },
                    { "LastName", member.LastName },
                    { "Department", member.OfficeLocation },
                    { "Email", member.BusinessEmail }
                }
            };


            return searchNode;
        }

        /// <summary>
        /// Each id is its own name, for example FullName is "FullName". These are the values that
        /// filter.FieldId is compared against in SearchNodesAsync.
        /// </summary>
        private static class SearchFieldIds
        {
            public const string FullName = nameof(FullName);
            public const string FirstName = nameof(FirstName);
            public const string LastName = nameof(LastName);
            public const string EmailAddress = nameof(EmailAddress);
        }

        /// <summary>
        /// These values must equal the ids given to SearchType in GetSearchTypesAsync, because
        /// SearchNodesAsync switches on searchQuery.TypeId using them.
        /// </summary>
        private static class SearchTypeIds
        {
            public const string Users = nameof(Users);
            public const string Groups = nameof(Groups);
        }

        /// <summary>
        /// A new list is built on each call, so the Users and Groups types never share field
        /// instances. Every field allows only FilterOperators.Equals, which matches
        /// SearchNodesAsync ignoring the operator.
        /// </summary>
        internal static IEnumerable<SearchField> SearchFields()
        {
            var searchFields = new List<SearchField>();

            searchFields.Add(new SearchField(SearchFieldIds.FullName, "Full Name",
                new[] { FilterOperators.Equals }));

            searchFields.Add(new SearchField(SearchFieldIds.FirstName, "First Name",
                new[] { FilterOperators.Equals }));

            searchFields.Add(new SearchField(SearchFieldIds.LastName, "Last Name",
                new[] { FilterOperators.Equals }));

            searchFields.Add(new SearchField(SearchFieldIds.EmailAddress, "Email Address",
                new[] { FilterOperators.Equals }));

            return searchFields;
        }
    }
}
