/*
 * Defines the operator ids used in searches, one shared SearchOperator per id paired with a
 * display label, and the operator lists offered for string and number fields.
 */
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.Common;

public static class TalnoRelOperators
{
    /// <summary>
    /// Each constant is reused as the Id of the matching SearchOperator below, so the id text is
    /// defined in one place.
    /// </summary>
    public const string BETWEEN = "between";
    public const string EQ = "eq";
    public const string GT = "gt";
    public const string GTE = "gte";
    public const string IN = "in";
    public const string LIKE = "like";
    public const string LT = "lt";
    public const string LTE = "lte";
    public const string NEQ = "neq";
    public const string NIN = "nin";

    /// <summary>
    /// Static readonly instances are created once and shared, so both lists below hold the same
    /// objects and an operator taken from either list compares equal by reference.
    /// </summary>
    public static readonly SearchOperator BetweenOperator = new()
        { Id = BETWEEN, DisplayName = "Between" };

    public static readonly SearchOperator EqualsOperator = new()
        { Id = EQ, DisplayName = "Equals" };

    public static readonly SearchOperator GreaterThanOperator = new()
        { Id = GT, DisplayName = "Greater Than" };

    public static readonly SearchOperator GreaterThanOrEqualsOperator = new()
        { Id = GTE, DisplayName = "Greater Than or Equals" };

    public static readonly SearchOperator InOperator = new()
        { Id = IN, DisplayName = "In" };

    public static readonly SearchOperator LikeOperator = new()
        { Id = LIKE, DisplayName = "Like" };

    public static readonly SearchOperator LessThanOperator = new()
        { Id = LT, DisplayName = "Less Than" };

    public static readonly SearchOperator LessThanOrEqualsOperator = new()
        { Id = LTE, DisplayName = "Less Than or Equals" };

    public static readonly SearchOperator NotEqualsOperator = new()
        { Id = NEQ, DisplayName = "Not Equals" };

    public static readonly SearchOperator NotInOperator = new()
        { Id = NIN, DisplayName = "Not In" };

    /// <summary>
    /// String fields get equality, membership and Like, with no ordering comparisons.
    /// </summary>
    public static readonly IReadOnlyList<SearchOperator> StringOperators = new[]
    {
        EqualsOperator,
        InOperator,
        LikeOperator,
        NotEqualsOperator,
        NotInOperator
    };

    /// <summary>
    /// Number fields get equality and the four ordering comparisons, without In, Not In or Like.
    /// </summary>
    public static readonly IReadOnlyList<SearchOperator> NumberOperators = new[]
    {
        EqualsOperator,
        GreaterThanOperator,
        GreaterThanOrEqualsOperator,
        LessThanOperator,
        LessThanOrEqualsOperator,
        NotEqualsOperator
    };
}
