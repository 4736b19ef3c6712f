using PriraTor.WebApps.Connectors.TokenServices;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Every read and write of the stored token happens while holding the storage lock from the inner
/// token manager.
/// </summary>
public class OAuth2TokenManager : IOAuth2TokenManager, IDisposable
{
    private readonly ILogger _logger;
    private readonly ITokenManager _tokenManager;

    public TimeSpan ReadTimeout { get; init; } = TimeSpan.FromSeconds(30);
    public TimeSpan LockTimeout { get; init; } = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Initializes a new instance of the <see cref="OAuth2TokenManager"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="tokenManager">The token manager.</param>
    /// <remarks>The token manager contains the scope and service names for the token storage mechanism.
    /// These will be used when acquiring locks and setting tokens in the underlying storage</remarks>
    public OAuth2TokenManager(ILogger logger, ITokenManager tokenManager)
    {
        _logger = logger;
        _tokenManager = tokenManager;
    }

    /// <inheritdoc />
    public async Task<OAuthToken> GetAsync(CancellationToken cancellationToken)
    {
        // Reads wait up to ReadTimeout, while writes use LockTimeout. Both default to 30 seconds.
        _tokenManager.AcquireLock(ReadTimeout);

        try
        {
            var tokenValue = (await _tokenManager
                .GetTokenValueAsync(cancellationToken)
                .ConfigureAwait(false));

            return DeserialiseTokenOrNull(tokenValue);
        }
        finally
        {
            // Releasing in finally frees the lock even when the read throws or is cancelled.
            _tokenManager.ReleaseLock();
        }
    }

    /// <inheritdoc />
    public async Task<OAuthToken> UpdateAsync(OAuthToken currentToken, IOAuth2TokenAcquirer newTokenAcquirer,
        CancellationToken cancellationToken)
    {
        _tokenManager.AcquireLock(LockTimeout);

        try
        {
            // A null current token leaves nothing to compare against, so the check is skipped and
            // a new token is always acquired.
            if (currentToken is not null)
            {
                // Check if something has updated the stored token value while
                // this thread was waiting for the lock
                var potentialNewValue = DeserialiseTokenOrNull(await _tokenManager
                    .GetTokenValueAsync(cancellationToken)
                    .ConfigureAwait(false));

                // A stored token that differs from the caller's, by Equals, means another holder
                // of the lock renewed it first. An equal or absent stored token means a refresh is
                // still needed.
                if (potentialNewValue is not null && !potentialNewValue.Equals(currentToken))
                {
                    // Another thread has already updated the token and we can use that value instead
                    return potentialNewValue;
                }
            }

            // Nothing has updated the token yet so we should refresh it
            var newToken = await newTokenAcquirer.Acquire(currentToken, cancellationToken).ConfigureAwait(false);
            // A null token from the acquirer is stored as a null value, which later reads treat as
            // no token.
            var tokenValue = SerialiseTokenOrNull(newToken);

            await _tokenManager.SetTokenValueAsync(tokenValue, cancellationToken).ConfigureAwait(false);

            return newToken;
        }
        finally
        {
            _tokenManager.ReleaseLock();
        }
    }


    /// <inheritdoc />
    public async Task ForceUpdateAsync(OAuthToken newToken, CancellationToken cancellationToken)
    {
        // This skips the staleness check and overwrites whatever is stored, including a token
        // another process has just renewed.
        _tokenManager.AcquireLock(LockTimeout);

        try
        {
            var tokenValue = SerialiseTokenOrNull(newToken);
            await _tokenManager.SetTokenValueAsync(tokenValue, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            _tokenManager.ReleaseLock();
        }
    }

    private static OAuthToken DeserialiseTokenOrNull(TokenValue? record)
    {
        // A missing record, or a null or empty value, yields null instead of being parsed as JSON.
        if (string.IsNullOrEmpty(record?.Value))
        {
            return null;
        }

        return JsonConvert.DeserializeObject<OAuthToken>(record.Value);
    }

    private static string SerialiseTokenOrNull(OAuthToken token)
    {
        if (token is null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(token);
    }

    #region Disposable

    private bool _isDisposed;

    protected virtual void Dispose(bool disposing)
    {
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
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
