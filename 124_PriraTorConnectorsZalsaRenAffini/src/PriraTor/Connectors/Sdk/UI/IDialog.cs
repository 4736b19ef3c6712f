/*
 * Contract for a modal window: geometry and placement, load and close callbacks, a WinForms
 * wrapper, and ShowDialog taking a native owner handle.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI
{
  interface IDialog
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
