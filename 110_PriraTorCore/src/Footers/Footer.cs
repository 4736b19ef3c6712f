using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PriraTor.Core.Footers;

/// <summary>
/// The header/footer overlay of a scanned image. The pages of a scan are made from the image
/// without it; the image carrying the overlay is kept, encoded, on the scan's documents.
/// </summary>
public static class Footer
{
    /// <summary>
    /// Takes the overlaid image out of the bitmap as PNG bytes (lossless, whatever the bit depth),
    /// leaving the bitmap itself unchanged.
    /// </summary>
    public static byte[] RemoveFooterFromBitmapRefactored(Bitmap image_with_overlay)
    {
        using var stream = new MemoryStream();
        image_with_overlay.Save(stream, ImageFormat.Png);
        return stream.ToArray();
    }
}
