using System.Threading;

namespace PriraTor.WebApps.Connectors.TokenServices;

/// <summary>
/// USe a NamedEventWaitHandle to manage a cross app pool lock. This is suitable for applications that run in different
/// IIS Application Pools but on the same server.
/// </summary>
/// <param name="id">The id of the object being managed</param>
/// <param name="eventWaitHandle">The machine wide named event object</param>
internal class NamedEventWaitHandleTokenLocker(string id, EventWaitHandle eventWaitHandle) : ITokenLocker, IDisposable
{
    private bool _isDisposed;

    public void Acquire(TimeSpan timeout)
    {
        // WaitOne returns false if the timeout passes without a signal, so the lock is held only
        // after it returns true.
        var isAcquired = eventWaitHandle.WaitOne(timeout);
        if (!isAcquired)
            throw new TimeoutException($"Timeout waiting for token lock. Id='{id}'");
    }

    public void Release()
    {
        // Signalling the event lets the next waiter proceed; call only after a successful Acquire.
        eventWaitHandle.Set();
    }

    #region IDisposable
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Closes this process's handle only; other processes keep the named event.
                eventWaitHandle?.Dispose();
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
    #endregion 
}
