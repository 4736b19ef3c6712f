/*
 * Defines a fixed set of search operators, each a short Id plus display text, and two shared
 * arrays that group them for text fields and for numeric fields. The operators are static and
 * shared, so every field mapping that lists one refers to the same object.
 */
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search;

public static class SearchOperators
{
    public static readonly SearchOperator BetweenOperator = new()
    {
        Id = "between",
        DisplayName = "Between"
    };

    public static readonly SearchOperator EqualsOperator = new()
    {
        Id = "eq",
        DisplayName = "Equals"
    };

    public static readonly SearchOperator GreaterThanOperator = new()
    {
        Id = "gt",
        DisplayName = "Greater Than"
    };

    public static readonly SearchOperator GreaterThanOrEqualsOperator = new()
    {
        Id = "gte",
        DisplayName = "Greater Than or Equals"
    };

    public static readonly SearchOperator InOperator = new()
    {
        Id = "in",
        DisplayName = "In"
    };

    public static readonly SearchOperator LikeOperator = new()
    {
        Id = "like",
        DisplayName = "Like"
    };

    public static readonly SearchOperator LessThanOperator = new()
    {
        Id = "lt",
        DisplayName = "Less Than"
    };

    public static readonly SearchOperator LessThanOrEqualsOperator = new()
    {
        Id = "lte",
        DisplayName = "Less Than or Equals"
    };

    public static readonly SearchOperator NotEqualsOperator = new()
    {
        Id = "neq",
        DisplayName = "Not Equals"
    };

    public static readonly SearchOperator NotInOperator = new()
    {
        Id = "nin",
        DisplayName = "Not In"
    };

    /// <summary>
    /// Text fields get equals, not equals and like matching; the ordering and range operators are
    /// left out.
    /// </summary>
    public static readonly SearchOperator[] StringOperators =
    [
        EqualsOperator,
        LikeOperator,
        NotEqualsOperator
    ];

    /// <summary>
    /// Numeric fields get equals, not equals and the four comparisons; Between, In and Not In
    /// appear in neither array.
    /// </summary>
    public static readonly SearchOperator[] NumberOperators =
    [
        EqualsOperator,
        GreaterThanOperator,
        GreaterThanOrEqualsOperator,
        LessThanOperator,
        LessThanOrEqualsOperator,
        NotEqualsOperator
    ];
}
