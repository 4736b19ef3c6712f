// Missing from the shipped part; joined from the copy in 146 (Shared/Search/Parsing).
using System.Runtime.CompilerServices;

namespace PriraTor.WebApps.Connectors.Search.Parsing;

/// <summary>
/// A SearchCondition represents a query that that is placed on a target field (i.e. entity or node etc). Ex.  {Name} contains {Hello}
/// </summary>
public record SearchCondition : ISearchElement
{
    /// <summary>
    /// The target field ```Name``` etc
    /// </summary>
    public required string Field { get; init; }

    /// <summary>
    /// The search operation applied to the target field ```contains``` etc
    /// </summary>
    public required SearchConditionOperator Operator { get; init; }

    /// <summary>
    /// the value to evaluate ```Hello```
    /// </summary>
    public required string Value { get; init; }

    /// <summary>
    /// Output = "Name contains Hello"
    /// </summary>
    public override string ToString()
    {
        // Produces the short operator form, so a condition parsed from "{Name} == {Hello}" prints
        // as "Name eq Hello" rather than the symbol that was typed.
        return $"{Field} {ConditionOperatorToString(Operator)} {Value}";
    }

    /// <summary>
    /// </summary>
    /// <returns>Returns the conditional operator string for the matching ConditionType enum</returns>
    private static string ConditionOperatorToString(SearchConditionOperator search_type)
    {
        // Equals has no arm of its own and falls to the default, so any value not listed here also
        // prints as "eq".
        return search_type switch
        {
            SearchConditionOperator.NotEquals => "neq",
            SearchConditionOperator.LessThan => "lt",
            SearchConditionOperator.LessThanOrEquals => "leq",
            SearchConditionOperator.GreaterThan => "gt",
            SearchConditionOperator.GreaterThanOrEquals => "geq",
            SearchConditionOperator.Contains => "contains",
            SearchConditionOperator.StartsWith => "startswith",
            SearchConditionOperator.EndsWith => "endswith",
            _ => "eq",
        };
    }
}
