/*
 * Lets a user pick a document or folder from a tree that starts at the Enterprise workspace. Each
 * call opens a fresh client through the connector and disposes it when done. A failed server
 * result is mapped to its status code and message, and any exception to BadUnknown. Node ids going
 * in and out are serialised ObjectHandles, so an id made by ConvertNodeInfoToBrowseNode can be
 * passed back to GetChildrenAsync or GetNodeAsync unchanged. Both calls report the same display
 * columns, whose keys match the Properties each node carries.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service.Actions
{
    /// <summary>
    /// Browse provider for documents and folders (registered by the connector, not shipped; written for the build after
    /// BrowseClassifications). The top of the tree is the Enterprise workspace; a node's id is its ObjectHandle
    /// ("node||volume"), the form the upload's parent folder field reads.
    /// </summary>
    internal class BrowseDocumentsAndFolders : IBrowse
    {
        private readonly Connector _connector;

        public BrowseDocumentsAndFolders(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Defines no browse settings of its own.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        /// <summary>
        /// An empty node_id gives the Enterprise workspace as the only child; any other value is read as an ObjectHandle
        /// and its sub-nodes are listed in the server's order.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings? connection_settings, ClientAuthorisation? client_authorisation, ISettings? browse_settings, string? node_id, CancellationToken cancellation_token)
        {
            try
            {
                (var status_code, var connection, var message) = await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);
                // A bad status from client creation is passed through with its message and no
                // nodes.
                if (status_code != StatusCodes.Good)
                    return new GetChildrenResult(status_code, message);

                // The using disposes the connection wrapper on every way out, early returns and
                // exceptions included.
                using (var disposable_connection = connection)
                {
                    var client = disposable_connection.Instance;
                    if (string.IsNullOrEmpty(node_id))
                    {
                        var workspace_result = await client.GetWorkspacesInfoAsync(WorkspaceTypes.Enterprise).ConfigureAwait(false);
                        if (!workspace_result.Success)
                            return new GetChildrenResult(workspace_result.StatusCode, workspace_result.ErrorMessage);

                        // The root level holds a single node, the workspace itself, so the user
                        // opens it to reach its contents.
                        return new GetChildrenResult(StatusCodes.Good, GetDisplayProperties(), new[] { ConvertNodeInfoToBrowseNode(workspace_result.Value) });
                    }

                    var handle = ObjectHandle.Deserialise(node_id);
                    // Only the id and volume are filled in on this NodeInfo; GetSubNodesAsync gets
                    // nothing else about the parent, and the parent is never read first.
                    var children_result = await client.GetSubNodesAsync(new NodeInfo { ID = handle.NodeId, VolumeId = handle.VolumeId }).ConfigureAwait(false);
                    if (!children_result.Success)
                        return new GetChildrenResult(children_result.StatusCode, children_result.ErrorMessage);

                    // Children keep the order the server returned them in, with no sorting.
                    return new GetChildrenResult(StatusCodes.Good, GetDisplayProperties(), children_result.Value.Select(ConvertNodeInfoToBrowseNode).ToList());
                }
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());
                // The full exception is logged, and the caller gets BadUnknown with only its
                // message.
                return new GetChildrenResult(StatusCodes.BadUnknown, exception.Message);
            }
        }

        /// <summary>
        /// Returns the node itself; an empty id gives the Enterprise workspace, the root level GetChildrenAsync shows.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings? connection_settings, ClientAuthorisation? client_authorisation, ISettings? browse_settings, string? node_id, CancellationToken cancellation_token)
        {
            try
            {
                (var status_code, var connection, var message) = await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);
                if (status_code != StatusCodes.Good)
                    return new GetNodeResult(status_code, message);

                using (var disposable_connection = connection)
                {
                    var client = disposable_connection.Instance;
                    ClientResult<NodeInfo> node_result;
                    if (string.IsNullOrEmpty(node_id))
                    {
                        node_result = await client.GetWorkspacesInfoAsync(WorkspaceTypes.Enterprise).ConfigureAwait(false);
                    }
                    else
                    {
                        var handle = ObjectHandle.Deserialise(node_id);
                        node_result = await client.GetNodeAsync(handle.VolumeId, handle.NodeId).ConfigureAwait(false);
                    }

                    if (!node_result.Success)
                        return new GetNodeResult(node_result.StatusCode, node_result.ErrorMessage);

                    // This uses the same conversion as the children listing, so a node looks the
                    // same whichever call returned it.
                    return new GetNodeResult(StatusCodes.Good, GetDisplayProperties(), ConvertNodeInfoToBrowseNode(node_result.Value));
                }
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());
                return new GetNodeResult(StatusCodes.BadUnknown, exception.Message);
            }
        }

        /// <summary>
        /// Column keys must match the Properties keys set in ConvertNodeInfoToBrowseNode; Id is
        /// hidden, so the handle travels with the node but is not shown.
        /// </summary>
        private static IEnumerable<NodeProperty> GetDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "ID", NodePropertyTypes.Hidden),
                new NodeProperty("Name", "Name", NodePropertyTypes.Public),
                new NodeProperty("Type", "Type", NodePropertyTypes.Public),
                new NodeProperty("FileType", "File Type", NodePropertyTypes.Public)
            };
        }

        private static BrowseNode ConvertNodeInfoToBrowseNode(NodeInfo node)
        {
            // The handle, not the bare node id, becomes the node's Id, since reading a node again
            // needs both its volume and its id.
            var handle = new ObjectHandle(node.ID, node.VolumeId).Serialise();
            // Every node can be selected, folders and documents alike. Containers are marked as
            // having children without asking the server, so an empty folder still shows as
            // expandable. FileType falls back to an empty string so that property is never null.
            return new BrowseNode()
            {
                Id = handle,
                Name = node.Name,
                CanSelect = true,
                HasChildren = node.Container,
                IsContainer = node.Container,
                Properties = new Dictionary<string, string>
                {
                    { "Id", handle },
                    { "Name", node.Name },
                    { "Type", node.SubType.ToString() },
                    { "FileType", node.FileType ?? string.Empty }
                }
            };
        }
    }
}
