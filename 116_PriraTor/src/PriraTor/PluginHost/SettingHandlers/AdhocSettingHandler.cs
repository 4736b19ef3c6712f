/*
 * Routes reads and writes of setting keys under the "plugin\" prefix to an ad hoc setting service,
 * picking a store from the key's second component and the setting name from the third. GetValue
 * and SetValue filter keys the same way: a key outside the prefix, with fewer than three
 * components or with an unknown tier is declined by returning null or false. The private helpers
 * build the service request, throw if the service reports failure, and hand back its value.
 */
using Microsoft.Extensions.Logging;
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;

namespace PriraTor.PluginHost.SettingHandlers;

internal sealed class AdhocSettingHandler : ISettingHandler
{
	private readonly IAdhocSettingService _adhocSettingService;
	private readonly ILogger              _logger;

	public AdhocSettingHandler(IAdhocSettingService adhoc_setting_service, ILogger logger)
	{
		this._adhocSettingService = adhoc_setting_service;
		this._logger              = logger;
	}

	public GetSettingValueResult? GetValue(SettingKey key, string default_value, bool is_encrypted, bool is_path)
	{
		if (!key.LowercasePath.StartsWith("plugin\\"))
		{
			return null;
		}

		// Components 1 and 2 are read below, so shorter keys must be declined here or the indexing
		// would throw. For components such as [plugin, global, Timeout], Timeout is read from the
		// Global store.
		if (key.Components.Length < 3)
		{
			return null;
		}

		var tier   = key.Components[1];
		var setting_name = key.Components[2];

		// The tier is lowercased before matching, so "Global" and "GLOBAL" select the same store.
		switch (tier.ToLowerInvariant())
		{
			case "global":
			{
				return new GetSettingValueResult(
					this.GetSetting(AdhocSettingStores.Global, setting_name, default_value, is_encrypted, is_path)
				);
			}
			// All four of these tiers share the Job store, so one name under "kfi" and "upload"
			// refers to the same stored value.
			case "job":
			case "kfi":
			case "kfifield":
			case "upload":
			{
				return new GetSettingValueResult(
					this.GetSetting(AdhocSettingStores.Job, setting_name, default_value, is_encrypted, is_path)
				);
			}
		}

		// A recognised prefix with an unknown tier still returns null, the same as a key that is
		// not handled at all.
		return null;
	}

	private string GetSetting(AdhocSettingStores store, string name, string default_value, bool is_encrypted, bool is_path)
	{
		var result = this._adhocSettingService.GetSetting(new GetAdhocSettingRequest
		{
			Store        = store,
			Name         = name,
			DefaultValue = default_value,
			IsEncrypted  = is_encrypted,
			IsPath       = is_path
		});
		// A failed lookup surfaces as an exception rather than falling back to default_value.
		result.ThrowIfFailed();
		return result.Value!;
	}

	public bool SetValue(SettingKey key, string new_value, bool is_encrypted, bool is_path)
	{
		if (!key.LowercasePath.StartsWith("plugin\\"))
		{
			return false;
		}

		if (key.Components.Length < 3)
		{
			return false;
		}

		var tier   = key.Components[1];
		var setting_name = key.Components[2];

		// Uses the same tier-to-store mapping as GetValue, so a value written under a tier can be
		// read back under any tier mapped to the same store.
		switch (tier.ToLowerInvariant())
		{
			case "global":
			{
				return this.SetSetting(AdhocSettingStores.Global, setting_name, new_value, is_encrypted, is_path);
			}
			case "job":
			case "kfi":
			case "kfifield":
			case "upload":
			{
				return this.SetSetting(AdhocSettingStores.Job, setting_name, new_value, is_encrypted, is_path);
			}
		}

		return false;
	}

	private bool SetSetting(AdhocSettingStores store, string name, string new_value, bool is_encrypted, bool is_path)
	{
		var result = this._adhocSettingService.SetSetting(new SetAdhocSettingRequest
		{
			Store       = store,
			Name        = name,
			IsEncrypted = is_encrypted,
			IsPath      = is_path,
			NewValue    = new_value
		});
		// A failed write throws; the returned boolean is only the service's own result on success.
		result.ThrowIfFailed();
		return result.Value;
	}
}
