/*
 * Holds the raster resolution, 200 by 200 by default, for replaced pages.
 */
using System.Drawing;

namespace PriraTor.WebApps.Pdf.Filters;

public sealed class DeskewPageOptions
{
    public Size RasterResolution { get; set; } = new Size(200, 200);
}
