/*
 * Maps the Name, UseDynamicName and Uid of a ConnectionProfileReference to and from JSON settings
 * through an IJsonModelReaderWriter. Serialise hands each value to SaveChangedSetting together
 * with the matching value from a default instance. Deserialise passes that same default to
 * GetSetting as the fallback. UpgradeSettings currently does nothing.
 */
using PriraTor.Configuration.Models;
using PriraTor.Settings.Serialisers.Json;

namespace PriraTor.Discovery.Settings.Serialisers.Json
{
	public class ConnectionProfileReferenceSerialiser : IJsonModelSerialiser<ConnectionProfileReference>
	{
		/// <summary>
		/// This fresh default instance supplies the setting keys through nameof, so Serialise and
		/// Deserialise use the same key for each property. It also supplies the baseline and
		/// fallback values.
		/// </summary>
		readonly ConnectionProfileReference _defaultConnectionProfileReference = new ConnectionProfileReference();

		public void Serialise(IJsonModelReaderWriter config, ConnectionProfileReference connection_profile_reference)
		{
			config.SaveChangedSetting(nameof(_defaultConnectionProfileReference.Name), _defaultConnectionProfileReference.Name, connection_profile_reference.Name);
			config.SaveChangedSetting(nameof(_defaultConnectionProfileReference.UseDynamicName), _defaultConnectionProfileReference.UseDynamicName, connection_profile_reference.UseDynamicName);
			config.SaveChangedSetting(nameof(_defaultConnectionProfileReference.Uid), _defaultConnectionProfileReference.Uid, connection_profile_reference.Uid);
		}

		public void Deserialise(IJsonModelReaderWriter config, ConnectionProfileReference connection_profile_reference)
		{
			connection_profile_reference.Name = config.GetSetting(nameof(_defaultConnectionProfileReference.Name), _defaultConnectionProfileReference.Name);
			connection_profile_reference.UseDynamicName = config.GetSetting(nameof(_defaultConnectionProfileReference.UseDynamicName), _defaultConnectionProfileReference.UseDynamicName);
			connection_profile_reference.Uid = config.GetSetting(nameof(_defaultConnectionProfileReference.Uid), _defaultConnectionProfileReference.Uid);
		}

		// ReSharper disable once UnusedParameter.Global
		public void UpgradeSettings(int build_version, IJsonModelReaderWriter config, ConnectionProfileReference connection_profile_reference)
		{
			// For any future upgrade of settings
			// we can check the serialised build_version for earlier version settings and do
			// some custom migration with config.GetSetting and config.SaveChangedSetting
		}
	}
}
