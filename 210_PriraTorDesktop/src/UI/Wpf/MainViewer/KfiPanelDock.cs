/*
 * Sides where the Kfi panel can dock; Top is not offered.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal enum KfiPanelDock
    {
        Bottom,
        Left,
        Right
    }
}
