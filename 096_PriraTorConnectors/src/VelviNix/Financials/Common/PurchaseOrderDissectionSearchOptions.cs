/*
 * Holds the dissection search input: a filter expression, its flag and four exact-match fields.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

public record PurchaseOrderDissectionSearchOptions
{
    public required string FilterExpression { get; init; }

    public required bool UseFilterExpressionInSearchWindow { get; init; }

    public required string PurchaseSystem { get; init; }

    public required string OrderNumber { get; init; }

    public required string AccountNumber { get; init; }

    public required string LedgerCode { get; init; }

    /// <summary>
    /// This is computed rather than stored, so it is always And and cannot be set.
    /// </summary>
    public LogicalOperators LogicalOperator => LogicalOperators.And;
}
