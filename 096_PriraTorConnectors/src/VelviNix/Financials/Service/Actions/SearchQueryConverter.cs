/*
 * Converts an SDK SearchQuery into a VelviNix search expression. Each filter with a value becomes
 * one condition on the field definition whose Id matches it, with the value optionally reshaped by
 * that definition's Formatter. All conditions are then combined under the query's logical operator
 * by SearchBuilder.Reduce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelviNix.FinancialsApis.Search;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Common;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    internal static class SearchQueryConverter
    {
		public static ISearchElement<TSearchField> ToSearchExpression<TSearchField>(SearchQuery search_query, IEnumerable<SearchFieldDefinition<TSearchField>> field_definitions)
		{
			List<ISearchElement<TSearchField>> search_conditions = new();

			foreach (var search_filter in search_query.Filters)
			{
				// Filters with a null or empty value are skipped before any lookup, so they can't
				// trigger the missing-definition exception. A query whose filters are all empty
				// passes an empty array to Reduce.
				if (!String.IsNullOrEmpty(search_filter.Value))
				{
					// Matching ignores case under the current culture, and if several definitions
					// match, the first one wins.
					var field_definition = field_definitions.FirstOrDefault(x => string.Equals(x.Id, search_filter.FieldId, StringComparison.CurrentCultureIgnoreCase));
					if (field_definition == null)
					{
						throw new Exception($"Could not find definition for search field '{search_filter.FieldId}'");
					}

					string filter_value = search_filter.Value;
					if (field_definition.Formatter != null)
					{
						// The formatter receives the display name and the raw value, and whatever
						// it returns replaces the value used in the condition.
						filter_value = field_definition.Formatter(field_definition.DisplayName, search_filter.Value);
					}

					search_conditions.Add(new SearchCondition<TSearchField>
					{
						Field = field_definition.Field,
						Operator = search_filter.Operator.ToSearchOperator(),
						Value = filter_value
					});
				}
			}

			// The query's own operator, converted by ToLogicalOperator, joins every collected
			// condition.
			return SearchBuilder.Reduce(search_query.Operator.ToLogicalOperator(), search_conditions.ToArray());
		}
    }
}
