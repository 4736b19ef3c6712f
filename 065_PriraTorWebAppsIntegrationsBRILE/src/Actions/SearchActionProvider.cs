/*
 * Runs one search action of an integration instance through the integration services client. A
 * caller can read the action's setting definitions, ask which search types the action offers, and
 * run a search made of field constraints joined by one logical operator, optionally scoped to a
 * type and a parent. Each request bundles client authorisation mapped from the options with the
 * instance's connection settings and the caller's search settings, both passed through one
 * SettingValueMapper built from the options.
 */
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

internal class SearchActionProvider : IIntegrationSearchActionProvider
{
    private readonly IIntegrationInstance _instance;
    private readonly string _actionId;
    private readonly IntegrationClient.IIntegrationServicesClient _client;
    private readonly SettingValueMapper _settingValueMapper;
    private readonly IntegrationOptions _options;

    public SearchActionProvider(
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
        return await _client.GetSearchSettingsAsync(_instance.Type.Id, _actionId, null, cancellationToken);
    }

    public async Task<IntegrationClient.GetSearchTypesResponse> GetSearchTypes(
        IDictionary<string, string> searchSettings,
        CancellationToken cancellationToken)
    {
        var request = new IntegrationClient.GetSearchTypesRequest
        {
            ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new()),
            SearchSettings = _settingValueMapper.Map(searchSettings),
            ConnectionSettings = _settingValueMapper.Map(_instance.Connection.Settings)
        };

        return await _client.GetSearchTypesAsync(_instance.Type.Id, _actionId, null, request, cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<IntegrationClient.SearchResponse> ExecuteSearch(
        IDictionary<string, string> searchSettings,
        IEnumerable<SearchConstraint> contraints,
        IntegrationClient.LogicalOperators logicalOperator,
        string typeId,
        string parentId,
        CancellationToken cancellationToken)
    {
        // Each constraint becomes a filter with its field id, operator and value, in the same
        // order. ToList builds the list right away, so constraints are enumerated once here and
        // must not be null, since Select throws ArgumentNullException. Example: two constraints
        // and a given logical operator give a query with two filters joined by that operator.
        var query = new IntegrationClient.SearchQuery
        {
            Filters = contraints.Select(c => new IntegrationClient.SearchFilter
            {
                FieldId = c.FieldId,
                Operator = c.Operator,
                Value = c.Value
            }).ToList(),
            Operator = logicalOperator,
            TypeId = typeId
        };

        // parentId and the query's typeId are passed through as given, null included.
        var request = new IntegrationClient.SearchRequest
        {
            ClientAuthorisation = ClientAuthorisationMapper.Map(_options?.ClientAuthorisation ?? new()),
            ConnectionSettings = _settingValueMapper.Map(_instance.Connection.Settings),
            SearchSettings = _settingValueMapper.Map(searchSettings),
            ParentId = parentId,
            SearchQuery = query
        };

        return await _client.ExecuteSearchAsync(_instance.Type.Id, _actionId, null, request, cancellationToken)
            .ConfigureAwait(false);
    }
}
