using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.Authentication.OAuth2;
using PriraTor.WebApps.Connectors.Sdk;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    /// <summary>
    /// IOAuthAuthenticationHandler capable of requesting a new token when required using Client Credentials Flow (i.e. App ID and secret), and invalidating the current token.
    /// </summary>
    internal class ClientCredentialsAuthenticationHandler : IOAuthAuthenticationHandler
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public ClientCredentialsAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
        {
            _authenticationHandler = authentication_handler;
        }

        /// <inheritdoc />
        public bool CanBeInvalidated => true;

        /// <inheritdoc />
        public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            // Request a new token, or if one has already been issued retrieve a cached one
            var oauth_token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);

            // When no token is returned, callers receive null rather than an exception.
            return oauth_token?.AccessToken;
        }

        /// <inheritdoc />
        /// Invalidates the current token
        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            // CanBeInvalidated is always true, so callers may drop a rejected token this way and
            // then ask for another.
            return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
