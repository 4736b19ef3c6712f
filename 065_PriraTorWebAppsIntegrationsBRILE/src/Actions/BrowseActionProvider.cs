/*
 * Wraps one browse action of an integration instance as calls to the integration services client:
 * reading the action's setting definitions, fetching a node's details and listing a node's
 * children. Each node request carries client authorisation mapped from the options, the instance's
 * connection settings and the caller's browse settings, both passed through one SettingValueMapper
 * built at construction. The instance type id and the action id fixed in the constructor select
 * the remote action, so one provider serves one action.
 */
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

internal class BrowseActionProvider : IIntegrationBrowseActionProvider
{
    private readonly IIntegrationInstance _instance;
    private readonly string _actionId;
    private readonly IntegrationClient.IIntegrationServicesClient _client;
    private readonly SettingValueMapper _settingValueMapper;
    private readonly IntegrationOptions _options;

    public BrowseActionProvider(
        IIntegrationInstance instance,
        string actionId,
        IntegrationClient.IIntegrationServicesClient client,
        IntegrationOptions options)
    {
        _instance = instance;
        _actionId = actionId;
        _client = client;
        _options = options;
        // Options may be null; the mapper then has no filter and no overrides, so setting values
        // are sent without being filtered or replaced.
        _settingValueMapper = SettingValueMapper.FromOptions(options);
    }

    public async Task<IEnumerable<IntegrationClient.Setting>> SettingsDefinitions(CancellationToken cancellationToken)
    {
        return await _client.GetBrowseSettingsAsync(_instance.Type.Id, _actionId, null, cancellationToken);
    }

    public async Task<IntegrationClient.GetNodeResponse> GetNodeDetails(
        IDictionary<string, string> browseSettings,
        string nodeId,
        CancellationToken cancellationToken)
    {
        // With null options, or options without client authorisation, a new empty authorisation
        // object is mapped instead. The mapped setting sequences are lazy iterators, so overrides
        // and filters run only when they are enumerated, not while the request is built.
        var request = new IntegrationClient.GetNodeRequest
        {
            ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new()),
            BrowseSettings = _settingValueMapper.Map(browseSettings),
            ConnectionSettings = _settingValueMapper.Map(_instance.Connection.Settings),
            NodeId = nodeId
        };

        return await _client.GetNodeByIdAsync(_instance.Type.Id, _actionId, null, request, cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<IntegrationClient.GetNodeChildrenResponse> GetNodeChildren(
        IDictionary<string, string> browseSettings,
        string nodeId,
        CancellationToken cancellationToken)
    {
        // Same request shape as GetNodeDetails; nodeId is passed through unchanged, null included.
        var request = new IntegrationClient.GetNodeChildrenRequest
        {
            BrowseSettings = _settingValueMapper.Map(browseSettings),
            ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new()),
            ConnectionSettings = _settingValueMapper.Map(_instance.Connection.Settings),
            NodeId = nodeId
        };

        return await _client.GetNodeChildrenAsync(_instance.Type.Id, _actionId, null, request, cancellationToken)
            .ConfigureAwait(false);
    }
}
