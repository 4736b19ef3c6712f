/*
 * Deskews a page like the plain deskew but on the image turned by -90 degrees, with the opposite
 * +90 turn applied before the Unchanged and Changed returns. Settings come from the stored
 * ImageDeskewOptions, which are also exposed read-only. The same confidence-based angle limit
 * decides Failed.
 */
using System;
using System.Drawing;
using Drarivan.ImagXpressSdk;
using Drarivan.ScanFixXpressSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class FaxDeskewEnhancement : IScanfixEnhancement
    {
        private readonly ILogger _logger;
        private ImageDeskewOptions _imageDeskewOptions;

        public string Name => "Deskew (Fax)";

        public bool RequiresUndo => true;
        public ImageDeskewOptions ImageDeskewOptions => _imageDeskewOptions;

        public FaxDeskewEnhancement(ImageDeskewOptions image_deskew_options, ILogger logger)
        {
            _imageDeskewOptions = image_deskew_options;
            _logger = logger;
        }

        public IEnhancementResult Enhance(ImagXpress imagxpress, ScanFix scanfix)
        {
            var deskew_options = new DeskewOptions {
                MinimumCorrectableAngle = _imageDeskewOptions.MinimumCorrectableAngle,
                MinimumConfidence = _imageDeskewOptions.MinimumConfidence,
                MaintainOriginalSize = _imageDeskewOptions.MaintainOriginalSize,
                Quality = _imageDeskewOptions.DeskewQuality,
                PadColor = _imageDeskewOptions.PadColour
            };
            
            // The ScanFix deskew runs on this turned image, so the angle it measures is the angle
            // of the turned page.
            scanfix.Rotate(-90, Color.White);

            _logger.LogDebug("Executing Deskew (Fax) on image");
            var results = scanfix.Deskew(deskew_options);

            // Confidence 85 gives (95-85)/10 = 1, so a limit of 6 degrees; an angle of 7 would
            // then return Failed.
            var allowable_angle = Math.Max(3, 7 - Math.Min(3, Math.Round((95 - results.Confidence) / 10d)));

            if (!results.ImageWasModified)
            {
                // Turns the page back so an Unchanged result leaves the orientation as it came in.
                scanfix.Rotate(90, Color.White);
                return new EnhancementResult(EnhancementOutcome.Unchanged, Name);
            }

            if (Math.Abs(results.RotationAngle) > allowable_angle)
                return new EnhancementResult(EnhancementOutcome.Failed, Name);

            scanfix.Rotate(90, Color.White);
            return new RotationEnhancementResult(EnhancementOutcome.Changed, Name, results.RotationAngle);
        }
    }
}
