namespace PriraTor.Pdf;

/// <summary>
/// Options for rasterizing a page.
/// </summary>
public class RasterizeOptions
{
    /// <summary>
    /// Include annotations such as text and signature areas.
    /// </summary>
    public bool IncludeAnnotations { get; set; } = false;

    /// <summary>
    /// Resolution.
    /// DPI (dots per inch) - otherwise known as PPI (pixels per inch).
    /// </summary>
    public double ResolutionX { get; set; } // horizontal resolution, specified in DPI

    /// <summary>
    /// Resolution.
    /// DPI (dots per inch) - otherwise known as PPI (pixels per inch).
    /// </summary>
    public double ResolutionY { get; set; } // vertical resolution, specified in DPI

    /// <summary>
    /// `true` to have each grayscale pixel mapped to either black or white
    /// depending on the brightness of the pixel.
    /// `false` to have each grayscale pixel untouched.
    /// </summary>
    public bool ReduceToBitonal { get; set; } = false;
}
