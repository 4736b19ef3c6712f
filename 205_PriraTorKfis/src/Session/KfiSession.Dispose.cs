/*
 * Disposes every field session and empties the list once; any later Dispose call does nothing.
 */
namespace PriraTor.Kfis.Session;

public partial class KfiSession
{
    private bool _isDisposed;

    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed) return;
        if (disposing)
        {
            Fields?.ForEach(f => f.Dispose());
            Fields?.Clear();
        }

        _isDisposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
