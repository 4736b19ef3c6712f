/*
 * Moves setting values between an ISettings collection and an IConnectorSettingsStore. Loading
 * copies each stored value into its setting, saving writes each setting's value back, and
 * SettingsHaveChanged compares the two. Every store call is given the setting's default value and
 * whether it is encrypted or a path, derived from its editor. Each operation catches and logs any
 * exception and returns a flag instead of throwing.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

public class ConnectorSettingsManager : IConnectorSettingsManager
{
    private readonly ISettings _connectorSettings;
    private readonly IConnectorSettingsStore _settingsStore;
    private readonly ILogger _logger;

    public ConnectorSettingsManager(ISettings connector_settings, IConnectorSettingsStore settings_store, ILogger logger)
    {
        _connectorSettings = connector_settings;
        _settingsStore = settings_store;
        _logger = logger;
    }

    public ISettings Settings => _connectorSettings;

    /// <summary>
    /// Rebuilt on every call from the setting's current editor, browse button and default value.
    /// </summary>
    private static ConnectorSettingValueOptions GetValueOptions(ISetting setting)
    {
        return new ConnectorSettingValueOptions { DefaultValue = setting.DefaultValue, IsEncrypted = ConnectorSettingsUtil.IsEncrypted(setting), IsPath = ConnectorSettingsUtil.IsPath(setting) };
    }

    public bool LoadSettings()
    {
        try
        {
            foreach (var setting in _connectorSettings)
            {
                // If a read throws, the settings before it keep their loaded values and the rest
                // keep their old ones.
                setting.Value = _settingsStore.GetValue(setting.Id, GetValueOptions(setting));
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    public bool SettingsHaveChanged()
    {
        try
        {
            foreach (var setting in _connectorSettings)
            {
                var saved_value = _settingsStore.GetValue(setting.Id, GetValueOptions(setting));

                // Null and empty count as equal. The comparison is ordinal, so a difference only
                // in letter case counts as a change.
                if(!string.Equals(setting.Value ?? string.Empty, saved_value ?? string.Empty))
                    return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        // When reading fails, the method reports a change, so callers treat the settings as
        // unsaved.
        return true;
    }

    public bool SaveSettings()
    {
        try
        {
            foreach (var setting in _connectorSettings)
            {
                // If a write throws, the earlier settings are already written and the later ones
                // are not.
                _settingsStore.SetValue(setting.Id, setting.Value, GetValueOptions(setting));
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }
}
