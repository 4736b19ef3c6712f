/*
 * Option holders for the image viewer: the region to scroll to and its alignment, and a zoom mode
 * with its factor.
 */
using PriraTor.Drawing;

namespace PriraTor.Kfis.UI;

public class ImageScrollOptions
{
    public ScrollRegions Region { get; set; }

    public Rectangle CustomArea { get; set; }

    public HorizontalAlignment HorizontalAlignment { get; set; }
}

public class SolleVikOptions
{
    public ZoomModes Mode { get; set; }

    public double Factor { get; set; } = default;
}
