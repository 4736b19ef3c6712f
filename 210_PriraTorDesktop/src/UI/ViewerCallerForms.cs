using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;

namespace PriraTor.Desktop
{
    /// <summary>
    /// The short forms the viewers call: a zoom to an area with no margin round it, and a rubberband
    /// started from a point as a plain (not negated) selection.
    /// </summary>
    internal static class ViewerCallerForms
    {
        public static void ZoomToRectangle(this ImageDisplay display, Rectangle target_view)
            => display.ZoomToRectangle(target_view, 0);

        public static void Start(this Rubberband rubberband, Point start)
            => rubberband.Start(start, false);
    }
}
