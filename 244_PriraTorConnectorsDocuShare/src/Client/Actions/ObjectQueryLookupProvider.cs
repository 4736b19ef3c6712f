/*
 * Turns a DocuShare lookup query into one formatted text value for a field. SettingDefinitions
 * registers three settings and hooks OnBrowseSetting, which fills the root collection setting as
 * "handle || title"; LoadSettings reads these back on each call. ShowBrowseDialog parses the query
 * into an object type and filters and turns them into search parameters. It uses only the first
 * item found and fills each {placeholder} in the return format through the Get*PropertyValue
 * methods. Those methods recurse through parents and owners, so one placeholder can walk several
 * objects, with a WebClient call per step.
 */
using PriraTor.Connectors.DocuShare.Common;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.Library.Exceptions;
using PriraTor.Connectors.DocuShare.Library.Models;
using PriraTor.Connectors.DocuShare.UI.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.DocuShare.Client.Actions;

/// <summary>
/// Holds no state besides the connector, so each call builds its own settings and client.
/// </summary>
internal class ObjectQueryLookupProvider : IKfiBrowse
{
	/// <summary>
	/// Setting ids shared by SettingDefinitions, LoadSettings and OnBrowseSetting; changing one
	/// without the others breaks lookups of stored values.
	/// </summary>
	private const string ROOT_COLLECTION = "RootCollection";
	private const string LOOKUP_QUERY = "LookupQuery";
	private const string RETURN_FORMAT = "ReturnFormat";
	/// <summary>
	/// Used only to create a fresh WebClient in ShowBrowseDialog and OnBrowseSetting.
	/// </summary>
	private readonly Connector _connector;

	public ObjectQueryLookupProvider(Connector connector)
	{
		_connector = connector;
	}

	public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		// Only ROOT_COLLECTION is a browse setting, so the handler ignores every other setting id.
		kfi_field_settings.SettingBrowsing += OnBrowseSetting;

		kfi_field_settings.AddBrowseSetting(ROOT_COLLECTION, "Start at collection", "Select the collection to start at when browsing for a collection or to search within when using a lookup query");
		kfi_field_settings.AddTextSetting(LOOKUP_QUERY, "Lookup Query", "Specify the search query used to retrieve the desired metadata. Queries must be in the following format: ObjectType/SearchField/FilterOperator/SearchValue eg: Document/Name/Equals/1234 (Document Type must be one of Document, Folder, User, or Workspace)");
		kfi_field_settings.AddTextSetting(RETURN_FORMAT, "Return Format", "Specify the return text format, including placeholders to be used to retrieve the query lookup value. eg: {Description}");

		return true;
	}

	/// <summary>
	/// Re-read on every browse, so edits to the settings take effect without re-creating the
	/// provider.
	/// </summary>
	private static ObjectQueryLookupProviderSettings LoadSettings(ISettings action_settings)
	{
		// Root Collection
		string root_collection_setting = action_settings[ROOT_COLLECTION].Value;
		// Without "||" the whole setting is taken as the handle and the name stays empty. The
		// browse dialog stores "handle || title", so after the split the handle sits in part 0
		// and the title in part 1.
		string[] root_collection_parts = [root_collection_setting, ""];
		// Split with StringSplitOptions.None keeps the spaces around "||", which the Trim calls
		// below remove; any third part is ignored.
		if (!string.IsNullOrEmpty(root_collection_setting) && root_collection_setting.Contains("||"))
			root_collection_parts = root_collection_setting.Split(["||"], System.StringSplitOptions.None);

		return new ObjectQueryLookupProviderSettings
		{
			RootCollectionName = root_collection_parts?[1].Trim(),
			RootCollectionHandle = root_collection_parts?[0].Trim(),
			LookupQuery = action_settings[LOOKUP_QUERY].Value,
			ReturnFormat = action_settings[RETURN_FORMAT].Value
		};
	}

	/// <summary>
	/// The field never returns hidden data, matching ShowBrowseDialog, which never touches
	/// hidden_values.
	/// </summary>
	public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
	{
		returns_hidden_data = false;
		return ActionResult.Success;
	}

	/// <summary>
	/// The result is free text that the user may override.
	/// </summary>
	public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.TextAllowOverride;
		return ActionResult.Success;
	}

	/// <summary>
	/// Fills display_values with exactly one string on success; on any failure it returns Failed
	/// and leaves display_values untouched.
	/// </summary>
	public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
	{
		ObjectQueryLookupProviderSettings settings = LoadSettings(kfi_field_settings);

		IContext renderer = context;
		// The handle may hold placeholders, which are resolved against the current context before
		// the search.
		string root_collection = renderer.ReplacePlaceholders(settings.RootCollectionHandle);

		if (!_connector.CreateClient(renderer, connection_settings, out WebClient client)) return ActionResult.Failed;
		// Parsing runs after the client is created, so a bad query is reported only once a
		// connection succeeds.
		if (!TryParseLookupQuery(renderer, settings.LookupQuery, out string object_type, out List<ProfileSearchFilter> profile_search_filters)) return ActionResult.Failed;

		// MakeSearchParameter returns null for filters it cannot map, and those nulls stay in this
		// list as entries.
		List<SearchParameter> search_parameters = profile_search_filters.Select(x => MakeSearchParameter(object_type, x))?.ToList() ?? [];
		// Lowercasing makes the type case-insensitive, so "Document" and "document" both match.
		switch (object_type.ToLowerInvariant())
		{
			case "document":
			{
				// Only the first result is used; an empty result gives a null document, and every
				// placeholder then resolves to null.
				ClientResult<List<Document>> search_results = client.SearchDocuments(search_parameters, 1, root_collection);
				Document? document = search_results.Value.FirstOrDefault();

				// Each {...} group is replaced on its own, so "{Name} ({Owner.Email})" runs two
				// separate lookups against the same document.
				string display_value = Regex.Replace(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", match =>
				{
					IEnumerable<ObjectPropertySelector> property_selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value);
					return GetDocumentPropertyValue(renderer.Logger, client, document, property_selectors);
				});

				display_values.Clear();
				display_values.Add(display_value);
				return ActionResult.Success;
			}
			case "collection":
			{
				ClientResult<List<Collection>> search_results = client.SearchCollections(search_parameters, 1, root_collection);
				Collection? collection = search_results.Value.FirstOrDefault();

				string display_value = Regex.Replace(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", match =>
				{
					IEnumerable<ObjectPropertySelector> property_selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value);
					return GetCollectionPropertyValue(renderer.Logger, client, collection, property_selectors);
				});

				display_values.Clear();
				display_values.Add(display_value);
				return ActionResult.Success;
			}
			case "user":
			{
				// Users are searched without the root collection, so that setting has no effect on
				// user lookups.
				ClientResult<List<User>> search_results = client.SearchUsers(search_parameters, 1);
				User? user = search_results.Value.FirstOrDefault();

				string display_value = Regex.Replace(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", match =>
				{
					IEnumerable<ObjectPropertySelector> property_selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value);
					return GetUserPropertyValue(user, property_selectors);
				});

				display_values.Clear();
				display_values.Add(display_value);
				return ActionResult.Success;
			}
			// Types other than the three above are rejected, including any the settings help text
			// lists.
			default:
				renderer.Logger.LogWarning("Object type '" + object_type + "' is not supported");
				renderer.LogUserErrorMessage("Object type '" + object_type + "' is not supported");
				return ActionResult.Failed;
		}
	}

	/// <summary>
	/// Maps one parsed filter to a search parameter, or returns null when the field is not allowed
	/// for the object type or the value is empty.
	/// </summary>
	private static SearchParameter? MakeSearchParameter(string filter_type, ProfileSearchFilter filter)
	{
		string? match_value = null;

		// This first switch only checks whether the field is allowed for the type; the second
		// switch below picks the search kind.
		switch (filter_type.ToLowerInvariant())
		{
			case "collection":
			case "document":
				switch (filter.Field)
				{
					case ProfileSearchFields.Name:
					case ProfileSearchFields.CustomProperty:
					case ProfileSearchFields.ParentName:
					case ProfileSearchFields.Description:
						match_value = filter.Value;
						break;
				}
				break;
			case "user":
				switch (filter.Field)
				{
					case ProfileSearchFields.Name:
					case ProfileSearchFields.ObjectHandle:
						match_value = filter.Value;
						break;
				}
				break;
		}

		// An empty value, for example from an "equals" filter with no text, drops the filter
		// instead of searching for an empty term.
		if (string.IsNullOrEmpty(match_value)) return null;

		// ParentName passes the check for documents and collections but has no case here, so it
		// ends at the final null.
		switch (filter.Field)
		{
			case ProfileSearchFields.Name:
				return new SearchParameter
				{
					SearchType = SearchTypes.Title,
					Term = match_value,
				};
			case ProfileSearchFields.CustomProperty:
				return new SearchParameter
				{
					SearchType = SearchTypes.Custom,
					Term = match_value,
					Property = filter.Property,
				};
			case ProfileSearchFields.ObjectHandle:
				return new SearchParameter
				{
					SearchType = SearchTypes.Handle,
					Term = match_value,
				};
			case ProfileSearchFields.Description:
				return new SearchParameter
				{
					SearchType = SearchTypes.Summary,
					Term = match_value,
				};
		}
		return null;
	}

	/// <summary>
	/// The value written to NewValue is what LoadSettings later splits on "||".
	/// </summary>
	private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
	{
		if (e.CurrentSetting.Id == ROOT_COLLECTION)
		{
			BrowseCollectionsParams browse_params = new()
			{
				FormCaption = "Select Parent Collection",
				CanCreateCollections = true,
				CanSelectCollections = true,
				SearchFormReturnType = SearchFormReturnType.SelectedObjectOnly
			};

			// Connect to DocuShare
			if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out WebClient client))
			{
				// A failed connection cancels the browse and leaves the setting as it was.
				e.Cancel = true;
				return;
			}

			// Browse Collections
			using BrowseCollections_Form browse_collections = new(e.Context.Logger, client, browse_params);
			e.Context.Logger.LogInformation("Showing Browse Collections form");

			if (browse_collections.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				DSItemInfo selected_item = browse_collections.SelectedItem;

				// Example: a handle "Collection-12" titled "Invoices" is stored as "Collection-12
				// || Invoices".
				e.NewValue = selected_item.Handle + " || " + selected_item.Title;
			}
			else
			{
				e.Cancel = true;
			}
		}
	}

	/// <summary>
	/// Query grammar is Type/Field/Operator/Value, followed by further filters each joined by one
	/// extra part. Example: "Document/Name/StartsWith/INV" gives type "Document" and one filter
	/// (Name, "INV*").
	/// </summary>
	private static bool TryParseLookupQuery(IContext context, string? lookup_query, out string? object_type, out List<ProfileSearchFilter>? profile_search_filters)
	{
		// Operators arrive lowercased, so matching is case-insensitive; the wildcard is added
		// after placeholders in the value are resolved.
		static string ApplyOperators(string filter_operator, string exp)
		{
			switch (filter_operator)
			{
				case "contains":
					return $"*{exp}*";
				case "startswith":
					return $"{exp}*";
				case "endswith":
					return $"*{exp}";
				case "equals":
					return exp;
			}
			throw new LookupException(exp);
		}

		// Throwing LookupException lets the caller tell an unknown field apart from an unknown
		// operator and log each one differently.
		static ProfileSearchFields GetProfileField(string profile_field_name)
		{
			switch (profile_field_name)
			{
				case "name":
					return ProfileSearchFields.Name;
				case "parent.name":
					return ProfileSearchFields.ParentName;
				case "description":
					return ProfileSearchFields.Description;
				case "custom":
					return ProfileSearchFields.CustomProperty;
				case "handle":
					return ProfileSearchFields.ObjectHandle;
			}
			throw new LookupException(profile_field_name);
		}

		object_type = null;
		profile_search_filters = null;
		// Only a null query yields zero parts here; any other string yields at least one part.
		Queue<string> LOOKUP_PARTS = new(lookup_query?.Split('/') ?? []);
		if (LOOKUP_PARTS.Count == 0)
		{
			context.Logger.LogWarning("Lookup query cannot be blank");
			context.LogUserErrorMessage("Lookup query cannot be blank");
			return false;
		}

		// The first part is always taken as the object type, even if the rest of the query is
		// invalid.
		object_type = LOOKUP_PARTS.Dequeue();
		profile_search_filters = [];

		do
		{
			// From the second filter on, one joining part is dropped and its text is never read.
			// Example: "Document/Name/Equals/A/and/Description/Contains/B" discards "and".
			if (profile_search_filters.Count > 0) LOOKUP_PARTS.Dequeue();

			// A query that holds only the object type fails here with filter 1 and 0 parts found.
			if (LOOKUP_PARTS.Count() < 3)
			{
				context.Logger.LogWarning($"Profile search filter {profile_search_filters.Count + 1} is not valid, expecting 3 parts but found {LOOKUP_PARTS.Count()}");
				context.LogUserErrorMessage($"Profile search filter {profile_search_filters.Count + 1} is not valid, expecting 3 parts but found {LOOKUP_PARTS.Count()}");
				return false;
			}

			string? property = null;
			string filter_field = LOOKUP_PARTS.Dequeue();
			string filter_operator = LOOKUP_PARTS.Dequeue();
			// Only the value part goes through ReplacePlaceholders; the field and operator are
			// used as typed.
			string filter_expression = context.ReplacePlaceholders(LOOKUP_PARTS.Dequeue());

			// "Custom[Region]" splits into "Custom", "Region" and a trailing empty string, so the
			// field becomes Custom and the property becomes Region.
			if (filter_field.Contains('[') && filter_field.Contains(']'))
			{
				string[] temp = filter_field.Split('[', ']');
				filter_field = temp.ElementAt(0);
				property = temp.ElementAt(1);
			}

			ProfileSearchFields profile_field;
			try
			{
				profile_field = GetProfileField(filter_field.ToLowerInvariant());
			}
			catch (LookupException)
			{
				context.Logger.LogWarning("Profile field '" + filter_field + "' is not supported");
				context.LogUserErrorMessage("Profile field '" + filter_field + "' is not supported");

				return false;
			}

			try
			{
				filter_expression = ApplyOperators(filter_operator.ToLowerInvariant(), filter_expression);
			}
			catch (LookupException)
			{
				context.Logger.LogWarning("Profile filter operator '" + filter_operator + "' is not supported");
				context.LogUserErrorMessage("Profile filter operator '" + filter_operator + "' is not supported");

				return false;
			}

			// The loop ends only when the queue is empty, so every filter must be complete; one
			// stray part fails the next pass at the count check.
			ProfileSearchFilter profile_search_filter = new(profile_field, filter_expression, property);
			profile_search_filters.Add(profile_search_filter);
		} while (LOOKUP_PARTS.Count() > 0);

		return true;
	}

	/// <summary>
	/// Example: "Parent.Custom[Code]" gives two selectors, Parent, then Custom with key Code; each
	/// level handles one selector and passes the rest on.
	/// </summary>
	private static IEnumerable<ObjectPropertySelector> ParseNestedObjectPropertySelector(string input_value)
	{
		return input_value.Split('.').Select(part => part.Contains('[') && part.Contains(']')
				? new ObjectPropertySelector(part.Split('[', ']').ElementAt(0), part.Split('[', ']').ElementAt(1))
				: new ObjectPropertySelector(part));
	}

	/// <summary>
	/// A bare "{Parent}" or "{Owner}" has nothing after it, so it falls back to the linked object's
	/// "name".
	/// </summary>
	private static IEnumerable<ObjectPropertySelector> GetSubPropertySelectorsOrDefault(IEnumerable<ObjectPropertySelector> property_selectors)
	{
		property_selectors = property_selectors.Skip(1);
		return property_selectors.Any() ? property_selectors : [new ObjectPropertySelector("name")];
	}

	/// <summary>
	/// Reads only the first selector; the parent and owner cases recurse with the remaining ones.
	/// </summary>
	private static string? GetDocumentPropertyValue(ILogger context, WebClient client, Document? document, IEnumerable<ObjectPropertySelector> property_selectors)
	{
		if (document == null) return null;

		ObjectPropertySelector property_selector = property_selectors.First();
		switch (property_selector.Name.ToLowerInvariant())
		{
			case "handle":
				return document.Handle.DSReference.Handle;
			case "number":
				int handle_number = document.Handle.DSReference.HandleNumber;
				return handle_number.ToString();
			case "name":
				return document.DisplayName;
			// Looks up the parent's properties through another client call; a failed call makes
			// the whole placeholder resolve to null.
			case "parent":
				ReferenceContainter? parent = document.Parents;
				string? parent_handle = parent == null ? null : parent.DSReference.Handle;
				ClientResult<Collection> parent_properties = client.GetCollectionProperties(parent_handle);
				if (!parent_properties.Success) return null;
				return GetCollectionPropertyValue(context, client, parent_properties.Value, GetSubPropertySelectorsOrDefault(property_selectors));
			case "description":
				return document.Description;
			case "summary":
				return document.Summary;
			case "custom":
				// The selector's Key comes from the bracket part, as in "{Custom[Code]}".
				return document.Customs[property_selector.Key];
			case "author":
				return document.Author;
			case "owner":
				// Owner values always resolve through GetUserPropertyValue, so "{Owner}" gives the
				// owner's "First Last".
				ClientResult<User> owner_details = client.GetUserProperties(document.EntityOwner.DSReference.Handle);
				if (!owner_details.Success) return null;
				return GetUserPropertyValue(owner_details.Value, GetSubPropertySelectorsOrDefault(property_selectors));
		}

		// Nothing in this class catches this exception, so an unknown property in ReturnFormat
		// propagates out of ShowBrowseDialog.
		throw new System.ArgumentException($"Document property '{property_selector.Name}' is not supported");
	}

	/// <summary>
	/// Same as the document version except that it has no author or owner cases; parent chains can
	/// recurse up through several collections.
	/// </summary>
	private static string? GetCollectionPropertyValue(ILogger context, WebClient client, Collection? collection, IEnumerable<ObjectPropertySelector> property_selectors)
	{
		if (collection == null) return null;

		ObjectPropertySelector property_selector = property_selectors.First();
		switch (property_selector.Name.ToLowerInvariant())
		{
			case "handle":
				return collection.Handle.DSReference.Handle;
			case "number":
				int handle_number = collection.Handle.DSReference.HandleNumber;
				return handle_number.ToString();
			case "name":
				return collection.DisplayName;
			case "parent":
				ReferenceContainter? parent = collection.Parents;
				string? parent_handle = parent == null ? null : parent.DSReference.Handle;
				ClientResult<Collection> parent_properties = client.GetCollectionProperties(parent_handle);
				if (!parent_properties.Success) return null;
				return GetCollectionPropertyValue(context, client, parent_properties.Value, GetSubPropertySelectorsOrDefault(property_selectors));
			case "description":
				return collection.Description;
			case "summary":
				return collection.Summary;
			case "custom":
				return collection.Customs[property_selector.Key];
		}

		throw new System.ArgumentException($"Collection property '{property_selector.Name}' is not supported");
	}

	/// <summary>
	/// Takes no client, since every user field is read directly from the User object.
	/// </summary>
	private static string? GetUserPropertyValue(User user, IEnumerable<ObjectPropertySelector> property_selectors)
	{
		if (user == null) return null;

		ObjectPropertySelector property_selector = property_selectors.First();
		switch (property_selector.Name.ToLowerInvariant())
		{
			case "userid":
			case "handle":
				return user.Handle.DSReference.Handle;
			case "firstname":
				return user.FirstName;
			case "lastname":
				return user.LastName;
			// Both names join first and last name with one space, giving " Smith" when the first
			// name is empty.
			case "name":
			case "fullname":
				return $"{user.FirstName} {user.LastName}";
			case "custom":
				return user.Customs[property_selector.Key];
			case "domain":
				return user.Domain;
			case "email":
				return user.Email;
		}

		// As with the other resolvers, an unknown user property propagates as an
		// ArgumentException.
		throw new System.ArgumentException($"User property '{property_selector.Name}' is not supported");
	}
}
