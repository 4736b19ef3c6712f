/*
 * Internal dialog contract: settable bounds, state and startup location, load and close callbacks,
 * and a ShowDialog over an owner handle that returns an object.
 */
using System;
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// internal use only
    /// </summary>
    internal interface IDialog
    {
        Rect WindowRect { get; set; }
        WindowState WindowState { get; set; }
        WindowStartupLocation StartupLocation { get; set; }

        bool AllowResize { get; }
        object ShowDialog(IntPtr owner_handle);
        System.Windows.Forms.IWin32Window AsWin32Window();

        Action LoadCallback { get; set; }
        Action CloseCallback { get; set; }
    }
}
