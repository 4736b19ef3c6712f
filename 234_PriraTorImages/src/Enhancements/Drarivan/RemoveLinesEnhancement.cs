/*
 * Removes ruled lines from the page with ScanFix, using options from the injected
 * ImageLineRemovalOptions after clamping each one into a fixed range. It reports Changed when
 * ScanFix says the image was modified, and Unchanged otherwise.
 */
using System;
using Drarivan.ImagXpressSdk;
using Drarivan.ScanFixXpressSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class RemoveLinesEnhancement : IScanfixEnhancement
    {
        private readonly ILogger _logger;
        private readonly ImageLineRemovalOptions _lineRemovalOptions;
        
        public string Name => "Line Removal";

        public bool RequiresUndo => true;

        public RemoveLinesEnhancement(ImageLineRemovalOptions line_removal_options, ILogger logger)
        {
            _lineRemovalOptions = line_removal_options;
            _logger = logger;
        }

        public IEnhancementResult Enhance(ImagXpress imagxpress, ScanFix scanfix)
        {
            var lineRemovalOptions = new LineRemovalOptions();

            // Each value is clamped with Max(Min(value, high), low): a character repair size of
            // 150 becomes 100, and -5 becomes 0. The gap is held to 0–20, the thickness to 0–50,
            // and both minimum lengths to 0–2000.
            lineRemovalOptions.MaximumCharacterRepairSize = Math.Max(Math.Min(_lineRemovalOptions.CharacterRepairSize, 100), 0);
            lineRemovalOptions.MaximumGap = Math.Max(Math.Min(_lineRemovalOptions.MaximumGap, 20), 0);
            lineRemovalOptions.MaximumThickness = Math.Max(Math.Min(_lineRemovalOptions.MaximumThickness, 50), 0);
            lineRemovalOptions.MinimumHorizontalLength = Math.Max(Math.Min(_lineRemovalOptions.MinimumHorizontalLength, 2000), 0);
            lineRemovalOptions.MinimumVerticalLength = Math.Max(Math.Min(_lineRemovalOptions.MinimumVerticalLength, 2000), 0);
            // The aspect ratio's floor is 1 rather than 0, so 0 or a negative value becomes 1.
            lineRemovalOptions.MinimumAspectRatio = Math.Max(Math.Min(_lineRemovalOptions.MinimumAspectRatio, 1000), 1);

            _logger.LogDebug("Executing RemoveLines on image");
            var results = scanfix.RemoveLines(lineRemovalOptions);

            if (results.ImageWasModified)
            {
                // The count of lines found is only logged when ScanFix reports the image was
                // modified.
                _logger.LogDebug($"{results.CountOfLinesFound} lines found");
                return new EnhancementResult(EnhancementOutcome.Changed, Name);
            }
            
            return new EnhancementResult(EnhancementOutcome.Unchanged, Name);
        }
    }
}
