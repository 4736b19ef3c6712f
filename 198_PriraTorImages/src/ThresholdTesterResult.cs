/*
 * Holds the options a test ran with and the pixel counts from each zone, and checks whether the
 * set limit was exceeded.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Images
{
    public class ThresholdTesterResult
    {
        public required ThresholdTesterOptions TesterOptions { get; init; }

        public required List<ZoneBitonalResult> ZoneResults { get; init; }

        // returns true if it is not physically (or practically) possible to find a threshold
        public static bool ThresholdUnreachable(ThresholdTesterResult tester_result)
        {
            if (tester_result.TesterOptions.MaxAllowedBlackPixelCount != null)
            {
                return tester_result.ZoneResults.Sum(result => result.BlackPixels) > tester_result.TesterOptions.MaxAllowedBlackPixelCount.Value;
            }

            return tester_result.ZoneResults.Sum(result => result.WhitePixels) > tester_result.TesterOptions.MaxAllowedWhitePixelCount!.Value;
        }

        public List<Rectangle> UnsearchedZones { get; set; }
    }
}
