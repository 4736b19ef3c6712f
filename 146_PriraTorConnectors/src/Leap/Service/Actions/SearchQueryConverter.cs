/*
 * Turns an SDK search query into a parsed search tree: each filter with a non-empty value becomes
 * a condition with a mapped operator, and the conditions are grouped under And or Or.
 */
using PriraTor.Connectors.Shared.Search.Parsing;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    internal class SearchQueryConverter
    {
        public ISearchElement? QueryConvert(SearchQuery search_query)
        {
            var conditions = new List<ISearchElement>();

            foreach (var filter in search_query.Filters)
            {
                // Filters with null or empty values are skipped, so a query whose filters are all
                // blank yields null rather than an empty grouping.
                if (!String.IsNullOrEmpty(filter.Value))
                {
                    var condition = new SearchCondition()
                    {
                        Field = filter.FieldId,
                        Operator = SearchConditionConvert(filter.Operator),
                        Value = filter.Value
                    };

                    conditions.Add(condition);
                }
            }

            if (conditions.Any())
            {
                ISearchElement query;
                // Checked only after conditions exist, so an unknown logical operator throws only
                // when at least one filter has a value.
                if (search_query.Operator == LogicalOperators.And)
                    query = new AndSearchGrouping(conditions.ToArray());
                else if (search_query.Operator == LogicalOperators.Or)
                    query = new OrSearchGrouping(conditions.ToArray());
                else
                    throw new ArgumentException("Invalid Logical Operator");
            
                return query;
            }
            
            // Null means no usable condition; SearchStaff then returns the staff list unfiltered.
            return null;
        }

        private SearchConditionOperator SearchConditionConvert(FilterOperators filter_operator)
        {
            switch (filter_operator)
            {
                case FilterOperators.Contains:
                    return SearchConditionOperator.Contains;
                case FilterOperators.EndsWith:
                    return SearchConditionOperator.EndsWith;
                case FilterOperators.Equals:
                    return SearchConditionOperator.Equals;
                case FilterOperators.StartsWith:
                    return SearchConditionOperator.StartsWith;
                default:
                    // Any other operator value throws rather than falling back to a default.
                    throw new ArgumentException("Invalid Filter Operator");
            }
        }
    }
}
