/*
 * Builds a window positioner for a given native owner window handle.
 */
using System;

namespace PriraTor.UI.Wpf
{
	public interface IWindowPositionerFactory {
		IWindowPositioner Create(IntPtr owner_window_handle);
	}
}
