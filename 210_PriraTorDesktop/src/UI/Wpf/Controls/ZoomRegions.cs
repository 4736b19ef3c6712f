namespace PriraTor.Desktop.UI.Wpf.Controls
{
    internal enum ZoomRegions
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        CustomArea,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        NoZoom = None,
    }
}
