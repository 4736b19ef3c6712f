/*
 * Corrects inverse text on an image in place as an image pre-processing step. Undersized images
 * are left untouched. Otherwise the colour depth is made valid, and the image is transferred into
 * a ScanFix instance, corrected and transferred back.
 */
using Drarivan.ImagXpressSdk;

using PriraTor.Core.Imaging;
using PriraTor.Images.Drarivan;

using Microsoft.Extensions.Logging;

using System;

namespace PriraTor.Core.Recognition.Text.Enhancements;
class CorrectInverseTextEnhancement : IImagePreProcessor
{
    private readonly ILogger _logger;

    public CorrectInverseTextEnhancement(ILogger logger)
    {
        _logger = logger;
    }

    public void Execute(ImagXpress imagxpress, ImageX image)
    {
        if (ScanFixImageSizeValidator.IsUndersized(image))
        {
            return;
        }

        EnsureValidColourDepth(imagxpress, image);

        using var scanfix = ScanFixFactory.Create();

        image.TransferTo(scanfix);

        try
        {
            _logger.LogTrace("Correcting inverse text");
            scanfix.CorrectInverseText();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Correct inverse text failed");
        }
        finally
        {
            // Transferring back in finally returns the image even when correction throws.
            // Correction errors are only logged, while failures in the depth fix or in the
            // transfers propagate to the caller.
            scanfix.TransferTo(image);
        }
    }

    private void EnsureValidColourDepth(ImagXpress imagxpress, ImageX image)
    {
        if (ScanFixColourDepthValidator.IsValid(image) is false)
        {
            using var processor = new Processor(imagxpress, image);
            var s = new ScanFixColourDepthValidator(processor, _logger);
            s.MakeValid();
        }
    }
}
