/*
 * Applies a median filter to an image in place as a pre-processing step. A failure is logged
 * rather than thrown, and the elapsed time is logged in finally, so a failed filter still reports
 * its duration.
 */
using Drarivan.ImagXpressSdk;

using Microsoft.Extensions.Logging;

using System;
using System.Diagnostics;

namespace PriraTor.Core.Recognition.Text.Enhancements;
class MedianEnhancement : IImagePreProcessor
{
    private readonly ILogger _logger;

    public MedianEnhancement(ILogger logger)
    {
        _logger = logger;
    }

    public void Execute(ImagXpress imagxpress, ImageX image)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            using var processor = new Processor(imagxpress, image);
            processor.Median();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Median image failed");
        }
        finally
        {
            stopwatch.Stop();
            _logger.LogTrace("Time taken to median image was {ElapsedMs}ms", stopwatch.ElapsedMilliseconds);
        }
    }
}
