/*
 * Queries details of an image already in memory through its ImageXData.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public class ImageInfoFromImageX : ImageInfoFromImageXData
{
    public ImageInfoFromImageX(ImageX image) : base(image.ImageXData)
    { }
}
