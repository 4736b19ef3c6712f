/*
 * A message handler that adds an OAuth2 bearer token to each outgoing request and retries once
 * after an Unauthorized reply. The token comes from the authentication handler on every send. A
 * 401 response invalidates the current token, so the second attempt gets a fresh one.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.MessagingHandlers;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Library;

public class OAuthAuthorisationHandler : AuthorisationHandler {
    private readonly IOAuth2AuthenticationHandler _authenticationHandler;

    public OAuthAuthorisationHandler(ILogger logger, IOAuth2AuthenticationHandler authentication_handler) : base(logger) {
        _authenticationHandler = authentication_handler;
    }

    /// <summary>
    /// A request is sent at most twice. The second response is returned whatever its status, so a
    /// repeated 401 reaches the caller.
    /// </summary>
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token) {
        var response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);

        if(response.StatusCode == HttpStatusCode.Unauthorized) {
            await _authenticationHandler.InvalidateTokenAsync(cancellation_token).ConfigureAwait(false);
            // The first response is disposed before the retry because only the second one is
            // returned to the caller.
            response.Dispose();
            response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
        }
        return response;
    }

    /// <summary>
    /// The Authorization header is overwritten on every call, so the retry replaces the rejected
    /// token rather than adding a second header.
    /// </summary>
    private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token) {
        var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token?.AccessToken);
        return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
    }
}
