/*
 * Copies connector OAuth settings into the OAuth2 library's options one field at a time, except
 * the client authentication method.
 */
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.VelviNix.Ecm.Authentication;

static class OAuthAuthenticationOptionsMapper
{
    public static OAuth2AuthenticationOptions Map(OAuthAuthenticationOptions oauth_options)
    {
        return new OAuth2AuthenticationOptions
               {
                   GrantType = oauth_options.GrantType,
                   AuthorizationEndpointUri = oauth_options.AuthorizationEndpointUri,
                   TokenEndpointUri = oauth_options.TokenEndpointUri,
                   ClientAuthenticationMethod = ClientAuthenticationMethods.RequestBody,
                   ClientId = oauth_options.ClientId,
                   ClientSecret = oauth_options.ClientSecret,
                   DesktopRedirectUri = oauth_options.RedirectUri
               };
    }
}
