/*
 * Adapts an IOAuth2AuthenticationHandler to the connector's handler interface. It fetches or
 * renews the token on each request and passes invalidation straight through, which is why
 * CanBeInvalidated is true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal class OAuthAuthenticationHandler : IOAuthAuthenticationHandler
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler) =>
            _authenticationHandler = authentication_handler;

        public bool CanBeInvalidated { get; } = true;

        public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            // ConfigureAwait(false) keeps the continuation off any captured UI context; a null
            // token gives a null access token.
            var token = await _authenticationHandler
                .GetOrRenewTokenAsync(cancellation_token)
                .ConfigureAwait(false);
            return token?.AccessToken;
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
