/*
 * Builds a settings-backed discovery profile repository over one field's DiscoveryProfiles list.
 * Saving through that repository rewrites the field's own list and then stores the settings.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery.Settings
{
	public class SettingsDiscoveryProfileRepositoryFactory
	{
		readonly ILogger _logger;
		readonly IStoreSettingsCommand _storeSettingsCommand;

		public SettingsDiscoveryProfileRepositoryFactory(ILogger logger, IStoreSettingsCommand store_settings_command)
		{
			_logger = logger;
			_storeSettingsCommand = store_settings_command;
		}

		public SettingsDiscoveryProfileRepository Create(KfiFieldConfiguration field)
		{
			var collection = field.DiscoveryProfiles;

			return new SettingsDiscoveryProfileRepository(_storeSettingsCommand, collection);
		}
	}
}
