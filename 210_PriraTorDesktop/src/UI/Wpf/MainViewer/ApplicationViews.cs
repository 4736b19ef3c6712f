/*
 * Top-level views: the main view or job buttons; Main is 0.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal enum ApplicationViews
    {
        Main,
        JobButtons
    }
}
