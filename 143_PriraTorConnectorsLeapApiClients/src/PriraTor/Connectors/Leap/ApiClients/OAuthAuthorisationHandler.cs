/*
 * Adds a bearer token from the authentication handler to each request. If the response is 401 and
 * the session can be invalidated, it invalidates the session, disposes that response and sends the
 * same request once more with a fresh token. The second response is returned as it is.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Leap.ApiClients;

public class OAuthAuthorisationHandler : DelegatingHandler
{
    private readonly ILogger _logger;
    private readonly IAuthenticationHandler _authenticationHandler;

    public OAuthAuthorisationHandler(ILogger logger, IAuthenticationHandler authentication_handler)
    {
        _logger = logger;

        _authenticationHandler = authentication_handler;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var response = await SendWithAuthorisationAsync(request, cancellation_token).ConfigureAwait(false);

        // Only one retry is made, so a second 401 goes back to the caller.
        if (_authenticationHandler.CanBeInvalidated && response.StatusCode == HttpStatusCode.Unauthorized)
        {
            _logger.Log(LogLevel.Information, "Request was unauthorised, invalidating session");
            await _authenticationHandler.InvalidateAsync(cancellation_token).ConfigureAwait(false);

            response.Dispose();

            response = await SendWithAuthorisationAsync(request, cancellation_token).ConfigureAwait(false);
        }

        return response;
    }

    private async Task<HttpResponseMessage> SendWithAuthorisationAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        //add the authorisation header
        var authentication_token = await _authenticationHandler.GetTokenAsync(cancellation_token).ConfigureAwait(false);
        // Assigning the header replaces the token from an earlier attempt instead of adding a
        // second value.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authentication_token);

        //then pass it through to the next one in the chain
        return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
    }
}
