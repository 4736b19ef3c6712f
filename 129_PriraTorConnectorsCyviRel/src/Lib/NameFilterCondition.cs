/*
 * Turns an operator and a value into a filter query parameter, placing unescaped * wildcards
 * around the escaped value. Example: Contains with "a b" gives "filter=*a%20b*".
 */
using System;

namespace PriraTor.Connectors.CyviRel.Lib
{
    internal class NameFilterCondition
    {
        public NameFilterCondition(SearchOperator @operator, string value)
        {
            Operator = @operator;
            Value = value;
        }

        public SearchOperator Operator { get; }

        public string Value { get; }

        public string ToQueryParameter()
        {
            // Escaping happens before the wildcards are added, so * in the value itself is escaped
            // and cannot act as a wildcard.
            var escaped_value = Uri.EscapeDataString(Value);
            switch (Operator)
            {
                case SearchOperator.Contains:
                    return "filter=*" + escaped_value + "*";
                case SearchOperator.Equals:
                    return "filter=" + escaped_value;
                case SearchOperator.StartsWith:
                    return "filter=" + escaped_value + "*";
                case SearchOperator.EndsWith:
                    return "filter=*" + escaped_value;
                default:
                    // Operators without a case here are rejected with ArgumentException.
                    throw new ArgumentException($"Search operator '{Operator}' is not supported", nameof(Operator));
            }
        }
    }
}
