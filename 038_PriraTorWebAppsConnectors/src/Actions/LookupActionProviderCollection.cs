/*
 * Creates lookup action providers for one connector instance. A null result from
 * CreateConnectorProvider makes the method return null. Otherwise the provider gets the instance,
 * the executor, the options and a setting mapper built from the same options.
 */
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Connectors.Actions;

internal class LookupActionProviderCollection : ActionProviderCollection<Sdk.Actions.ILookup>, IIntegrationLookupActionProviderCollection
{
    public LookupActionProviderCollection(ConnectorInstance instance, ConnectorExecutor executor, ConnectorPasswordSettingDecryptor passwordDecryptor)
        : base(instance, executor, passwordDecryptor)
    {
    }

    public IIntegrationLookupActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null)
    {
        var provider = CreateConnectorProvider(actionId);
        return provider == null ? null : new LookupActionProvider(Instance, Executor, provider, options, CreateSettingValueMapper(options));
    }
}
