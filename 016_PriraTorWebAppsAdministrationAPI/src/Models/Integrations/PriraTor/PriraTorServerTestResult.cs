namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Result of testing an PriraTor server configuration.
/// </summary>
public class PriraTorServerTestResult
{
    /// <summary>
    /// True when the connection test succeeded.
    /// </summary>
    public bool IsSuccess { get; set; }

    /// <summary>
    /// Reason for failure when <see cref="IsSuccess"/> is false.
    /// </summary>
    public string? Reason { get; set; }
}
