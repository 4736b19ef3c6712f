using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PriraTor.Windows;

/// <summary>
/// Wraps a raw window handle so it can be passed where Windows Forms expects an owner window.
/// </summary>
public sealed class SimpleNativeWindow : IWin32Window
{
    public SimpleNativeWindow(IntPtr handle)
    {
        Handle = handle;
    }

    public IntPtr Handle { get; }

    /// <summary>Null for a zero handle.</summary>
    public static SimpleNativeWindow? FromHandleOrNull(IntPtr handle) => handle == IntPtr.Zero ? null : new SimpleNativeWindow(handle);

    /// <summary>A window with a zero handle for a zero handle.</summary>
    public static SimpleNativeWindow FromHandleOrEmpty(IntPtr handle) => new(handle);

    /// <summary>No owner: a zero handle, which Windows treats as the desktop.</summary>
    public static SimpleNativeWindow NoWindow() => new(IntPtr.Zero);

    /// <summary>The calling thread's active window, or null when it has none.</summary>
    public static SimpleNativeWindow? FromActiveWindow() => FromHandleOrNull(GetActiveWindow());

    /// <summary>
    /// For callers that hold no owner: the active window, else the process's main window; null when
    /// neither exists.
    /// </summary>
    public static SimpleNativeWindow? UnsureOwner()
    {
        var active = FromActiveWindow();
        if (active is not null)
        {
            return active;
        }

        using var process = Process.GetCurrentProcess();
        return FromHandleOrNull(process.MainWindowHandle);
    }

    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();
}
