namespace PriraTor.WebApps.Connectors.TokenServices;

/// <summary>
/// Represents the token value and a concurrency value called the row version
/// </summary>
public record TokenValue
{
    /// <summary>
    /// The token value (CASE SENSITIVE)
    /// </summary>
    public required string Value { get; init; }
    
    /// <summary>
    /// The row version assigned to the token
    /// </summary>
    public required string RowVersion { get; init; }

    /// <summary>
    /// The schema version of the token
    /// </summary>
    public required int SchemaVersion { get; init; }
}
