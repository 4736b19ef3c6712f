/*
 * Declares rasterising a page either to TIFF written to a stream, returning a Size, or to an ARGB
 * bitmap.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza
{
    using System.Drawing;
    using System.IO;

    public interface IRasterisePage
    {
        Size RasteriseToTiff(Stream stream, RasteriseOptions options);

        Bitmap RasteriseToArgbBitmap(RasteriseOptions options);
    }
}
