namespace PriraTor.WebApps.Connectors.TokenServices;

/// <summary>
/// An interface for the token locking utility
/// </summary>
public interface ITokenLocker
{
    /// <summary>
    /// Acquire the lock, blocking until received
    /// </summary>
    void Acquire(TimeSpan timeout);
    
    /// <summary>
    /// Release the lock
    /// </summary>
    void Release();
}
