/*
 * Applies a fixed chain of in-place enhancements to an image in order: binarise, despeckle with 3,
 * median, then line removal. The total time is logged at trace level.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition.Text.Enhancements;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace PriraTor.Core.Recognition.Text.SmartZone;

public class SmartZoneOcrImageOptimiser : IOcrImageOptimiser
{
    private readonly ILogger _logger;

    public SmartZoneOcrImageOptimiser(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The iterator is lazy, so each enhancement is created only just before it runs.
    /// </summary>
    private IEnumerable<IImagePreProcessor> GetEnhancements()
    {
        yield return new BinariseEnhancement(_logger, ImageProcessor_Class.DefaultAdvancedBinariseOptions());
        yield return new DespeckleEnhancement(_logger, 3);
        yield return new MedianEnhancement(_logger);
        yield return new RemoveLinesEnhancement(_logger);
    }

    public void Optimise(ImagXpress imagxpress, ImageX image)
    {
        var stopwatch = Stopwatch.StartNew();
        // There is no catch, so an exception from any step reaches the caller and the later steps
        // are skipped. The binarise step catches its own processing errors, and the finally block
        // still logs the elapsed time.
        try
        {
            foreach (var enhancement in GetEnhancements())
            {
                enhancement.Execute(imagxpress, image);
            }
        }
        finally
        {
            stopwatch.Stop();
            _logger.LogTrace("Applied OCR image optimisations in {ElapsedTime} ms", stopwatch.ElapsedMilliseconds);
        }
    }
}
