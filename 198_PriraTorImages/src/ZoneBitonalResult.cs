/*
 * The black pixel count for a rectangular zone, with total and white counts derived from the zone
 * size.
 */
using System;
using System.Drawing;

namespace PriraTor.Images;

public class ZoneBitonalResult
{
    public Rectangle Zone { get; set; }

    public long BlackPixels { get; set; }

    /// <summary>
    /// Both sides are converted to long before multiplying, so large zones do not overflow.
    /// </summary>
    public long TotalPixels => Convert.ToInt64(Zone.Width) * Convert.ToInt64(Zone.Height);

    public long WhitePixels => TotalPixels - BlackPixels;
}
