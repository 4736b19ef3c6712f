/*
 * Lets a caller browse SharePoint sites, libraries, folders and files as a tree of nodes, and
 * marks which nodes can be picked according to a "Browse Type" setting. SettingDefinitions
 * declares the two browse settings. GetNodeAsync and GetChildrenAsync each open their own
 * connection through the shared connector, resolve a blank node id to a root URL, and map the
 * browse type to node types. Each returned SPNode is then turned into a BrowseNode whose Id is its
 * URL, so that Id can be passed back as node_id on the next call. Failures come back as a status
 * and message rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.SharePointOnline.Service.Actions
{
    
    /// <summary>
    /// Holds no per-call state; every browse call builds and disposes its own client, so one
    /// instance can serve repeated calls.
    /// </summary>
    internal class DocumentAndFolderBrowseProvider : IBrowse
    {
        private readonly Connector _connector;
        
        public DocumentAndFolderBrowseProvider(Connector connector)
        {
            _connector = connector;
        }   

        /// <summary>
        /// These strings are both the setting keys and the list values that the switch statements
        /// below match exactly, so renaming a display value also changes what stored settings must
        /// contain.
        /// </summary>
        private const string BROWSE_TYPE = "BrowseType";
        private const string SITE_URL = "SiteUrl";
        private const string DOCUMENTS = "Documents";
        private const string FOLDERS = "Folders";
        private const string DOCUMENTS_AND_FOLDERS = "Documents and Folders";
        private const string SITES = "Sites";
        /// <summary>
        /// Array order is the order the choices are offered in, and FOLDERS is passed as the
        /// default in SettingDefinitions.
        /// </summary>
        private readonly string[] BROWSE_TYPES = { DOCUMENTS, DOCUMENTS_AND_FOLDERS, FOLDERS, SITES };

        /// <summary>
        /// Both settings read later are registered here; GetNodeAsync and GetChildrenAsync index
        /// browse_settings by these keys, so they assume these definitions were applied.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            browse_settings.AddListSetting(BROWSE_TYPE, 
                                           "Browse Type", 
                                           "Select the type of objects to browse", 
                                           FOLDERS, 
                                           BROWSE_TYPES);
            browse_settings.AddTextSetting(SITE_URL, 
                                           "Site Url", 
                                           "The site or library url to browse");
            return true;
        }

       
        /// <summary>
        /// Null and empty ids are both treated as "no node": the browse Site Url setting wins when
        /// filled, otherwise the connection's own site URL is used. For example, node_id "" with a
        /// blank Site Url setting yields client.SiteUrl; a non-blank node_id is returned unchanged.
        /// </summary>
        private static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings browse_settings, string node_id)
        {
            if (string.IsNullOrEmpty(node_id))
            {
                if (!string.IsNullOrEmpty(browse_settings[SITE_URL].Value))
                {
                    context.Logger.LogInformation("Using browse site url as parent id");
                    node_id = browse_settings[SITE_URL].Value;
                }
                else
                {
                    context.Logger.LogInformation("Using connection site url as node id");
                    node_id = client.SiteUrl;
                }
            }
            return node_id;
        }

        /// <summary>
        /// Contains no await, so all work, including the SharePoint call, runs before the returned
        /// task completes.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context,
                                                      ISettings connection_settings,
                                                      ClientAuthorisation client_authorisation,
                                                      ISettings browse_settings,
                                                      string node_id,
                                                      CancellationToken cancellation_token)
        {
            try
            {
                var (status, client, status_message) = _connector.CreateConnection(context,
                                                                                   connection_settings,
                                                                                   client_authorisation);
                // A failed connection is reported with the connector's own status and message,
                // without touching the client.
                if (status != StatusCodes.StatusOK)
                {
                    return new GetNodeResult(status, status_message);
                }
                // The using block disposes the client on every path out, including the throws that
                // the catch blocks below turn into results.
                using (var client_connection = client!)
                {
                    node_id = GetRootNodeIdIfBlank(context, client_connection, browse_settings, node_id);

                    string browse_type = browse_settings[BROWSE_TYPE].Value;
                    var selectable_types = new List<SPNodeType>();
                    
                    // For a single node only selectability matters; with FOLDERS, for example, a
                    // Site node is returned but with CanSelect false.
                    switch (browse_type)
                    {
                        case DOCUMENTS:
                            selectable_types.Add(SPNodeType.File);
                            break;

                        case FOLDERS:
                            selectable_types.Add(SPNodeType.Folder);
                            selectable_types.Add(SPNodeType.Library);
                            break;

                        case DOCUMENTS_AND_FOLDERS:
                            selectable_types.Add(SPNodeType.File);
                            selectable_types.Add(SPNodeType.Folder);
                            selectable_types.Add(SPNodeType.Library);
                            break;

                        case SITES:
                            selectable_types.Add(SPNodeType.Site);
                            break;

                        default:
                            // This exception is caught by the general handler below and reported
                            // as StatusFail with this message, e.g. a stored value "Files" gives
                            // "Browse type 'Files' is not valid".
                            throw new Exception($"Browse type '{browse_type}' is not valid");
                    }

                    context.Logger.LogInformation("Getting node '" + node_id + "'");
                    var node_info = client_connection.GetNode(node_id!);

                    bool can_select = CanSelectNode(selectable_types, node_info);
                    var browse_node = ConvertToBrowseNode(node_info, can_select);

                    return new GetNodeResult(StatusCodes.StatusOK, browse_node);
                }
            }
            catch (ConnectionException exc)
            {
                // Connection errors carry their own status code and are returned without logging.
                return new GetNodeResult(exc.StatusCode, exc.Message);
            }
            catch (Exception exc)
            {
                // The full exception text goes to the log, while the caller only receives the
                // message.
                context.Logger.LogWarning(exc, exc.ToString());
                return new GetNodeResult(StatusCodes.StatusFail, exc.Message);
            }
        }

        /// <summary>
        /// Uses two type lists: browse_types_enabled decides which children are fetched at all,
        /// selectable_types decides which of them may be picked. Sites stay enabled for every type
        /// so the tree can always be navigated down from a site.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context,
                                                              ISettings connection_settings,
                                                              ClientAuthorisation client_authorisation,
                                                              ISettings browse_settings,
                                                              string node_id,
                                                              CancellationToken cancellation_token)
        {
            try
            {
                var (status, client, status_message) = _connector.CreateConnection(context,
                                                                                   connection_settings,
                                                                                   client_authorisation);
                if (status != StatusCodes.StatusOK)
                {
                    return new GetChildrenResult(status, status_message);
                }
                using (var client_connection = client!)
                {
                    node_id = GetRootNodeIdIfBlank(context, client_connection, browse_settings, node_id);
                    string browse_type = browse_settings[BROWSE_TYPE].Value;
                    
                    var browse_types_enabled = new List<SPNodeType>();
                    var selectable_types = new List<SPNodeType>();
                    
                    switch (browse_type)
                    {
                        case DOCUMENTS:
                            browse_types_enabled.Add(SPNodeType.File);
                            browse_types_enabled.Add(SPNodeType.Folder);
                            browse_types_enabled.Add(SPNodeType.Library);
                            browse_types_enabled.Add(SPNodeType.Site);
                            selectable_types.Add(SPNodeType.File);
                            break;

                        // With FOLDERS, files are never listed, and sites appear as navigable but
                        // not selectable nodes.
                        case FOLDERS:
                            browse_types_enabled.Add(SPNodeType.Folder);
                            browse_types_enabled.Add(SPNodeType.Library);
                            browse_types_enabled.Add(SPNodeType.Site);
                            selectable_types.Add(SPNodeType.Folder);
                            selectable_types.Add(SPNodeType.Library);
                            break;

                        case DOCUMENTS_AND_FOLDERS:
                            browse_types_enabled.Add(SPNodeType.File);
                            browse_types_enabled.Add(SPNodeType.Folder);
                            browse_types_enabled.Add(SPNodeType.Library);
                            browse_types_enabled.Add(SPNodeType.Site);
                            selectable_types.Add(SPNodeType.File);
                            selectable_types.Add(SPNodeType.Folder);
                            selectable_types.Add(SPNodeType.Library);
                            break;

                        // With SITES, libraries and folders are not listed either, so only the
                        // site hierarchy is shown.
                        case SITES:
                            browse_types_enabled.Add(SPNodeType.Site);
                            selectable_types.Add(SPNodeType.Site);
                            break;

                        default:
                            throw new Exception($"Browse type '{browse_type}' is not valid");
                    }

                    // These column names must match the Properties keys set in
                    // ConvertToBrowseNode, or the columns show no values.
                    var data_columns = new List<NodeProperty>();

                    data_columns.Add(new NodeProperty(
                    "Name", 
                    "Name", 
                    NodePropertyTypes.Text_Type));

                    data_columns.Add(new NodeProperty(
                    "NodeType", 
                    "Node Type", 
                    NodePropertyTypes.Text_Type));

                    data_columns.Add(new NodeProperty(
                    "ServerRelativeUrl", 
                    "Server Relative URL", 
                    NodePropertyTypes.Text_Type));

                    data_columns.Add(new NodeProperty(
                    "Uid", 
                    "Unique ID", 
                    NodePropertyTypes.Text_Type));


                    context.Logger.LogInformation("Getting node '" + node_id + "'");
                    var nodes = new SPObservableCollection<SPNode>();
                    // GetSubNodes fills the passed collection, restricted to the enabled node
                    // types.
                    client_connection.GetSubNodes(node_id!, browse_types_enabled, nodes);

                    // Select is deferred: the BrowseNode objects are built when the result is
                    // enumerated, which happens after the client is disposed. They read only the
                    // already-filled collection, and each enumeration builds new objects.
                    var browse_nodes = nodes.Select(child => {
                        bool can_select = CanSelectNode(selectable_types, child);
                        return ConvertToBrowseNode(child, can_select);
                    });

                    return new GetChildrenResult(StatusCodes.StatusOK, data_columns, browse_nodes);
                }
            }
            catch (ConnectionException exc)
            {
                return new GetChildrenResult(exc.StatusCode, exc.Message);
            }
            catch (Exception exc)
            {
                context.Logger.LogWarning(exc, exc.ToString());
                return new GetChildrenResult(StatusCodes.StatusFail, exc.Message);
            }
        }

        /// <summary>
        /// Exact match on the node's type; an empty list makes every node unselectable.
        /// </summary>
        private static bool CanSelectNode(IEnumerable<SPNodeType> selectable_types, SPNode node_info)
        {
            return selectable_types.Any(t => t == node_info.Type);
        }

        private static BrowseNode ConvertToBrowseNode(SPNode node_info, bool can_select)
        {
            // Id is the node URL, so a later GetNodeAsync or GetChildrenAsync call with this Id
            // looks up the same node.
            var browse_node = new BrowseNode()
            {
                Id = node_info.URL,
                Name = node_info.Name,
                CanSelect = can_select,
                IsContainer = node_info.Type != SPNodeType.File,
            };
            // HasChildren is set from the type alone, so an empty folder or library still reports
            // children and only the GetChildrenAsync call shows it has none.
            browse_node.HasChildren = browse_node.IsContainer;
            browse_node.Properties = new Dictionary<string, string>();
            browse_node.Properties.Add("Name", node_info.Name);
            browse_node.Properties.Add("NodeType", NodeTypeToName(node_info.Type));
            browse_node.Properties.Add("ServerRelativeUrl", node_info.ServerRelativeUrl);
            // The keys match the data_columns built in GetChildrenAsync; Add throws on a duplicate
            // key, which these four fixed keys avoid.
            browse_node.Properties.Add("Uid", node_info.ID);
            return browse_node;
        }

        private static string NodeTypeToName(SPNodeType node_type)
        {
            switch (node_type)
            {
                case SPNodeType.File:
                    return "File";
                case SPNodeType.Folder:
                    return "Folder";
                case SPNodeType.Library:
                    return "Library";
                case SPNodeType.Site:
                    return "Site";
                default:
                    // A type outside the four known ones makes the conversion throw; inside the
                    // browse methods this surfaces as a StatusFail result.
                    throw new ArgumentException($"Node type '{node_type}' is not valid");
            }
        }
    }
}
