/*
 * Creates OcrRotateEnhancement instances that share one OCR service scope, opened on the first
 * Create call. Disposing the factory disposes that scope, so enhancements it created should not be
 * used afterwards.
 */
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Images.Enhancements;

public class OcrRotateEnhancementFactory : IDisposable
{
    private readonly ILogger _logger;
    private readonly IOcrImageOptimiser _imageOptimiser;

    private OcrServiceScope? _ocrServiceScope;

    private bool _isDisposed;

    public OcrRotateEnhancementFactory(ILogger logger, IOcrImageOptimiser image_optimiser)
    {
        _logger = logger;
        _imageOptimiser = image_optimiser;
    }

    public OcrRotateEnhancement Create()
    {
        // ??= opens the scope only once. If Create is never called, no scope exists and Dispose
        // has nothing to release.
        _ocrServiceScope ??= OcrService.Instance.CreateScope();

        return new OcrRotateEnhancement(_logger, _ocrServiceScope, _imageOptimiser);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeated Dispose calls do nothing after the first.
        if (!_isDisposed)
        {
            if (disposing)
            {
                _ocrServiceScope?.Dispose();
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
