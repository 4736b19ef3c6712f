/*
 * Runs browse requests against one connector action and turns the connector's answers into
 * integration-client responses. Each request hands its browse settings and a callback to the base
 * ExecuteAsync. The callback receives context, connection settings, client authorisation and
 * settings, calls the connector with the node id, and maps status, errors and nodes. Children and
 * single-node requests share one node mapping.
 */
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Browse;
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// Runs one browse action of a connector instance.
/// </summary>
internal class BrowseActionProvider : ConnectorActionProvider<IBrowse>, IIntegrationBrowseActionProvider
{
    public BrowseActionProvider(ConnectorInstance instance, ConnectorExecutor executor, IBrowse provider, IntegrationOptions? options, SettingValueMapper settingValueMapper)
        : base(instance, executor, provider, options, settingValueMapper)
    {
    }

    /// <summary>
    /// Definitions come synchronously from the base class and are wrapped in an already completed
    /// task.
    /// </summary>
    public Task<IEnumerable<IntegrationClient.Setting>> SettingsDefinitions(CancellationToken cancellationToken)
        => Task.FromResult<IEnumerable<IntegrationClient.Setting>>(GetSettingsDefinitions());

    public Task<IntegrationClient.GetNodeChildrenResponse> GetNodeChildren(IDictionary<string, string> browseSettings, string nodeId, CancellationToken cancellationToken)
    {
        return ExecuteAsync(browseSettings, async (context, connectionSettings, clientAuthorisation, settings) =>
        {
            var result = await Provider.GetChildrenAsync(context, connectionSettings, clientAuthorisation, settings, nodeId, cancellationToken);
            // A null child list from the connector becomes an empty list, so Children is never
            // null.
            return new IntegrationClient.GetNodeChildrenResponse
            {
                StatusCode = StatusCodeMapper.Map(result.Status),
                Errors = Errors(result),
                Children = result.Children?.Select(Map).ToList() ?? []
            };
        });
    }

    public Task<IntegrationClient.GetNodeResponse> GetNodeDetails(IDictionary<string, string> browseSettings, string nodeId, CancellationToken cancellationToken)
    {
        return ExecuteAsync(browseSettings, async (context, connectionSettings, clientAuthorisation, settings) =>
        {
            var result = await Provider.GetNodeAsync(context, connectionSettings, clientAuthorisation, settings, nodeId, cancellationToken);
            // Unlike the children call, a missing node is passed on as null rather than replaced.
            return new IntegrationClient.GetNodeResponse
            {
                StatusCode = StatusCodeMapper.Map(result.Status),
                Errors = Errors(result),
                Node = result.Node == null ? null : Map(result.Node)
            };
        });
    }

    /// <summary>
    /// Copies the node's fields one for one; the same mapping serves both children and single-node
    /// answers.
    /// </summary>
    private static IntegrationClient.BrowseNode Map(IBrowseNode node) => new()
    {
        Id = node.Id, Name = node.Name, CanSelect = node.CanSelect, IsContainer = node.IsContainer, HasChildren = node.HasChildren,
        ParentId = node.ParentId, ParentName = node.ParentName, Properties = node.Properties
    };
}
