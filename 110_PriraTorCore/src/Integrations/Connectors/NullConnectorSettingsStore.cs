/*
 * Provides one shared settings store, reachable only through Instance because the constructor is
 * private. Both GetValue and SetValue throw NotImplementedException.
 */
namespace PriraTor.Core.Integrations.Connectors;

internal sealed class NullConnectorSettingsStore : IConnectorSettingsStore
{
    public static NullConnectorSettingsStore Instance { get; } = new NullConnectorSettingsStore();

    private NullConnectorSettingsStore()
    {
    }

    public string GetValue(string setting_id, ConnectorSettingValueOptions options = default) => throw new NotImplementedException();

    public void SetValue(string setting_id, string new_value, ConnectorSettingValueOptions options = default) => throw new NotImplementedException();
}
