/*
 * Contract for a dialog the host can size, place and show modally over an owner handle, with load
 * and close callbacks and a WinForms window view.
 */
namespace PriraTor.Connectors.Sdk.UI
{
    using System;
    using System.Windows;
    using System.Windows.Forms;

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
}
