/*
 * Builds one search element from a connector search query. Each filter with a non-empty value is
 * matched to a field definition by id, its value is optionally reformatted, and it becomes a
 * condition with a converted operator. SearchBuilder.Reduce then joins all conditions under the
 * query's converted logical operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelviNix.FinancialsApis.Search;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Actions {
    
    internal static class SearchQueryConverter { 
        public static ISearchElement<TSearchField> ToSearchExpression<TSearchField>(SearchQuery search_query, IEnumerable<SearchFieldDefinition<TSearchField>> field_definitions) {
            var list = new List<ISearchElement<TSearchField>>();
     
            foreach(var search_filter in search_query.Filters) {
                // Filters with a null or empty value add no condition, so a query holding only
                // blank filters passes an empty array to Reduce.
                if (!string.IsNullOrEmpty(search_filter.Value)) {
                    // Find the condition arguments for a given filter
                    var field_definition = field_definitions.FirstOrDefault(x => string.Equals(x.Id, search_filter.FieldId, StringComparison.CurrentCultureIgnoreCase));
                    // Ids match ignoring case under the current culture, and the first match wins
                    // if definitions share an id; an unknown id aborts the whole conversion.
                    if (field_definition == null) {
                        throw new Exception($"Could not find definition for search field '{search_filter.FieldId}'");
                    }
                    var value = search_filter.Value;
                    // The formatter receives the field's display name and the raw value; without a
                    // formatter, the raw value is used unchanged.
                    if (field_definition.Formatter != null) {
                        value = field_definition.Formatter(field_definition.DisplayName, search_filter.Value);
                    }

                    list.Add(
                        new SearchCondition<TSearchField>() {
                            Field = field_definition.Field,
                            Operator = FilterOperatorConverter.ToSearchOperator(search_filter.Operator),
                            Value = value
                        }
                    );                           
                }
            }
            var logical_operator = LogicalOperatorsConverter.ToLogicalOperator(search_query.Operator);
            var compound_search_element = SearchBuilder.Reduce(
                logical_operator,
                list.ToArray()
            );
            return compound_search_element;
        }
    }
}
