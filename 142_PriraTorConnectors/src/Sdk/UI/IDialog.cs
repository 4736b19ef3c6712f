/*
 * Describes a dialog that has a size, position, state and startup location, is shown over an owner
 * handle, and has load and close callbacks.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI
{
	internal interface IDialog
	{
		Rect WindowRect { get; set; }
		WindowState WindowState { get; set; }
		WindowStartupLocation StartupLocation { get; set; }
		bool AllowResize { get; }
		object ShowDialog(IntPtr owner_handle);

		IWin32Window AsWin32Window();

		Action LoadCallback { get; set; }

		Action CloseCallback { get; set; }
	}
}
