/*
 * Sends message 0x0080 with wParam 1 to the hidden owner window that a Form keeps when
 * ShowInTaskbar is false. It reads that window through reflection from the non-public ownerWindow
 * field.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms
{
	[SecuritySafeCritical]
	internal static class TaskbarIconHelper
	{
		#region Private Variables

		private static FieldInfo _ownerWindowFieldInfo;

		#endregion

		#region Private Methods

		private static NativeWindow EnsureOwnerWindow(Form form)
		{
			if (_ownerWindowFieldInfo == null)
			{
				// Cached after the first successful lookup. If the field is missing it stays null,
				// the lookup repeats on each call, and no message is sent.
				_ownerWindowFieldInfo = typeof(Form).GetField("ownerWindow", BindingFlags.Instance | BindingFlags.NonPublic);
			}

			return _ownerWindowFieldInfo?.GetValue(form) as NativeWindow;
		}

		#endregion

		#region P/Invoke

		public static void ResetTaskbarIcon(Form form)
		{
			if (form?.ShowInTaskbar ?? true)
			{
				return;
			}
			var window = EnsureOwnerWindow(form);

			if (window != null && window.Handle != IntPtr.Zero)
			{
				UnsafeNativeMethods.SendMessage(window.Handle, 0x0080, 1, IntPtr.Zero);
			}
		}

		private static class UnsafeNativeMethods
		{
			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);
		}

		#endregion
	}
}
