/*
 * Implements the user search for the connector: it describes the searchable fields, turns a query
 * into a search expression, runs it through the financials client and shapes the results as nodes.
 * _searchFieldDefinitions drives both the advertised search type and query conversion. The private
 * Properties constants drive which node properties are offered and how each user's values are
 * read. The definition ids come from nameof and equal the Properties constant strings, so a field
 * and its display property share one name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

using PriraTor.Connectors.VelviNix.Financials.Localisation;

using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    internal class SearchUsers : ISearchHandler<UserSearchFields, IUserDetails>
    {
        /// <summary>
        /// Portal and AccountDisabled accept only Equals, while the four text fields accept only
        /// Contains; GetSearchTypesAsync and LoadSearchParams both read this list, so an edit here
        /// changes the advertised fields and query conversion together.
        /// </summary>
        private readonly IReadOnlyList<SearchFieldDefinition<UserSearchFields>> _searchFieldDefinitions =
        new[]
        {
            new SearchFieldDefinition<UserSearchFields>(
                id: nameof(UserSearchFields.Portal),
                displayName: "Portal",
                operators: SearchFieldOperators.EqualsOnly,
                field: UserSearchFields.Portal),

            new SearchFieldDefinition<UserSearchFields>(
                id: nameof(UserSearchFields.UserId),
                displayName: "User Id",
                operators: SearchFieldOperators.ContainsOnly,
                field: UserSearchFields.UserId),

            new SearchFieldDefinition<UserSearchFields>(
                id: nameof(UserSearchFields.GivenName),
                displayName: "Given Name",
                operators: SearchFieldOperators.ContainsOnly,
                field: UserSearchFields.GivenName),

            new SearchFieldDefinition<UserSearchFields>(
                id: nameof(UserSearchFields.FamilyName),
                displayName: "Family Name",
                operators: SearchFieldOperators.ContainsOnly,
                field: UserSearchFields.FamilyName),

            new SearchFieldDefinition<UserSearchFields>(
                id: nameof(UserSearchFields.Email),
                displayName: "Email",
                operators: SearchFieldOperators.ContainsOnly,
                field: UserSearchFields.Email),

            new SearchFieldDefinition<UserSearchFields>(
                id: nameof(UserSearchFields.AccountDisabled),
                displayName: "Account Disabled",
                operators: SearchFieldOperators.EqualsOnly,
                field: UserSearchFields.AccountDisabled),
        };

        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
        }

        /// <summary>
        /// Produces one search type, "SearchUsers", whose fields copy each definition's id, display
        /// name, operators and default value in list order; the result is already complete and is
        /// wrapped with Task.FromResult.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
        {
            var searchType = new SearchType("SearchUsers", "Search Users", searchFields: null);

            foreach (var searchFieldDefinition in this._searchFieldDefinitions)
            {
                searchType.Fields.Add(new SearchField(
                                      searchFieldDefinition.Id,
                                      searchFieldDefinition.DisplayName,
                                      searchFieldDefinition.Operators,
                                      searchFieldDefinition.DefaultValue));
            }

            var result = new GetSearchTypesResult(StatusCodes.Success, [searchType]);
            return Task.FromResult(result);
        }

        public ISearchElement<UserSearchFields> LoadSearchParams(ISettings settings, LocalisationHelper localisation, SearchQuery search_query)
        {
            // Conversion is delegated to the query itself, checked against the same definitions
            // advertised by GetSearchTypesAsync.
            return search_query.ToSearchExpression(_searchFieldDefinitions);
        }

        public RequestOptions LoadRequestOptions(ISettings setting)
        {
            // No settings affect user searches, so each call gets default request options.
            return new RequestOptions();
        }

        /// <summary>
        /// Logs and hands the expression straight to the client; the returned collection is passed
        /// back to the caller without being awaited or enumerated here.
        /// </summary>
        public IApiCollection<IUserDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, ISearchElement<UserSearchFields> search_expression, RequestOptions request_options)
        {
            context.Logger.LogInformation("Searching Users list");
            return client.SearchUserListAsync(search_expression, request_options);
        }

        public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<IUserDetails> selected_items, IEnumerable<NodeProperty>? properties)
        {
            var nodes = new SearchNodeList();

            foreach (var item in selected_items)
            {
                // A missing UserId becomes an empty id; the name is built by string concatenation,
                // so null names act as empty, and a user with neither name gets a single space.
                var node = new SearchNode
                {
                    Id = item.UserId ?? "",
                    Name = item.GivenName + " " + item.FamilyName,
                    Properties = properties?.ToDictionary(x => x.Id, x =>
                    {
                        return GetUserPropertyValue(item, x.Id);
                    }
                    )
                };
                nodes.Add(node);
            }

            return nodes;
        }

        public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields, LocalisationHelper localisation)
        {
            var searchNodeProperties = new List<NodeProperty>();

            var displayFields = new List<string>();
            // A null or empty request offers all six properties.
            if (display_fields == null || !display_fields.Any())
            {
                displayFields.AddRange(SearchUsers.Properties.ALL);
            }
            else
            {
                // Keeps the caller's order and drops names not in ALL; matching is case-sensitive,
                // so "email" is dropped while "Email" is kept. For example, ["Email", "Foo",
                // "UserId"] yields Email then UserId.
                displayFields.AddRange(display_fields.Where(x => SearchUsers.Properties.ALL.Contains(x)));
            }

            foreach (var displayField in displayFields)
            {
                switch (displayField)
                {
                    case SearchUsers.Properties.PORTAL:
                        searchNodeProperties.Add(new NodeProperty(SearchUsers.Properties.PORTAL, "Portal", NodePropertyTypes.String));
                        break;

                    case SearchUsers.Properties.USER_ID:
                        searchNodeProperties.Add(new NodeProperty(SearchUsers.Properties.USER_ID, "User Id", NodePropertyTypes.String));
                        break;

                    case SearchUsers.Properties.GIVEN_NAME:
                        searchNodeProperties.Add(new NodeProperty(SearchUsers.Properties.GIVEN_NAME, "Given Name", NodePropertyTypes.String));
                        break;

                    case SearchUsers.Properties.FAMILY_NAME:
                        searchNodeProperties.Add(new NodeProperty(SearchUsers.Properties.FAMILY_NAME, "Family Name", NodePropertyTypes.String));
                        break;

                    case SearchUsers.Properties.EMAIL:
                        searchNodeProperties.Add(new NodeProperty(SearchUsers.Properties.EMAIL, "Email", NodePropertyTypes.String));
                        break;

                    case SearchUsers.Properties.ACCOUNT_DISABLED:
                        searchNodeProperties.Add(new NodeProperty(SearchUsers.Properties.ACCOUNT_DISABLED, "Account Disabled", NodePropertyTypes.Boolean));
                        break;
                }
            }

            return searchNodeProperties;
        }

        /// <summary>
        /// Reads one user value by property id, giving every property as text so it fits the node
        /// dictionary.
        /// </summary>
        internal static string GetUserPropertyValue(IUserDetails user_item, string property_name)
        {
            switch (property_name)
            {
                case Properties.PORTAL:
                    return user_item.Portal;

                case Properties.USER_ID:
                    return user_item.UserId;

                case Properties.GIVEN_NAME:
                    return user_item.GivenName;

                case Properties.FAMILY_NAME:
                    return user_item.FamilyName;

                case Properties.EMAIL:
                    return user_item.Email;

                case Properties.ACCOUNT_DISABLED:
                    // Converted with ToString even though MakeSearchNodeProperties declares this
                    // property as Boolean.
                    return user_item.AccountDisabled.ToString();
            }
            // Ids outside the six constants yield null.
            return null!;
        }

        /// <summary>
        /// These ids are both the node property ids and the keys GetUserPropertyValue switches on;
        /// ALL is the filter for requested display fields.
        /// </summary>
        private class Properties
        {
            public const string PORTAL = "Portal";
            public const string USER_ID = "UserId";
            public const string GIVEN_NAME = "GivenName";
            public const string FAMILY_NAME = "FamilyName";
            public const string EMAIL = "Email";
            public const string ACCOUNT_DISABLED = "AccountDisabled";

            public static readonly HashSet<string> ALL = new HashSet<string>()
            {
                PORTAL, USER_ID, GIVEN_NAME, FAMILY_NAME, EMAIL, ACCOUNT_DISABLED
            };
        }
    }
}
