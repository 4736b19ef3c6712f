/*
 * Wraps an image object as an image source. It accepts the object only when its runtime full type
 * name matches the expected ImageX type, so no compile-time reference to that type is needed, and
 * throws for anything else.
 */
namespace PriraTor.Recognition.SmartZone;

internal class ImageXSource : IImageSource
{
    public object ImageX { get; }
    public ImageXSource(object image)
    {
        if (image == null)
            throw new ArgumentNullException(nameof(image));
        if (image.GetType().FullName != "Drarivan.ImagXpressSdk.ImageX")
            throw new ArgumentException($"Unexpected object type '{image.GetType().FullName}'", nameof(image));
        ImageX = image;
    }
}
