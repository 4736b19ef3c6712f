// Missing from the shipped part: the OAuth settings of an integration instance (066's OAuthAuthentication
// holds them, 067's OAuthAuthenticationHandler reads them, 016 maps them to its administration models).
namespace PriraTor.WebApps.Common.OAuth;

/// <summary>
/// Base of the OAuth settings kinds (as the administration settings store them: 017's
/// OAuthAuthenticationSettings); the handler picks its grant by the concrete type. Endpoint is the
/// authority, whose discovery document names the token endpoint.
/// </summary>
public abstract class OAuthOptions
{
    public string Endpoint { get; set; }
}

public class ClientCredentialsOAuthOptions : OAuthOptions
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public bool IgnoreSslCertificateErrors { get; set; }
}

/// <summary>
/// The authority and client a client-credentials token belongs to; its text is the token cache key.
/// </summary>
public record ClientCredentialsTokenTarget(string Endpoint, string ClientId)
{
    public static ClientCredentialsTokenTarget Create(string endpoint, string clientId) => new(endpoint, clientId);

    public override string ToString() => $"{Endpoint}|{ClientId}";
}
