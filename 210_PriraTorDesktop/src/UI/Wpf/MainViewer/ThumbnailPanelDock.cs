/*
 * Thumbnail panel docking side; unlike the Kfi panel, Top is allowed.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal enum ThumbnailPanelDock
    {
        Bottom,
        Left,
        Right,
        Top
    }
}
