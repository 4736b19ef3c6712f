using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// Held in ConnectionSettings.OAuthOptions. The OAuth context itself gets tokens only from
/// IOAuthAuthenticationHandler.
/// </summary>
public record OAuthConnectionSettings
{
    public OAuth2GrantTypes GrantType { get; set; }

    public string CertificatePath { get; set; }

    public string CertificatePassword { get; set; }

    public string ClientId { get; set; }

    public string ClientSecret { get; set; }

    public string RedirectUri { get; set; }
}
