/*
 * Asks the OCR engine for the page's skew angle, confidence and page size, running that call on a
 * thread-pool task so the caller is not blocked. Only when the absolute angle exceeds 0.2 and
 * confidence is at least 10 is the page swapped for the raster held in the page's TIFF stream, at
 * the configured resolution, after which the raster is reset.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Pdf.Filters;

public sealed class DeskewPageFilter : IPageFilter
{
    private const float MinimumSkewAngle = 0.2f;

    private readonly ILogger _logger;
    private readonly DeskewPageOptions _options;
    private readonly Ocr.IEngine _ocrEngine;

    public DeskewPageFilter(
        DeskewPageOptions options,
        Ocr.IEngineFactory ocrEngineFactory,
        ILogger logger)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
        _logger = logger;
        // The engine is created once here and reused for every page this filter instance
        // processes.
        _ocrEngine = ocrEngineFactory.Create();
    }

    public async Task ExecuteAsync(PageFilterContext pageContext)
    {
        _logger.LogInformation("Detecting page skew angle and confidence");
        var (angle, confidence, pageSize) = await Task.Run(() =>
        {
            return _ocrEngine.DeskewTiffImage(pageContext.PageRaster.TiffStream);
        }).ConfigureAwait(false);

        _logger.LogInformation($"Deskew result: Angle={angle} Confidence={confidence}");
        // Both tests must pass: angle -0.3 with confidence 10 replaces the page, while angle
        // exactly 0.2 or confidence 9 leaves it untouched.
        if (Math.Abs(angle) > MinimumSkewAngle && confidence >= 10)
        {
            _logger.LogInformation("Replacing page with deskewed raster image");
            pageContext.ReplacePageWithRasterImage(pageContext.PageRaster.TiffStream, pageSize, _options.RasterResolution);
            pageContext.PageRaster.Reset();
        }
    }
}
