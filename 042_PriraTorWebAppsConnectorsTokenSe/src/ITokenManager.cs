namespace PriraTor.WebApps.Connectors.TokenServices;

/// <summary>
/// Manages a token value and the name
/// </summary>
public interface ITokenManager
{
    /// <summary>
    /// Lock the object against concurrent access/save. This makes the operation multi-thread safe
    /// CAUTION: This will result in deadlock unless ReleaseLock is called in the same thread.
    /// </summary>
    void AcquireLock(TimeSpan timeout);
    
    /// <summary>
    /// Release the current thread lock
    /// </summary>
    void ReleaseLock();

    /// <summary>
    /// Get the token value. Acquires the lock
    /// </summary>
    /// <param name="cancellationToken">The cancellation token</param>
    Task<TokenValue> GetTokenValueAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Set the token value. Acquires the lock
    /// </summary>
    /// <param name="newValue">The new value of the token</param>
    /// <param name="cancellationToken">The cancellation token</param>
    Task<TokenValue> SetTokenValueAsync(string newValue, CancellationToken cancellationToken);
}
