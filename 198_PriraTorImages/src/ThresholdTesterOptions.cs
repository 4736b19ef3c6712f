/*
 * Sets the area to search and the pixel limits for a threshold test. The factory methods turn a
 * percentage of the area into a pixel count.
 */
using System.Drawing;

namespace PriraTor.Images
{
    public class ThresholdTesterOptions
    {
        public Rectangle SearchArea { get; set; }

        // page must have no more white space than specified
        public long? MaxAllowedWhitePixelCount { get; set; }

        // page must have no greater amount of black pixels than specified
        public long? MaxAllowedBlackPixelCount { get; set; }


        /// <summary>
        /// Only the black limit is set; the white limit stays null.
        /// </summary>
        public static ThresholdTesterOptions CreateWhitePageTester(Rectangle search_area, double max_black_percent)
        {
            return new ThresholdTesterOptions
            {
                SearchArea = search_area,
                MaxAllowedBlackPixelCount = PercentageToPixelCount(search_area, max_black_percent)
            };
        }

        /// <summary>
        /// Only the white limit is set; the black limit stays null.
        /// </summary>
        public static ThresholdTesterOptions CreateBlackPageTester(Rectangle search_area, double max_white_percent)
        {
            return new ThresholdTesterOptions
            {
                SearchArea = search_area,
                MaxAllowedWhitePixelCount = PercentageToPixelCount(search_area, max_white_percent)
            };
        }

        /// <summary>
        /// The multiplication is done in double, so a large area cannot overflow int. Example: 200
        /// by 100 at 1.5 percent gives 300, and 33 by 10 at 0.5 percent gives 1.65, which rounds to
        /// 2.
        /// </summary>
        public static long PercentageToPixelCount(Rectangle search_area, double percentage)
        {
            return System.Convert.ToInt64(System.Math.Round((System.Convert.ToDouble(search_area.Height) * System.Convert.ToDouble(search_area.Width)) * percentage / 100, System.MidpointRounding.AwayFromZero));
        }
    }
}
