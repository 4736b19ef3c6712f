/*
 * Adapts a plain string dictionary to IConnectorSettingsStore by passing each read and write to
 * ConfigHelper, with the value options unpacked into separate arguments.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Core.Integrations.Connectors;

public class ConnectorSettingsStore : IConnectorSettingsStore
{
    private readonly IDictionary<string, string> _settingsStore;
    private readonly ILogger _logger;

    public ConnectorSettingsStore(IDictionary<string, string> settings_store, ILogger logger)
    {
        _settingsStore = settings_store;
        _logger = logger;
    }

    public string GetValue(string setting_id, ConnectorSettingValueOptions options = default)
    {
        // A null default value is sent as empty. Default options mean no default, not encrypted,
        // and not a path.
        return ConfigHelper.GetSettingValue(_settingsStore, setting_id, options.DefaultValue ?? string.Empty, options.IsEncrypted,
            options.IsPath, _logger);
    }

    public void SetValue(string setting_id, string new_value, ConnectorSettingValueOptions options = default)
    {
        // A null new value is stored as an empty string.
        ConfigHelper.SetSettingValue(_settingsStore, setting_id, options.DefaultValue ?? string.Empty, options.IsEncrypted,
            options.IsPath, new_value ?? string.Empty, _logger);
    }
}
