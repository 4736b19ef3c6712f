namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
///     Search options for Contract Party search
/// </summary>
public record ContractPartySearchOptions
{
    /// <summary>
    ///     Filter expression to use if "Use expression for popup search" is checked
    /// </summary>
    public string? FilterExpression { get; init; }
    
    /// <summary>
    ///     Use the value of FilterExpression in the search form
    /// </summary>
    public bool UseFilterExpressionInSearchWindow { get; init; }

    /// <summary>
    ///     Contract system
    /// </summary>
    public string? ContractSystem { get; init; }

    /// <summary>
    ///     Contract number
    /// </summary>
    public string? ContractNumber { get; init; }

    /// <summary>
    ///     How to combine predefined search fields
    /// </summary>
    public LogicalOperators LogicalOperator { get; init; }
}
