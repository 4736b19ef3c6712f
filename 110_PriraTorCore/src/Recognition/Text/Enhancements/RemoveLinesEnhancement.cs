/*
 * Removes document lines from bi-tonal images in place as a pre-processing step; images of any
 * other bit depth are returned unchanged.
 */
using Drarivan.ImagXpressSdk;

using Microsoft.Extensions.Logging;

using System;

namespace PriraTor.Core.Recognition.Text.Enhancements;

class RemoveLinesEnhancement : IImagePreProcessor
{
    private readonly ILogger _logger;

    public RemoveLinesEnhancement(ILogger logger)
    {
        _logger = logger;
    }

    public void Execute(ImagXpress imagxpress, ImageX image)
    {
        if (image.BitsPerPixel != 1)
        {
            // Only process bi-tonal images
            return;
        }

        // Removes horizontal or vertical lines on the document
        using var processor = new Processor(imagxpress, image);
        // Only errors from the line removal itself are logged and swallowed; the Processor is
        // created outside the try, so failures in creating it propagate.
        try
        {
            _logger.LogDebug("Removing document lines from image");
            processor.DocumentLineRemoval(50, 20, 10, 1, 20);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Remove lines from image failed. Ex={ex}", ex);
        }
    }
}
