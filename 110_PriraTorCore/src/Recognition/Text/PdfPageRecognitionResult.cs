/*
 * Recognised words for one PDF page, with the raster resolution and the page's width and height in
 * points.
 */
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Recognition.Text;

public class PdfPageRecognitionResult
{
    public RecognitionWord[] Words { get; init; }
    public double Resolution { get; init; }
    public double Height { get; init; }
    public double Width { get; init; }
}
