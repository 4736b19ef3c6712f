namespace PriraTor.Connectors.TalnoRel.UI.Search;

/// <summary>
/// Available from Prime API endpoint and expected by PrimeWebPortal UI.
/// </summary>
public record SearchOperator {
    
    /// <summary>
    /// Record equality compares Id and DisplayName, so both must match.
    /// </summary>
    public required string Id { get; init; }
    
    /// <summary>
    /// Symbol to be displayed.
    /// </summary>
    public required string DisplayName { get; init; }
}
