/*
 * Creates positioners that keep a window's placement as a serialized string in an ISetting instead
 * of in a shared object. Each ApplyPosition parses the setting's current value, and each
 * RememberPosition overwrites it with WriteToString output, so that string is the only state
 * carried between dialogs.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.UI.Wpf;
using System;

namespace PriraTor.Connectors.Shared.UI
{
	public sealed class SettingBackedWindowPositionerFactory : IWindowPositionerFactory
	{
		private readonly ISetting _setting;
		private readonly IWindowManager _windowManager;

		public SettingBackedWindowPositionerFactory(ISetting setting, IWindowManager window_manager)
		{
			_setting = setting;
			_windowManager = window_manager;
		}

		public IWindowPositioner Create(IntPtr owner_window_handle)
		{
			return new SettingBackedWindowPositioner(_setting, _windowManager, owner_window_handle);
		}
	}

	public sealed class SettingBackedWindowPositioner : IWindowPositioner
	{
		private readonly ISetting _setting;
		private readonly IWindowManager _windowManager;
		private readonly IntPtr _ownerWindowHandle;
		private WindowPosition _windowPosition;

		public SettingBackedWindowPositioner(ISetting setting, IWindowManager window_manager, IntPtr owner_window_handle)
		{
			_setting = setting;
			_windowManager = window_manager;
			_ownerWindowHandle = owner_window_handle;
		}

		public void ApplyPosition(System.Windows.Window window)
		{
			var position = new WindowPosition();
			// An empty setting leaves a fresh default WindowPosition, which the window manager
			// then applies.
			if (!string.IsNullOrEmpty(_setting.Value))
			{
				position.ReadFromString(_setting.Value);
			}

			_windowManager.PositionDialog(window, position, _ownerWindowHandle);
		}

		public void RememberPosition(System.Windows.Window window)
		{
			var position = _windowManager.GetDialogPosition(window);
			// Because the string is stored rather than the object, a later ApplyPosition always
			// re-reads what was last written here.
			_setting.Value = position.WriteToString();
		}
	}
}
