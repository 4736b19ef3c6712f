using Drarivan.ImagXpressSdk;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition.Text.Enhancements;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text;

/// <summary>
/// Cleanup pipeline: binarise, despeckle, then either inverse-text correction or median filtering.
/// </summary>
public class OcrRotateImageOptimiser : IOcrImageOptimiser
{
    private readonly ILogger _logger;
    private readonly bool _applyEnhancementHacks;

    public OcrRotateImageOptimiser(ILogger logger, bool apply_enhancement_hacks)
    {
        _logger = logger;
        _applyEnhancementHacks = apply_enhancement_hacks;
    }

    public void Optimise(ImagXpress imagxpress, ImageX image)
    {
        // Any failing step stops the rest, but the image is kept in whatever state it reached.
        try
        {
            foreach (var preprocessor in GetImagePreProcessors())
            {
                preprocessor.Execute(imagxpress, image);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Pre-process image failed");
            // This optimiser is an optimisation and will occasionally encounter issues on certain images.
            // If pre-processing fails we will carry on with the inferior image instead of quitting with an exception and a dialog box alert.
        }
    }

    private IEnumerable<IImagePreProcessor> GetImagePreProcessors()
    {
        yield return new BinariseEnhancement(_logger, ImageProcessor_Class.DefaultAdvancedBinariseOptions());
        yield return new DespeckleEnhancement(_logger, 8);
        if (_applyEnhancementHacks)
        {
            yield return new CorrectInverseTextEnhancement(_logger);
        }
        else
        {
            yield return new MedianEnhancement(_logger);
        }
    }
}
