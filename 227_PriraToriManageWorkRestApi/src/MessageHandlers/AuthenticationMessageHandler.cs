/*
 * Adds an access token header to every outgoing request and retries once after an unauthorised
 * reply. SendAsync sends through SendAuthorisedAsync, which gets a token from the shared
 * authentication handler and sets the header. On a 401 it invalidates the token, gets a new one
 * and sends the same request again.
 */
using PriraTor.iManageWork.RestApi.Authentication; using System.Net;
using System.Net.Http;

namespace PriraTor.iManageWork.RestApi.MessageHandlers;

public class AuthenticationMessageHandler : DelegatingHandler
{
    private const string X_AUTH_TOKEN = "X-Auth-Token";

    private readonly IAuthenticationHandler _authenticationHandler;

    public AuthenticationMessageHandler(IAuthenticationHandler authentication_handler)
    {
        _authenticationHandler = authentication_handler;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var response = await SendAuthorisedAsync(request, cancellation_token)
            .ConfigureAwait(false);
        // Retries only when the handler reports that the token can be invalidated. The second
        // response is returned whatever its status, so there is at most one retry.
        if (response.StatusCode == HttpStatusCode.Unauthorized && _authenticationHandler.CanBeInvalidated)
        {
            await _authenticationHandler.InvalidateAsync(cancellation_token)
                .ConfigureAwait(false);
            response.Dispose();
            response = await SendAuthorisedAsync(request, cancellation_token)
                .ConfigureAwait(false);
        }
        return response;
    }

    private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var access_token = await _authenticationHandler.GetAccessTokenAsync(cancellation_token)
            .ConfigureAwait(false);
        // Removing the header first keeps a single token value when the same request passes
        // through here twice.
        if (request.Headers.Contains(X_AUTH_TOKEN))
        {
            request.Headers.Remove(X_AUTH_TOKEN);
        }
        request.Headers.TryAddWithoutValidation(X_AUTH_TOKEN, access_token);
        return await base.SendAsync(request, cancellation_token)
            .ConfigureAwait(false);
    }
}
