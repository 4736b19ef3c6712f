/*
 * OAuth settings, with the discriminator OAuth20 in the JSON. GrantType and the client
 * authentication type select which of the endpoint, user and client fields apply.
 */
namespace PriraTor.RestSync.ImportExport.Models;

public class OAuthAuthenticationProfile : AuthenticationProfile
{
    public OAuthGrantTypes GrantType { get; set; }
    public OAuthClientAuthenticationTypes OAuthClientAuthenticationType { get; set; }
    public string AuthorizationEndpoint { get; set; }
    public string TokenEndpoint { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string RedirectPath { get; set; }
    public string Scope { get; set; }
}
