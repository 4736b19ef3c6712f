/*
 * Orientation of the thumbnails: horizontal or vertical.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal enum ThumbnailDirection
    {
        Horizontal,
        Vertical
    }
}
