/*
 * Adapts an OAuth2 authentication handler to the payments API's ISession contract. Token requests
 * go through GetOrRenewTokenAsync, so the handler decides whether to reuse or renew the token. A
 * null token yields a null access token instead of an exception, and invalidation is forwarded
 * unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Blackbaud.PaymentsApi;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.BlackbaudPayments.Client
{
    internal class OAuthSession : ISession
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public OAuthSession(IOAuth2AuthenticationHandler authentication_handler)
        {
            _authenticationHandler = authentication_handler;
        }

        public async Task<string?> GetAccessTokenAsync(
            CancellationToken cancellation_token)
        {
            var authenticationToken = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token)
                .ConfigureAwait(false);
            return authenticationToken?.AccessToken;
        }

        public Task InvalidateAsync(
            CancellationToken cancellation_token)
        {
            return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
