/*
 * Creates upload action providers for one connector instance. Unlike the other collections it
 * never returns null, so callers get either a provider or an exception.
 */
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Connectors.Actions;

internal class UploadActionProviderCollection : ActionProviderCollection<Sdk.Actions.IUpload>, IIntegrationUploadActionProviderCollection
{
    public UploadActionProviderCollection(ConnectorInstance instance, ConnectorExecutor executor, ConnectorPasswordSettingDecryptor passwordDecryptor)
        : base(instance, executor, passwordDecryptor)
    {
    }

    /// <summary>
    /// Throws when the connector has no upload action with the id.
    /// </summary>
    public IIntegrationUploadActionProvider CreateActionProvider(string actionId, IntegrationOptions? options = null)
    {
        // The exception is a plain Exception whose message carries the instance's ConnectorId and
        // the requested action id.
        var provider = CreateConnectorProvider(actionId)
            ?? throw new Exception($"Could not find upload action: ConnectorId='{Instance.ConnectorId}', ActionId='{actionId}'");
        return new UploadActionProvider(Instance, Executor, provider, options, CreateSettingValueMapper(options));
    }
}
