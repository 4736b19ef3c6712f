/*
 * Extends ImageInfo with format and a compression value that starts as Error.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public class ImageXInfo : ImageInfo
{
    public ImageXFormat ImageFormat { get; set; }

    public Compression Compression { get; set; } = Compression.Error;
}
