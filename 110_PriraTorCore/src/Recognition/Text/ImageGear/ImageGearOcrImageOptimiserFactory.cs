/*
 * Every Create call returns the same shared NullOcrImageOptimiser instance.
 */
using PriraTor.Ocr;

namespace PriraTor.Core.Recognition.Text.ImageGear
{
    internal class ImageGearOcrImageOptimiserFactory : IOcrImageOptimiserFactory
    {
        public IOcrImageOptimiser Create() => NullOcrImageOptimiser.Instance;
    }
}
