using PriraTor.WebApps.Administration.API.Models.Shared.OAuth;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// OAuth 2.0 client credentials authentication for connecting to an PriraTor server.
/// </summary>
public class OAuthPriraTorAuthentication : PriraTorServerAuthentication
{
    /// <summary>
    /// The OAuth authentication options (client credentials, endpoints, etc.).
    /// </summary>
    public OAuthAuthenticationOptions? Options { get; set; }
}
