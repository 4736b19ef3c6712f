namespace PriraTor.Integrations.TokenServices;

/// <summary>
/// The consumer (caller) identity TokenManagerService uses to identify the caller. This is used for auditing purposes only.
/// </summary>
public record ConsumerIdentity
{
    /// <summary>
    /// The consumer application name.
    /// </summary>
    public required string ApplicationName
    {
        get;
        init;
    }

    /// <summary>
    /// The consumer computer name (not the host server name).
    /// </summary>
    public required string ComputerName
    {
        get;
        init;
    }

    /// <summary>
    /// The consumer application process id.
    /// </summary>
    public required int ProcessId
    {
        get;
        init;
    }

    /// <summary>
    /// The consumer application user name.
    /// </summary>
    public required string UserName
    {
        get;
        init;
    }
}
