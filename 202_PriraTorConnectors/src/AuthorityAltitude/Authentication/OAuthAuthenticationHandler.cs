/*
 * Adapts an OAuth2 token handler to the web API's authentication interface. Token requests go to
 * GetOrRenewTokenAsync and invalidation goes to InvalidateTokenAsync. The class keeps no state
 * beyond the wrapped handler.
 */
using System.Threading;
using System.Threading.Tasks;
using Ixlevan.AuthorityAltitude.WebApi;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.AuthorityAltitude.Authentication
{
    public class OAuthAuthenticationHandler : IAuthenticationHandler
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
        {
            _authenticationHandler = authentication_handler;
        }

        /// <summary>
        /// Constant true, so callers are told the token may be invalidated.
        /// </summary>
        public bool CanBeInvalidated => true;

        public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            var result = await _authenticationHandler
                .GetOrRenewTokenAsync(cancellation_token)
                .ConfigureAwait(false);

            // A null result from the wrapped handler yields a null token rather than an exception.
            return result?.AccessToken;
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            return _authenticationHandler
                .InvalidateTokenAsync(cancellation_token);
        }
    }
}
