/*
 * Creates table-query action providers for one connector instance. A null result from
 * CreateConnectorProvider makes the method return null. Otherwise the provider gets the instance,
 * the executor, the options and a setting mapper built from the same options.
 */
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Connectors.Actions;

internal class TableQueryActionProviderCollection : ActionProviderCollection<Sdk.Actions.ITableQuery>, IIntegrationTableQueryActionProviderCollection
{
    public TableQueryActionProviderCollection(ConnectorInstance instance, ConnectorExecutor executor, ConnectorPasswordSettingDecryptor passwordDecryptor)
        : base(instance, executor, passwordDecryptor)
    {
    }

    public IIntegrationTableQueryActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null)
    {
        var provider = CreateConnectorProvider(actionId);
        return provider == null ? null : new TableQueryActionProvider(Instance, Executor, provider, options, CreateSettingValueMapper(options));
    }
}
