/*
 * Holds a file's stream together with its path, extension, length and MIME type. Disposing it
 * disposes the stream once, and later Dispose calls do nothing.
 */
namespace PriraTor.iManageWork.RestApi;

public class RestFile : IDisposable
{
    public string? Path;
    public string? Extension;
    public int Length;
    public Stream? Stream;
    public string? MimeType;
    private bool _isDisposed = false;

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                Stream?.Dispose();
            }
            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
