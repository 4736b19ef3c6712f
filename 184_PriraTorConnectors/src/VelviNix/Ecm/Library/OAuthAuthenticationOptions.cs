/*
 * Holds the OAuth client settings: grant type, client id and secret, authorization and token
 * endpoints, and redirect URI. Type reports AuthenticationMethods.OAuth. Because this is a class
 * and not a record, instances compare by reference.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    #region Using Directives

    using PriraTor.Integrations.Authentication.OAuth2;

    #endregion Using Directives

    /// <summary>
    /// OAuth authentication parameters.
    /// </summary>
    public class OAuthAuthenticationOptions : IAuthenticationOptions
    {
        public AuthenticationMethods Type { get { return AuthenticationMethods.OAuth; } }

        public OAuth2GrantTypes GrantType { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        public Uri AuthorizationEndpointUri { get; set; }
        public Uri TokenEndpointUri { get; set; }
        public string RedirectUri { get; set; }
    }
}
