/*
 * OAuth client-credentials settings that add a client id, a secret and an SSL-error override to
 * the inherited endpoint.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Shared.OAuth;

public class ClientCredentialsAuthenticationSettings : OAuthAuthenticationSettings
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public bool IgnoreSslCertificateErrors { get; set; }
}
