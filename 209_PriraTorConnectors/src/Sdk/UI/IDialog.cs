using System;
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// WindowState and WindowStartupLocation here resolve to this namespace's enums, because the
	/// enclosing namespace outranks the System.Windows import. ShowDialog returns object, so
	/// callers must cast it to the expected result.
	/// </summary>
	internal interface IDialog
	{
		/// <summary>
		/// Gets/sets the bounding rectangle of the form
		/// </summary>
		Rect WindowRect { get; set; }

		/// <summary>
		/// Gets/sets the state of the form
		/// </summary>
		WindowState WindowState { get; set; }

		/// <summary>
		/// Gets/sets the startup location of the form
		/// </summary>
		WindowStartupLocation StartupLocation { get; set; }

		/// <summary>
		/// Whether the user is able to resize the window
		/// </summary>
		bool AllowResize { get; }

		/// <summary>
		/// Show the dialog window
		/// </summary>
		object ShowDialog(IntPtr owner_handle);

		/// <summary>
		/// Returns the IWin32Window that corresponds to the dialog
		/// </summary>
		IWin32Window AsWin32Window();

		/// <summary>
		/// Raised by the child window after it has been loaded
		/// </summary>
		Action LoadCallback { get; set; }

		/// <summary>
		/// Raised by the child window after it has closed
		/// </summary>
		Action CloseCallback { get; set; }
		}
}
