/*
 * Writes and reads the five fields of a DataSourceConnectionSettings model through an
 * IJsonModelReaderWriter, pairing each value with the same field of a default-constructed
 * instance. Serialise and Deserialise use matching key strings. The profile reference goes through
 * a nested ConnectionProfileReferenceSerialiser. The two settings collections are read with an
 * invariant case-insensitive comparer and rebuilt as ConnectorSettings.
 */
using PriraTor.Configuration.Models;
using PriraTor.Settings.Serialisers.Json;
using System;

namespace PriraTor.Discovery.Settings.Serialisers.Json
{
    public class DataSourceConnectionSettingsSerialiser:
        IJsonModelSerialiser<DataSourceConnectionSettings>
    {
        /// <summary>
        /// Built once per serialiser and not changed here; its fields are the baseline passed with
        /// each value on save and the fallback passed to each GetSetting call on load.
        /// </summary>
        private readonly DataSourceConnectionSettings _defaultDataSourceConnectionSettings = new DataSourceConnectionSettings();
        /// <summary>
        /// One instance is shared by Serialise and Deserialise, so the reference is written and
        /// read by the same nested serialiser.
        /// </summary>
        private readonly ConnectionProfileReferenceSerialiser _connectionProfileReferenceSerialiser = new ConnectionProfileReferenceSerialiser();

        public void Serialise(IJsonModelReaderWriter config, DataSourceConnectionSettings connection_settings)
        {
            // Each key string here must match the one used in Deserialise; renaming only one side
            // means the saved value is no longer read back.
            config.SaveChangedSetting("ConnectorId", _defaultDataSourceConnectionSettings.ConnectorId, connection_settings.ConnectorId);
            // The extra argument hands this nested object to the reference serialiser.
            config.SaveChangedSetting("ConnectionProfileReference",
                                       _defaultDataSourceConnectionSettings.ConnectionProfileReference,
                                       connection_settings.ConnectionProfileReference,
                                       _connectionProfileReferenceSerialiser);
            config.SaveChangedSetting("ConnectorActionId", _defaultDataSourceConnectionSettings.ConnectorActionId, connection_settings.ConnectorActionId);
            config.SaveChangedSetting("ConnectionSettings", _defaultDataSourceConnectionSettings.ConnectionSettings, connection_settings.ConnectionSettings);
            config.SaveChangedSetting("ActionSettings", _defaultDataSourceConnectionSettings.ActionSettings, connection_settings.ActionSettings);
        }

        public void Deserialise(IJsonModelReaderWriter config, DataSourceConnectionSettings connection_settings)
        {
            connection_settings.ConnectorId = config.GetSetting("ConnectorId", _defaultDataSourceConnectionSettings.ConnectorId);
            connection_settings.ConnectionProfileReference = config.GetSetting("ConnectionProfileReference", 
                                                                                _defaultDataSourceConnectionSettings.ConnectionProfileReference, 
                                                                                _connectionProfileReferenceSerialiser);
            connection_settings.ConnectorActionId = config.GetSetting("ConnectorActionId", _defaultDataSourceConnectionSettings.ConnectorActionId);
            // The comparer goes to GetSetting along with the default, and the result is wrapped in
            // a new ConnectorSettings object before it is assigned to the property.
            connection_settings.ConnectionSettings =
                new ConnectorSettings(config.GetSetting("ConnectionSettings",
                                                        _defaultDataSourceConnectionSettings.ConnectionSettings,
                                                        StringComparer.InvariantCultureIgnoreCase));

            // Same pattern as ConnectionSettings, under its own key.
            connection_settings.ActionSettings =
                new ConnectorSettings(config.GetSetting("ActionSettings",
                                                        _defaultDataSourceConnectionSettings.ActionSettings,
                                                        StringComparer.InvariantCultureIgnoreCase));
        }

        public void UpgradeSettings(int build_version, IJsonModelReaderWriter config, DataSourceConnectionSettings connection_settings)
        {
        }
    }
}
