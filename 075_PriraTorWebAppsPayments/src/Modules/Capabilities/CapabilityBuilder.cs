/*
 * Fluent builder for provider capability descriptors: Create starts an empty builder, the With
 * methods and CanCharge record values, and Build copies them into a private IProviderCapability
 * implementation. The caller adds settings to a SettingsBuilder inside a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Payments.Modules.Capabilities
{
	public class CapabilityBuilder
	{
		private string _id;
		private string _name;
		private string _description;
		private bool _charge = false;
		private readonly SettingsBuilder _settingsBuilder = new SettingsBuilder();

		private CapabilityBuilder()
		{
		}

		public static CapabilityBuilder Create()
		{
			return new CapabilityBuilder();
		}

		/// <summary>
		/// ToArray copies the settings, so later additions don't change a built capability. The
		/// builder's own list keeps growing, though, so a second Build also holds everything added
		/// before it.
		/// </summary>
		public IProviderCapability Build()
		{
			return new Capability()
			{
				Id = _id,
				Name = _name,
				Description = _description,
				Settings = _settingsBuilder.Settings.ToArray(),
				CanCharge = _charge
			};
		}

		public CapabilityBuilder WithId(string id)
		{
			_id = id;

			return this;
		}

		public CapabilityBuilder WithName(string name)
		{
			_name = name;

			return this;
		}

		public CapabilityBuilder WithDescription(string description)
		{
			_description = description;

			return this;
		}

		public CapabilityBuilder WithSettings(Action<SettingsBuilder> settings)
		{
			settings(_settingsBuilder);

			return this;
		}

		/// <summary>
		/// If this is never called the capability cannot charge; calling it with no argument turns
		/// charging on.
		/// </summary>
		public CapabilityBuilder CanCharge(bool charge = true)
		{
			_charge = charge;

			return this;
		}

		private class Capability : IProviderCapability
		{
			public string Id { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }
			public bool CanCharge { get; set; }
			public ProviderSetting[] Settings { get; set; }

			public IEnumerable<ProviderSetting> GetCapabilitySettings()
			{
				return Settings;
			}
		}
	}
}
