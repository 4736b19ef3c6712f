// Written for the build: counts the bytes of a pixel row that hold one value (ImageUtil counts the white
// pixels of a grey page this way).
namespace PriraTor.WebApps.Pdf.Imaging;

internal static class PixelCounter
{
    public static long CountMatches(ReadOnlySpan<byte> pixels, byte value) => pixels.Count(value);
}
