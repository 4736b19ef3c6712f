/*
 * Implements the user search action for the financials connector. It publishes one search type
 * built from the _searchFieldDefinitions table and turns an incoming query into a search
 * expression using that same table. It passes the expression to the client's user search and maps
 * the returned users into search nodes. The ids in Properties are shared by the field table,
 * MakeSearchNodeProperties and GetPropertyValue, so a new property needs an entry in each place to
 * be both searchable and shown in results.
 */
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using UserSearchFields = VelviNix.FinancialsApis.Search.SearchFields.UserSearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
	internal class SearchUsers : ISearchHandler<UserSearchFields, IUserDetails>
	{
		private class Properties
		{
			public const string PORTAL = "Portal";
			public const string USER_ID = "UserId";
			public const string GIVEN_NAME = "GivenName";
			public const string FAMILY_NAME = "FamilyName";
			public const string EMAIL = "Email";
			public const string ACCOUNT_DISABLED = "AccountDisabled";

			/// <summary>
			/// Serves two purposes in MakeSearchNodeProperties: it is the default list when no
			/// display fields are given, and the filter that drops unknown names.
			/// </summary>
			public static readonly HashSet<string> ALL = new HashSet<string>()
			{
				PORTAL, USER_ID, GIVEN_NAME, FAMILY_NAME, EMAIL, ACCOUNT_DISABLED
			};
		}

		/// <summary>
		/// One table drives both the advertised fields and query conversion, so they cannot drift
		/// apart. Portal and AccountDisabled accept only equality; the text fields accept only
		/// contains.
		/// </summary>
		private readonly IReadOnlyList<SearchFieldDefinition<UserSearchFields>> _searchFieldDefinitions =
			new[]
			{
				new SearchFieldDefinition<UserSearchFields>(
					Properties.PORTAL, "Portal", SearchFieldOperators.EqualsOnly, UserSearchFields.Portal),
				new SearchFieldDefinition<UserSearchFields>(
					Properties.USER_ID, "User Id", SearchFieldOperators.ContainsOnly, UserSearchFields.UserId),
				new SearchFieldDefinition<UserSearchFields>(
					Properties.GIVEN_NAME, "Given Name", SearchFieldOperators.ContainsOnly, UserSearchFields.GivenName),
				new SearchFieldDefinition<UserSearchFields>(
					Properties.FAMILY_NAME, "Family Name", SearchFieldOperators.ContainsOnly,
					UserSearchFields.FamilyName),
				new SearchFieldDefinition<UserSearchFields>(
					Properties.EMAIL, "Email", SearchFieldOperators.ContainsOnly, UserSearchFields.Email),
				new SearchFieldDefinition<UserSearchFields>(
					Properties.ACCOUNT_DISABLED, "Account Disabled", SearchFieldOperators.EqualsOnly,
					UserSearchFields.AccountDisabled),
			};
		
		public void AddSettingsDefinitions(ISettings setting_definitions)
		{
			// There are no settings setting definitions specific to this action
		}
		
		public Task<GetSearchTypesResult> GetSearchTypesAsync(
			IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
		{
			var search_type = new SearchType(
				nameof(SearchUsers),
				"Search Users");
				
			// Each definition is copied field for field, including its default value, into the
			// single search type.
			foreach (var field_spec in _searchFieldDefinitions)
			{
				search_type.Fields.Add(new SearchField(
					field_spec.Id,
					field_spec.DisplayName,
					field_spec.Operators,
					field_spec.DefaultValue));
			}
		   
			// Nothing is awaited, so the result is wrapped in an already completed task.
			var result = new GetSearchTypesResult(StatusCodes.Success, new[] {search_type});
	        return Task.FromResult(result);
		}

		/// <summary>
		/// Settings and localisation are not used; conversion depends only on the query and the
		/// field table.
		/// </summary>
		public ISearchElement<UserSearchFields> LoadSearchParams(
			ISettings settings, LocalisationHelper localisation, SearchQuery search_query) =>
			SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);

		/// <summary>
		/// No setting changes the request; every search runs with default options.
		/// </summary>
		public RequestOptions LoadRequestOptions(ISettings setting) => new RequestOptions();

		public IApiCollection<IUserDetails> ExecuteSearchAsync(
			IContext context, IFinancialsClient client, ISearchElement<UserSearchFields> search_expression, RequestOptions request_options)
		{
			context.Logger.LogInformation("Searching Users list");

			// The client's collection is returned without being awaited or enumerated here, so the
			// search runs when the caller consumes it.
			return client.SearchUserListAsync(
				search_expression, request_options);
		}

		public IEnumerable<ISearchNode> MakeSearchNodes(
			IEnumerable<IUserDetails> selected_items, IEnumerable<NodeProperty>? properties)
		{
			var result = new SearchNodeList();
			
			foreach(var item in selected_items)
			{
				// A missing UserId becomes an empty id. Null names interpolate as empty text, so a
				// user with neither name gets a single space. Properties stays null when no
				// property list is passed, and ToDictionary throws if the list repeats an id.
				var branch = new SearchNode()
				{
					Id = item.UserId ?? "",
					Name = $"{item.GivenName} {item.FamilyName}",
					Properties = properties?.ToDictionary(
						x => x.Id, x => GetPropertyValue(item, x.Id))
				};

				result.Add(branch);
			}

			return result;
		}

		public IEnumerable<NodeProperty> MakeSearchNodeProperties(
			IEnumerable<string>? display_fields, LocalisationHelper localisation)
		{
			var result = new List<NodeProperty>();
			var to_add = new List<string>();
			
			// Both null and empty selections mean all six properties.
			if(display_fields == null || !display_fields.Any())
			{
				to_add.AddRange(Properties.ALL);
			}
			else
			{
				// Unknown names are dropped silently, but a known name given twice is added twice.
				to_add.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
			}

			foreach (var prop_name in to_add)
			{
				switch (prop_name)
				{
					case Properties.PORTAL:
						result.Add(new NodeProperty(Properties.PORTAL, "Portal", NodePropertyTypes.Text));
						break;
					case Properties.USER_ID:
						result.Add(new NodeProperty(Properties.USER_ID, "User Id", NodePropertyTypes.Text));
						break;
                    case Properties.GIVEN_NAME:
						result.Add(new NodeProperty(Properties.GIVEN_NAME, "Given Name", NodePropertyTypes.Text));
						break;
                    case Properties.FAMILY_NAME:
						result.Add(new NodeProperty(Properties.FAMILY_NAME, "Family Name", NodePropertyTypes.Text));
						break;
                    case Properties.EMAIL:
						result.Add(new NodeProperty(Properties.EMAIL, "Email", NodePropertyTypes.Text));
						break;
                    // The only property given the Boolean node type; all the others are Text.
                    case Properties.ACCOUNT_DISABLED:
						result.Add(new NodeProperty(Properties.ACCOUNT_DISABLED, "Account Disabled", NodePropertyTypes.Boolean));
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Maps a property id to the user's value as text and returns null for any id not in
		/// Properties.
		/// </summary>
		internal static string? GetPropertyValue(IUserDetails user_item, string property_name)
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
					// The only value converted with ToString; the others are returned as stored on
					// the user.
					return user_item.AccountDisabled.ToString();
			}

			return null;
		}
		
	}
}
