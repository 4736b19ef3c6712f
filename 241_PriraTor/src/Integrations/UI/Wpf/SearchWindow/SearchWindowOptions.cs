using System.Collections.Generic;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Provides various options to the search window to control its behaviour
/// </summary>
public record SearchWindowOptions
{
    /// <summary>
    /// Gets the window title
    /// </summary>
    public required string WindowTitle { get; init; }

    /// <summary>
    /// Gets the columns to display
    /// </summary>
    public required IReadOnlyList<ColumnName> DisplayColumns { get; init; }

    /// <summary>
    /// Gets the default search field to use
    /// </summary>
    public required string DefaultSearchFieldId { get; init; }

    /// <summary>
    /// Gets the default search operator to use
    /// </summary>
    public required string DefaultSearchOperatorId { get; init; }
}
