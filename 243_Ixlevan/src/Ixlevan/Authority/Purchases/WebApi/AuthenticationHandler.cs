using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Shared.Http.MessageHandlers;
using Microsoft.Extensions.Logging;

namespace Ixlevan.Authority.Purchases.WebApi {
    /// <summary>
    /// Bearer Token Authentication
    /// </summary>
    internal sealed class AuthenticationHandler : DelegatingHandler {
        private readonly IAuthenticationHandler _authenticationHandler;

        public AuthenticationHandler(ILogger logger, IAuthenticationHandler authentication_handler) {
            _authenticationHandler = authentication_handler;
        }
        
        /// <summary>
        /// Unlike the bearer handler, this only retries when the token source says it can be
        /// invalidated; otherwise the 401 is returned unchanged.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token) {
            // Get a response message for the request
            HttpResponseMessage response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);

            // Unauthorised - rest our token and try again...
            if (response.StatusCode == HttpStatusCode.Unauthorized && _authenticationHandler.CanBeInvalidated) {
                // Invalidate the bearer token...
                await _authenticationHandler.InvalidateAsync(cancellation_token).ConfigureAwait(false);

                // Let's not generate a memory leak...
                response.Dispose();

                // The request is sent a second time, so its content must still be readable after
                // the first attempt.
                response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
            }

            return response;
        }

        /// <summary>
        /// Setting the header to null whenever no token is found keeps a stale token from a
        /// previous attempt off the retried request.
        /// </summary>
        private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token) {
            // Get the bearer token...
            String token = await _authenticationHandler.GetAccessTokenAsync(cancellation_token).ConfigureAwait(false);

            // Add a header - ALWAYS REMOVING..
            request.Headers.Authorization = token != null
                ? new AuthenticationHeaderValue("Bearer", token)
                : null;

            // return the response from the normal service
            return await Task.Run(() => base.SendAsync(request, cancellationToken: cancellation_token)).ConfigureAwait(false);
        }
    }
}
