/*
 * Lists the two colour image encodings, LZW and JPEG.
 */
namespace PriraTor.WebApps.Pdf.Imaging;

public enum ColourImageFormats
{
    Lzw,
    Jpeg,
}
