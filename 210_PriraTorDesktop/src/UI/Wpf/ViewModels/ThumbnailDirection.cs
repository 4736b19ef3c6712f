/*
 * Thumbnail layout direction; Horizontal is the default value zero.
 */
using PriraTor.Desktop.UI.Wpf.Presenters;
using PriraTor.Drawing;

namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
    internal enum ThumbnailDirection
    {
        Horizontal,
        Vertical
    }
}
