using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.TokenServices;

/// <summary>
/// A <see cref="EventWaitHandle"/> based <see cref="ITokenLocker"/> implementation.
/// </summary>
[SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "The locker is responsible for managing the wait handle's lifetime.")]
internal class NamedEventWaitHandleTokenLocker(
    string id,
    EventWaitHandle event_wait_handle
    ) : ITokenLocker, IDisposable
{
    private readonly string _id = id;
    private readonly EventWaitHandle _eventWaitHandle = event_wait_handle;
    private bool _isDisposed = false;

    /// <summary>
    /// Acquire a lock on the token value.
    /// </summary>
    /// <param name="timeout">The timeout to wait for the lock.</param>
    public void Acquire(TimeSpan timeout)
    {
        // The event is created signalled and auto-reset, so the first waiter passes and the event
        // resets itself; others block until Release or the timeout.
        if(!_eventWaitHandle.WaitOne(timeout))
        {
            // The lock is not held here, so the caller must not call Release after this exception.
            throw new TimeoutException($"Timeout waiting for token lock. Id='{_id}'");
        }
    }

    /// <summary>
    /// Release the token value lock.
    /// </summary>
    public void Release()
    {
        // Setting the auto-reset event lets exactly one waiter through, so calling this without a
        // matching successful Acquire leaves the event signalled and admits an extra holder later.
        _eventWaitHandle.Set();
    }

    /// <summary>
    /// Dispose the object.
    /// </summary>
    /// <param name="disposing">True if <see cref="IDisposable.Dispose"/> called, false if being garbage collected.</param>
    protected virtual void Dispose(bool disposing)
    {
        if(!_isDisposed)
        {
            if(disposing)
            {
                // Disposing closes only this process's handle; the named event lives on while any
                // other process still holds a handle to it.
                _eventWaitHandle?.Dispose();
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
