// Written for the build (not shipped): the window helper the desktop client's (210) progress manager calls to read
// an owner window's bounds from its handle.
using System.Drawing;
using System.Runtime.InteropServices;

namespace PriraTor.Windows.Native;

public static class Win32Window
{
    [StructLayout(LayoutKind.Sequential)]
    private struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

    /// <summary>The window's bounds in screen coordinates; empty when the handle names no window.</summary>
    public static Rectangle GetFormRectangle(IntPtr handle)
    {
        if (handle == IntPtr.Zero || !GetWindowRect(handle, out var rect))
        {
            return Rectangle.Empty;
        }

        return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
    }
}
