/*
 * Imports of User32 and Shell32 calls for finding top-level windows, reading each one's owner
 * process, title and enabled state, running files through the shell and posting messages to
 * windows. The callback and the ShellExecuteEx structure come from NativeMethods.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PriraTor.Desktop.Interop
{
  /// <summary>
  /// Defines the unsafe interop methods for the library files of PriraTor.Desktop.
  /// </summary>
  internal static class UnsafeNativeMethods
  {
    // APIs --------------------------------------
    [DllImport("User32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
    internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out IntPtr ProcessId);

    /// <summary>
    /// The buffer must hold nMaxCount characters including the terminating null, so take the length
    /// from GetWindowTextLength and pass length + 1, e.g. 6 for a 5-character title.
    /// </summary>
    [DllImport("User32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    [DllImport("User32.dll", CharSet = CharSet.Auto)]
    public static extern int GetWindowTextLength(HandleRef hWnd);

    [DllImport("User32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
    internal static extern IntPtr GetDesktopWindow();

    [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
    public static extern bool IsWindowEnabled(IntPtr hWnd);

    [DllImport("User32.dll")]
    public static extern bool EnumWindows(NativeMethods.EnumWindowsProc enumProc, IntPtr lParam);

    /// <summary>
    /// SetLastError is on, so after a false return Marshal.GetLastWin32Error gives the cause.
    /// </summary>
    [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    internal static extern bool ShellExecuteEx(
      ref NativeMethods.ShellExecuteInfo lpExecInfo);

    /// <summary>
    /// Queues the message and returns at once; a zero result means posting failed.
    /// </summary>
    [DllImport("User32.dll", CharSet = CharSet.Auto)]
    internal static extern int PostMessage(
      IntPtr hWnd,
      int Msg,
      IntPtr wParam,
      IntPtr lParam);
  }
}
