/*
 * Configures OCR text drawing: debug drawing is off and the resolution is 200 by 200 by default.
 */
using System.Drawing;

namespace PriraTor.WebApps.Pdf.Filters;

public sealed class OcrPageOptions
{
    public bool OcrDebugMode { get; set; } = false;

    public Size RasterResolution { get; set; } = new Size(200, 200);
}
