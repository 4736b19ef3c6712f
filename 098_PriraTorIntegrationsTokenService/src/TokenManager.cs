using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.TokenServices.Persistence;
using PriraTor.Integrations.TokenServices.Persistence.Models;
using Microsoft.Extensions.Logging;
using static Microsoft.Extensions.Logging.LoggerExtensions;

namespace PriraTor.Integrations.TokenServices;

/// <summary>
/// Connector token management. A connector stores its token value in the connector 'fixed data' UI element. This service wraps the connector token value
/// management capabilities to ensure its integrity and concurrency.
/// </summary>
/// <param name="logger">The logger.</param>
/// <param name="id">The token id.</param>
/// <param name="integration_id">The integration capture service id.</param>
/// <param name="repository">An <see cref="ITokenRepository"/> to abstract persistence.</param>
/// <param name="token_locker">An <see cref="ITokenLocker"/> to abstract consumer concurrency.</param>
/// <param name="identity">Identity details of the consumer.</param>
public class TokenManager(
    ILogger logger,
    string id,
    string integration_id,
    ITokenRepository repository,
    ITokenLocker token_locker,
    ConsumerIdentity identity
    ) : ITokenManager, IDisposable
{
    private readonly ILogger _logger = logger;
    private readonly string _integrationId = integration_id;
    private readonly string _id = id;
    private readonly ITokenRepository _repository = repository;
    private readonly ITokenLocker _tokenLocker = token_locker;
    private readonly ConsumerIdentity _identity = identity;
    private bool _isDisposed = false;

    /// <summary>
    /// Lock the token value.
    /// </summary>
    public void AcquireLock(TimeSpan timeout)
    {
        _logger.LogDebug("Locking token '{Id:l}' for update. Timeout={Timeout}ms", _id, timeout.TotalMilliseconds);

        // Throws TimeoutException when the lock is not obtained within the timeout; in that case
        // ReleaseLock must not be called.
        _tokenLocker.Acquire(timeout);
    }

    /// <summary>
    /// Release a token value lock.
    /// </summary>
    public void ReleaseLock()
    {
        _logger.LogDebug("Releasing token '{Id:l}' update lock", _id);

        _tokenLocker.Release();
    }

    /// <summary>
    /// Get the token value as a JSON encoded string.
    /// </summary>
    /// <returns>A <see cref="TokenValue"/>, or null if there is no value.</returns>
    public async Task<TokenValue?> GetTokenValueAsync(CancellationToken cancellation_token)
    {
        var record = await _repository.GetByIdAsync(
            id: _id,
            cancellation_token: cancellation_token
            )
        .ConfigureAwait(continueOnCapturedContext: false);

        // A missing record yields null rather than an empty value, so callers can tell an unset
        // token from an empty one.
        return record is not null
            ? new TokenValue
            {
                Value = record.TokenData,
                RowVersion = record.RowVersion,
                SchemaVersion = record.SchemaVersion,
            }
            : null;
    }

    /// <summary>
    /// Set the value of the token value. It is best practice to lock the token value before retrieving it.
    /// </summary>
    /// <param name="new_value">The new token value.</param>
    /// <param name="cancellation_token"><see cref="CancellationToken"/> to cancel operation.</param>
    /// <returns>A <see cref="TokenValue"/>.</returns>
    public async Task<TokenValue> SetTokenValueAsync(string new_value, CancellationToken cancellation_token)
    {
        // Every save writes schema version 1 and an empty row version; the repository's returned
        // record supplies the real row version, so callers should use the returned value rather
        // than this record.
        var record = new TokenRecord
        {
            Id = _id,
            IntegrationId = _integrationId,
            TokenData = new_value,
            SchemaVersion = 1,          // SetTokenValueAsync always creates a new schema version 1
            LastUpdated = default,      // This field is ignored in this context.
            RowVersion = string.Empty,  // Created new row version.
        };

        _logger.LogDebug("Setting token '{Id:l}' value", _id);

        // Nothing here takes the lock; callers coordinating across processes should call
        // AcquireLock before reading and ReleaseLock after this returns, or a concurrent writer
        // may overwrite the value.
        var updated_record = await _repository.UpdateOrInsertAsync(
            record: record,
            identity: _identity,
            cancellation_token: cancellation_token
            )
        .ConfigureAwait(continueOnCapturedContext: false);

        return new TokenValue
        {
            Value = updated_record.TokenData,
            RowVersion = updated_record.RowVersion,
            SchemaVersion = updated_record.SchemaVersion,
        };
    }

    /// <summary>
    /// Dispose the object.
    /// </summary>
    /// <param name="disposing">True if <see cref="IDisposable.Dispose"/> called, false if being garbage collected.</param>
    protected virtual void Dispose(bool disposing)
    {
        if(!_isDisposed)
        {
            // The manager owns the locker and repository it was given, so disposing it also
            // disposes them when they are disposable; they must not be shared with another
            // manager.
            if(disposing)
            {
                (_tokenLocker as IDisposable)?.Dispose();
                (_repository as IDisposable)?.Dispose();
            }

            _isDisposed = true;
        }
    }

    ///<inheritdoc/>
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
