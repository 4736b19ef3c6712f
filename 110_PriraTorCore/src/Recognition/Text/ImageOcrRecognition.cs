/*
 * Runs OCR on in-memory images through one OCR service scope, which this object owns and disposes.
 * PerformOcrRecognitionOnImageX leaves the caller's image intact: it sends images beyond the
 * engine's limits to an external process, and otherwise copies the image and passes the copy to
 * the destructive variant. The destructive variant raises a low resolution to 300 dpi, binarises
 * when required, runs the optimiser and OCR, and rescales word font sizes back to the original
 * resolution. It always disposes the image it was given, and errors are logged and returned as
 * null.
 */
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

public class ImageOcrRecognition : IDisposable
{
    readonly ILogger _logger;
    readonly OcrServiceScope _ocrServiceScope;
    readonly IOcrImageOptimiser _imageOptimiser;
    bool _isDisposed;

    /// <summary>
    /// The scope passed in becomes owned by this object and is disposed when this object is
    /// disposed.
    /// </summary>
    internal ImageOcrRecognition(ILogger logger, OcrServiceScope ocr_service_scope, IOcrImageOptimiser image_optimiser)
    {
        _logger = logger;
        _ocrServiceScope = ocr_service_scope;
        _imageOptimiser = image_optimiser;
    }

    /// <summary>
    /// When either axis is below the target, both axes are set to the target values, with precision
    /// 0, in inches.
    /// </summary>
    private void AdjustImageResolution(ImageX image, Dpi process_at_resolution)
    {
        image.ResolutionUnits = GraphicsUnit.Inch;
        if (image.HorizontalResolution < process_at_resolution.Horizontal || image.VerticalResolution < process_at_resolution.Vertical)
        {
            if (image.HorizontalResolution != image.VerticalResolution)
                _logger.LogWarning("Image vertical and horizontal resolution aren't the same and the resolution is too low.");

            image.Resolution.Units = GraphicsUnit.Inch;
            image.Resolution.Precision = 0;
            image.Resolution.Dimensions = new(process_at_resolution.Horizontal, process_at_resolution.Vertical);
        }
    }

    /// <summary>
    /// If either axis is below the minimum, a clone with both axes at the optimal value is
    /// returned. For example, 72x96 with a minimum of 150 becomes 300x300.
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
    /// The external check here uses the unadjusted image info, and the destructive call checks it
    /// again after the resolution adjustment. Returns null if copying or recognition fails.
    /// </summary>
    public RecognitionWord[]? PerformOcrRecognitionOnImageX(ImagXpress imagxpress, ImageX image, OcrRecognitionOptions recognition_options)
    {
        ImageInfo image_info = ImageInfoQuery.GetImageInfo(image, _logger);
        var limits = new OcrLimits(_ocrServiceScope.QueryLimits());
        
        if (limits.ImageNeedsToProcessedExternally(image_info))
        {
            var pre = new OcrRecogniseTextExternally(_logger);
            return pre.RecogniseText(image, recognition_options);
        }

        // ALERT: This implementation requires the calling method to instantiate 
        // and destroy the ImagXpress object or known memory errors will occur at runtime
        ImageX? copy_image = null;
        try
        {
            copy_image = new(imagxpress);
            image.CopyTo(copy_image);
            return PerformOcrRecognitionOnImageXDestructive(imagxpress, copy_image, recognition_options);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null;
        }
        finally
        {
            copy_image?.Dispose();
        }
    }

    /// <summary>
    /// A null image throws. Any other image is disposed on every path in the finally block, so
    /// callers must not use it after this call.
    /// </summary>
    public RecognitionWord[]? PerformOcrRecognitionOnImageXDestructive(ImagXpress imagxpress, ImageX? image, OcrRecognitionOptions recognition_options)
    {
        if (image is null)
            throw new ArgumentNullException(nameof(image));

        try
        {
            ImageInfo image_info = ImageInfoQuery.GetImageInfo(image, _logger);

            IOcrRecognitionLimits ocr_limits = _ocrServiceScope.QueryLimits();
            ImageInfo ensued_valid_resolution_image_info = EnsureValidResolution(image_info, ocr_limits.MinOcrResolution, 300);

            var limits = new OcrLimits(ocr_limits);
            // This check uses the adjusted info, so raising 72 dpi to 300 dpi can push an image
            // over the external limit.
            if (limits.ImageNeedsToProcessedExternally(ensued_valid_resolution_image_info))
            {
                var pre = new OcrRecogniseTextExternally(_logger);
                return pre.RecogniseText(image, recognition_options);
            }

            if (limits.ImageNeedsToBeReducedToBitonal(ensued_valid_resolution_image_info))
            {
                using (var processor = new Processor(imagxpress, image))
                {
                    _logger.LogDebug("Binarising image");
                    processor.AutoBinarize2();
                }
            }

            // The resolution is set after binarising and before the optimiser, so both the
            // optimiser and OCR see the adjusted values.
            AdjustImageResolution(image, ensued_valid_resolution_image_info.Dpi);
            _imageOptimiser.Optimise(imagxpress, image);
            
            RecognitionWord[]? recognition_words = _ocrServiceScope.RecogniseText(image, recognition_options);

            // We nudged the horizontal and vertical resolutions above, which probably changed the actual size of the
            // font. We need to rescale the font size back, to what it would have been originally.
            if (!image_info.Dpi.ValueEquals(ensued_valid_resolution_image_info.Dpi) && recognition_words != null && recognition_words.Any())
            {
                // The factor is the adjusted vertical resolution over the original one, so 300
                // over 150 gives 2. It runs only when the resolution was changed and at least one
                // word was found.
                double scale_factor = ensued_valid_resolution_image_info.ResolutionY / image_info.ResolutionY;
                foreach (RecognitionWord rw in recognition_words)
                    rw.ScaleFont(scale_factor);
            }

            return recognition_words;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null;
        }
        finally
        {
            image.Dispose();
        }
    }

    /// <summary>
    /// Repeated calls do nothing, and the scope is disposed only on the disposing path.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
                _ocrServiceScope.Dispose();
            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
