/*
 * Straightens a scanned page through ScanFix, using settings copied from the injected
 * ImageDeskewOptions. It then grades the result as Unchanged, as Failed when the detected angle is
 * above a limit that depends on confidence, or as Changed with the rotation angle attached.
 */
using System;
using Drarivan.ImagXpressSdk;
using Drarivan.ScanFixXpressSdk;
using Microsoft.Extensions.Logging;


namespace PriraTor.Images.Enhancements.Drarivan
{
    public class DeskewEnhancement : IScanfixEnhancement
    {
        private readonly ILogger _logger;

        private readonly ImageDeskewOptions _imageDeskewOptions;

        public DeskewEnhancement(ImageDeskewOptions image_deskew_options, ILogger logger)
        {       
            _imageDeskewOptions = image_deskew_options;
            _logger = logger;
        }

        public string Name => "Deskew";

        public bool RequiresUndo => true;

        public IEnhancementResult Enhance(ImagXpress imagxpress, ScanFix scanfix)
        {
            var deskewOptions = new DeskewOptions
            {
                MinimumCorrectableAngle = _imageDeskewOptions.MinimumCorrectableAngle,
                MinimumConfidence = _imageDeskewOptions.MinimumConfidence,
                MaintainOriginalSize = _imageDeskewOptions.MaintainOriginalSize,
                Quality = _imageDeskewOptions.DeskewQuality,
                PadColor = _imageDeskewOptions.PadColour
            };

            _logger.LogDebug("Executing Deskew on image");
            var results = scanfix.Deskew(deskewOptions);

            // The limit in degrees shrinks as confidence drops. Confidence 95 gives 7. Confidence
            // 75 gives (95-75)/10 = 2, so 5. Confidence 50 gives 4.5, which Math.Round takes to 4,
            // then capped at 3, so 4. The inner Min keeps the limit from going below 4.
            var allowableAngle = Math.Max(3, 7 - Math.Min(3, Math.Round((95 - results.Confidence) / 10d)));

            if (!results.ImageWasModified)
                return new EnhancementResult(EnhancementOutcome.Unchanged, Name);

            // The angle is compared by magnitude, so -6 and 6 are judged alike against the limit.
            if (Math.Abs(results.RotationAngle) > allowableAngle)
                return new EnhancementResult(EnhancementOutcome.Failed, Name);

            return new RotationEnhancementResult(EnhancementOutcome.Changed, Name, results.RotationAngle);
        }
    }
}
