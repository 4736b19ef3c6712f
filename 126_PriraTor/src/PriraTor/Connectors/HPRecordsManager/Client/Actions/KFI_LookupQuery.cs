using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core.Extensions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions;

/// <summary>
/// Runs a configured object lookup query and returns formatted results to a field, either as the
/// browse value or as the lookup list.
/// </summary>
internal class KfiLookupQueryProvider : KfiBaseBrowseProvider, IKfiBrowse
{
	public const string OBJECT_LOOKUP_QUERY_PARAM_ID = "ObjectLookupQuery";
	public const string QUERY_RESULT_FORMAT_PARAM_ID = "QueryResultFormat";
	public const string QUERY_RESULT_RETURN_PARAM_ID = "QueryResultReturn";
	public const string QUERY_MAX_RESULTS_PARAM_ID = "QueryMaxResults";

	/// <summary>
	/// These strings are the stored setting values; ReturnTypeParse maps them to
	/// SearchResultReturnType, so renaming one changes how saved settings are read.
	/// </summary>
	public const string RESULT_RETURN_FIRST = "First";
	public const string RESULT_RETURN_DEFINITIVE = "Definitive";
	public const string RESULT_RETURN_LIST = "List";
	public static readonly string[] RESULT_RETURN_OPTIONS = [RESULT_RETURN_FIRST, RESULT_RETURN_DEFINITIVE, RESULT_RETURN_LIST];

	public KfiLookupQueryProvider(Connector connector)
		: base(connector)
	{
	}

	#region IKfiBrowse implementation

	public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		kfi_field_settings.AddTextSetting(OBJECT_LOOKUP_QUERY_PARAM_ID, "Object Lookup Query",
			"Specify the object lookup to use when 'Execute Query' browse mode (ie. \"Record/Number/<<F1>>\")");
		kfi_field_settings.AddTextSetting(QUERY_RESULT_FORMAT_PARAM_ID, "Query Result Format",
			"Specify the format to use for the result of the object lookup query (ie. \"Title = {Title}\")");
		kfi_field_settings.AddListSetting(QUERY_RESULT_RETURN_PARAM_ID, "Query Result Return",
			"Specify the type of result to be returned. To use the first result, select \"First\". " +
			"If there's a possibility of multiple results, the \"Definitive\" option can be used; this will not " +
			"allow a value to be input into the field as PriraTor will not know which one to select. The \"List\" option " +
			"can be used to return all matching results; upto the limit defined by \"Max Results\"",
			ConnectorEditModes.Dropdown, RESULT_RETURN_FIRST, RESULT_RETURN_OPTIONS);
		kfi_field_settings.AddTextSetting(QUERY_MAX_RESULTS_PARAM_ID, "Max Results",
			"Specify the Maximum number of results to be returned when \"Query Result Return\" is set to \"List\"",
			defaultValue: "200", validation: ConnectorTextBoxValidations.WholeNumber);
		return true;
	}

	private static KfiLookupQueryProviderSettings LoadSettings(IContext context, ISettings kfi_field_settings)
	{
		var settings = new KfiLookupQueryProviderSettings
		{
			QueryString = kfi_field_settings[OBJECT_LOOKUP_QUERY_PARAM_ID].Value,
			ResultFormat = kfi_field_settings[QUERY_RESULT_FORMAT_PARAM_ID].Value,
			ResultReturn = ReturnTypeParse(kfi_field_settings[QUERY_RESULT_RETURN_PARAM_ID].Value),
			MaxResults = kfi_field_settings[QUERY_MAX_RESULTS_PARAM_ID].ValueAsInt32(200),
		};
		return settings;
	}
	/// <summary>
	/// Any unrecognised or empty setting value falls back to First, so a field with no saved choice
	/// still returns one result.
	/// </summary>
	private static SearchResultReturnType ReturnTypeParse(string return_type) =>
		return_type switch
		{
			RESULT_RETURN_FIRST => SearchResultReturnType.First,
			RESULT_RETURN_DEFINITIVE => SearchResultReturnType.Definitive,
			RESULT_RETURN_LIST => SearchResultReturnType.All,
			_ => SearchResultReturnType.First
		};
	#endregion
	protected override ActionResult DoLookup(IContext context, ISettings kfi_field_settings, Common.Connection connection, ref List<string> display_values, ref List<string> hidden_value)
	{
		var browseResults = DoLookupBrowse(context, kfi_field_settings, connection);

		// The list is cleared even when nothing is found, so an empty query leaves no stale values
		// from a previous lookup.
		display_values.Clear();
		if (browseResults is not null && browseResults.Any())
		{
			display_values.AddRange(browseResults);
		}
		return ActionResult.Success;
	}

	public override ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
		out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.TextMaxLength127;

		return ActionResult.Success;
	}

	#region IKfiAction implementation

	protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Common.Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
	{
		var browseResults = DoLookupBrowse(context, kfi_field_settings, connection);
		if (browseResults is not null && browseResults.Any())
		{
			// Browse fills a single value, so with the List option only the first result is used
			// here.
			return_value = browseResults.First();
		}
		return ActionResult.Success;
	}

	#endregion
	private IEnumerable<string> DoLookupBrowse(IContext context, ISettings kfi_field_settings, Common.Connection connection)
	{
		var settings = LoadSettings(context, kfi_field_settings);

		var results = ExecuteLookupQuery(context, connection.ClientProxy, settings);
		if (results != null && results.Any())
		{
			switch (settings.ResultReturn)
			{
				case SearchResultReturnType.First:
					// return first
					return results.Take(1);
				case SearchResultReturnType.Definitive:
					// return first if just one
					return results.Count == 1 ? results : null;
				case SearchResultReturnType.All:
					// return list
					return results;
			}
		}
		// Null means no usable result; both callers check for null before reading.
		return null;
	}

	private List<string> ExecuteLookupQuery(IContext context, IRecordsManagerClient client_proxy, KfiLookupQueryProviderSettings settings)
	{
		context.Logger.LogInformation($"Parsing lookup query: {settings.QueryString}");

		// split the query on unescaped delimiters and replace any placeholders in each term
		var search_filter_terms = settings.QueryString.SplitIgnoringEscapedDelimiters('/', '~');
		// The count is taken before placeholders are replaced, so it stays the number of raw terms
		// split from the query.
		var term_count = search_filter_terms.Count();

		search_filter_terms = search_filter_terms.Select(i => SettingsUtil.ReplacePlaceholders(context, i));

		// Three terms is the minimum: object type, field and value, e.g. "Record/Number/<<F1>>".
		if (term_count < 3)
			throw new Exception("Object lookup query must be formatted as {ObjectType}/{SearchField}/{SearchValue} or {ObjectType}/{TitleSearch}/{TextSearchType}/{SearchValue}");

		var query_object_type = search_filter_terms.First();
		var filters = new List<SearchFilter>();

		// next values are the search fields and search values
		int i = 1;
		// Each pass consumes an optional logical operator, a field, an optional filter operator
		// and a value, e.g. "Record/Title/Contains/Budget/Or/Number/Equals/123" gives two filters.
		while (i < term_count)
		{
			var filter = new SearchFilter();

			// determine if there a logical operator - use defaults unless otherwise defined
			filter.LogicalOperator = LogicalOperators.And;
			// An operator word is only treated as And/Or after the first filter, so a first field
			// literally named "And" or "Or" is still read as a field.
			if (i > 1 && LogicalOperatorNames.All().Contains(search_filter_terms.ElementAt(i), StringComparer.InvariantCultureIgnoreCase))
			{
				var logical_operator = search_filter_terms.ElementAt(i);
				i++;

				if (string.Equals(logical_operator, LogicalOperatorNames.And, StringComparison.CurrentCultureIgnoreCase))
				{
					filter.LogicalOperator = LogicalOperators.And;
				}
				else if (string.Equals(logical_operator, LogicalOperatorNames.Or, StringComparison.CurrentCultureIgnoreCase))
				{
					filter.LogicalOperator = LogicalOperators.Or;
				}
			}

			filter.Field = search_filter_terms.ElementAt(i);
			i++;
			// Checked after every consumed term so a truncated query fails with a message naming
			// the field rather than indexing past the end.
			if (i >= term_count)
			{
				throw new Exception($"Search query for field '{filter.Field}' has no operator or value expression");
			}

			// An unrecognised term here is taken as the value, so the filter operator is left
			// unset.
			if (FilterOperatorNames.All().Contains(search_filter_terms.ElementAt(i), StringComparer.InvariantCultureIgnoreCase))
			{
				filter.Operator = search_filter_terms.ElementAt(i);
				i++;
			}

			if (i >= term_count)
			{
				throw new Exception($"Search query for field '{filter.Field}' has no value expression");
			}

			filter.Value = search_filter_terms.ElementAt(i);
			i++;

			// For location URI searches the value may be a full location string, so only its URI
			// part is kept.
			if (string.Equals(query_object_type, "LOCATION", StringComparison.CurrentCultureIgnoreCase)
			  && string.Equals(filter.Field, "URI", StringComparison.CurrentCultureIgnoreCase))
			{
				// we might be searching for a location URI so grab the URI from the string
				var filter_value_uri = CommonFunctions.GetUriFromLocationString(filter.Value);
				filter.Value = filter_value_uri.ToString();
			}

			if (string.IsNullOrEmpty(filter.Value))
			{
				context.Logger.LogWarning($"Unable to perform search, the query value for field '{filter.Field}' is blank");
				// A blank value, often an empty placeholder, stops the whole search and returns
				// one empty entry rather than querying with an empty filter.
				return [""];
			}

			filters.Add(filter);
		}

		var results = client_proxy.SearchForObjectValue(query_object_type, filters, settings.ResultFormat, settings.ResultReturn, settings.MaxResults);

		// Line breaks and tabs become spaces so each result fits a single-line field; null results
		// become empty strings.
		return results.Select(x => Regex.Replace(x ?? "", @"[\r\n\t]", " ")).ToList();
	}

	private static class LogicalOperatorNames
	{
		public const string And = "And";
		public const string Or = "Or";
		public static IEnumerable<string> All() =>
		[
			And,
			Or,
		];
	}

	private static class FilterOperatorNames
	{
		public const string Contains = "Contains";
		public const string ContainsWords = "ContainsWords";
		public const string IsEqual = "Equals";

		public static IEnumerable<string> All() =>
		[
			Contains,
			ContainsWords,
			IsEqual,
		];
	}
}

/// <summary>
/// Values read from the field settings for one lookup run.
/// </summary>
internal record KfiLookupQueryProviderSettings
{
	public string QueryString { get; init; }
	public string ResultFormat { get; init; }
	public SearchResultReturnType ResultReturn { get; init; }
	public int MaxResults { get; init; }
}
