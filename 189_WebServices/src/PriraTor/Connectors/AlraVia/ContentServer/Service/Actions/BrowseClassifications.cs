/*
 * Exposes a records-management classification tree to a browse interface. Each call opens a
 * connection through the connector, branches on whether a node id was given, and asks the records
 * management client for either the root classification or the node or children behind that id.
 * Each classification is mapped to a BrowseNode that carries a fixed set of display properties.
 * Both browse methods follow the same connect, fetch and convert path inside a using block, and
 * any exception is logged and returned as a BadUnknown result.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.AlraVia.ContentServer.Service.Actions
{
    internal class BrowseClassifications : IBrowse
    {
        private readonly Connector _connector;

        public BrowseClassifications(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Accepts the settings object without adding anything to it, and reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // File Plan provider contains no special action settings
            return true;
        }

        /// <summary>
        /// A null or empty node id returns a one-element list holding the root classification, so a
        /// browser starts at the root and then asks for children by the Id string each node
        /// carries.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings? connection_settings, ClientAuthorisation? client_authorisation, ISettings? browse_settings, string? node_id, CancellationToken cancellation_token)
        {
            try
            {
                (var status_code, var connection, var session_token) = await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);
                // If the connector does not report Good, the method returns at once with that
                // status, and no records call is made.
                if (status_code != StatusCodes.Good)
                    return new GetChildrenResult(status_code, session_token);

                // The using block disposes the pooled connection on every exit from this block,
                // including the early returns for failed records calls. Disposal goes through
                // PooledConnection.Dispose, which releases an in-use connection to the pool, or
                // closes it if the pool is already disposed.
                using (var disposable_connection = connection)
                {
                    var content_server_client = disposable_connection.Instance;
                    IRecordsManagementClient records_management_client = content_server_client.CreateRecordsManagementClient();

                    // The id must parse as a long. An id such as "abc" makes long.Parse throw a
                    // FormatException, which the catch below turns into BadUnknown with the
                    // exception message.
                    if (!string.IsNullOrEmpty(node_id))
                    {
                        // Get children of classification
                        var get_classification_children_result = await records_management_client.GetClassificationChildrenAsync(long.Parse(node_id)).ConfigureAwait(false);
                        if (!get_classification_children_result.Success)
                            return new GetChildrenResult(get_classification_children_result.StatusCode, get_classification_children_result.ErrorMessage);

                        // The property list names the keys that
                        // ConvertClassificationInfoToBrowseNode writes into every node, so the two
                        // must stay in step.
                        var classification_children_properties = GetDisplayProperties();
                        // Each child is converted on its own. A classification with no children
                        // gives a Good result with an empty node list.
                        var classification_children_nodes = get_classification_children_result.Value.Select(class_info => ConvertClassificationInfoToBrowseNode(class_info)).ToList();
                        return new GetChildrenResult(StatusCodes.Good, classification_children_properties, classification_children_nodes);
                    }
                    else
                    {
                        // Get root classification
                        var get_classification_root_result = await records_management_client.GetClassificationRootAsync().ConfigureAwait(false);
                        if (!get_classification_root_result.Success)
                            return new GetChildrenResult(get_classification_root_result.StatusCode, get_classification_root_result.ErrorMessage);

                        var root_classification_properties = GetDisplayProperties();
                        var roo_classification_node = ConvertClassificationInfoToBrowseNode(get_classification_root_result.Value);
                        // The root is wrapped in a single-element array, so the caller sees the
                        // root as the only child of an unnamed top level.
                        return new GetChildrenResult(StatusCodes.Good, root_classification_properties, new[] { roo_classification_node });
                    }
                }
            }
            catch (Exception exception)
            {
                // The full exception text goes to the log, but the caller receives only
                // exception.Message.
                context.Logger.LogWarning(exception, exception.ToString());
                return new GetChildrenResult(StatusCodes.BadUnknown, exception.Message);
            }
        }

        /// <summary>
        /// Mirrors GetChildrenAsync but returns the single node itself. An empty id yields the root
        /// node, and a numeric id yields that classification.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings? connection_settings, ClientAuthorisation? client_authorisation, ISettings? browse_settings, string? node_id, CancellationToken cancellation_token)
        {
            try
            {
                (var status_code, var connection, var session_token) = await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);
                if (status_code != StatusCodes.Good)
                    return new GetNodeResult(status_code, session_token);

                using (var disposable_connection = connection)
                {
                    var content_server_client = disposable_connection.Instance;
                    IRecordsManagementClient records_management_client = content_server_client.CreateRecordsManagementClient();

                    if (!string.IsNullOrEmpty(node_id))
                    {
                        var get_classification_result = await records_management_client.GetClassificationAsync(long.Parse(node_id)).ConfigureAwait(false);
                        if (!get_classification_result.Success)
                            return new GetNodeResult(get_classification_result.StatusCode, get_classification_result.ErrorMessage);

                        var classification_properties = GetDisplayProperties();
                        var classification_node = ConvertClassificationInfoToBrowseNode(get_classification_result.Value);
                        return new GetNodeResult(StatusCodes.Good, classification_properties, classification_node);
                    }
                    else
                    {
                        var get_classification_root_result = await records_management_client.GetClassificationRootAsync().ConfigureAwait(false);
                        if (!get_classification_root_result.Success)
                            return new GetNodeResult(get_classification_root_result.StatusCode, get_classification_root_result.ErrorMessage);

                        var root_classification_properties = GetDisplayProperties();
                        var roo_classification_node = ConvertClassificationInfoToBrowseNode(get_classification_root_result.Value);
                        return new GetNodeResult(StatusCodes.Good, root_classification_properties, roo_classification_node);
                    }
                }
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());
                return new GetNodeResult(StatusCodes.BadUnknown, exception.Message);
            }
        }

        /// <summary>
        /// A new list is built on each call. Id is marked Hidden, while Name and File Number are
        /// Public. The keys are matched against the Properties dictionary built below.
        /// </summary>
        private static IEnumerable<NodeProperty> GetDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "ID", NodePropertyTypes.Hidden),
                new NodeProperty("Name", "Name", NodePropertyTypes.Public),
                new NodeProperty("FileNumber", "File Number", NodePropertyTypes.Public)
            };
        }

        /// <summary>
        /// The Id is written as a decimal string that long.Parse in the browse methods reads back,
        /// so id 42 becomes "42" and is parsed back to 42. HasChildren and IsContainer are set to
        /// true for every classification, whatever its real contents, so a leaf still shows as
        /// expandable and expanding it returns an empty list.
        /// </summary>
        private static BrowseNode ConvertClassificationInfoToBrowseNode(Library.Models.ClassificationInfo class_info)
        {
            return new BrowseNode()
            {
                Id = class_info.Id.ToString(),
                Name = class_info.Name,
                CanSelect = class_info.Selectable,
                HasChildren = true,         // All classificatons may have children, and should be traversed.
                IsContainer = true,         // All classificatons may have children, and should be traversed.
                Properties = new Dictionary<string, string>
                {
                    { "Id", class_info.Id.ToString() },
                    { "Name", class_info.Name },
                    { "FileNumber", class_info.FileNumber }
                }
            };
        }
    }
}
