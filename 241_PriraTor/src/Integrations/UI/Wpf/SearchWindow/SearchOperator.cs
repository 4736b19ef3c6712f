namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Defines a search operator that is used to construct a search query
/// for a specific <see cref="SearchableField"/>
/// </summary>
public record SearchOperator
{
    /// <summary>
    /// Gets the unique identifier for this search operator
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Gets the user-friendly display name for this search operator
    /// </summary>
    public required string DisplayName { get; init; }
}
