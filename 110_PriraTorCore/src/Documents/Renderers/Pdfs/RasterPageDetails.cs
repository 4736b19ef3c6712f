/*
 * Holds the DPI and pixel size of a page rasterised by RasterisePdfPageToTiffForOcr.
 */
namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class RasterPageDetails
{
    public int Resolution { get; init; }
    public int PixelWidth { get; init; }
    public int PixelHeight { get; init; }
}
