/*
 * Runs search actions. It maps the integration client's search request into the connector's
 * SearchQuery, runs the connector through the base ExecuteAsync, and maps search types and result
 * nodes back. Lists the connector leaves null become empty lists.
 */
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// Runs one search action of a connector instance.
/// </summary>
internal class SearchActionProvider : ConnectorActionProvider<ISearch>, IIntegrationSearchActionProvider
{
    public SearchActionProvider(ConnectorInstance instance, ConnectorExecutor executor, ISearch provider, IntegrationOptions? options, SettingValueMapper settingValueMapper)
        : base(instance, executor, provider, options, settingValueMapper)
    {
    }

    public Task<IEnumerable<IntegrationClient.Setting>> SettingsDefinitions(CancellationToken cancellationToken)
        => Task.FromResult<IEnumerable<IntegrationClient.Setting>>(GetSettingsDefinitions());

    public Task<IntegrationClient.GetSearchTypesResponse> GetSearchTypes(IDictionary<string, string> searchSettings, CancellationToken cancellationToken)
    {
        return ExecuteAsync(searchSettings, async (context, connectionSettings, clientAuthorisation, settings) =>
        {
            var result = await Provider.GetSearchTypesAsync(context, connectionSettings, clientAuthorisation, settings, cancellationToken);
            // Only each type's Id is carried over; a null list becomes empty.
            return new IntegrationClient.GetSearchTypesResponse
            {
                StatusCode = StatusCodeMapper.Map(result.Status),
                Errors = Errors(result),
                SearchTypes = result.SearchTypes?.Select(type => new IntegrationClient.SearchType { Id = type.Id }).ToList() ?? []
            };
        });
    }

    /// <summary>
    /// The query is built before ExecuteAsync runs. OR maps to Or and every other value, AND
    /// included, maps to And. Select is lazy, so an unsupported operator's ArgumentException
    /// surfaces only when the filter sequence is enumerated, and a null contraints passes on as
    /// null filters.
    /// </summary>
    public Task<IntegrationClient.SearchResponse> ExecuteSearch(IDictionary<string, string> searchSettings, IEnumerable<SearchConstraint> contraints,
        IntegrationClient.LogicalOperators logicalOperator, string typeId, string parentId, CancellationToken cancellationToken)
    {
        // None leaves the combination to the connector, whose default is And.
        var query = new SearchQuery(typeId, logicalOperator == IntegrationClient.LogicalOperators.OR ? LogicalOperators.Or : LogicalOperators.And,
            contraints?.Select(constraint => new SearchFilter(constraint.FieldId, Map(constraint.Operator), constraint.Value)));

        return ExecuteAsync(searchSettings, async (context, connectionSettings, clientAuthorisation, settings) =>
        {
            // parentId is passed to the connector unchanged, next to the query.
            var result = await Provider.SearchNodesAsync(context, connectionSettings, clientAuthorisation, settings, query, parentId, cancellationToken);
            // Search nodes copy the same fields as browse nodes except CanSelect; a null node list
            // becomes an empty list.
            return new IntegrationClient.SearchResponse
            {
                StatusCode = StatusCodeMapper.Map(result.Status),
                Errors = Errors(result),
                Results = result.Nodes?.Select(node => new IntegrationClient.SearchNode
                {
                    Id = node.Id, Name = node.Name, IsContainer = node.IsContainer, HasChildren = node.HasChildren,
                    ParentId = node.ParentId, ParentName = node.ParentName, Properties = node.Properties
                }).ToList() ?? []
            };
        });
    }

    /// <summary>
    /// Maps the four supported operators by name. Any other value throws ArgumentException naming
    /// both the value and the input parameter.
    /// </summary>
    private static FilterOperators Map(IntegrationClient.FilterOperators input) => input switch
    {
        IntegrationClient.FilterOperators.EQUALS => FilterOperators.Equals,
        IntegrationClient.FilterOperators.CONTAINS => FilterOperators.Contains,
        IntegrationClient.FilterOperators.STARTSWITH => FilterOperators.StartsWith,
        IntegrationClient.FilterOperators.ENDSWITH => FilterOperators.EndsWith,
        _ => throw new ArgumentException($"Filter operator '{input}' is not supported", nameof(input))
    };
}
