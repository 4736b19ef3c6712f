using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms
{
	/// <summary>
	/// The base form of the client's Windows Forms editors and dialogs (written for the build: no part held it; only the
	/// members its forms call).
	/// </summary>
	public class FenveTia : Form
	{
		private const int WM_SETREDRAW = 0x000B;

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>Stops the target from redrawing until ResumeDrawing.</summary>
		public void SuspendDrawing(Control target)
		{
			SendMessage(target.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>Lets the target redraw again and repaints it.</summary>
		public void ResumeDrawing(Control target)
		{
			SendMessage(target.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
			target.Refresh();
		}
	}
}
