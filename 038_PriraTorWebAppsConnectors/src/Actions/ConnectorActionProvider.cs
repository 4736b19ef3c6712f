using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// What the browse, lookup, search, table-query and validation providers share: each call runs in
/// the connector with the instance's connection settings, the action's settings and the user's
/// authorisation, resolved the way the upload provider resolves them.
/// </summary>
internal abstract class ConnectorActionProvider<TAction>
    where TAction : IActionProvider
{
    private readonly ConnectorInstance _instance;
    private readonly IntegrationOptions? _options;
    private readonly SettingValueMapper _settingValueMapper;

    protected ConnectorActionProvider(ConnectorInstance instance, ConnectorExecutor executor, TAction provider, IntegrationOptions? options, SettingValueMapper settingValueMapper)
    {
        _instance = instance;
        Executor = executor;
        Provider = provider;
        _options = options;
        _settingValueMapper = settingValueMapper;
    }

    protected ConnectorExecutor Executor { get; }

    protected TAction Provider { get; }

    /// <summary>
    /// The action's setting definitions, without values.
    /// </summary>
    protected IReadOnlyList<IntegrationClient.Setting> GetSettingsDefinitions()
    {
        return Executor.Execute((connector, context) =>
        {
            var settings = new ConnectorSettings(context.Logger);
            Provider.SettingDefinitions(context, settings);
            return settings.Select(SettingDefinitionMapper.Map).ToList();
        });
    }

    protected Task<TResult> ExecuteAsync<TResult>(IDictionary<string, string> actionSettingValues,
        Func<IContext, ConnectorSettings, Sdk.Authorisation.ClientAuthorisation, ConnectorSettings, Task<TResult>> func)
    {
        return Executor.ExecuteAsync(async (connector, context) =>
        {
            // Connection settings are defined by the connector first, so the stored instance
            // values have definitions to apply to.
            var connectionSettings = new ConnectorSettings(context.Logger);
            connector.ConnectionSettings(context, connectionSettings);
            _settingValueMapper.Apply(connectionSettings, _instance.ConnectionSettings);

            var actionSettings = new ConnectorSettings(context.Logger);
            Provider.SettingDefinitions(context, actionSettings);
            _settingValueMapper.Apply(actionSettings, actionSettingValues);

            var clientAuthorisation = ClientAuthorisationMapper.Map(
                _options?.ClientAuthorisation ?? new Integrations.Authentication.ClientAuthorisation());

            return await func(context, connectionSettings, clientAuthorisation, actionSettings);
        });
    }

    protected static List<string> Errors(ActionResult result) => result.Errors?.ToList() ?? [];
}
