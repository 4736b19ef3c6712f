/*
 * Scopes a shared string dictionary of settings to one connector and one setting category, so
 * callers pass only the setting id. The category enum is turned into its name once, in the
 * constructor. Every call builds the full key through ConfigHelper.ConnectorSettingKey from the
 * connector id, category name and setting id. Reads and writes then go through ConfigHelper,
 * passing the options' encryption and path flags.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Provides store category specific access to connector settings,
/// stored in the application Settings.User.config file.
/// </summary>
/// <remarks>
/// Connector settings are prefixed in the Settings.user.config file with
/// <c>Connector.[connector_id].[category_name].[setting_id]</c>.
/// <para>Example: <c>Connector.QuickBooks.Connection.URI</c></para> 
/// </remarks>
public class ConnectorIdAndCategoryAwareSettingsStore : IConnectorSettingsStore
{
    private readonly string _connectorId;
    private readonly string _categoryName;
    private readonly IDictionary<string, string> _settingsStore;
    private readonly ILogger _logger;

    public ConnectorIdAndCategoryAwareSettingsStore(string connector_id, ConnectorSettingCategories category, IDictionary<string, string> settings_store, ILogger logger)
    {
        _connectorId = connector_id;
        // GetName throws ArgumentException for a category it has no name for, so a store for such
        // a category cannot be constructed.
        _categoryName = ConnectorSettingCategoryNames.GetName(category);
        _settingsStore = settings_store;
        _logger = logger;
    }

    private string GetSettingKey(string setting_id)
    {
        return ConfigHelper.ConnectorSettingKey(_connectorId, _categoryName, setting_id);
    }

    public string GetValue(string setting_id, ConnectorSettingValueOptions options = default)
    {
        return ConfigHelper.GetSettingValue(_settingsStore,
            GetSettingKey(setting_id),
            options.DefaultValue ?? string.Empty, options.IsEncrypted, options.IsPath, _logger);
    }

    public void SetValue(string setting_id, string new_value, ConnectorSettingValueOptions options = default)
    {
        // A null DefaultValue is passed as an empty string, and a null new value is stored as an
        // empty string.
        ConfigHelper.SetSettingValue(_settingsStore,
            GetSettingKey(setting_id),
            options.DefaultValue ?? string.Empty, options.IsEncrypted, options.IsPath,
            new_value ?? string.Empty, _logger);
    }

    public void Remove(string setting_id)
    {
        // Removal bypasses ConfigHelper and deletes the raw key directly; IDictionary.Remove
        // treats a missing key as no error.
        _settingsStore.Remove(GetSettingKey(setting_id));
    }
}
