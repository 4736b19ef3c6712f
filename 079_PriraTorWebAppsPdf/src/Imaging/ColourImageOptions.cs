/*
 * Colour-page output settings; JpegQuality applies only when Format is Jpeg.
 */
namespace PriraTor.WebApps.Pdf.Imaging;

public class ColourImageOptions
{
    public ColourImageFormats Format { get; set; }
    public int                JpegQuality { get; set; } = 75;
}
