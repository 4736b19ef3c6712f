namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Encodes a single user-defined search condition
/// </summary>
public record FieldSearchCondition
{
    /// <summary>
    /// Gets the field to be searched against
    /// </summary>
    public required SearchableField Field { get; init; }

    /// <summary>
    /// Gets the operator to apply to the provided value
    /// </summary>
    public required SearchOperator Operator { get; init; }

    /// <summary>
    /// Gets the value to apply against the search
    /// </summary>
    public required string Value { get; init; }
}
