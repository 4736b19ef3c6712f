/*
 * Builds the colour ranges that lie outside a given range. For each channel it adds one range
 * below the start value and one above the end value, each spanning the full 0 to 255 of the other
 * two channels, so there are at most six ranges.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PriraTor.Images
{
    public class ExclusiveColourRanges
    {
        /// <summary>
        /// Example: start (10,0,0) and end (255,255,200) gives (0,0,0)-(9,255,255) and
        /// (0,0,201)-(255,255,255). Channels already at 0 or 255 add nothing, so a start of black
        /// and an end of white returns an empty list.
        /// </summary>
        public static IEnumerable<ColourRange> Create(ColourRange colour_range)
        {
            var result = new List<ColourRange>();

            if (colour_range.Start.R > 0)
            {
                result.Add(new ColourRange(Color.FromArgb(255, 0, 0, 0),
                    Color.FromArgb(255, colour_range.Start.R - 1, 255, 255)));
            }

            if (colour_range.End.R < 255)
            {
                result.Add(new ColourRange(Color.FromArgb(255, colour_range.End.R + 1, 0, 0),
                    Color.FromArgb(255, 255, 255, 255)));
            }

            if (colour_range.Start.G > 0)
            {
                result.Add(new ColourRange(Color.FromArgb(255, 0, 0, 0),
                    Color.FromArgb(255, 255, colour_range.Start.G - 1, 255)));
            }

            if (colour_range.End.G < 255)
            {
                result.Add(new ColourRange(Color.FromArgb(255, 0, colour_range.End.G + 1, 0),
                    Color.FromArgb(255, 255, 255, 255)));
            }

            if (colour_range.Start.B > 0)
            {
                result.Add(new ColourRange(Color.FromArgb(255, 0, 0, 0),
                    Color.FromArgb(255, 255, 255, colour_range.Start.B - 1)));
            }

            if (colour_range.End.B < 255)
            {
                result.Add(new ColourRange(Color.FromArgb(255, 0, 0, colour_range.End.B + 1),
                    Color.FromArgb(255, 255, 255, 255)));
            }

            return result;
        }
    }
}
