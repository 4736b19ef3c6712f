/*
 * Contract for an internal dialog that holds its bounds, window state and startup location, runs
 * modally against an owner window handle, and exposes load and close callbacks.
 */
namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Defines a dialog.
    /// </summary>
    internal interface IDialog
    {
        System.Windows.Rect WindowRect { get; set; }
        WindowState WindowState { get; set; }
        WindowStartupLocation StartupLocation { get; set; }

        bool AllowResize { get; }

        object? ShowDialog(IntPtr owner_handle);

        Action? LoadCallback { get; set; }
        Action? CloseCallback { get; set; }
        System.Windows.Forms.IWin32Window AsWin32Window();
    }
}
