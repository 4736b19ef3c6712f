/*
 * Wraps a non-null GDI+ Bitmap so it can be passed on as an image source.
 */
using System.Drawing;

namespace PriraTor.Recognition.SmartZone;

internal class BitmapSource : IImageSource
{
    public Bitmap Bitmap { get; }
    public BitmapSource(Bitmap bitmap)
    {
        Bitmap = bitmap ?? throw new ArgumentNullException(nameof(bitmap));
    }
}
