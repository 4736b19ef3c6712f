/*
 * Computes a zoom factor and zooms and scrolls an area into view.
 */
using PriraTor.Kfis.UI;

namespace PriraTor.Kfis.ViewManagers
{
    public interface IViewedImage
    {
        double CalculateZoomFactor(SolleVikOptions zoom_options);
        void ZoomAndScrollAreaIntoView(SolleVikOptions zoom_options, ImageScrollOptions scroll_options);
    }
}
