/*
 * Adds an OAuth2 bearer token to each request going through the handler chain, taking either the
 * access token or the id_token entry according to the configured token type. A 401 reply causes
 * one invalidation of the cached token and one resend with whatever GetOrRenewTokenAsync then
 * returns. GetTokenValueOrNull turns a missing token, an error code or a blank value into a logged
 * warning and null, so the request is sent without an Authorization header.
 */
using System.Diagnostics;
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
        var response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);

        // Retries on any 401, with no check of whether the token can be invalidated; a 401 on the
        // resend is returned as is.
        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            // Token might have expired, renew and retry. Invalidate first to avoid replay scenario.
            await _authenticationHandler.InvalidateTokenAsync(cancellation_token).ConfigureAwait(false);

            response.Dispose();

            response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
        }

        return response;
    }

    private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var token = await GetTokenValueOrNull(cancellation_token).ConfigureAwait(false);

        // A null token clears the header, so a token set on the first attempt is not resent.
        request.Headers.Authorization = token != null ? new("Bearer", token) : null;

        return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
    }
    
    private async Task<string?> GetTokenValueOrNull(CancellationToken cancellation_token)
    {
        var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);

        if (token == null)
        {
            _logger.LogWarning("OAuth token is null");
            return null;
        }

        if (string.IsNullOrEmpty(token.ErrorCode) == false)
        {
            _logger.LogWarning("OAuth token has error: Code='{ErrorCode:l}' Description='{description:l}'", token.ErrorCode, token.ErrorDescription);
            return null;
        }

        // Any token type other than these two throws UnreachableException instead of returning
        // null.
        var value = _tokenType switch
        {
            BearerTokenTypes.AccessToken => token.AccessToken,
            BearerTokenTypes.IdToken => token.AdditionalProperties?.GetValueOrDefault("id_token") as string,
            // Refresh token isn't a bearer token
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
