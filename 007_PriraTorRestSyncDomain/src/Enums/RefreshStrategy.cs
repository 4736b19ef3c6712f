namespace PriraTor.RestSync.Domain.Enums;

/// <summary>
/// Selects whether a job uses a ContinuationPoint's Delta, its Timestamp, or neither.
/// </summary>
public enum RefreshStrategy
{
    /// <summary>
    /// Full refresh, no strategy used.
    /// </summary>
    None = 0,

    /// <summary>
    /// Incremental updates using a delta, change tracking or similar value.
    /// </summary>
    Delta,

    /// <summary>
    /// Inceremental update using a timestamp
    /// </summary>
    Timestamp
}
