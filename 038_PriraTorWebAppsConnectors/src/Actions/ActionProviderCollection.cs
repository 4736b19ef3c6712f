using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// The actions of one kind (TAction) that an instance's connector registered: lists them, and
/// makes the connector's provider for one of them.
/// </summary>
internal abstract class ActionProviderCollection<TAction>
    where TAction : class, IActionProvider
{
    protected ActionProviderCollection(ConnectorInstance instance, ConnectorExecutor executor, ConnectorPasswordSettingDecryptor passwordDecryptor)
    {
        Instance = instance;
        Executor = executor;
        PasswordDecryptor = passwordDecryptor;
    }

    protected ConnectorInstance Instance { get; }

    protected ConnectorExecutor Executor { get; }

    protected ConnectorPasswordSettingDecryptor PasswordDecryptor { get; }

    public Task<IReadOnlyList<IntegrationClient.ActionInfo>> GetActionsInfo(CancellationToken cancellationToken)
    {
        IReadOnlyList<IntegrationClient.ActionInfo> actions = Executor.Execute((operation, context) => operation.ActionDescriptors
            .Where(descriptor => descriptor.InterfaceType == typeof(TAction))
            .Select(ActionDescriptorMapper.Map)
            .ToList());
        return Task.FromResult(actions);
    }

    /// <summary>
    /// The connector's provider for the action, or null when the connector registered no action
    /// of this kind with the id.
    /// </summary>
    protected TAction? CreateConnectorProvider(string actionId)
    {
        return Executor.Execute((operation, context) => operation.ActionDescriptors
            .FirstOrDefault(descriptor => descriptor.InterfaceType == typeof(TAction) && descriptor.Id == actionId)
            ?.CreateInstance<TAction>());
    }

    protected SettingValueMapper CreateSettingValueMapper(IntegrationOptions? options)
        => SettingValueMapper.FromOptions(options, PasswordDecryptor);
}
