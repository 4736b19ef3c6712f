/*
 * Fixed size and resolution limits reported for SmartZone OCR; only MinimumSizeFor depends on the
 * image.
 */
using System.Drawing;
using PriraTor.Images;
using PriraTor.Recognition.Text;

namespace PriraTor.Recognition.SmartZone.Ocr;

public sealed class SmartZoneRecognitionLimits : IOcrRecognitionLimits
{
    public int MinOcrResolution => 97;

    public int MinDetectSkewResolution => 200;

    public Size MaxBitonalImageSize => new Size(32_000, 24_000);

    public Size MaxColourImageSize => new Size(32_000, 24_000);

    public Size MinimumSizeFor(ImageInfo image_info)
    {
        // Either axis at 96 DPI or below gives 3×3. For example, 96×300 gives 3×3 and 150×150
        // gives 10×10.
        return image_info.Dpi is { Horizontal: <= 96 } or { Vertical: <= 96 }
            ? new Size(3, 3)
            : new Size(10, 10);
    }
}
