/*
 * Shows a WPF Window of type TView as a dialog under a WinForms owner, with a presenter, title
 * suffix and start position, and returns the nullable result. TView must have a parameterless
 * constructor.
 */
using System.Windows;
using System.Windows.Forms;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;

namespace PriraTor.Desktop.UI.Wpf
{
    internal interface IWindowManagerDeprecated
    {
        bool? PositionAndSetTitleAndShowDialog<TView>(IPresenterDeprecated<Window> presenter, string title_suffix, IWin32Window owner, WindowStartPositions start_position = WindowStartPositions.Default) where TView : Window, new();
    }
}
