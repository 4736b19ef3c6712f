/*
 * Chooses the settings manager for a connection profile from its Type. Connector and plugin
 * profiles get the injected provider instances, which are shared across calls. Disabled profiles
 * get a fresh NullConnectionSettingsProvider. Any other type throws ArgumentException.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Server.Web.ConnectionProfiles;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

public class ConnectionSettingsManagerProvider : IConnectionSettingsManagerProvider
{
    private readonly ConnectorConnectionSettingsProvider _connectorSettingsProvider;
    private readonly PluginConnectionSettingsProvider _pluginSettingsProvider;

    public ConnectionSettingsManagerProvider(ConnectorConnectionSettingsProvider connector_settings_provider,
                                             PluginConnectionSettingsProvider plugin_settings_provider)
    {
        _connectorSettingsProvider = connector_settings_provider;
        _pluginSettingsProvider = plugin_settings_provider;
    }
    public IConnectionSettingsManager For(ConnectionProfileConfiguration connection_profile)
    {
        return connection_profile.Type switch
        {
            ConnectionTypes.Connector => _connectorSettingsProvider,
            ConnectionTypes.Plugin => _pluginSettingsProvider,
            ConnectionTypes.Disabled => new NullConnectionSettingsProvider(),
            _ => throw new ArgumentException($"Connection type {connection_profile.Type} is not supported")
        };
    }
}
