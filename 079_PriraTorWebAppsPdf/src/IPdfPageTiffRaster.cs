/*
 * Describes a page raster as a TIFF stream with a grayscale render and a reset.
 */
using ImageMagick;

namespace PriraTor.WebApps.Pdf;

public interface IPdfPageTiffRaster
{
    MemoryStream TiffStream { get; }

    MagickImage RenderToGrayscaleImage();

    void Reset();
}
