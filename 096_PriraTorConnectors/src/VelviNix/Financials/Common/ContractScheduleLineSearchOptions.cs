namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// Search input for contract schedule lines; a null or empty string field means no condition on it.
/// </summary>
public record ContractScheduleLineSearchOptions
{
    public string? FilterExpression { get; init; }
    public bool UseFilterExpressionInSearchWindow { get; init; }
    public string? ContractSystem { get; init; }
    public string? ContractNumber { get; init; }
    public string? ContractScheduleNumber { get; init; }
    public string? ContractScheduleLineNumber { get; init; }
    public string? Description { get; init; }
    public string? Reference { get; init; }
    public string? Status { get; init; }
    public string? InvoiceAmountInclusive { get; init; }
    public LogicalOperators LogicalOperator { get; init; }
}
