/*
 * An immutable set of zoom and alignment options that can be passed as one optional argument.
 */
using System.Drawing;

namespace PriraTor.Desktop.UI.Wpf.Controls
{
    // struct Scroll Target
    // Allow scroll target to be passed as an optional param
    internal struct ScrollTarget
    {
        /// <summary>
        /// Every parameter has a default, so new ScrollTarget(custom_zoom_area: area) gives
        /// ZoomRegions.None with Center alignment.
        /// </summary>
        public ScrollTarget(ZoomRegions zoom_region = ZoomRegions.None, Rectangle custom_zoom_area = new Rectangle(), Drawing.HorizontalAlignment horizontal_alignment = Drawing.HorizontalAlignment.Center)
        {
            ZoomRegion = zoom_region;
            CustomZoomArea = custom_zoom_area;
            HorizontalAlignment = horizontal_alignment;
        }

        public ZoomRegions ZoomRegion { get; }
        public Rectangle CustomZoomArea { get; }
        public Drawing.HorizontalAlignment HorizontalAlignment { get; }
    }
}
