namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

/// <summary>
///     Represents a saved search cirteria row.
/// </summary>
internal sealed class SavedSearchCriteriaRow
{
    /// <summary>
    ///     Gets a value that determines if the criteria row is to be used.
    /// </summary>
    /// <remarks>The first criteria is always enabled.</remarks>
    public required bool Enabled { get; init; }

    /// <summary>
    ///     Gets the conjunction ("and" or "or").
    /// </summary>
    public required string Conjunction { get; init; }

    /// <summary>
    ///     Gets the field.
    /// </summary>
    public required string Field { get; init; }

    /// <summary>
    ///     Gets the operator.
    /// </summary>
    public required string Operator { get; init; }

    /// <summary>
    ///     Gets the value.
    /// </summary>
    public required string Value { get; init; }

    /// <summary>
    ///     Create a default instance.
    /// </summary>
    /// <param name="isFirst">
    ///     <see langword="true" /> to enable; otherwise, <see langword="false" /> to disable.
    /// </param>
    public static SavedSearchCriteriaRow CreateDefault(bool isFirst) =>
        new()
        {
            Enabled = isFirst,
            Conjunction = "and",
            Field = "name",
            Operator = "begins",
            Value = string.Empty,
        };
}
