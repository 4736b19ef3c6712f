/*
 * Runs one lookup action of an integration instance through the integration services client.
 * SettingsDefinitions fetches the action's setting definitions. ExecuteLookup builds a request
 * from mapped client authorisation, the instance's connection settings and the caller's lookup
 * settings, sends it, and converts the response into the abstraction's LookupResult. One
 * SettingValueMapper, made from the options, maps both sets of settings.
 */
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

internal class LookupActionProvider : IIntegrationLookupActionProvider
{
    private readonly IIntegrationInstance _instance;
    private readonly string _actionId;
    private readonly IntegrationClient.IIntegrationServicesClient _client;
    private readonly SettingValueMapper _settingValueMapper;
    private readonly IntegrationOptions _options;

    public LookupActionProvider(
        IIntegrationInstance instance,
        string actionId,
        IntegrationClient.IIntegrationServicesClient client,
        IntegrationOptions options)
    {
        _instance = instance;
        _actionId = actionId;
        _client = client;
        _options = options;
        _settingValueMapper = SettingValueMapper.FromOptions(options);
    }

    public async Task<IEnumerable<IntegrationClient.Setting>> SettingsDefinitions(CancellationToken cancellationToken)
    {
        return await _client.GetLookupSettingsAsync(_instance.Type.Id, _actionId, null, cancellationToken);
    }

    public async Task<LookupResult> ExecuteLookup(IDictionary<string, string> settingsValues,
        CancellationToken cancellationToken)
    {
        var request = new IntegrationClient.LookupRequest
        {
            ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new()),
            ConnectionSettings = _settingValueMapper.Map(_instance.Connection.Settings),
            LookupSettings = _settingValueMapper.Map(settingsValues)
        };

        return MapLookupResult(await _client.ExecuteLookupAsync(_instance.Type.Id, _actionId, null, request, cancellationToken));
    }

    /// <summary>
    /// Copies the status code, errors and interactive-authorisation flag as they are; each returned
    /// value becomes a LookupItem with its name and value and null attributes. Values stays null
    /// when the response has none, and Select is lazy, so the items are built only when Values is
    /// enumerated.
    /// </summary>
    private static LookupResult MapLookupResult(IntegrationClient.LookupResponse lookupResponse)
    {
        return new LookupResult
        {
            InteractiveAuthorisationRequired = lookupResponse.InteractiveAuthorisationRequired,
            Errors = lookupResponse.Errors,
            Values = lookupResponse.Values?.Select(x => new LookupItem
            {
                Name = x.Name,
                Value = x.Value,
                Attributes = null
            }),
            StatusCode = lookupResponse.StatusCode
        };
    }
}
