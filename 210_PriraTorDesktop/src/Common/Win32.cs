using System;
using System.Runtime.InteropServices;

namespace PriraTor.Desktop.Common
{
  /// <summary>
  /// Defines imports for the native methods provided by the Win32 API.
  /// </summary>
  internal static class Win32
  {
    #region Mouse Events

    /// <summary>
    /// A click needs LEFTDOWN followed by LEFTUP. Sending only LEFTDOWN leaves the button held.
    /// </summary>
    internal const uint MOUSEEVENTF_LEFTDOWN = 0x0002;
    internal const uint MOUSEEVENTF_LEFTUP = 0x0004;

    /// <summary>
    /// Causes a mouse event.
    /// </summary>
    /// <param name="dwFlags">Motion, click, and wheel options.</param>
    /// <param name="dx">Specifies the mouse's position in absolute coordinates or the amount of motion in relevant coordinates since the last mouse event.</param>
    /// <param name="dy">Specifies the mouse's position in absolute coordinates or the amount of motion in relevant coordinates since the last mouse event.</param>
    /// <param name="dwData">If dwFlags contains MOUSEEVENTF_WHEEL, dwData specifies the amount of wheel movement. A positive value indicates that the wheel was rotated forward, away from the user; a negative value indicates that the wheel was rotated backward, toward the user.</param>
    /// <param name="dwExtraInfo">An additional value associated with the mouse event.</param>
    [DllImport("user32.dll")]
    internal static extern void mouse_event(uint dwFlags, uint dx, uint dy,
          uint dwData, UIntPtr dwExtraInfo);

    #endregion Mouse Events

    #region Connect To The Email Mapi API ---------------------------------

    /// <summary>
    /// DelimStr separates the entries in FilePaths and FileNames. A return of 0 means success.
    /// Strings marshal as ANSI by default.
    /// </summary>
    [DllImport("mapi32.dll")]
    internal static extern Int32 MAPISendDocuments(IntPtr UIParam, String DelimStr, String FilePaths, String FileNames, Int32 Reserved);

    #endregion Connect To The Email Mapi API ---------------------------------

    #region Window Position / Movement

    /// <summary>
    /// The lParam of this message points to a WINDOWPOS. Editing it changes the pending move or
    /// resize.
    /// </summary>
    internal const int WM_WINDOWPOSCHANGING = 0x0046;
    internal const int SWP_NOSIZE = 0x0001;
    internal const int SWP_NOMOVE = 0x0002;
    internal const int SWP_NOACTIVATE = 0x0010;
    /// <summary>The SetWindowPos flags above, under the grouped name the grid processing form uses (Win32.SWP.SWP_NOSIZE).</summary>
    internal static class SWP
    {
      internal const int SWP_NOSIZE = Win32.SWP_NOSIZE;
      internal const int SWP_NOMOVE = Win32.SWP_NOMOVE;
      internal const int SWP_NOACTIVATE = Win32.SWP_NOACTIVATE;
    }

    /// <summary>
    /// Field order must match the native WINDOWPOS. flags holds SWP_ values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WINDOWPOS
    {
      public IntPtr hwnd;
      public IntPtr hwndInsertAfter;
      public int x;
      public int y;
      public int cx;
      public int cy;
      public int flags;
    }

    /// <summary>
    /// With SWP_NOMOVE and SWP_NOSIZE, x, y, cx and cy are ignored. SWP_NOACTIVATE leaves focus
    /// where it is.
    /// </summary>
    [DllImport("user32.dll")]
    internal static extern IntPtr SetWindowPos(
       IntPtr hWnd,           // window handle
       IntPtr hWndInsertAfter, // placement-order handle
       int x,                 // horizontal position
       int Y,                 // vertical position
       int cx,                // width
       int cy,                // height
       int wFlags);            // window positioning flags
    #endregion Window Position / Movement
  }
}
