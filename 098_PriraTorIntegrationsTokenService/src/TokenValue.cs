namespace PriraTor.Integrations.TokenServices;

/// <summary>
/// Token value and associated details.
/// </summary>
public record TokenValue
{
    /// <summary>
    /// The string value.
    /// </summary>
    public required string Value
    {
        get;
        init;
    }

    /// <summary>
    /// The token value row version.
    /// </summary>
    public required string RowVersion
    {
        // A value produced by the repository when the record is saved; an empty string means none
        // has been assigned yet.
        get;
        init;
    }

    /// <summary>
    /// The token value's schema version.
    /// </summary>
    public required int SchemaVersion
    {
        get;
        init;
    }
}
