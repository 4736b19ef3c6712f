/*
 * Supplies the component chart parts of the generic search flow: one search type with six
 * equality-only fields, the remote chart search, and conversion of chart records into nodes. Each
 * node's columns come from the display field list. Field ids in the definitions match the
 * Properties constants, so criteria, columns and property values line up. The handler adds no
 * settings, uses default request options, and ignores the settings and localisation passed to it.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
	internal class SearchComponentCharts : ISearchHandler<ComponentChartSearchFields, IComponentChartDetails>
	{
		/// <summary>
		/// Each entry pairs an id, a label, the allowed operators, the chart search field it maps
		/// to, and an empty default. Both the search type and the query conversion read from this
		/// list.
		/// </summary>
		private readonly IReadOnlyList<SearchFieldDefinition<ComponentChartSearchFields>> _searchFieldDefinitions = new SearchFieldDefinition<ComponentChartSearchFields>[]
		{
			new SearchFieldDefinition<ComponentChartSearchFields>("Account", "Account", SearchFieldOperators.EqualsOnly, ComponentChartSearchFields.Account, ""),
			new SearchFieldDefinition<ComponentChartSearchFields>("AccountName", "Account Name", SearchFieldOperators.EqualsOnly, ComponentChartSearchFields.AccountName, ""),
			new SearchFieldDefinition<ComponentChartSearchFields>("AccountName2", "Account Name 2", SearchFieldOperators.EqualsOnly, ComponentChartSearchFields.AccountName2, ""),
			new SearchFieldDefinition<ComponentChartSearchFields>("ChartName", "Chart Name", SearchFieldOperators.EqualsOnly, ComponentChartSearchFields.ChartName, ""),
			new SearchFieldDefinition<ComponentChartSearchFields>("DataEntryStatusCode", "Data Entry Status Code", SearchFieldOperators.EqualsOnly, ComponentChartSearchFields.DataEntryStatusCode, ""),
			new SearchFieldDefinition<ComponentChartSearchFields>("ShortName", "Short Name", SearchFieldOperators.EqualsOnly, ComponentChartSearchFields.ShortName, ""),
		};

		/// <summary>
		/// No extra settings exist for this search; the empty body satisfies the handler interface.
		/// </summary>
		public void AddSettingsDefinitions(ISettings setting_definitions)
		{
		}

		/// <summary>
		/// Built synchronously and wrapped in a completed task. It holds a single search type with
		/// the id ComponentChart.
		/// </summary>
		public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
		{
			SearchType search_type = new SearchType("ComponentChart", "Component Chart");

			foreach (var item in _searchFieldDefinitions)
			{
				search_type.Fields.Add(new SearchField(item.Id, item.DisplayName, item.Operators, item.DefaultValue));
			}

			return Task.FromResult(new GetSearchTypesResult(PriraTor.Connectors.Sdk.Service.StatusCodes.OK, new SearchType[] { search_type }));
		}

		/// <summary>
		/// Conversion depends only on the query and the field definitions.
		/// </summary>
		public ISearchElement<ComponentChartSearchFields> LoadSearchParams(ISettings setting, LocalisationHelper localisation, SearchQuery search_query)
		{
			return SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);
		}

		public RequestOptions LoadRequestOptions(ISettings setting)
		{
			return new RequestOptions();
		}

		public IApiCollection<IComponentChartDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, ISearchElement<ComponentChartSearchFields> search_expression, RequestOptions request_options)
		{
			context.Logger.LogInformation("Searching Component Chart list");
			return client.SearchComponentChartListAsync(search_expression, request_options);
		}

		/// <summary>
		/// Each record becomes a node identified by its account and named by its account name. When
		/// properties is null, nodes carry no property map; otherwise each column is filled through
		/// GetSearchNodeProperty.
		/// </summary>
		public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<IComponentChartDetails> selected_items, IEnumerable<Sdk.Service.Actions.NodeProperty> properties)
		{
			var nodes = new SearchNodeList();

			foreach (var item in selected_items)
			{
				var node = new SearchNode
				{
					Id = item.Account,
					Name = item.AccountName,
					Properties = properties?.ToDictionary(x => x.Id, x => GetSearchNodeProperty(item, x.Id))
				};

				nodes.Add(node);
			}

			return nodes;
		}

		/// <summary>
		/// Unrecognised ids give null. Matching uses exact, case-sensitive string comparison.
		/// </summary>
		private static string GetSearchNodeProperty(IComponentChartDetails chart_item, string property_name)
		{
			return property_name switch
			{
				Properties.ACCOUNT => chart_item.Account,
				Properties.ACCOUNT_NAME => chart_item.AccountName,
				Properties.ACCOUNT_NAME2 => chart_item.AccountName2,
				Properties.CHART_NAME => chart_item.ChartName,
				Properties.DATA_ENTRY_STATUS_CODE => chart_item.DataEntryStatusCode,
				Properties.SHORT_NAME => chart_item.ShortName,
				_ => null
			};
		}

		/// <summary>
		/// A null or empty display list selects all six columns. Otherwise only names found in
		/// Properties.ALL are kept, in the order given. Example: "ChartName, Foo, Account" yields
		/// ChartName, then Account. Matching is case-sensitive, so "account" is dropped.
		/// </summary>
		public IEnumerable<Sdk.Service.Actions.NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields, LocalisationHelper localisation)
		{
			var properties = new List<string>();

			if (display_fields == null || !display_fields.Any())
			{
				properties.AddRange(Properties.ALL);
			}
			else
			{
				properties.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
			}

			// Each kept name becomes a column with a readable label. The null arm and the Where
			// filter drop any name outside the switch.
			return properties
				.Select(property =>
					property switch
					{
						Properties.ACCOUNT => new Sdk.Service.Actions.NodeProperty(Properties.ACCOUNT, "Account"),
						Properties.ACCOUNT_NAME => new Sdk.Service.Actions.NodeProperty(Properties.ACCOUNT_NAME, "Account Name"),
						Properties.ACCOUNT_NAME2 => new Sdk.Service.Actions.NodeProperty(Properties.ACCOUNT_NAME2, "Account Name 2"),
						Properties.CHART_NAME => new Sdk.Service.Actions.NodeProperty(Properties.CHART_NAME, "Chart Name"),
						Properties.DATA_ENTRY_STATUS_CODE => new Sdk.Service.Actions.NodeProperty(Properties.DATA_ENTRY_STATUS_CODE, "Data Entry Status Code"),
						Properties.SHORT_NAME => new Sdk.Service.Actions.NodeProperty(Properties.SHORT_NAME, "Short Name"),
						_ => null
					})
				.Where(x => x != null);
		}

		/// <summary>
		/// Central list of column ids. ALL backs the membership check and the all-columns default,
		/// while the constants drive both switches.
		/// </summary>
		private class Properties
		{
			/// <summary>
			/// The default string comparer makes membership checks ordinal and case-sensitive.
			/// </summary>
			public static readonly HashSet<string> ALL = new HashSet<string>
			{
				ACCOUNT,
				ACCOUNT_NAME,
				ACCOUNT_NAME2,
				CHART_NAME,
				DATA_ENTRY_STATUS_CODE,
				SHORT_NAME
			};

			public const string ACCOUNT = "Account";
			public const string ACCOUNT_NAME = "AccountName";
			public const string ACCOUNT_NAME2 = "AccountName2";
			public const string CHART_NAME = "ChartName";
			public const string DATA_ENTRY_STATUS_CODE = "DataEntryStatusCode";
			public const string SHORT_NAME = "ShortName";
		}
	}
}
