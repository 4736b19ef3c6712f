/*
 * Asks the OCR engine how far a page's raster is turned and, when confident enough, folds a
 * correcting turn into the page's rotation. ExecuteAsync adds the correction to the existing
 * PageFilterContext.Rotation, normalises the sum into 0 to 359 with sanitiseRotation, and resets
 * the page raster only when the rotation actually changed.
 */
using PriraTor.WebApps.Ocr;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Pdf.Filters;

public sealed class AutoRotatePageFilter : IPageFilter
{
    private readonly ILogger _logger;

    public readonly IEngine OcrEngine;

    public AutoRotatePageFilter(IEngineFactory engine, ILogger logger)
    {
        _logger = logger;
        OcrEngine = engine.Create();
    }

    // The form the OCR pre-processing stage (122) calls; the options carry no settings yet.
    public AutoRotatePageFilter(AutoRotatePageOptions options, IEngineFactory engine, ILogger logger)
        : this(engine, logger)
    {
    }

    public async Task ExecuteAsync(PageFilterContext pageContext)
    {
        _logger.LogInformation("Detecting page rotation");

        // The OCR call is synchronous, so it runs on the thread pool, and ConfigureAwait(false)
        // lets the rest of the method continue on any thread.
        var (degreesToRotate, confidence) = await Task.Run(() => OcrEngine.DeterminePageRotation(pageContext.PageRaster.TiffStream))
                                                      .ConfigureAwait(false);

        // A page with no detected turn, or with confidence under 15, keeps its rotation untouched.
        if (degreesToRotate > 0 && confidence >= 15)
        {
            var combinedRotation = pageContext.Rotation;

            switch (degreesToRotate)
            {
                // Detected turns are undone: 90 subtracts 90 and 270 adds 90. For example,
                // Rotation 0 with a detected 90 gives -90, which sanitiseRotation turns into 270.
                case 90:
                    _logger.LogDebug("Rotating page -90 degrees");
                    combinedRotation -= 90;
                    break;

                case 180:
                    _logger.LogDebug("Rotating page +180 degrees");
                    combinedRotation += 180;
                    break;

                case 270:
                    _logger.LogDebug("Rotating page +90 degrees");
                    combinedRotation += 90;
                    break;

                // An unexpected amount leaves combinedRotation equal to the old rotation, so no
                // raster reset follows.
                default:
                    _logger.LogWarning($"Not rotating page, {degreesToRotate} is not a valid rotation amount");
                    break;
            }

            combinedRotation = sanitiseRotation(combinedRotation);

            _logger.LogDebug($"New page rotation = {combinedRotation}");

            if (combinedRotation != pageContext.Rotation)
            {
                pageContext.Rotation = combinedRotation;
                pageContext.PageRaster.Reset();
            }
        }
    }

    private static int sanitiseRotation(int value)
    {
        // The C# remainder keeps the sign, so -90 stays -90 here and then has 360 added to give
        // 270, while 450 becomes 90.
        value %= 360;

        if (value < 0)
            value += 360;

        return value;
    }
}
