/*
 * Decides whether the stored token can be used or must be replaced. Every replacement goes through
 * the token manager's UpdateAsync, paired with one of three acquirers. The checks run in a fixed
 * order: missing, error, invalidated, expired, then expiring within one minute, and the first
 * match wins. Refresh is preferred over a new grant only when the token carries a refresh token
 * and the flow reports SupportsRefresh. InvalidateTokenAsync stores an invalidated copy, so the
 * next GetOrRenewTokenAsync replaces it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    /// <summary>
    /// Represents the logic for an OAuth 2.0 HttpMessageHandler.
    /// </summary>
    public class OAuth2AuthenticationHandler : IOAuth2AuthenticationHandler
    {
        private readonly ILogger _logger;
        private readonly IOAuth2TokenManager _tokenManager;
        private readonly IOAuth2AuthorisationFlow _authorisationFlow;
        /// <summary>
        /// The acquirers are created once in the constructor and reused for every renewal.
        /// </summary>
        private readonly GetNewTokenAcquirer _newTokenAcquirer;
        private readonly RefreshTokenAcquirer _refreshTokenAcquirer;
        private readonly InvalidateTokenAcquirer _invalidateTokenAcquirer;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuth2AuthenticationHandler"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="authorisationFlow">The authorisation flow.</param>
        /// <param name="tokenManager">The token manager.</param>
        public OAuth2AuthenticationHandler(ILogger logger, IOAuth2AuthorisationFlow authorisationFlow, IOAuth2TokenManager tokenManager)
        {
            _logger = logger;
            _tokenManager = tokenManager;
            _authorisationFlow = authorisationFlow;

            // Both acquirers wrap the same flow held in _authorisationFlow, so the SupportsRefresh
            // check below describes the flow that the refresh acquirer will actually call.
            _newTokenAcquirer = new GetNewTokenAcquirer(authorisationFlow);
            _refreshTokenAcquirer = new RefreshTokenAcquirer(authorisationFlow);
            _invalidateTokenAcquirer = new InvalidateTokenAcquirer();
        }

        /// <inheritdoc />
        public async Task<IOAuth2Token?> GetCurrentTokenAsync(CancellationToken cancellationToken)
        {
            // Returns whatever is stored, with no expiry or invalidation checks, so the result may
            // be null, invalidated or expired.
            return await _tokenManager.GetAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<IOAuth2Token?> GetOrRenewTokenAsync(CancellationToken cancellationToken)
        {
            var currentToken = await _tokenManager.GetAsync(cancellationToken).ConfigureAwait(false);

            if (currentToken == null)
            {
                _logger.LogInformation("No token stored. Acquiring new token");
                return await GetNewTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
            }

            // Errors are checked before invalidation and expiry, so a token with an error is never
            // refreshed, even if it holds a refresh token.
            if (currentToken.HasError())
            {
                _logger.LogInformation("Current token has error. Acquiring new token");
                return await GetNewTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
            }

            // Invalidation takes precedence over the expiry checks but follows the same choice
            // between refresh and a new grant.
            if (currentToken.Invalidated == true)
            {
                if (!string.IsNullOrEmpty(currentToken.RefreshToken) && _authorisationFlow.SupportsRefresh)
                {
                    _logger.LogInformation("Current token was invalidated. Refreshing token");
                    return await RefreshTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
                }

                _logger.LogInformation("Current token was invalidated. Acquiring new token");
                return await GetNewTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
            }

            if (currentToken.HasExpired())
            {
                if (!string.IsNullOrEmpty(currentToken.RefreshToken) && _authorisationFlow.SupportsRefresh)
                {
                    _logger.LogInformation("Current token has expired. Refreshing token");
                    return await RefreshTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
                }

                _logger.LogInformation("Current token has expired. Acquiring new token");
                return await GetNewTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
            }

            // A token without ExpiresAt has no known lifetime, so once the earlier checks pass it
            // is returned as valid.
            if (currentToken.ExpiresAt.HasValue)
            {
                // The one-minute margin renews early. A token expiring 30 seconds from now is
                // renewed, while one expiring 5 minutes from now is returned unchanged.
                if (currentToken.ExpiresAt.Value < DateTimeOffset.Now.AddMinutes(1))
                {
                    if (!string.IsNullOrEmpty(currentToken.RefreshToken) && _authorisationFlow.SupportsRefresh)
                    {
                        _logger.LogInformation("Current token will expire soon. Refreshing token");
                        return await RefreshTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
                    }

                    _logger.LogInformation("Current token will expire soon. Acquiring new token");
                    return await GetNewTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
                }
            }

            _logger.LogInformation("Current token is valid");
            return currentToken;
        }

        /// <inheritdoc />
        public async Task InvalidateTokenAsync(CancellationToken cancellationToken)
        {
            // The stored token is read first and handed to the invalidate acquirer, which returns
            // null when nothing is stored.
            var currentToken = await _tokenManager.GetAsync(cancellationToken).ConfigureAwait(false);
            await InvalidateTokenWithLockingAsync(currentToken, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// These three helpers differ only in the acquirer they pass, so the token manager decides
        /// how the update is applied and stored.
        /// </summary>
        private async Task<OAuthToken?> GetNewTokenWithLockingAsync(OAuthToken? currentToken, CancellationToken cancellationToken)
        {
            return await _tokenManager.UpdateAsync(currentToken, _newTokenAcquirer, cancellationToken).ConfigureAwait(false);
        }

        private async Task<OAuthToken?> RefreshTokenWithLockingAsync(OAuthToken? currentToken, CancellationToken cancellationToken)
        {
            return await _tokenManager.UpdateAsync(currentToken, _refreshTokenAcquirer, cancellationToken).ConfigureAwait(false);
        }

        private async Task<OAuthToken?> InvalidateTokenWithLockingAsync(OAuthToken? currentToken, CancellationToken cancellationToken)
        {
            return await _tokenManager.UpdateAsync(currentToken, _invalidateTokenAcquirer, cancellationToken).ConfigureAwait(false);
        }
    }
}
