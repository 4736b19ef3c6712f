/*
 * Positions a WPF window through the window manager from a WindowPosition object it shares with
 * its creator, and writes the window's placement back into that same object.
 */
using System;
using System.Windows;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.UI.Wpf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.UI
{
	internal sealed class DefaultWindowPositioner : IWindowPositioner
	{
		private readonly WindowPosition _position;
		private readonly IWindowManager _windowManager;
		private readonly IntPtr _ownerWindowHandle;

		public DefaultWindowPositioner(WindowPosition position, IWindowManager window_manager, IntPtr owner_window_handle)
		{
			_position = position;
			_windowManager = window_manager;
			_ownerWindowHandle = owner_window_handle;
		}

		public void ApplyPosition(Window window)
		{
			_windowManager.PositionDialog(window, _position, _ownerWindowHandle);
		}

		public void RememberPosition(Window window)
		{
			var position = _windowManager.GetDialogPosition(window);

			// Copying fields into the shared object instead of replacing it means every holder of
			// that reference sees the remembered placement.
			_position.Rectangle = position.Rectangle;
			_position.Sizable = position.Sizable;
			_position.WindowState = position.WindowState;
		}
	}
}
