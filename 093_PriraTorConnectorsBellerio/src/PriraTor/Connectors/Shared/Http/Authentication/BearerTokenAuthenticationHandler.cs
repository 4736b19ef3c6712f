/*
 * Adds an OAuth2 bearer token to each outgoing request, and when the server answers 401 it
 * invalidates the token and retries once with a newly fetched one. The configured token type picks
 * either the access token or the id_token from the wrapped handler's token. If no usable token is
 * available, a warning is logged and the request is still sent, without an Authorization header.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using PriraTor.Connectors.Shared.Http.MessageHandlers;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Http.Authentication;

public sealed class BearerTokenAuthenticationHandler : AuthenticationHandler
{
    private readonly IOAuth2AuthenticationHandler _authenticationHandler;
    private readonly BearerTokenTypes _tokenType;
    private readonly ILogger _logger;

    public BearerTokenAuthenticationHandler(
        IOAuth2AuthenticationHandler authentication_handler,
        BearerTokenTypes token_type,
        ILogger logger)
    {
        _authenticationHandler = authentication_handler;
        _tokenType = token_type;
        _logger = logger;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        // Get the token and attempt the request
        var response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);

        // The retry runs at most once: the second response is returned whatever its status, so a
        // repeated 401 reaches the caller.
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            // When a request fails with an unauthorized response (HTTP 401) then:
            // 1. Invalidate the OAuth token
            // 2. Retry once with a new OAuth token
            await _authenticationHandler.InvalidateTokenAsync(cancellation_token).ConfigureAwait(false);
            // The first response is disposed before it is replaced, since only the second one is
            // returned.
            response.Dispose();
            response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
        }

        return response;
    }

    private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var token_value = await GetTokenValueOrNull(cancellation_token).ConfigureAwait(false);
        // Setting null when there is no token also clears a header left from the first attempt, so
        // the retry never resends the invalidated token.
        request.Headers.Authorization = token_value is not null ? new AuthenticationHeaderValue("Bearer", token_value) : null;
        return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
    }

    private async Task<string?> GetTokenValueOrNull(CancellationToken cancellation_token)
    {
        var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
        if (token is null)
        {
            _logger.LogWarning("OAuth token is null");
            return null;
        }

        // A token carrying an error code counts as missing even if it also holds a value.
        if (!string.IsNullOrEmpty(token.ErrorCode))
        {
            _logger.LogWarning("OAuth token has error: Code='{ErrorCode:l}' Description='{description:l}'", token.ErrorCode, token.ErrorDescription);
            return null;
        }

        var value = _tokenType switch
        {
            BearerTokenTypes.AccessToken => token.AccessToken,
            BearerTokenTypes.IdToken => token.AdditionalProperties?.GetValueOrDefault("id_token") as string,
            _ => throw new UnreachableException($"Token type {_tokenType} is not supported"),
        };
        if (string.IsNullOrWhiteSpace(value))
        {
            _logger.LogWarning("OAuth token value is null or whitespace. TokenType={token_type}", _tokenType);
            return null;
        }

        return value;
    }
}
