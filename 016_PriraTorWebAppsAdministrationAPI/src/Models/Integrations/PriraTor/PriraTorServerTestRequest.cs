namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Request object for testing an PriraTor server configuration.
/// </summary>
public class PriraTorServerTestRequest
{
    /// <summary>
    /// The server address (e.g., <c>https://server:port</c>).
    /// </summary>
    public string? Address { get; set; }

    /// <summary>
    /// The authentication type and details to use.
    /// </summary>
    public PriraTorServerAuthentication? Authentication { get; set; }

    /// <summary>
    /// Indicates whether to ignore SSL/TLS certificate errors.
    /// </summary>
    public bool IgnoreSslErrors { get; set; }
}
