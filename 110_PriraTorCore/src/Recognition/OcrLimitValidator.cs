/*
 * Checks whether an image's pixel width and height fit within the maximum bitonal or colour size
 * from the injected recognition limits. Both dimensions must be at or below the limit, so an image
 * exactly the limit's size passes.
 */
using PriraTor.Recognition.Text;
using System.Drawing;

namespace PriraTor.Core.Recognition
{
    public class OcrLimitValidator
    {
        private readonly IOcrRecognitionLimits _recognitionLimits;

        public OcrLimitValidator(IOcrRecognitionLimits recognition_limits)
        {
            _recognitionLimits = recognition_limits;
        }

        private static bool DimensionsAreWithinLimit(long width, long height, Size limit)
        {
            // Example: a 2500 by 3500 image against a 2550 by 3300 limit fails on height alone.
            return (width <= limit.Width && height <= limit.Height);
        }

        public bool DimensionsAreWithinBitonalLimit(long pixel_width, long pixel_height)
        {
            return DimensionsAreWithinLimit(pixel_width, pixel_height, _recognitionLimits.MaxBitonalImageSize);
        }

        public bool DimensionsAreWithinColourLimit(long pixel_width, long pixel_height)
        {
            return DimensionsAreWithinLimit(pixel_width, pixel_height, _recognitionLimits.MaxColourImageSize);
        }
    }
}
