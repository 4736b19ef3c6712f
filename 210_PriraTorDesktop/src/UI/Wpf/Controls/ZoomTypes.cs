/*
 * Zoom modes: best fit, fit to height, fit to width, or percentage.
 */
namespace PriraTor.Desktop.UI.Wpf.Controls
{
    internal enum ZoomTypes
    {
        BestFit,
        FitToHeight,
        FitToWidth,
        Percentage
    }
}
