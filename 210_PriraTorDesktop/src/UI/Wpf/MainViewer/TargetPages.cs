/*
 * Which pages an action targets: viewed, selected or viewed, or user prompted.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal enum TargetPages
    {
        None,
        Viewed,
        SelectedOrViewed,
        UserPrompted
    }
}
