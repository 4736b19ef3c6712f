/*
 * Persists OAuth tokens as JSON in an external token store, taking the store's lock around every
 * read and write and always releasing it in a finally block. UpdateAsync holds the lock while it
 * reads the latest stored token, runs the acquirer and writes the result, so concurrent renewals
 * do not both reach the server. A caller holding an outdated token gets the stored one instead.
 * ForceUpdateAsync writes without that comparison.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.TokenServices;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Integrations.Authentication.OAuth2;

public class OAuth2TokenManager : IOAuth2TokenManager, IDisposable
{
    private readonly ILogger _logger;
    private readonly ITokenManager _tokenManager;
    private bool _isDisposed;

    /// <summary>
    /// Both timeouts default to 30 seconds and can only be set at construction. Reads use
    /// ReadTimeout and writes use LockTimeout.
    /// </summary>
    public TimeSpan ReadTimeout { get; init; } = TimeSpan.FromSeconds(30);

    public TimeSpan LockTimeout { get; init; } = TimeSpan.FromSeconds(30);

    public OAuth2TokenManager(
        ILogger logger,
        ITokenManager token_manager)
    {
        _logger = logger;
        _tokenManager = token_manager;
    }

    /// <inheritdoc />
    public async Task<OAuthToken> GetAsync(CancellationToken cancellation_token)
    {
        _tokenManager.AcquireLock(ReadTimeout);

        try
        {
            var token_record = await _tokenManager
                .GetTokenValueAsync(cancellation_token)
                .ConfigureAwait(false);

            return DeserialiseTokenOrNull(token_record);
        }
        finally
        {
            _tokenManager.ReleaseLock();
        }
    }

    /// <inheritdoc />
    public async Task<OAuthToken> UpdateAsync(
        OAuthToken current_token,
        IOAuth2TokenAcquirer new_token_acquirer,
        CancellationToken cancellation_token)
    {
        _tokenManager.AcquireLock(LockTimeout);

        try
        {
            // With no current token there is nothing to compare, so the acquirer always runs.
            if (current_token != null)
            {
                // Wait until we have the lock to compare the existing token.
                var latest_current_token_record = await _tokenManager
                    .GetTokenValueAsync(cancellation_token)
                    .ConfigureAwait(false);

                // Example: two callers both hold token A, and the first renews it to B. When the
                // second gets the lock, it reads B, finds it unequal to A and returns B without
                // another request. A stored null does not short-circuit, so the renewal goes
                // ahead.
                var latest_current_token = DeserialiseTokenOrNull(latest_current_token_record);

                // There might be one scenario where the latest value saved to the credentials store is not the same
                // as the token being passed. In this scenario we want to return the one that is
                // store rather than update it as it is possible that another process already
                // updated the token.
                if (latest_current_token != null && !latest_current_token.Equals(current_token))
                {
                    return latest_current_token;
                }
            }

            var new_token = await new_token_acquirer
                .Acquire(current_token, cancellation_token)
                .ConfigureAwait(false);

            // A null token from the acquirer becomes a null record value, which clears the store.
            var new_token_record = SerialiseTokenOrNull(new_token);

            await _tokenManager.SetTokenValueAsync(new_token_record, cancellation_token)
                .ConfigureAwait(false);

            return new_token;
        }
        finally
        {
            _tokenManager.ReleaseLock();
        }
    }

    /// <inheritdoc />
    public async Task ForceUpdateAsync(OAuthToken new_token, CancellationToken cancellation_token)
    {
        _tokenManager.AcquireLock(LockTimeout);

        try
        {
            var new_token_record = SerialiseTokenOrNull(new_token);

            await _tokenManager.SetTokenValueAsync(new_token_record, cancellation_token)
                .ConfigureAwait(false);
        }
        finally
        {
            _tokenManager.ReleaseLock();
        }
    }

    private static OAuthToken DeserialiseTokenOrNull(TokenValue record)
    {
        // A missing record and a null or empty value both mean no token.
        if (string.IsNullOrEmpty(record?.Value))
        {
            return null;
        }

        return JsonConvert.DeserializeObject<OAuthToken>(record.Value);
    }

    private static string SerialiseTokenOrNull(OAuthToken token)
    {
        if (token == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(token);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The wrapped store is disposed only if it implements IDisposable, and at most once.
        if (!_isDisposed)
        {
            if (disposing)
            {
                (_tokenManager as IDisposable)?.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
