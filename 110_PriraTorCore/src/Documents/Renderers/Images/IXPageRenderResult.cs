/*
 * Carries the outcome of rendering one page, meaning the image, a success flag and any exception,
 * and owns the image so that disposing the result disposes the image.
 */
using Drarivan.ImagXpressSdk;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using PriraTor.Drawing;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Pdf;

namespace PriraTor.Core.Documents.Renderers.Images;

public class IXPageRenderResult : IDisposable
{
    private bool _isDisposed = false;

    public ImageX Image { get; set; }
    public bool Succeeded { get; set; }
    public Exception Exception { get; set; }

    /// <summary>
    /// The flag makes repeated Dispose calls a no-op.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // The image is released and cleared so that later readers see null rather than a
                // disposed object.
                Image?.Dispose();
                Image = null;
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
    }
}
