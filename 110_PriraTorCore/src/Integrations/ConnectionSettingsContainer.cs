/*
 * Holds the settings a connector reads for one connection: its id, key format, connector settings
 * and optional plugin settings. ConnectorSettings is required in every initializer.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Integrations;

public class ConnectionSettingsContainer : IConnectionSettingsContainer
{
    public ConnectionId ConnectionId { get; init; }

    public ConnectorSettingKeyFormats ConnectorSettingKeyFormat { get; init; }

    public required ConnectorSettings ConnectorSettings { get; init; }

    public PluginSettings PluginSettings { get; init; }
}
