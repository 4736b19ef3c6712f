/*
 * Which pages an action targets; None is the default value zero.
 */
using PriraTor.Core.Imaging.Annotations;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal enum TargetPages
    {
        None,
        Viewed,
        SelectedOrViewed,
        UserPrompted
    }
}
