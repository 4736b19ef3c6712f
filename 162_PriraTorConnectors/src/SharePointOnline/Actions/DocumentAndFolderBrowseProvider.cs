/*
 * Builds a browse tree of SharePoint sites, libraries, folders and files for the connector SDK,
 * driven by two browse settings: a browse type and an optional starting url. Each call opens its
 * own connection through the Connector and replaces a blank node id with a root url. The chosen
 * browse type then decides which node types are fetched and which can be selected. GetNodeAsync
 * returns one converted node, while GetChildrenAsync returns the converted children plus the
 * column definitions that their Properties dictionaries fill. A ConnectionException becomes a
 * result carrying its own status, and any other exception is logged and returned as Uncategorised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Browse;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using Microsoft.Extensions.Logging;
using IDocumentAndFolderBrowse = PriraTor.WebApps.Connectors.Sdk.Actions.IBrowse;

namespace PriraTor.Connectors.SharePointOnline.Actions
{
    internal class DocumentAndFolderBrowseProvider : IDocumentAndFolderBrowse
    {
        /// <summary>
        /// Setting keys are shared between SettingDefinitions and the browseSettings[...] lookups,
        /// so both must use the same names.
        /// </summary>
        private const string BrowseType = "BrowseType";
        private const string SiteUrl = "SiteUrl";

        /// <summary>
        /// These texts are both the list options the user sees and the case labels of both switch
        /// statements, so renaming one means changing every place that matches on it.
        /// </summary>
        private const string Documents = "Documents";
        private const string Folders = "Folders";
        private const string DocumentsAndFolders = "Documents and Folders";
        private const string Sites = "Sites";

        private readonly Connector _connector;
        /// <summary>
        /// Array order is the order the options appear in the Browse Type list.
        /// </summary>
        private readonly string[] _browseTypes = { Documents, DocumentsAndFolders, Folders, Sites };

        public DocumentAndFolderBrowseProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings browseSettings)
        {
            // Folders is the default, so a new browse starts in folder mode; any stored value
            // outside this list reaches a switch default and throws.
            browseSettings.AddListSetting(BrowseType, "Browse Type", "Select the type of objects to browse", Folders, _browseTypes);
            // An empty default makes GetRootNodeIdIfBlank fall back to the connection's own site
            // url.
            browseSettings.AddTextSetting(SiteUrl, "Site Url", "The site or library url to browse", TextBoxValidations.None, "");

            return true;
        }

        /// <summary>
        /// Only a null or empty nodeId is replaced, so a configured SiteUrl applies to the root
        /// request alone; for example, a nodeId of a folder url passes through unchanged even when
        /// SiteUrl is set.
        /// </summary>
        private static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings browseSettings, string nodeId)
        {
            if (string.IsNullOrEmpty(nodeId))
            {
                if (!string.IsNullOrEmpty(browseSettings[SiteUrl].Value))
                {
                    context.Logger.LogInformation($"Using browse site url as parent id");
                    nodeId = browseSettings[SiteUrl].Value;
                }
                else
                {
                    context.Logger.LogInformation($"Using connection site url as node id");
                    nodeId = client.SiteUrl;
                }
            }

            return nodeId;
        }

        public Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connectionSettings, PriraTor.WebApps.Connectors.Sdk.Authorisation.ClientAuthorisation clientAuthorisation, ISettings browseSettings, string nodeId, CancellationToken cancellationToken)
        {
            try
            {
                // The client! uses below assume that a Success status always comes with a non-null
                // client.
                var (status, client, message) = _connector.CreateConnection(context, connectionSettings, clientAuthorisation);
                if (status != StatusCodes.Success)
                    return Task.FromResult(new GetNodeResult(status, message));

                nodeId = GetRootNodeIdIfBlank(context, client!, browseSettings, nodeId);

                var browseChildType = browseSettings[BrowseType].Value;
                var selectableTypes = new List<SpNodeType>();
                // A single node is fetched here, so only selectability depends on the browse type;
                // no list of fetchable child types is needed.
                switch (browseChildType)
                {
                    case Documents:
                        selectableTypes.Add(SpNodeType.File);
                        break;
                    case Folders:
                        selectableTypes.Add(SpNodeType.Folder);
                        selectableTypes.Add(SpNodeType.List);
                        break;
                    case DocumentsAndFolders:
                        selectableTypes.Add(SpNodeType.File);
                        selectableTypes.Add(SpNodeType.Folder);
                        selectableTypes.Add(SpNodeType.List);
                        break;
                    case Sites:
                        selectableTypes.Add(SpNodeType.Site);
                        break;
                    default:
                        // This throw happens inside the try, so the general catch turns it into an
                        // Uncategorised result whose message names the bad value.
                        throw new Exception($"Browse type '{browseChildType}' is not valid");
                }

                context.Logger.LogInformation($"Getting node '{nodeId}'");

                // The node id is a url, as produced by ConvertToBrowseNode or
                // GetRootNodeIdIfBlank.
                var nodeInfo = client!.GetNode(nodeId);
                var selectable = CanSelectNode(selectableTypes, nodeInfo);
                var result = ConvertToBrowseNode(nodeInfo, selectable);

                return Task.FromResult(new GetNodeResult(StatusCodes.Success, result));
            }
            catch (ConnectionException ex)
            {
                // Connection errors are returned with their own status code and message, without a
                // warning log entry.
                return Task.FromResult(new GetNodeResult(ex.StatusCode, ex.Message));
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return Task.FromResult(new GetNodeResult(PriraTor.WebApps.Connectors.Sdk.StatusCodes.Uncategorised, ex.Message));
            }
        }

        public Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connectionSettings, PriraTor.WebApps.Connectors.Sdk.Authorisation.ClientAuthorisation clientAuthorisation, ISettings browseSettings, string nodeId, CancellationToken cancellationToken)
        {
            try
            {
                var (status, client, message) = _connector.CreateConnection(context, connectionSettings, clientAuthorisation);
                if (status != StatusCodes.Success)
                    return Task.FromResult(new GetChildrenResult(status, message));

                nodeId = GetRootNodeIdIfBlank(context, client!, browseSettings, nodeId);

                var browseChildType = browseSettings[BrowseType].Value;

                var browseTypes = new List<SpNodeType>();
                var selectableTypes = new List<SpNodeType>();
                // browseTypes lists the children to fetch so the user can drill down, while
                // selectableTypes limits what can be picked; for example, Documents lists files,
                // folders, libraries and sites, but marks only files as selectable.
                switch (browseChildType)
                {
                    case Documents:
                        browseTypes.Add(SpNodeType.File);
                        browseTypes.Add(SpNodeType.Folder);
                        browseTypes.Add(SpNodeType.List);
                        browseTypes.Add(SpNodeType.Site);
                        selectableTypes.Add(SpNodeType.File);
                        break;
                    case Folders:
                        browseTypes.Add(SpNodeType.Folder);
                        browseTypes.Add(SpNodeType.List);
                        browseTypes.Add(SpNodeType.Site);
                        selectableTypes.Add(SpNodeType.Folder);
                        selectableTypes.Add(SpNodeType.List);
                        break;
                    case DocumentsAndFolders:
                        browseTypes.Add(SpNodeType.File);
                        browseTypes.Add(SpNodeType.Folder);
                        browseTypes.Add(SpNodeType.List);
                        browseTypes.Add(SpNodeType.Site);
                        selectableTypes.Add(SpNodeType.File);
                        selectableTypes.Add(SpNodeType.Folder);
                        selectableTypes.Add(SpNodeType.List);
                        break;
                    case Sites:
                        browseTypes.Add(SpNodeType.Site);
                        selectableTypes.Add(SpNodeType.Site);
                        break;
                    default:
                        throw new Exception($"Browse type '{browseChildType}' is not valid");
                }

                // These property names must equal the dictionary keys that ConvertToBrowseNode
                // adds, or the columns show no values.
                var properties = new List<NodeProperty>();
                properties.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                properties.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                properties.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
                properties.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));

                context.Logger.LogInformation($"Getting node '{nodeId}'");

                var nodes = new SpObservableCollection<SpNode>();
                // The collection is filled by GetSubNodes and limited to browseTypes; the last
                // argument is left at its default value.
                client!.GetSubNodes(nodeId, browseTypes, nodes, default);
                // Select is deferred, so CanSelectNode and ConvertToBrowseNode run each time the
                // caller enumerates the result, after this method has returned and outside this
                // try block.
                var result = nodes.Select(child =>
                {
                    var selectable = CanSelectNode(selectableTypes, child);
                    var node = ConvertToBrowseNode(child, selectable);
                    return node;
                });

                return Task.FromResult(new GetChildrenResult(StatusCodes.Success, properties, result));
            }
            catch (ConnectionException ex)
            {
                return Task.FromResult(new GetChildrenResult(ex.StatusCode, ex.Message));
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return Task.FromResult(new GetChildrenResult(PriraTor.WebApps.Connectors.Sdk.StatusCodes.Uncategorised, ex.Message));
            }
        }

        /// <summary>
        /// A node is selectable exactly when its Type appears in the list, so an empty list makes
        /// nothing selectable.
        /// </summary>
        private static bool CanSelectNode(IEnumerable<SpNodeType> selectableTypes, SpNode nodeInfo)
        {
            return selectableTypes.Any(t => t == nodeInfo.Type);
        }

        private static BrowseNode ConvertToBrowseNode(SpNode nodeInfo, bool canSelect)
        {
            // Id is the node's url, which is the form later GetNodeAsync and GetChildrenAsync
            // calls pass back as nodeId. Only files are leaves; every other type is reported as a
            // container with children, without checking whether any children exist.
            var result = new BrowseNode
            {
                Id = nodeInfo.Url,
                Name = nodeInfo.Name,
                CanSelect = canSelect,
                IsContainer = nodeInfo.Type != SpNodeType.File,
                HasChildren = nodeInfo.Type != SpNodeType.File
            };
            // Keys match the NodeProperty names declared in GetChildrenAsync.
            result.Properties = new Dictionary<string, string>();
            result.Properties.Add("Name", nodeInfo.Name);
            result.Properties.Add("NodeType", NodeTypeToName(nodeInfo.Type));
            result.Properties.Add("ServerRelativeUrl", nodeInfo.ServerRelativeUrl);
            result.Properties.Add("Uid", nodeInfo.Id);

            return result;
        }

        /// <summary>
        /// SharePoint lists are labelled "Library" to the user; a type outside the four handled
        /// values throws ArgumentException.
        /// </summary>
        private static string NodeTypeToName(SpNodeType nodeType)
        {
            return nodeType switch
            {
                SpNodeType.Site => "Site",
                SpNodeType.List => "Library",
                SpNodeType.Folder => "Folder",
                SpNodeType.File => "File",
                _ => throw new ArgumentException($"Node type '{nodeType}' is not valid")
            };
        }
    }
}
