/*
 * Wraps a native DIB handle as an image source and rejects a zero handle.
 */
namespace PriraTor.Recognition.SmartZone;

internal class HdibSource : IImageSource
{
    public nint Hdib { get; }
    public HdibSource(nint hdib)
    {
        if (hdib == nint.Zero)
            throw new ArgumentException("Invalid hDIB", nameof(hdib));
        Hdib = hdib;
    }
}
