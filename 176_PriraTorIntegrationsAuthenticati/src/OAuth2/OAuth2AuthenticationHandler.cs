/*
 * Decides whether the stored token can be used as it is, refreshed, or must be replaced. Each case
 * goes through the token manager's UpdateAsync with one of three acquirers: new token, refresh or
 * invalidate. The token manager owns storage and any locking, and this class holds no token state
 * of its own. Invalidating only flags the stored token, so the next GetOrRenewTokenAsync call
 * takes the refresh or new-token path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication.OAuth2;

public class OAuth2AuthenticationHandler : IOAuth2AuthenticationHandler
{
    private readonly ILogger _logger;
    private readonly IOAuth2TokenManager _tokenManager;
    private readonly IOAuth2AuthorisationFlow _authorisationFlow;
    /// <summary>
    /// The three acquirers are built once per handler and reused. The new-token acquirer also
    /// carries the sign-in handler and the redirect URI.
    /// </summary>
    private readonly GetNewTokenAcquirer _newTokenAcquirer;
    private readonly RefreshTokenAcquirer _refreshTokenAcquirer;
    private readonly InvalidateTokenAcquirer _invalidateTokenAcquirer;

    public OAuth2AuthenticationHandler(
        ILogger logger,
        IOAuth2AuthorisationFlow authorisation_flow,
        IOAuth2SignInHandler signin_handler,
        IOAuth2TokenManager token_manager,
        string redirect_uri)
    {
        _logger = logger;
        _tokenManager = token_manager;
        _authorisationFlow = authorisation_flow;
        _newTokenAcquirer = new GetNewTokenAcquirer(authorisation_flow, signin_handler, redirect_uri);
        _refreshTokenAcquirer = new RefreshTokenAcquirer(authorisation_flow);
        _invalidateTokenAcquirer = new InvalidateTokenAcquirer();
    }

    /// <inheritdoc />
    public async Task<IOAuth2Token> GetCurrentTokenAsync(CancellationToken cancellation_token)
    {
        // Returns whatever is stored, including expired, invalidated or null tokens, without
        // renewing it.
        return await _tokenManager.GetAsync(cancellation_token).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async Task<IOAuth2Token> GetOrRenewTokenAsync(CancellationToken cancellation_token)
    {
        // The checks run in a fixed order: missing, error, invalidated, expired, then expiring
        // within one minute. The first match decides the outcome.
        var current_token = await _tokenManager.GetAsync(cancellation_token).ConfigureAwait(false);

        // If the token does not exists or has invalid data then request a new token
        if (current_token == null)
        {
            _logger.LogInformation("No token stored. Acquiring new token");
            return await GetNewTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
        }

        // A token with an error is never refreshed, even when it holds a refresh token.
        if (current_token.HasError())
        {
            _logger.LogInformation("Current token has error. Acquiring new token");
            return await GetNewTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
        }

        if (current_token.Invalidated == true)
        {
            // A refresh needs both a non-empty refresh token and a flow that supports refresh.
            // Otherwise the full new-token path runs, which may require user sign-in.
            if (!string.IsNullOrEmpty(current_token.RefreshToken) && _authorisationFlow.SupportsRefresh)
            {
                _logger.LogInformation("Current token was invalidated. Refreshing token");
                return await RefreshTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
            }

            _logger.LogInformation("Current token was invalidated. Acquiring new token");
            return await GetNewTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
        }

        if (current_token.HasExpired())
        {
            if (!string.IsNullOrEmpty(current_token.RefreshToken) && _authorisationFlow.SupportsRefresh)
            {
                _logger.LogInformation("Current token has expired. Refreshing token");
                return await RefreshTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
            }

            _logger.LogInformation("Current token has expired. Acquiring new token");
            return await GetNewTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
        }

        // A one-minute margin keeps a token from being used just before it lapses. For example, a
        // token expiring 30 seconds from now is renewed, while one expiring in 5 minutes is
        // returned as it is. A token with no expiry time skips this check.
        if (current_token.ExpiresAt.HasValue &&
            current_token.ExpiresAt.Value < DateTimeOffset.Now.AddMinutes(1))
        {
            if (!string.IsNullOrEmpty(current_token.RefreshToken) && _authorisationFlow.SupportsRefresh)
            {
                _logger.LogInformation("Current token will expire soon. Refreshing token");
                return await RefreshTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
            }

            _logger.LogInformation("Current token will expire soon. Acquiring new token");
            return await GetNewTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
        }

        _logger.LogInformation("Current token is valid");

        return current_token;
    }

    public async Task InvalidateTokenAsync(CancellationToken cancellation_token)
    {
        // A null stored token also goes through the invalidate acquirer, which returns null, so
        // the stored value stays empty.
        var current_token = await _tokenManager.GetAsync(cancellation_token).ConfigureAwait(false);
        await InvalidateTokenWithLockingAsync(current_token, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Locking, if any, happens inside the token manager's UpdateAsync. The current token is passed
    /// along so a manager can compare it with the token actually stored.
    /// </summary>
    private async Task<OAuthToken> GetNewTokenWithLockingAsync(
        OAuthToken current_token,
        CancellationToken cancellation_token)
    {
        var new_token = await _tokenManager.UpdateAsync(
            current_token,
            _newTokenAcquirer,
            cancellation_token
        ).ConfigureAwait(false);

        return new_token;
    }

    private async Task<OAuthToken> RefreshTokenWithLockingAsync(
        OAuthToken current_token,
        CancellationToken cancellation_token)
    {
        var new_token = await _tokenManager.UpdateAsync(
            current_token,
            _refreshTokenAcquirer,
            cancellation_token
        ).ConfigureAwait(false);

        return new_token;
    }

    private async Task<OAuthToken> InvalidateTokenWithLockingAsync(
        OAuthToken current_token,
        CancellationToken cancellation_token)
    {
        var new_token = await _tokenManager.UpdateAsync(
            current_token,
            _invalidateTokenAcquirer,
            cancellation_token
        ).ConfigureAwait(false);

        return new_token;
    }
}
