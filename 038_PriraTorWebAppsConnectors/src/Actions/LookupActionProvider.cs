/*
 * Runs a lookup action through the base ExecuteAsync and maps the connector's values into lookup
 * items. It also carries over status, errors and the interactive-authorisation flag.
 */
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// Runs one lookup action of a connector instance.
/// </summary>
internal class LookupActionProvider : ConnectorActionProvider<ILookup>, IIntegrationLookupActionProvider
{
    public LookupActionProvider(ConnectorInstance instance, ConnectorExecutor executor, ILookup provider, IntegrationOptions? options, SettingValueMapper settingValueMapper)
        : base(instance, executor, provider, options, settingValueMapper)
    {
    }

    /// <summary>
    /// Wraps the base class's definitions in a completed task; nothing here runs asynchronously.
    /// </summary>
    public Task<IEnumerable<IntegrationClient.Setting>> SettingsDefinitions(CancellationToken cancellationToken)
        => Task.FromResult<IEnumerable<IntegrationClient.Setting>>(GetSettingsDefinitions());

    public Task<LookupResult> ExecuteLookup(IDictionary<string, string> lookupSettings, CancellationToken cancellationToken)
    {
        return ExecuteAsync(lookupSettings, async (context, connectionSettings, clientAuthorisation, settings) =>
        {
            var result = await Provider.LookupValuesAsync(context, connectionSettings, clientAuthorisation, settings, cancellationToken);
            // Values stays null when the connector returns none, unlike the browse and search
            // lists. Each item gets its name and value plus a new empty attribute dictionary.
            return new LookupResult
            {
                StatusCode = StatusCodeMapper.Map(result.Status),
                InteractiveAuthorisationRequired = result.InteractiveAuthorisationRequired,
                Errors = Errors(result),
                Values = result.Values?.Select(value => new LookupItem { Name = value.Name, Value = value.Value, Attributes = new Dictionary<string, string>() }).ToList()
            };
        });
    }
}
