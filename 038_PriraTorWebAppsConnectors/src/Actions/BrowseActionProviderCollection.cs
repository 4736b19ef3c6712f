/*
 * Creates browse action providers for one connector instance. When CreateConnectorProvider returns
 * null for the action id, the method returns null instead of a provider. Otherwise the provider
 * gets the instance, the executor, the options and a setting mapper built from those same options.
 */
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Connectors.Actions;

internal class BrowseActionProviderCollection : ActionProviderCollection<Sdk.Actions.IBrowse>, IIntegrationBrowseActionProviderCollection
{
    public BrowseActionProviderCollection(ConnectorInstance instance, ConnectorExecutor executor, ConnectorPasswordSettingDecryptor passwordDecryptor)
        : base(instance, executor, passwordDecryptor)
    {
    }

    public IIntegrationBrowseActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null)
    {
        var provider = CreateConnectorProvider(actionId);
        return provider == null ? null : new BrowseActionProvider(Instance, Executor, provider, options, CreateSettingValueMapper(options));
    }
}
