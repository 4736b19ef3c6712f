/*
 * Detects page rotation for an in-memory image and picks one of three routes from the OCR engine's
 * limits. An image that is too large is skipped with a zero angle. An image that must be handled
 * externally goes to DetectImageRotationExternally. Any other image is copied, given a usable
 * resolution, reduced to 1 bit if required, optimised and passed to the OCR scope. The in-process
 * route works on the copy, so the caller's image keeps its resolution and pixels.
 */
using System.Diagnostics;
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text;

internal class DetectImageRotation
{
    private readonly ILogger _logger;
    private readonly int _minimumResolution;
    private readonly OcrServiceScope _ocrServiceScope;
    private readonly IOcrRecognitionLimits _recognitionLimits;
    private readonly IOcrImageOptimiser _imageOptimiser;

    public DetectImageRotation(ILogger logger, OcrServiceScope ocr_service_scope, IOcrImageOptimiser image_optimiser)
    {
        _logger = logger;

        // The resolution minimum used later is the skew-detection minimum from the scope's limits,
        // read here at construction.
        _recognitionLimits = ocr_service_scope.QueryLimits();
        _minimumResolution = _recognitionLimits.MinDetectSkewResolution;
        _ocrServiceScope = ocr_service_scope;

        _imageOptimiser = image_optimiser;
    }
    
    /// <summary>
    /// Any exception is logged, passed to the application's error handling and gives a zero angle.
    /// The elapsed time is traced on every exit.
    /// </summary>
    public DegreesClockwise DetectRotation(ImagXpress imagxpress, ImageX image)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            ImageInfo image_info = ImageInfoQuery.GetImageInfo(image, _logger);
            var limits = new OcrLimits(_recognitionLimits);

            // The size check runs before the external check, so an image that is too large is
            // never sent to the external process.
            if (limits.ImageIsTooLargeToOcr(image_info))
            {
                _logger.LogWarning($"Skipping detection of image rotation. The image dimensions {image.Width}x{image.Height} exceeds the range allowed");
                return DegreesClockwise.Zero;
            }

            if (limits.ImageNeedsToProcessedExternally(image_info))
            {
                var dect = new DetectImageRotationExternally(_logger);
                return dect.DetectRotation(imagxpress, image);
            }

            // If either axis is below the minimum, both axes become 300. For example, 72x72
            // becomes 300x300, while 200x600 with a minimum of 150 stays unchanged.
            ImageInfo ensued_valid_resolution_image_info = EnsureValidResolution(image_info, _minimumResolution, 300);
            using (ImageX image_copy = image.Copy())
            {
                AdjustImageResolution(image_copy, ensued_valid_resolution_image_info.Dpi);
                using (var processor = new Processor(imagxpress, image_copy))
                {
                    // The bitonal decision uses the original image info, not the
                    // resolution-adjusted one.
                    if (limits.ImageNeedsToBeReducedToBitonal(image_info))
                    {
                        _logger.LogDebug("Reducing large image colour depth to 1-bpp (bitonal)");
                        processor.ColorDepth(1, PaletteType.Optimized, DitherType.Stucki);
                    }
                }

                _imageOptimiser.Optimise(imagxpress, image_copy);

                return _ocrServiceScope.DetectRotation(image_copy);
            }
        }
        catch (Exception ex)
        {
            ApplicationInstance.Errors.ProcessException(ex);
            _logger.LogError("{ex}", ex);
            return new(0);
        }
        finally
        {
            stopwatch.Stop();
            _logger.LogTrace("Time taken to detect image rotation was {ElapsedMs}ms", stopwatch.ElapsedMilliseconds);
        }
    }

    /// <summary>
    /// Returns a clone when it changes anything, so the caller's ImageInfo is left as it was.
    /// </summary>
    private ImageInfo EnsureValidResolution(ImageInfo image_info, int minimum_resolution, int optimal_resolution)
    {
        // 72 dpi causes problems for the Drarivan Ocr engine, so change to something a bit more reasonable
        if (image_info.ResolutionX < minimum_resolution || image_info.ResolutionY < minimum_resolution)
        {
            ImageInfo ii = image_info.Clone();
            ii.ResolutionX = optimal_resolution;
            ii.ResolutionY = optimal_resolution;
            return ii;
        }
        return image_info;
    }

    /// <summary>
    /// When either axis is below the target, both axes are set to the target. For example, 600x200
    /// with a target of 300x300 becomes 300x300.
    /// </summary>
    private void AdjustImageResolution(ImageX image, Dpi new_resolution)
    {
        image.ResolutionUnits = GraphicsUnit.Inch;
        if (image.HorizontalResolution < new_resolution.Horizontal || image.VerticalResolution < new_resolution.Vertical)
        {
            if (image.HorizontalResolution != image.VerticalResolution)
                _logger.LogWarning("Image vertical and horizontal resolution aren't the same and the resolution is too low.");

            image.Resolution.Units = GraphicsUnit.Inch;
            image.Resolution.Precision = 0;
            image.Resolution.Dimensions = new(new_resolution.Horizontal, new_resolution.Vertical);
        }
    }
}
