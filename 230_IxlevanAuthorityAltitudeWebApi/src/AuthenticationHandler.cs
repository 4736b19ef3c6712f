/*
 * Puts a bearer token from the injected authentication handler on each outgoing request. When a
 * 401 comes back and that handler reports it can be invalidated, it drops the token and resends
 * the same request once. SendAsync decides whether to retry, while SendAuthorisedAsync fetches the
 * current token, sets or clears the Authorization header and passes the request down the pipeline.
 */
using System.Net;
using System.Net.Http.Headers;
using PriraTor.Integrations.Authentication.Abstractions;
using Microsoft.Extensions.Logging;

namespace Ixlevan.AuthorityAltitude.WebApi;

/// <summary>
/// Self-decorating HTTP client message handler capable of HTTP response status
/// code inspection and re-issuing messages with updated <see cref="AuthenticationHeaderValue"/>.
/// </summary>
internal sealed class AuthenticationHandler : DelegatingHandler
{
    private readonly IAuthenticationHandler _authenticationHandler;

    public AuthenticationHandler(ILogger logger, IAuthenticationHandler authentication_handler)
    {
        _authenticationHandler = authentication_handler;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);

        // Only one retry is made; a second 401 is returned to the caller unchanged.
        if (response.StatusCode == HttpStatusCode.Unauthorized && _authenticationHandler.CanBeInvalidated)
        {
            // Token might have expired, renew and retry. Invalidate first to avoid replay scenario.
            await _authenticationHandler.InvalidateAsync(cancellation_token).ConfigureAwait(false);

            // The first reply is disposed before its reference is replaced, since nothing else
            // returns or releases it.
            response.Dispose();

            response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
        }

        return response;
    }
    
    private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        string? access_token = await _authenticationHandler.GetAccessTokenAsync(cancellation_token).ConfigureAwait(false);

        // A null token removes the header instead of leaving the one set on an earlier attempt.
        request.Headers.Authorization = access_token != null ? new("Bearer", access_token) : null;

        return await Task.Run(() => base.SendAsync(request, cancellation_token)).ConfigureAwait(false);
    }
}
