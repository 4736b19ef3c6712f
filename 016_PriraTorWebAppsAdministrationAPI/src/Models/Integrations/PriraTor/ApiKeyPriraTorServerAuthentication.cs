namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// API Key authentication for connecting to an PriraTor server.
/// </summary>
public class ApiKeyPriraTorServerAuthentication : PriraTorServerAuthentication
{
    /// <summary>
    /// The API key used for authentication.
    /// </summary>
    public string? ApiKey { get; set; }
}
