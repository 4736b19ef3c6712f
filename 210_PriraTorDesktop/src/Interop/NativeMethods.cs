/*
 * Win32 constants, a window lookup import and the data shapes passed to native calls: a
 * scroll-info record, the callback EnumWindows takes and the structure ShellExecuteEx fills. Both
 * types use sequential layout, so fields are marshalled in declared order to match the native
 * layouts; the imports that take them live in UnsafeNativeMethods.
 */
using System;
using System.Runtime.InteropServices;

namespace PriraTor.Desktop.Interop
{
  /// <summary>
  /// Defines imports for the library files of PriraTor.Desktop.
  /// </summary>
  internal static class NativeMethods
  {
    /// <summary>The GW_HWNDNEXT constant.</summary>
    public const int GW_HWNDNEXT = 2;

    /// <summary>The GW_CHILD constant.</summary>
    public const int GW_CHILD = 5;

    /// <remarks>Info on ShellExecute flags available at https://learn.microsoft.com/en-us/windows/win32/api/shellapi/ns-shellapi-shellexecuteinfoa?redirectedfrom=MSDN</remarks>
    internal const uint SEE_MASK_INVOKEIDLIST = 12;

    /// <summary>
    /// Message asking a window to close; sent through UnsafeNativeMethods.PostMessage it is queued
    /// and the call returns without waiting for the window.
    /// </summary>
    internal const int WM_CLOSE = 0x0010;

    // APIs --------------------------------------
    [DllImport("User32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
    internal static extern IntPtr GetWindow(HandleRef hWnd, int uCmd);

    /// <summary>
    /// Declared as a class, so an instance is passed to native code as a pointer without needing
    /// ref.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class SCROLLINFO
    {
      /// <summary>
      /// Native code checks the structure size in cbSize; the initializer runs before either
      /// constructor body, so each instance holds it, e.g. seven 4-byte ints give 28.
      /// </summary>
      public int cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
      public int fMask;
      public int nMin;
      public int nMax;
      public int nPage;
      public int nPos;
      public int nTrackPos;

      public SCROLLINFO()
      {
      }

      /// <summary>
      /// Sets every field except nTrackPos, which stays 0.
      /// </summary>
      public SCROLLINFO(
        int mask,
        int min,
        int max,
        int page,
        int pos)
      {
        fMask = mask;
        nMin = min;
        nMax = max;
        nPage = page;
        nPos = pos;
      }
    }

    /// <summary>
    /// Called by EnumWindows once per top-level window; returning false stops the enumeration
    /// early.
    /// </summary>
    internal delegate bool EnumWindowsProc(
      IntPtr hWnd,
      IntPtr lParam);

    // used to call ShellExecute https://learn.microsoft.com/en-us/dotnet/desktop/winforms/advanced/how-to-execute-files-using-the-shell-process-class
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct ShellExecuteInfo
    {
      /// <summary>
      /// As a struct nothing presets Size, so the caller must set it to Marshal.SizeOf of this
      /// struct before calling ShellExecuteEx.
      /// </summary>
      public int Size;
      /// <summary>
      /// Holds SEE_MASK flags such as SEE_MASK_INVOKEIDLIST above.
      /// </summary>
      public uint Mask;
      public IntPtr hwnd;

      [MarshalAs(UnmanagedType.LPTStr)]
      public string? Verb;

      [MarshalAs(UnmanagedType.LPTStr)]
      public string? File;

      [MarshalAs(UnmanagedType.LPTStr)]
      public string? Parameters;

      [MarshalAs(UnmanagedType.LPTStr)]
      public string? Directory;

      public uint Show;
      public IntPtr InstApp;
      public IntPtr IDList;

      [MarshalAs(UnmanagedType.LPTStr)]
      public string? Class;

      public IntPtr hkeyClass;
      public uint HotKey;
      public IntPtr Icon;
      public IntPtr Monitor;
    }
  }
}
