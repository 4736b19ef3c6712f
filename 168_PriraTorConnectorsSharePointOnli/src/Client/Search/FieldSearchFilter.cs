/*
 * Represents one field comparison in a search and renders it as a single KQL clause. Instances
 * come only from the static factories, which pair a field with an operator code, and ToKqlQuery
 * lowercases that code to choose the clause form.
 */
using System;

namespace PriraTor.Connectors.SharePointOnline.Client.Search
{
    public class FieldSearchFilter : ISearchFilter
    {
        /// <summary>
        /// Private so that only the factories below can set an operator code, which keeps it to the
        /// codes ToKqlQuery handles.
        /// </summary>
        private FieldSearchFilter(string field, string @operator, object value)
        {
            Field = field;
            Operator = @operator;
            Value = value;
        }

        public string Field { get; }

        public string Operator { get; }

        public object Value { get; }

        public static FieldSearchFilter IsEqualTo(string field, object value)
        {
            return new FieldSearchFilter(field, "Eq", value);
        }

        public static FieldSearchFilter NotEqualTo(string field, object value)
        {
            return new FieldSearchFilter(field, "Neq", value);
        }

        public static FieldSearchFilter StartsWith(string field, string value)
        {
            return new FieldSearchFilter(field, "BeginsWith", value);
        }

        public static FieldSearchFilter EndsWith(string field, string value)
        {
            return new FieldSearchFilter(field, "EndsWith", value);
        }

        public static FieldSearchFilter Contains(string field, string value)
        {
            return new FieldSearchFilter(field, "Contains", value);
        }

        /// <summary>
        ///     Get KQL Query format
        /// </summary>
        /// <returns></returns>
        public string ToKqlQuery()
        {
            // Value must not be null, because ToString is called on it here before any operator
            // check.
            var value = Value.ToString();
            switch (Operator.ToLowerInvariant())
            {
                case "eq":
                    // Example: IsEqualTo("title", "Budget") gives title:"Budget", and NotEqualTo
                    // prefixes the same clause with NOT.
                    return Field + ":\"" + value + "\"";
                case "neq":
                    return "NOT " + Field + ":\"" + value + "\"";
                case "beginswith":
                    // StartsWith("filename", "rep") gives filename:"rep*". An empty value would
                    // leave only a wildcard, so the clause becomes filename:*, which matches any
                    // value of the field.
                    if (!string.IsNullOrEmpty(value))
                        return Field + ":\"" + value + "*\"";
                    return Field + ":*";
                case "endswith":
                    if (!string.IsNullOrEmpty(value))
                        return Field + ":\"*" + value + "\"";
                    return Field + ":*";
                case "contains":
                    if (!string.IsNullOrEmpty(value))
                        return Field + ":\"*" + value + "*\"";
                    return Field + ":*";
                default:
                    // Not reached through the factories, because they only produce the five codes
                    // handled above.
                    throw new Exception("Operator " + Operator + " is not supported");
            }
        }
    }
}
