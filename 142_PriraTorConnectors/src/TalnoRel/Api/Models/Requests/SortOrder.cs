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
    public TField Field { get; init; } = field;

    /// <summary>
    /// Gets the direction to sort in
    /// </summary>
    public SortDirection Direction { get; init; } = direction;

    // The names the client (154) reads and the lookup field mappers (142) set: the same field and direction.
    public SortOrder() : this(default!, default)
    {
    }

    public TField SortField { get => Field; init => Field = value; }

    public SortDirection SortDirection { get => Direction; init => Direction = value; }
}
