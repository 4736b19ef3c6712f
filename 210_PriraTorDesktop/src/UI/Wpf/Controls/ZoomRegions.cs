namespace PriraTor.Desktop.UI.Wpf.Controls
{
    internal enum ZoomRegions
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        CustomArea
    }
}
