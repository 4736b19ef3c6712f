/*
 * Collects provider settings in call order for CapabilityBuilder; Settings is a read-only view of
 * the live list, so it also shows settings added later.
 */
using PriraTor.WebApps.Payments.Settings;
using System.Collections.Generic;

namespace PriraTor.WebApps.Payments.Modules.Capabilities
{
	public class SettingsBuilder
	{
		private readonly List<ProviderSetting> _settings = new List<ProviderSetting>();

		public SettingsBuilder AddSetting(ProviderSetting setting)
		{
			_settings.Add(setting);

			return this;
		}

		public SettingsBuilder AddSettings(IEnumerable<ProviderSetting> settings)
		{
			_settings.AddRange(settings);
			return this;
		}

		public IEnumerable<ProviderSetting> Settings => _settings.AsReadOnly();
	}
}
