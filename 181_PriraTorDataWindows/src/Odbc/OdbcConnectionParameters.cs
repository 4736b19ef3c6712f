namespace PriraTor.Data.Windows.Odbc;

/// <summary>
/// Immutable inputs for OdbcConnectionFactory; every string defaults to empty rather than null.
/// </summary>
public class OdbcConnectionParameters
{
    /// <summary>
    /// Gets the default timeout value
    /// </summary>
    public const int DEFAULT_TIMEOUT = 100;

    /// <summary>
    /// Gets the service name/ID
    /// </summary>
    public string DataSource { get; init; } = string.Empty;

    /// <summary>
    /// Gets the user id parameter
    /// </summary>
    public string UserId { get; init; } = string.Empty;

    /// <summary>
    /// Gets the password parameter
    /// </summary>
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Gets the suffix parameter
    /// </summary>
    public string Suffix { get; init; } = string.Empty;

    /// <summary>
    /// Gets the timeout parameter
    /// </summary>
    public int Timeout { get; set; } = DEFAULT_TIMEOUT;
}
