using System.Collections.Generic;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Identifies a field that can undergo searching
/// </summary>
public record SearchableField
{
    /// <summary>
    /// Gets the unique identifier for this field
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Gets the user-friendly display name for this field
    /// </summary>
    public required string DisplayName { get; init; }

    /// <summary>
    /// Gets a list of operators that are suitable for this field
    /// </summary>
    public required IReadOnlyList<SearchOperator> CompatibleOperators { get; init; }
}
