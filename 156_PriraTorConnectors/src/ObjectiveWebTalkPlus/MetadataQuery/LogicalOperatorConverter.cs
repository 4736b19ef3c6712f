/*
 * Maps the LogicalOperator enum to and from the words "and" and "or", used both when parsing query
 * text and when building API conjunctions. Unknown values in either direction throw
 * ArgumentException.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery;

internal static class LogicalOperatorConverter
{
    public const string AND = "and";
    public const string OR = "or";

    public static string ConvertToString(LogicalOperator input)
    {
        switch (input)
        {
            case LogicalOperator.And:
                return AND;
            case LogicalOperator.Or:
                return OR;
            default:
                throw new ArgumentException($"Logical operator {input} cannot be converted to string");
        }
    }

    /// <summary>
    /// Matching defaults to current-culture ignore-case, so "AND" or "Or" is accepted; a null input
    /// equals neither constant and throws.
    /// </summary>
    public static LogicalOperator ConvertFromString(
        string input,
        StringComparison comparison_type = StringComparison.CurrentCultureIgnoreCase)
    {
        if (string.Equals(input, AND, comparison_type))
        {
            return LogicalOperator.And;
        }

        if (string.Equals(input, OR, comparison_type))
        {

            return LogicalOperator.Or;
        }

        throw new ArgumentException("String is not a logical operator: Value='" + input + "'");
    }
}
