/*
 * Public handle for an image passed to recognition. Each factory method checks its input through
 * the matching source wrapper, and the wrapper is then kept in the internal Source property.
 */
namespace PriraTor.Recognition.SmartZone;

public sealed class SmartZoneImage
{
    internal IImageSource Source { get; }

    private SmartZoneImage(IImageSource source)
    {
        Source = source;
    }

    public static SmartZoneImage FromBitmap(System.Drawing.Bitmap bitmap) => new(new BitmapSource(bitmap));
    public static SmartZoneImage FromHdib(nint hdib) => new(new HdibSource(hdib));
    public static SmartZoneImage FromImageX(object imagex) => new(new ImageXSource(imagex));
}
