using System;
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Enhancements;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text.Enhancements;

/// <summary>
/// Turns colour or greyscale images into 1-bpp, first replacing the configured colour ranges.
/// </summary>
internal class BinariseEnhancement : IImagePreProcessor
{
    private readonly ILogger _logger;
    private readonly AdvancedBinariseOptions _options;

    public BinariseEnhancement(ILogger logger, AdvancedBinariseOptions options)
    {
        _logger = logger;
        _options = options;
    }

    public void Execute(ImagXpress imagxpress, ImageX image)
    {
        // Skip binary images as pre-process AGC will fail with an exception
        if (image.BitsPerPixel == 1)
        {
            return;
        }

        using (var processor = new Processor(imagxpress, image))
        {
            try
            {
                // Colour replacements are applied in list order before the depth reduction, so
                // later ranges see earlier replacements.
                foreach (var item in _options.ReplaceColourRanges)
                {
                    _logger.LogDebug("Replacing colour range on image: Range={Range}; NewColour={NewColour}", item.Range, item.NewColour);
                    processor.ReplaceColors(item.Range.Start, item.Range.End, item.NewColour);
                }

                if (image.BitsPerPixel > 1)
                {
                    _logger.LogDebug("Reducing image colour depth to 1-bpp (bitonal)");

                    // Floyd-Steinberg dithering with an optimised palette is used for the
                    // reduction to one bit per pixel.
                    processor.ColorDepth(1, PaletteType.Optimized, DitherType.Floyd);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Binarise image failed");
                // This step is an optimisation and will occasionally encounter issues on certain images.
                // We will carry on with the inferior image instead of quitting with an exception and a dialog box alert.
            }
        }
    }
}
