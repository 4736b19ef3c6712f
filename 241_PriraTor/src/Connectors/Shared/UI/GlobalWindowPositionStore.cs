/*
 * Reads and writes window positions in a local settings store, under a key built from the window
 * name; for example "InputBox" becomes "Window_InputBox".
 */
using System;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.Shared.UI
{
	// this stores window positions in a centralized location (looked up by name without the need to pass around setting objects)
	internal sealed class GlobalWindowPositionStore
	{
		private readonly ILocalSettingsStore _settingsStore;

		public GlobalWindowPositionStore(ILocalSettingsStore settings_store)
		{
			_settingsStore = settings_store;
		}

		private static string GetWindowKey(string name)
		{
			return "Window_" + name;
		}

		public WindowPosition Get(string name)
		{
			// Empty names are rejected as well as null ones, with ArgumentNullException in both
			// cases.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(nameof(name));
			}

			var key = GetWindowKey(name);

			var value = _settingsStore.Get(key);
			// A missing or empty stored value yields null, so callers must handle the case of no
			// saved position.
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			var position = new WindowPosition();
			position.ReadFromString(value);

			return position;
		}

		public void Set(string name, WindowPosition position)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(nameof(name));
			}

			var key = GetWindowKey(name);

			_settingsStore.Set(key, position.WriteToString());
		}
	}
}
