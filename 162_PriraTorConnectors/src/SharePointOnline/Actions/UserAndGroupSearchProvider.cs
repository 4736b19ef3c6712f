using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Actions
{
	/// <summary>
	/// Search provider offering user, group or combined lookups; the selected search type becomes
	/// the type id that SearchNodesAsync later switches on.
	/// </summary>
	internal class UserAndGroupSearchProvider : ISearch
	{
		private const string SearchType = "SearchType";
		private const string SiteUrl = "SiteUrl";
		private const string MaxResults = "MaxResults";
		private const string UserGroup = "UserGroup";

		/// <summary>
		/// These strings are both the list choices shown to the user and the type ids matched in
		/// both switches, so renaming one changes stored settings and matching together.
		/// </summary>
		private const string Groups = "Groups";
		private const string Users = "Users";
		private const string UsersAndGroups = "Users and Groups";
		private readonly string[] _searchTypes = { Groups, Users, UsersAndGroups };

		private readonly Connector _connectionManager;

		public UserAndGroupSearchProvider(Connector connectionManager) => _connectionManager = connectionManager;

		public bool SettingDefinitions(IContext context, ISettings searchSettings)
		{
			// Defaults to "Users and Groups" so a new search returns both kinds until narrowed.
			searchSettings.AddListSetting(SearchType, "Search Type", "The type of objects to search for", UsersAndGroups,
				_searchTypes);
			searchSettings.AddTextSetting(SiteUrl, "Site Url", "The site or library url to search in");
			searchSettings.AddTextSetting(UserGroup, "User Group",
				"Use this to limit the Person lookup to people within the specified group, or leave blank to lookup all users");
			// The default "200" matches the fallback passed to ValueAsInt32, so a blank or
			// unparsable entry still caps results at 200.
			searchSettings.AddTextSetting(MaxResults, "Max Results", "Specify the maximum number of results that search can return",
				TextBoxValidations.Numeric, "200");
			return true;
		}

		public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connectionSettings,
			ClientAuthorisation clientAuthorisation, ISettings searchSettings, CancellationToken cancellationToken)
		{
			try
			{
				// Get the search type from user input
				var searchType = searchSettings[SearchType]?.Value ?? String.Empty;

				// Check the search type is a valid option
				switch (searchType)
				{
					case UsersAndGroups:
					case Users:
					case Groups:

						// Every type exposes a single Name field that supports only Contains, so
						// SearchNodesAsync reads just the first filter.
						var searchFields = new List<SearchField>
						{
							new SearchField("Name", "Name", new[] { FilterOperators.Contains })
						};

						// Build a search type with the search fields
						var searchTypes = new SearchType(searchType, searchType, searchFields);

						// Return the search result
						return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { searchTypes }));

					default:
						context.Logger.LogWarning($"Invalid search type '{searchType}'");
						return Task.FromResult(new GetSearchTypesResult(StatusCodes.BadRequest,
							$"Invalid search type '{searchType}'"));
				}
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return Task.FromResult(new GetSearchTypesResult(StatusCodes.BadRequest, ex.Message));
			}
		}

		/// <summary>
		/// Resolves the node to search under: a given nodeId wins, then the configured Site Url,
		/// then the site of the connection itself.
		/// </summary>
		private static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings searchSettings, string nodeId)
		{
			if (String.IsNullOrEmpty(nodeId))
			{
				if (!String.IsNullOrEmpty(searchSettings[SiteUrl].Value))
				{
					// If the browse site Url was defined use that
					context.Logger.LogInformation("Using browse site url as parent id");
					nodeId = searchSettings[SiteUrl].Value;
				}
				else
				{
					// Otherwise just use the connection site Url
					context.Logger.LogInformation("Using connection site url as node id");
					nodeId = client.SiteUrl;
				}
			}

			return nodeId;
		}

        /// <summary>
        /// Perform a search for nodes
        /// </summary>
        /// <param name="context">Context provides useful methods and properties such as Logger and SimpleStore</param>
        /// <param name="connectionSettings">These settings are the connection settings it has been defined when create a SharePoint connection</param>
        /// <param name="clientAuthorisation">The client authorisation provides details of the user that is logged in and any authentication that is required to connect.</param>
        /// <param name="searchSettings">The search settings such as site url, user group and maximum number of results.</param>
        /// <param name="searchQuery">Defines the search query</param>
        /// <param name="parentId">If not null it defines the node that contains the children to return.</param>
        /// <param name="cancellationToken">Is used to determine if the processing should be canceled.</param>
		public Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connectionSettings,
			ClientAuthorisation clientAuthorisation, ISettings searchSettings, SearchQuery searchQuery, string parentId,
			CancellationToken cancellationToken)
		{
			try
			{
				// A failed connection returns its own status and error instead of throwing, so it
				// is checked before the client is used.
				var (status, client, error) = _connectionManager.CreateConnection(context, connectionSettings,
					clientAuthorisation);
				if (status != StatusCodes.Success)
					return Task.FromResult(new SearchNodesResult(status, error));

				// Handle support for blank parent id input
				parentId = GetRootNodeIdIfBlank(context, client, searchSettings, parentId);

				var userGroup = searchSettings[UserGroup].Value;
				// Falls back to 200 when Max Results is empty or not a whole number.
				var maxResults = searchSettings[MaxResults].ValueAsInt32(200);

				switch (searchQuery.TypeId)
				{
					case Users:
						{
							var users = new List<NodeProperty>
							{
								new("Name", "Name", NodePropertyTypes.NonNegotiable),
								new("Key", "Key", NodePropertyTypes.NonNegotiable),
								new("Description", "Description", NodePropertyTypes.NonNegotiable)
							};
							// The two flags choose users, groups or both; the searcher is disposed
							// when this block returns, so the node conversion must not outlive it.
							using var peopleSearcher = client.CreatePeopleSearcher(parentId, true, false, userGroup);
							// Uses the first filter's value only; with no filters FirstOrDefault
							// gives the default filter, whose Value is read here.
							var memberInfos = peopleSearcher.Search(searchQuery.Filters.FirstOrDefault().Value, maxResults);
							// The nodes are converted into a list here, while the searcher above
							// is still alive.
							var searchNodes = memberInfos.Select(item => ConvertToSearchNode(peopleSearcher, item)).ToList();
							return Task.FromResult(new SearchNodesResult(StatusCodes.Success, users, searchNodes));
						}
					case Groups:
						{
							var groups = new List<NodeProperty>
							{
								new("Name", "Name", NodePropertyTypes.NonNegotiable),
								new("Key", "Key", NodePropertyTypes.NonNegotiable),
								new("Description", "Description", NodePropertyTypes.NonNegotiable)
							};
							using var peopleSearcher = client.CreatePeopleSearcher(parentId, false, true, userGroup);
							var memberInfos = peopleSearcher.Search(searchQuery.Filters.FirstOrDefault().Value, maxResults);
							var searchNodes = memberInfos.Select(item => ConvertToSearchNode(peopleSearcher, item)).ToList();
							return Task.FromResult(new SearchNodesResult(StatusCodes.Success, groups, searchNodes));
						}
					case UsersAndGroups:
						{
							var combined = new List<NodeProperty>
							{
								new("Name", "Name", NodePropertyTypes.NonNegotiable),
								new("Key", "Key", NodePropertyTypes.NonNegotiable),
								new("Description", "Description", NodePropertyTypes.NonNegotiable)
							};
							using var peopleSearcher = client.CreatePeopleSearcher(parentId, true, true, userGroup);
							var memberInfos = peopleSearcher.Search(searchQuery.Filters.FirstOrDefault().Value, maxResults);
							var searchNodes = memberInfos.Select(item => ConvertToSearchNode(peopleSearcher, item)).ToList();
							return Task.FromResult(new SearchNodesResult(StatusCodes.Success, combined, searchNodes));
						}
					default:
						return Task.FromResult(new SearchNodesResult(StatusCodes.BadRequest, $"Search type '{searchQuery.TypeId}' is not supported"));
				}
			}
			catch (ConnectionException conEx)
			{
				return Task.FromResult(new SearchNodesResult(conEx.StatusCode, conEx.Message));
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return Task.FromResult(new SearchNodesResult(StatusCodes.BadRequest, ex.Message));
			}
		}

		/// <summary>
		/// Search node ids come from the searcher's field value for the login key, not the raw key,
		/// which is kept separately in the Key property.
		/// </summary>
		private static SearchNode ConvertToSearchNode(PeopleSearcher peopleSearcher, MemberInfo memberInfo)
		{
			var item = new SearchNode
			{
				Id = peopleSearcher.GetFieldValueForLoginName(memberInfo.Key),
				Name = memberInfo.DisplayText,
				IsContainer = false,
				HasChildren = false,
				Properties = new Dictionary<string, string?>()
			};
			item.Properties.Add("Name", memberInfo.DisplayText);
			item.Properties.Add("Key", memberInfo.Key);
			item.Properties.Add("Description", memberInfo.Description);
			return item;
		}
	}
}
