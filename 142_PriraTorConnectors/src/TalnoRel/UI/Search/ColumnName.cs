namespace PriraTor.Connectors.TalnoRel.UI.Search;

/// <summary>
/// Available from Prime API endpoint and expected by PrimeWebPortal UI.
/// </summary>
public record ColumnName {
    
    /// <summary>
    /// As used by properties of DmsDocument class.
    /// </summary>
    public required string Name { get; init; }
    
    /// <summary>
    /// Sentence separated words.
    /// </summary>
    public required string DisplayName { get; init; }
    
}
