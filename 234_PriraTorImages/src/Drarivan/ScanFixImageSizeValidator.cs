/*
 * Treats an image as undersized when either side is under 10 pixels, for example 9 by 500.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public static class ScanFixImageSizeValidator
{
    public static bool IsUndersized(ImageX image) => image.Height < 10 || image.Width < 10;
}
