/*
 * Lets a user walk a content server's node tree and pick documents or folders, driven by checkbox
 * and text settings declared in SettingDefinitions. GetNodeAsync returns either a synthetic "ROOT"
 * node or a single fetched node. GetChildrenAsync answers "ROOT" or an empty id with the
 * configured workspace and folder entry points, and any other id with that node's subnodes
 * filtered by type. Each call builds its own content server client from the connection settings
 * and turns any exception into an OtherError result. Both methods use ConvertNodeInfoToBrowseNode
 * for the same node-to-browse-node mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Browse;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using AlraVia.ContentServer.Rest.Api.Models.Base;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions;

/// <summary>
/// Holds no state beyond the connector, so one instance can serve calls with different connection
/// and browse settings.
/// </summary>
internal class BrowseDocumentsAndFolders : IBrowse, IActionProvider
{
    /// <summary>
    /// These keys are both registered in SettingDefinitions and read back through
    /// browseSettings[...], so renaming one side alone breaks the lookups.
    /// </summary>
    private const string CanSelectDocument = "CanSelectDocument";
    private const string CanSelectFolder = "CanSelectFolder";
    private const string ShowEnterpriseWorkspace = "ShowEnterpriseWorkspace";
    private const string ShowPersonalWorkspace = "ShowPersonalWorkspace";
    /// <summary>
    /// The value is expected as "folderID||volumeID". Only the part before "||" is used, as a
    /// numeric node id.
    /// </summary>
    private const string RootFolder = "RootFolder";

    private readonly Connector _connector;

    public BrowseDocumentsAndFolders(Connector connector)
    {
        _connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
    {
        settingDefinitions.AddCheckBoxSetting(CanSelectDocument, "Can Select Document",
            "Allow user to select documents.",
            "true", "false", false);
        settingDefinitions.AddCheckBoxSetting(CanSelectFolder, "Can Select Folder", "Allow user to select folders.",
            "true", "false", true);
        settingDefinitions.AddCheckBoxSetting(ShowEnterpriseWorkspace, "Show Enterprise Workspace",
            "Allow user to browse Enterprise workspace.", "true", "false", true);
        settingDefinitions.AddCheckBoxSetting(ShowPersonalWorkspace, "Show Personal Workspace",
            "Allow user to browse Personal workspace.", "true", "false", true);
        settingDefinitions.AddTextSetting(RootFolder, "Top Level Folder",
            "Specify the parent folder to load when the Browse Specified Folder option is selected. Note: Format is \"folderID||volumeID\"");

        return true;
    }

    public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, ISettings browseSettings, string? nodeId, CancellationToken cancellationToken)
    {
        try
        {
            var (createContentServerClientResult, contentServerClient) =
                _connector.CreateContentServerClient(context.Logger, connectionSettings);
            // A failed client creation is passed back, converted to the result type, before any
            // server request is made.
            if (createContentServerClientResult.Status != StatusCodes.Success)
                return createContentServerClientResult.AsType<GetChildrenResult>();

            // Get Children of a selected node  
            if (!string.IsNullOrEmpty(nodeId) && !string.Equals(nodeId, "ROOT"))
            {
                // A non-numeric id makes long.Parse throw. The catch block below reports that as
                // OtherError.
                var parentId = long.Parse(nodeId);

                var getChildrenResult =
                    await contentServerClient.GetSubnodes2Async(parentId, cancellationToken: cancellationToken).ConfigureAwait(false);

                if (!getChildrenResult.Success)
                    return getChildrenResult.ToActionResult<GetChildrenResult>();

                // Folders and shortcuts are always displayed so the user can keep navigating, but
                // documents appear only when they may be selected. For example, with
                // CanSelectDocument off and CanSelectFolder on, displayable is {Folder, Shortcut}
                // and selectable is {Folder}: a shortcut is shown but not selectable, and a
                // document is dropped.
                var displayableTypes = new List<NodeTypes>();
                var selectableTypes = new List<NodeTypes>();

                displayableTypes.Add(NodeTypes.Folder);
                displayableTypes.Add(NodeTypes.Shortcut);
                if (browseSettings[CanSelectDocument].Checked)
                {
                    displayableTypes.Add(NodeTypes.Document);
                    displayableTypes.Add(NodeTypes.CompoundDocument);

                    selectableTypes.Add(NodeTypes.Document);
                    selectableTypes.Add(NodeTypes.CompoundDocument);
                }

                if (browseSettings[CanSelectFolder].Checked) selectableTypes.Add(NodeTypes.Folder);

                // The raw numeric Type of each child is cast to NodeTypes, so any type not in the
                // lists, including values outside the enum, is filtered out.
                var browseNodes = getChildrenResult.Value.Results.Select(nodeResult => nodeResult.Data.Properties)
                    .Where(nodeInfo => displayableTypes.Contains((NodeTypes)nodeInfo.Type))
                    .Select(nodeInfo => ConvertNodeInfoToBrowseNode(nodeInfo,
                        selectableTypes.Contains((NodeTypes)nodeInfo.Type)))
                    .ToList();

                return new GetChildrenResult(StatusCodes.Success, null, browseNodes);
            }

            // Get initial nodes  
            else
            {
                // Entry points are added in a fixed order: enterprise workspace, personal
                // workspace, then the configured folder. A failure in any one request discards the
                // whole list and returns that error.
                BrowseNodeList browseNodes = new BrowseNodeList();

                if (browseSettings[ShowEnterpriseWorkspace].Checked)
                {
                    var enterpriseWorkspaceResult = await contentServerClient.GetEnterpriseWorkspace(cancellationToken).ConfigureAwait(false);
                    if (!enterpriseWorkspaceResult.Success) 
                        return enterpriseWorkspaceResult.ToActionResult<GetChildrenResult>();

                    var nodeInfo = enterpriseWorkspaceResult.Value.Results.Data.Properties;
                    // Workspace roots are shown only as navigation starting points and are never
                    // selectable, whatever the selection settings say.
                    browseNodes.Add(ConvertNodeInfoToBrowseNode(nodeInfo, false));
                }

                if (browseSettings[ShowPersonalWorkspace].Checked) 
                {
                    var personalWorkspaceResult = await contentServerClient.GetPersonalWorkspace(cancellationToken).ConfigureAwait(false);
                    if (!personalWorkspaceResult.Success) 
                        return personalWorkspaceResult.ToActionResult<GetChildrenResult>();

                    var nodeInfo = personalWorkspaceResult.Value.Results.Data.Properties;
                    browseNodes.Add(ConvertNodeInfoToBrowseNode(nodeInfo, false));
                }

                // When RootFolder is empty, no configured-folder entry is added. This branch can
                // then return an empty list if both workspace options are off.
                if (!string.IsNullOrEmpty(browseSettings[RootFolder].Value))
                {
                    // For example, "12345||678" splits to ["12345", "678"] and yields folder id
                    // 12345. A value without "||" is parsed whole.
                    var folderId = long.Parse(browseSettings[RootFolder].Value.Split("||")[0]);
                    var getNodeResult = await contentServerClient.GetNode2Async(folderId, cancellationToken: cancellationToken)
                        .ConfigureAwait(false);

                    if (!getNodeResult.Success) 
                        return getNodeResult.ToActionResult<GetChildrenResult>();

                    var nodeInfo = getNodeResult.Value.Results.Data.Properties;
                    // The configured folder is also added as not selectable, even when
                    // CanSelectFolder is on.
                    browseNodes.Add(ConvertNodeInfoToBrowseNode(nodeInfo, false));
                }

                return new GetChildrenResult(StatusCodes.Success, null, browseNodes);
            }
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, while only its message is returned to the
            // caller.
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetChildrenResult(StatusCodes.OtherError, ex.Message);
        }
    }

    public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, ISettings browseSettings, string? nodeId, CancellationToken cancellationToken)
    {
        try
        {
            var (createContentServerClientResult, contentServerClient) =
                _connector.CreateContentServerClient(context.Logger, connectionSettings);
            if (createContentServerClientResult.Status != StatusCodes.Success)
                return createContentServerClientResult.AsType<GetNodeResult>();

            // Returning the node based on node id selected by user
            if (!string.IsNullOrEmpty(nodeId))
            {
                var folderId = long.Parse(nodeId);
                var getNodeResult = await contentServerClient.GetNode2Async(folderId, cancellationToken: cancellationToken)
                    .ConfigureAwait(false);
                if (!getNodeResult.Success) return getNodeResult.ToActionResult<GetNodeResult>();

                // Uses the same selection rules as GetChildrenAsync but no display filter, so a
                // node of any type is returned, just marked not selectable when its type is not
                // allowed.
                var selectableTypes = new List<NodeTypes>();
                if (browseSettings[CanSelectDocument].Checked)
                {
                    selectableTypes.Add(NodeTypes.Document);
                    selectableTypes.Add(NodeTypes.CompoundDocument);
                }

                if (browseSettings[CanSelectFolder].Checked) selectableTypes.Add(NodeTypes.Folder);

                var nodeInfo = getNodeResult.Value.Results.Data.Properties;
                var browseNode = ConvertNodeInfoToBrowseNode(nodeInfo,
                    selectableTypes.Contains((NodeTypes)nodeInfo.Type));
                return new GetNodeResult(StatusCodes.Success, null, browseNode);
            }

            // Initial screen to show the Personal, Enterprise and Specified Node selection
            else
            {
                // The "ROOT" id matches the string GetChildrenAsync checks, so expanding this node
                // lists the workspace and folder entry points. HasChildren is true so the client
                // offers to expand it.
                BrowseNode rootNode = new()
                {
                    Id = "ROOT",
                    Name = "Root",
                    CanSelect = false,
                    HasChildren = true,
                    IsContainer = true 
                };

                return new GetNodeResult(StatusCodes.Success, null, rootNode);
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            // Mirrors the GetChildrenAsync handler: the exception is logged with its details and
            // reported as OtherError with its message.
            return new GetNodeResult(StatusCodes.OtherError, ex.Message);
        }
    }

    /// <summary>
    /// HasChildren is copied from the Container flag rather than from a child count, so an empty
    /// folder still appears expandable.
    /// </summary>
    private static BrowseNode ConvertNodeInfoToBrowseNode(NodesV2Properties nodeInfo, bool canSelect)
    {
        return new BrowseNode
        {
            Id = nodeInfo.Id.ToString(),
            Name = nodeInfo.Name,
            CanSelect = canSelect,
            HasChildren = nodeInfo.Container,
            IsContainer = nodeInfo.Container
        };
    }
}
