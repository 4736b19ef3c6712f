/*
 * Adapts an OAuth2 authentication handler to the connector's token contract. Each token request
 * asks the inner handler to get or renew a token and returns its access token, or null when no
 * token comes back. Invalidation is supported and passed straight through to the inner handler.
 */
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.SharePoint.Authentication
{
    internal class OAuthAuthenticationHandler : IOAuthAuthenticationHandler
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
        {
            _authenticationHandler = authentication_handler;
        }

        public bool CanBeInvalidated => true;

        public async Task<string?> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);

            return token?.AccessToken;
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
