namespace PriraTor.Connectors.TalnoRel.Api.Models.Requests;

/// <summary>
/// Represents a sort expression
/// </summary>
/// <typeparam name="TField">Field type</typeparam>
/// <param name="field">Field</param>
/// <param name="direction">Sort direction</param>
public class SortOrder<TField>(TField field, SortDirection direction)
{
    /// <summary>
    /// Gets the field to sort on
    /// </summary>
    public TField Field { get; } = field;

    /// <summary>
    /// Gets the direction to sort in
    /// </summary>
    public SortDirection Direction { get; } = direction;

    // The names the client (154) reads: the same field and direction.
    public TField SortField => Field;

    public SortDirection SortDirection => Direction;
}
