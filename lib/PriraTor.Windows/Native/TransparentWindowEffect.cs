// Written for the build (not shipped): makes a window see-through while the desktop client's (210) KFI forms show a
// picker over it (using (new TransparentWindowEffect(Handle)) { ... }), and puts it back when disposed.
using System;
using System.Runtime.InteropServices;

namespace PriraTor.Windows.Native;

public sealed class TransparentWindowEffect : IDisposable
{
    private const int GWL_EXSTYLE = -20;
    private const int WS_EX_LAYERED = 0x80000;
    private const uint LWA_ALPHA = 0x2;

    private readonly IntPtr _windowHandle;
    private readonly int _previousExStyle;
    private bool _disposed;

    /// <param name="window_handle">The window to make see-through.</param>
    /// <param name="alpha">Its opacity meanwhile, 0 (invisible) to 255 (opaque).</param>
    public TransparentWindowEffect(IntPtr window_handle, byte alpha = 0)
    {
        _windowHandle = window_handle;
        _previousExStyle = GetWindowLong(window_handle, GWL_EXSTYLE);
        SetWindowLong(window_handle, GWL_EXSTYLE, _previousExStyle | WS_EX_LAYERED);
        SetLayeredWindowAttributes(window_handle, 0, alpha, LWA_ALPHA);
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;
        SetLayeredWindowAttributes(_windowHandle, 0, 255, LWA_ALPHA);
        SetWindowLong(_windowHandle, GWL_EXSTYLE, _previousExStyle);
    }

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(IntPtr window, int index);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr window, int index, int value);

    [DllImport("user32.dll")]
    private static extern bool SetLayeredWindowAttributes(IntPtr window, uint colour_key, byte alpha, uint flags);
}
