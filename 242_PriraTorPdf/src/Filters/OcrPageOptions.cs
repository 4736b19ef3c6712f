/*
 * Holds the resolution at which pages are rasterised, defaulting to 200 by 200.
 */
using System.Drawing;

namespace PriraTor.Pdf.Filters
{
    public class OcrPageOptions
    {
        public Size RasterResolution { get; set; } = new Size(200, 200);
    }
}
