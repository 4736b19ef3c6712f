/*
 * Dialog contract mixing WPF geometry and state with Windows Forms interop: modal display under a
 * native owner handle, plus load and close callbacks.
 */
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

internal interface IDialog
{
    Rect WindowRect { get; set; }
    WindowState WindowState { get; set; }
    WindowStartupLocation StartupLocation { get; set; }
    bool AllowResize { get; }
    object ShowDialog(IntPtr owner_handle);
    IWin32Window AsWin32Window();
    Action LoadCallback { get; set; }
    Action CloseCallback { get; set; }
}
