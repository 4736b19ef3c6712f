/*
 * Exposes a WinForms IWin32Window handle for a presenter.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.Wpf.Options
{
    internal interface IPresenterWindowHandle
    {
        IWin32Window WindowHandle { get; }

    }
}
