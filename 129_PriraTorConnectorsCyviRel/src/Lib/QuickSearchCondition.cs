/*
 * Turns an operator and a value into a quick-search query parameter, choosing the parameter name
 * by operator: q*, q or q^. Example: StartsWith with "ab" gives "q^=ab".
 */
using System;

namespace PriraTor.Connectors.CyviRel.Lib
{
    internal class QuickSearchCondition
    {
        public QuickSearchCondition(SearchOperator @operator, string value)
        {
            Operator = @operator;
            Value = value;
        }

        public SearchOperator Operator { get; }

        public string Value { get; }

        public string ToQueryParameter()
        {
            // The value is escaped so spaces and "&" cannot break the query.
            var escaped_value = Uri.EscapeDataString(Value);
            switch (Operator)
            {
                case SearchOperator.Contains:
                    return "q*=" + escaped_value;
                case SearchOperator.Equals:
                    return "q=" + escaped_value;
                case SearchOperator.StartsWith:
                    return "q^=" + escaped_value;
                // EndsWith has no case here, so it throws, unlike NameFilterCondition.
                default:
                    throw new ArgumentException($"Search operator '{Operator}' is not supported", nameof(Operator));
            }
        }
    }
}
