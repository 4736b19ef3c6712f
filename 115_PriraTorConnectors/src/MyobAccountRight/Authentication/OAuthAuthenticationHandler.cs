/*
 * Adapts the application's OAuth2 handler to the connector's IOAuthAuthenticationHandler. Tokens
 * come from GetOrRenewTokenAsync, and invalidation is passed straight through, so this class keeps
 * no token state of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.MyobAccountRight.Authentication
{
    /// <summary>
    /// Takes tokens from the application's OAuth2 handler, which may renew them.
    /// </summary>
    internal class OAuthAuthenticationHandler : IOAuthAuthenticationHandler
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler) =>
            _authenticationHandler = authentication_handler;

        public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token = default)
        {
            var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
            // A null token from the handler gives a null access token instead of an exception.
            return token?.AccessToken;
        }

        public Task InvalidateAsync(CancellationToken cancellation_token = default) =>
            _authenticationHandler.InvalidateTokenAsync(cancellation_token);
    }
}
