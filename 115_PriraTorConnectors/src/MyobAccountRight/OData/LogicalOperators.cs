namespace PriraTor.Connectors.MyobAccountRight.OData;

/// <summary>
/// The OData operators ODataFilterBuilder.WriteLogicalOperator writes (and, eq, gt, ge, lt, le, not, ne, or).
/// </summary>
internal enum LogicalOperators
{
    And,
    Equal,
    GreaterThan,
    GreaterThanOrEqual,
    LessThan,
    LessThanOrEqual,
    Not,
    NotEqual,
    Or,
}
