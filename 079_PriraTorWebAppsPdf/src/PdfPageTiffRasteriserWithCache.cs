/*
 * The page is rendered into a MemoryStream on the first read of TiffStream, and the same stream is
 * then handed out on every later read. It is rewound on each access. RenderToGrayscaleImage goes
 * straight to the renderer on each call and never touches the cache.
 */
using PriraTor.WebApps.Imaging;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Pdf;

/// <summary>
/// Enables the on demand rendering of PDF pages as TIFF files. It implements an interface <see cref="IPdfPageTiffRaster"/>
/// and caches the rendered TIFF stream in memory until it is reset or disposed.
/// </summary>
internal class PdfPageTiffRasteriserWithCache : IDisposable, IPdfPageTiffRaster
{
    private readonly PdfToTiffPageRenderer _renderer;
    private MemoryStream? _cacheMemoryStream;

    private bool _isDisposed;

    public PdfPageTiffRasteriserWithCache(PdfToTiffPageRenderer renderer)
    {
        _renderer = renderer;
    }

    /// <summary>
    /// If rendering throws, the partly written stream is disposed and the cache stays null, so the
    /// next read tries the render again.
    /// </summary>
    private void ensureLoadedAndResetPosition()
    {
        if (_cacheMemoryStream == null)
        {
            var stream = new MemoryStream();
            try
            {
                _renderer.RenderPageToStream(stream);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
            _cacheMemoryStream = stream;

        }
        // Rewinding on every access lets each caller read from the start even after an earlier
        // reader moved the shared stream's position.
        _cacheMemoryStream.Position = 0;


    }


    public MemoryStream TiffStream
    {
        get
        {
            ensureLoadedAndResetPosition();
            return _cacheMemoryStream!;
        }
    }

    public ImageMagick.MagickImage RenderToGrayscaleImage()
    {
        return _renderer.RenderToGrayscaleImage();
    }

    public void Reset()
    {
        // Any stream obtained earlier is disposed here, and the next TiffStream read renders the
        // page again.
        _cacheMemoryStream?.Dispose();
        _cacheMemoryStream = null;
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag turns repeated Dispose calls into no-ops. The cached stream is released only
        // when disposing is true.
        if (!_isDisposed)
        {
            if (disposing)
            {
                Reset();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
