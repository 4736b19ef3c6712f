/*
 * Four sides the thumbnail panel can dock to; Bottom is the default value zero.
 */
using PriraTor.Desktop.UI.Wpf.Presenters;

namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
    internal enum ThumbnailPanelDock
    {
        Bottom,
        Left,
        Right,
        Top
    }
}
