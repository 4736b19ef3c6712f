namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// Search input for contract schedules; a null or empty string field means no condition on it.
/// </summary>
public record ContractScheduleSearchOptions
{
    public string? FilterExpression { get; init; }
    public bool UseFilterExpressionInSearchWindow { get; init; }
    public string? ContractSystem { get; init; }
    public string? ContractNumber { get; init; }
    public LogicalOperators LogicalOperator { get; init; }
}
