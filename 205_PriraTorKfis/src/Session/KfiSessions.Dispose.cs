/*
 * Disposes all held sessions through Clear on the first call; later calls do nothing.
 */
namespace PriraTor.Kfis.Session;

public partial class KfiSessions
{
    private bool _isDisposed;

    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed) return;
        if (disposing)
        {
            Clear();
        }

        _isDisposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
