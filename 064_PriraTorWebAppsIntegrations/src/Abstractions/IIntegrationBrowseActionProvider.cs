/*
 * Browses a tree of nodes in an external system, each call keyed by a node id and a map of browse
 * settings. GetNodeChildren returns a node's children and GetNodeDetails one node.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationBrowseActionProvider
{
    /// <summary>
    /// Implementers need to write only this token form and GetNodeDetails, because the default
    /// members below forward to them.
    /// </summary>
    Task<GetNodeChildrenResponse> GetNodeChildren(IDictionary<string, string> browseSettings, string nodeId, CancellationToken cancellationToken);

    Task<GetNodeResponse> GetNodeDetails(IDictionary<string, string> browseSettings, string nodeId, CancellationToken cancellationToken);

    /// <summary>
    /// Lists the settings the browse action expects in browseSettings.
    /// </summary>
    Task<IEnumerable<Setting>> SettingsDefinitions(CancellationToken cancellationToken);

    // The populate-default pre-processing stage's (056) forms, without a token.
    Task<GetNodeChildrenResponse> GetNodeChildren(IDictionary<string, string> browseSettings, string nodeId) =>
        GetNodeChildren(browseSettings, nodeId, CancellationToken.None);

    Task<GetNodeResponse> GetNodeDetails(IDictionary<string, string> browseSettings, string nodeId) =>
        GetNodeDetails(browseSettings, nodeId, CancellationToken.None);
}
