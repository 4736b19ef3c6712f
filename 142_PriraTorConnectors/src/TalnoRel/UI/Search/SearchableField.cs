namespace PriraTor.Connectors.TalnoRel.UI.Search;

/// <summary>
/// Available from Prime API endpoint and expected by PrimeWebPortal UI.
/// </summary>
public record SearchableField {
    
    public required string Id { get; init; }
    
    /// <summary>
    /// Sentence casing.
    /// </summary>
    public required string DisplayName { get; init; }
    
    /// <summary>
    /// Record equality compares this list by reference, not by its operators.
    /// </summary>
    public required IReadOnlyList<SearchOperator> CompatibleOperators { get; init; }
}
