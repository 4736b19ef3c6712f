using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.Common;
using AppContext = PriraTor.Core.Common.AppContext;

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

		/// <summary>The application context the form reads and saves its settings through.</summary>
		protected readonly AppContext _appContext;

		protected readonly ILogger _logger;

		/// <summary>The window the form was last shown over by ShowOIDialog; set before the setup runs.</summary>
		protected IWin32Window? _owner;

		/// <summary>Handle of the window the form was shown over (zero when shown without one).</summary>
		protected IntPtr OwnerHandle => _owner?.Handle ?? IntPtr.Zero;

		/// <summary>How the last ShowOIDialog ended; Cancel until the form has been shown and closed.</summary>
		protected DialogResult _dialogResult = DialogResult.Cancel;

		private ResourceLoader? _resourceLoader;

		/// <summary>The form's embedded images and other resources (the UI culture's satellite assembly first).</summary>
		private protected ResourceLoader ResourceLoader => _resourceLoader ??= new ResourceLoader();

		/// <summary>For the designer.</summary>
		public FenveTia()
		{
			_logger = Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
		}

		public FenveTia(AppContext app_context, ILogger logger)
		{
			_appContext = app_context;
			_logger = logger;
		}

		/// <summary>
		/// Shows the form modally over <paramref name="owner"/> once <paramref name="setup_form"/> (when given) has
		/// filled it; a setup that fails cancels without showing the form. <paramref name="after_close"/> (when given)
		/// runs once the form has closed.
		/// </summary>
		public DialogResult ShowOIDialog(IWin32Window owner, Func<bool>? setup_form = null, Action? after_close = null)
		{
			_owner = owner;
			_dialogResult = DialogResult.Cancel;
			if (setup_form != null && !setup_form())
			{
				return DialogResult.Cancel;
			}
			_dialogResult = ShowDialog(owner);
			after_close?.Invoke();
			return _dialogResult;
		}

		/// <summary>Stops the form from redrawing until ResumeDrawing.</summary>
		public void SuspendDrawing() => SuspendDrawing(this);

		/// <summary>Lets the form redraw again and repaints it.</summary>
		public void ResumeDrawing() => ResumeDrawing(this);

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
