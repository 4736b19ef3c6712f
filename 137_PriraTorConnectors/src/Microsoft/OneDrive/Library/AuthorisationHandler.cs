/*
 * Wraps outgoing HTTP requests with a bearer token from the OAuth2 authentication handler and
 * retries once after a 401. SendAsync calls SendAuthorisedAsync, which fetches or renews a token,
 * sets the Authorization header and passes the request down the handler chain. On Unauthorized the
 * cached token is invalidated and the same request object is sent again.
 */
using Microsoft.Extensions.Logging;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    public class AuthorisationHandler : DelegatingHandler
    {
        private readonly ILogger _logger;
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public AuthorisationHandler(ILogger logger, IOAuth2AuthenticationHandler authentication_handler)
        {
            // A null logger is replaced by the no-op NullLogger, so logging calls need no null
            // checks.
            _logger = logger ?? global::Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
            _authenticationHandler = authentication_handler;
        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            var response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
            
            if(response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Invalidating first makes the next GetOrRenewTokenAsync obtain a new token
                // instead of reusing the rejected one. The first response is disposed because only
                // the retry is returned, and a second 401 goes back to the caller as is.
                await _authenticationHandler.InvalidateTokenAsync(cancellation_token).ConfigureAwait(false);
                response.Dispose();
                response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
            }

            return response;
        }

        private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
            // This overwrites any existing Authorization header, which lets the retry replace the
            // rejected token on the same request. A null token yields a Bearer header with no
            // parameter.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token?.AccessToken);

            return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
        }
    }
}
