/*
 * Holds rasterising settings: a required resolution, with annotations off and the Automatic colour
 * model as defaults.
 */
using PriraTor.Drawing;

namespace PriraTor.Pdf.Toolkits.Mivoza;

public sealed class RasteriseOptions
{
    public required Dpi Resolution { get; set; }

    public bool IncludeAnnotations { get; set; } = false;

    public RasteriseColourModels ColourModel { get; set; } = RasteriseColourModels.Automatic;

}
