// Written for the build: the operator enums that FilterExpressionWriter and OrderbyExpressionWriter take (not shipped;
// as the purchases connector's (247) of the same names).
namespace PriraTor.Connectors.AuthorityAltitude.OData
{
    /// <summary>
    /// The OData operators FilterExpressionWriter.WriteLogicalOperator writes (and, or, not and the comparisons).
    /// </summary>
    public enum LogicalOperators
    {
        And,
        Or,
        Not,
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual
    }

    /// <summary>
    /// The direction OrderbyExpressionWriter.WritePropertyAndOrder writes (asc, desc).
    /// </summary>
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}
