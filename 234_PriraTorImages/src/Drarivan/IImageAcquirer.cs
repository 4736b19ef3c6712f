/*
 * Bundles an image, its ImagXpress instance and its queried details.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public interface IImageAcquirer
{
    ImagXpress ImagXpress { get; }

    ImageX Image { get; set; }

    ImageInfo ImageInfo { get; }
}
