/*
 * Hands out validation action providers by action id: the base collection resolves the connector
 * provider for the id, and a found one is wrapped with the instance, executor, options and a
 * setting-value mapper built from those same options; an unknown id gives null.
 */
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Connectors.Actions;

internal class ValidationActionProviderCollection : ActionProviderCollection<Sdk.Actions.Validation.IValidator>, IIntegrationValidationActionProviderCollection
{
    public ValidationActionProviderCollection(ConnectorInstance instance, ConnectorExecutor executor, ConnectorPasswordSettingDecryptor passwordDecryptor)
        : base(instance, executor, passwordDecryptor)
    {
    }

    public IIntegrationValidationActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null)
    {
        var provider = CreateConnectorProvider(actionId);
        return provider == null ? null : new ValidationActionProvider(Instance, Executor, provider, options, CreateSettingValueMapper(options));
    }
}
