using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Browse;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using BrowseNode = PriraTor.WebApps.Connectors.Sdk.Actions.Browse.BrowseNode;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions;

/// <summary>
/// A browse implementation that browses an AlraVia Content Server's classifications.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UselessBinaryOperation")]
internal class BrowseClassifications : IBrowse
{
    private readonly Connector _connector;

    public BrowseClassifications(Connector connector)
        => _connector = connector
            ?? throw new ArgumentNullException(nameof(connector));

    /// <summary>
    /// Defines no browse settings of its own.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        => true;

    /// <summary>
    /// A null or empty nodeId means the root classification volume, returned as the only child. Any
    /// other value lists that node's subnodes.
    /// </summary>
    public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, ISettings browseSettings,
        string? nodeId, CancellationToken cancellationToken)
    {
        // Every exception is turned into an Error result rather than rethrown, including
        // cancellation and a bad nodeId.
        try
        {
            // Create a handle to Content Server.
            var (createContentServerClientResult, contentServerClient)
                = _connector.CreateContentServerClient(context.Logger, connectionSettings);

            // On failure, contentServerClient is not used, and the creation status and errors are
            // returned unchanged.
            if (createContentServerClientResult.Status != StatusCodes.OK)
                return createContentServerClientResult.AsType<GetChildrenResult>();

            // long.Parse throws on non-numeric or out-of-range IDs, and the catch below reports
            // that as Error.
            if (!string.IsNullOrEmpty(nodeId))
            {
                // Not empty so we want to return nodes under a node.
                long classificationId = long.Parse(nodeId);

                // Get classification nodes using the node ID.
                var classificationNodeResult = await contentServerClient.GetSubnodes2Async(classificationId,
                    cancellationToken: cancellationToken).ConfigureAwait(false);

                // Failed lookups return no display properties or nodes, only status and errors.
                if (!classificationNodeResult.Success) 
                    return classificationNodeResult.ToActionResult<GetChildrenResult>();

                // We only want some properties of the node to be used for display purposes
                // in the browse UI.
                var displayProperties = GetDisplayProperties();

                // Convert all found nodes into browse nodes, which are understood by the SDK.
                var browseNodes = classificationNodeResult.Value.Results.Select(ConvertClassificationInfoToBrowseNode).ToList();

                var getChildrenResult = new GetChildrenResult(
                    StatusCodes.OK, displayProperties, browseNodes);

                return getChildrenResult;
            }
            else
            {
                // Node ID is empty so we're getting the root "volume".
                var classificationVolumeResult
                    = await contentServerClient.GetClassificationVolume(cancellationToken).ConfigureAwait(false);

                if (!classificationVolumeResult.Success) 
                    return classificationVolumeResult.ToActionResult<GetChildrenResult>();

                // We only want some properties of the node to be used for display purposes
                // in the browse UI.
                var displayProperties = GetDisplayProperties();

                // Convert the node into a browse node, which is understood by the SDK.
                var rootNode = ConvertClassificationInfoToBrowseNode(classificationVolumeResult.Value.Results);

                // The root comes back as the single child, so the tree starts at the volume
                // itself.
                var getChildrenResult = new GetChildrenResult(
                    StatusCodes.OK, displayProperties, new[] { rootNode });

                return getChildrenResult;
            }
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, but only ex.Message reaches the caller.
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetChildrenResult(StatusCodes.Error, ex.Message);
        }
    }

    /// <summary>
    /// Mirrors GetChildrenAsync, but returns the node itself. An empty nodeId again resolves to the
    /// root volume.
    /// </summary>
    public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, ISettings browseSettings,
        string? nodeId, CancellationToken cancellationToken)
    {
        try
        {
            // Create a handle to Content Server.
            var (createContentServerClientResult, contentServerClient)
                = _connector.CreateContentServerClient(context.Logger, connectionSettings);

            if (createContentServerClientResult.Status != StatusCodes.OK)
                return createContentServerClientResult.AsType<GetNodeResult>();

            if (!string.IsNullOrEmpty(nodeId))
            {
                long classificationId = long.Parse(nodeId);

                // Get classification node using the node ID.
                var classificationNodeResult = await contentServerClient.GetNode2Async(classificationId, cancellationToken: cancellationToken).ConfigureAwait(false);

                if (!classificationNodeResult.Success)
                    return classificationNodeResult.ToActionResult<GetNodeResult>();

                // We only want some properties of the node to be used for display purposes
                // in the browse UI.
                var displayProperties = GetDisplayProperties();

                // Convert the node into a browse node, which is understood by the SDK.
                var browseNode = ConvertClassificationInfoToBrowseNode(classificationNodeResult.Value.Results);

                var getNodeResult = new GetNodeResult(
                    StatusCodes.OK, displayProperties, browseNode);

                return getNodeResult;
            }
            else
            {
                // Node ID is empty so we're getting the root "volume".
                var classificationVolumeResult
                    = await contentServerClient.GetClassificationVolume(cancellationToken).ConfigureAwait(false);

                if (!classificationVolumeResult.Success)
                    return classificationVolumeResult.ToActionResult<GetNodeResult>();

                // We only want some properties of the node to be used for display purposes
                // in the browse UI.
                var displayProperties = GetDisplayProperties();

                // Convert the node into a browse node, which is understood by the SDK.
                var rootNode = ConvertClassificationInfoToBrowseNode(classificationVolumeResult.Value.Results);

                var getNodeResult = new GetNodeResult(
                    StatusCodes.OK, displayProperties, rootNode);

                return getNodeResult;
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetNodeResult(StatusCodes.Error, ex.Message);
        }
    }

    /// <summary>
    /// These keys ("Id", "Name", "FileNumber") must match the Properties dictionary built in
    /// ConvertClassificationInfoToBrowseNode.
    /// </summary>
    private static IEnumerable<NodeProperty> GetDisplayProperties()
        => new List<NodeProperty>()
        {
            new NodeProperty(nameof(NodesV2Properties.Id), "ID", NodePropertyTypes.Integer),
            new NodeProperty(nameof(NodesV2Properties.Name), "Name", NodePropertyTypes.String),
            new NodeProperty("FileNumber", "File Number", NodePropertyTypes.String)
        };

    /// <summary>
    /// HasChildren and IsContainer are always true, so every classification can be expanded even
    /// when it has no subnodes. Only CanSelect varies, taken from class_selectable.
    /// </summary>
    private static BrowseNode ConvertClassificationInfoToBrowseNode(NodesV2Result classInfo)
    {
        var properties = classInfo.Data.Properties;

        var node = new BrowseNode()
        {
            Id = properties.Id.ToString(),
            Name = properties.Name,
            CanSelect = properties.IsClassSelectable(),
            HasChildren = true,
            IsContainer = true,
            Properties = new Dictionary<string, string>
            {
                { nameof(NodesV2Properties.Id), properties.Id.ToString() },
                { nameof(NodesV2Properties.Name), properties.Name },
                { "FileNumber", properties.GetClassFileNumber() }
            }
        };

        return node;
    }
}
