/*
 * Holds a connection's id and key format, plus connector and plugin settings, either of which may
 * be null.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Integrations;

public interface IConnectionSettingsContainer
{
    ConnectionId ConnectionId { get; }
    ConnectorSettingKeyFormats ConnectorSettingKeyFormat { get; }
    ConnectorSettings? ConnectorSettings { get; }
    PluginSettings? PluginSettings { get; }
}
