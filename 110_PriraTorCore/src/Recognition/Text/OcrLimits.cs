/*
 * Answers three size questions about an image against limits, comparing width and height
 * separately and treating each limit as inclusive.
 */
using PriraTor.Images;
using PriraTor.Recognition.Text;
using System.Drawing;

namespace PriraTor.Core.Recognition.Text;

internal class OcrLimits
{
    private readonly IOcrRecognitionLimits _recognitionLimits;

    public OcrLimits(IOcrRecognitionLimits recognition_limits)
    {
        _recognitionLimits = recognition_limits;
    }

    public bool ImageIsTooLargeToOcr(ImageInfo image_info)
    {
        return !DimensionsAreWithinLimit(image_info, _recognitionLimits.MaxBitonalImageSize);
    }

    public bool ImageNeedsToBeReducedToBitonal(ImageInfo image_info)
    {
        // Bitonal images never need reducing; colour images do once either side exceeds the colour
        // limit.
        return !image_info.IsBitonal && !DimensionsAreWithinLimit(image_info, _recognitionLimits.MaxColourImageSize);
    }

    public bool ImageNeedsToProcessedExternally(ImageInfo image_info)
    {
        // This applies only in a 32-bit process, with 8400 per side: a 9000x5000 image gives true
        // in 32-bit and false in 64-bit.
        return !System.Environment.Is64BitProcess && !DimensionsAreWithinLimit(image_info, new Size(MaxImagePixelsForInProcess32Bit, MaxImagePixelsForInProcess32Bit));
    }
    
    private static bool DimensionsAreWithinLimit(ImageInfo image_info, Size limit)
    {
        return image_info.ImageWidth <= limit.Width && image_info.ImageHeight <= limit.Height;
    }

    private const int MaxImagePixelsForInProcess32Bit = 8400;
}
