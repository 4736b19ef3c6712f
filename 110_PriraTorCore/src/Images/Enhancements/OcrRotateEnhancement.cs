/*
 * Image enhancement step that asks OCR-based detection for the page's rotation angle and, when
 * that angle is nonzero, rotates the processor's image back by it. The OCR service scope and image
 * optimiser are passed in by the caller and handed to each DetectImageRotation it builds. Areas
 * exposed by rotating are filled with white, and the processor's previous background colour is put
 * back afterwards.
 */
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Recognition.Text;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Images.Enhancements;

public class OcrRotateEnhancement : IProcessorEnhancement
{
    private readonly ILogger _logger;
    private readonly OcrServiceScope _ocrServiceScope;
    private readonly IOcrImageOptimiser _imageOptimiser;

    public string Name => "Rotate using OCR";
    public bool RequiresUndo => false;

    public OcrRotateEnhancement(ILogger logger, OcrServiceScope ocr_service_scope, IOcrImageOptimiser image_optimiser)
    {
        _logger = logger;
        _ocrServiceScope = ocr_service_scope;
        _imageOptimiser = image_optimiser;
    }

    public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
    {
        // The detected Value is cast straight to int, so a null Value makes this line throw and no
        // result is returned.
        int rotation_angle = (int)new DetectImageRotation(_logger, _ocrServiceScope, _imageOptimiser).DetectRotation(imagxpress, processor.Image).Value!;

        // An angle of zero leaves the image untouched and reports NoChange.
        if (rotation_angle == 0)
        {
            return new EnhancementResult(EnhancementOutcome.NoChange, Name);
        }

        Color original_background_colour = processor.BackgroundColor;
        try
        {
            _logger.LogInformation($"Page rotation of {rotation_angle} degrees detected by OCR");

            // compensate for the rotation
            processor.BackgroundColor = Color.White;
            // The angle is negated to undo the detected rotation: a page detected at 90 degrees is
            // rotated by -90.
            processor.Rotate(-rotation_angle);

            // The result records the detected angle, not the negated angle that was applied.
            return new RotationEnhancementResult(EnhancementOutcome.Modified, Name, rotation_angle);
        }
        finally
        {
            // Runs whether Rotate succeeds or throws, so the white fill does not carry over to
            // later steps that use the same processor.
            processor.BackgroundColor = original_background_colour;
        }
    }
}
