/*
 * Exposes a SharePoint file and folder search to the connector SDK. SettingDefinitions declares
 * the search type, list URL and result-cap settings. GetSearchTypesAsync advertises three search
 * types, each searchable by Name and Title, and SearchNodesAsync runs a query against them. A
 * query opens a connection through the shared Connector and picks a parent: the given id, else the
 * list URL setting, else the connection's site URL. It then translates the SDK query into a
 * GroupSearchFilter and asks the client for nodes of the chosen types. Each returned SpNode
 * becomes a SearchNode whose property keys match the NodeProperty list sent with it, and errors
 * come back as result objects rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.SharePointOnline.Client.Search;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Actions;

internal class DocumentAndFolderSearchProvider : ISearch
{
    private const string SearchType = nameof(SearchType);
    /// <summary>
    /// The stored key is "SiteUrl" although the setting is shown as "List URL"; reads of the
    /// setting must go through this constant, not the label.
    /// </summary>
    private const string ListUrl = "SiteUrl";
    private const string MaxResults = "MaxResults";
    private const string Files = "Files";
    private const string FilesAndFolders = "Files and Folders";
    private const string Folders = "Folders";
    /// <summary>
    /// These strings are both the display names and the TypeId values matched in SearchNodesAsync's
    /// switch, so renaming one means changing both places.
    /// </summary>
    private readonly string[] _searchTypes = [Files, FilesAndFolders, Folders];
    private readonly Connector _connectionManager;

    public DocumentAndFolderSearchProvider(Connector connectionManager)
    {
        _connectionManager = connectionManager;
    }


    public bool SettingDefinitions(IContext context, ISettings searchSettings)
    {
        // Defaults to FilesAndFolders, which searches for both node types.
        searchSettings.AddListSetting(SearchType, "Search Type", "The type of objects to search for", FilesAndFolders,
            _searchTypes);
        searchSettings.AddTextSetting(ListUrl, "List URL", "The URL of the List to search");
        // The "200" default here matches the 200 fallback passed to ValueAsInt32 in
        // SearchNodesAsync.
        searchSettings.AddTextSetting(MaxResults, "Max Results", "Specify the maximum number of results that search can return",
            TextBoxValidations.Integer, "200");
        return true;
    }

    /// <summary>
    /// Offers the three search types, each searchable by the two fields and four operators that
    /// SearchQueryToSearchFilter translates.
    /// </summary>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, ISettings searchSettings, CancellationToken cancellationToken)
    {
        // These four operators are the ones SearchQueryToSearchFilter turns into filter items; an
        // operator not handled there adds no filter item.
        FilterOperators[] operators = [FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.IsEqualTo];
        // The field ids "Name" and "Title" are the only ones SearchQueryToSearchFilter maps to
        // SharePoint columns; any other id makes it throw.
        var searchTypes = _searchTypes.Select(type => new SearchType(type, type,
            [new SearchField(nameof(SpNode.Name), "Name", operators), new SearchField("Title", "Title", operators)]));
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, searchTypes));
    }

    /// <summary>
    /// Returns nodeId unchanged when it is non-empty. Otherwise it uses the list URL setting, and
    /// failing that the client's SiteUrl. Example: parentId null and an empty list URL setting give
    /// client.SiteUrl.
    /// </summary>
    private static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings searchSettings, string nodeId)
    {
        if (string.IsNullOrEmpty(nodeId))
        {
            if (!string.IsNullOrEmpty(searchSettings[ListUrl].Value))
            {
                context.Logger.LogInformation("Using browse site url as parent id");
                nodeId = searchSettings[ListUrl].Value;
            }
            else
            {
                context.Logger.LogInformation("Using connection site url as node id");
                nodeId = client.SiteUrl;
            }
        }

        return nodeId;
    }

    public Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, ISettings searchSettings, SearchQuery searchQuery, string parentId, CancellationToken cancellationToken)
    {
        try
        {
            // A failed connection returns its status and message directly, without throwing.
            var (statusCode, client, errorMessage) = _connectionManager.CreateConnection(context, connectionSettings, clientAuthorisation);
            if (statusCode != StatusCodes.Success)
            {
                return Task.FromResult(new SearchNodesResult(statusCode, errorMessage!));
            }
            var sharePointClient = client!;

            parentId = GetRootNodeIdIfBlank(context, sharePointClient, searchSettings, parentId);
            // 200 is passed as the fallback value for the MaxResults setting.
            var maxResults = searchSettings[MaxResults].ValueAsInt32(200);

            // TypeId is compared against the same strings that GetSearchTypesAsync offers.
            switch (searchQuery.TypeId)
            {
                case Files:
                {
                    // These property keys must match the keys ConvertToSearchNode adds to each
                    // node's Properties dictionary.
                    var properties2 = new List<NodeProperty>();
                    properties2.Add(new NodeProperty(nameof(SpNode.Name), "Name", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty(nameof(SpNode.ServerRelativeUrl), "Server Relative URL", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));
                    // Only File nodes are requested, under parentId, capped at maxResults.
                    var results = sharePointClient!.SearchForNodes(parentId, [SpNodeType.File], SearchQueryToSearchFilter(searchQuery), maxResults);
                    // Select is deferred, so ConvertToSearchNode runs when the caller enumerates
                    // the nodes, after this method has returned.
                    var nodes2 = results.Select(item => ConvertToSearchNode(item));
                    return Task.FromResult(new SearchNodesResult(StatusCodes.Success, properties2, nodes2));
                }

                case Folders:
                {
                    var properties2 = new List<NodeProperty>();
                    properties2.Add(new NodeProperty(nameof(SpNode.Name), "Name", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty(nameof(SpNode.ServerRelativeUrl), "Server Relative URL", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));
                    // Same as the Files case, but only Folder nodes are requested.
                    var results = sharePointClient!.SearchForNodes(parentId, [SpNodeType.Folder], SearchQueryToSearchFilter(searchQuery), maxResults);
                    var nodes2 = results.Select(item => ConvertToSearchNode(item));
                    return Task.FromResult(new SearchNodesResult(StatusCodes.Success, properties2, nodes2));
                }


                case FilesAndFolders:
                {
                    var properties2 = new List<NodeProperty>();
                    properties2.Add(new NodeProperty(nameof(SpNode.Name), "Name", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty(nameof(SpNode.ServerRelativeUrl), "Server Relative URL", NodePropertyTypes.String));
                    properties2.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));
                    // Both node types are passed in one call, so maxResults caps the combined
                    // count.
                    var results = sharePointClient!.SearchForNodes(parentId, [SpNodeType.File, SpNodeType.Folder], SearchQueryToSearchFilter(searchQuery), maxResults);
                    var nodes2 = results.Select(item => ConvertToSearchNode(item));
                    return Task.FromResult(new SearchNodesResult(StatusCodes.Success, properties2, nodes2));
                }

                default:
                    // An unknown TypeId is reported as an Error result, not an exception.
                    return Task.FromResult(new SearchNodesResult(StatusCodes.Error, $"Search type '{searchQuery.TypeId}' is not supported"));
            }
        }
        catch (ConnectionException e)
        {
            // Connection failures keep their own status code instead of the generic Error.
            return Task.FromResult(new SearchNodesResult(e.StatusCode, e.Message));
        }
        catch (Exception exception)
        {
            // Other exceptions are logged as a warning and reported as Error with their message.
            // This includes the ArgumentException that SearchQueryToSearchFilter throws for an
            // unsupported field.
            context.Logger.LogWarning(exception, "{Exception}", exception.ToString());
            return Task.FromResult(new SearchNodesResult(StatusCodes.Error, exception.Message));
        }
    }

    /// <summary>
    /// Builds one flat group, so the query's single logical operator joins every filter. If the
    /// operator is neither And nor Or, the group keeps its default operator.
    /// </summary>
    private static ISearchFilter SearchQueryToSearchFilter(SearchQuery searchQuery)
    {
        GroupSearchFilter filter = new();
        switch (searchQuery.Operator)
        {
            case WebApps.Connectors.Sdk.Actions.Search.LogicalOperators.And:
                filter.Operator = Client.Search.LogicalOperators.And;
                break;
            case WebApps.Connectors.Sdk.Actions.Search.LogicalOperators.Or:
                filter.Operator = Client.Search.LogicalOperators.Or;
                break;
        }

        // Example: an Or query with Name StartsWith "Report" and Title Contains "Budget" becomes
        // an Or group holding FileLeafRef StartsWith "Report" and Title Contains "Budget".
        foreach (var item in searchQuery.Filters)
        {
            string field;
            switch (item.FieldId)
            {
                case nameof(SpNode.Name):
                    // The SDK's Name field is searched through SharePoint's FileLeafRef column,
                    // which holds the item's file or folder name.
                    field = "FileLeafRef";
                    break;
                case "Title":
                    field = "Title";
                    break;
                default:
                    // Throws out of the whole conversion; SearchNodesAsync catches it and returns
                    // an Error result.
                    throw new ArgumentException("Search filter field '" + item.FieldId + "' is not supported");
            }

            // Any operator other than these four adds no item for this filter.
            switch (item.Operator)
            {
                case WebApps.Connectors.Sdk.Actions.Search.FilterOperators.Contains:
                    filter.Items.Add(FieldSearchFilter.Contains(field, item.Value));
                    break;
                case WebApps.Connectors.Sdk.Actions.Search.FilterOperators.StartsWith:
                    filter.Items.Add(FieldSearchFilter.StartsWith(field, item.Value));
                    break;
                case WebApps.Connectors.Sdk.Actions.Search.FilterOperators.EndsWith:
                    filter.Items.Add(FieldSearchFilter.EndsWith(field, item.Value));
                    break;
                case WebApps.Connectors.Sdk.Actions.Search.FilterOperators.IsEqualTo:
                    filter.Items.Add(FieldSearchFilter.IsEqualTo(field, item.Value));
                    break;
            }
        }
        return filter;
    }

    /// <summary>
    /// The node's Id is the SpNode's Url, while its SharePoint Id goes into the "Uid" property. Any
    /// type other than File counts as a container, and HasChildren simply mirrors IsContainer
    /// without checking for real children.
    /// </summary>
    private static SearchNode ConvertToSearchNode(SpNode nodeInfo)
    {
        var node = new SearchNode();
        node.Id = nodeInfo.Url;
        node.Name = nodeInfo.Name;
        node.IsContainer = nodeInfo.Type != SpNodeType.File;
        node.HasChildren = node.IsContainer;
        node.Properties = new Dictionary<string, string>();
        node.Properties.Add(nameof(SpNode.Name), nodeInfo.Name);
        // NodeTypeToName throws for any type outside the four it names.
        node.Properties.Add("NodeType", NodeTypeToName(nodeInfo.Type));
        node.Properties.Add(nameof(SpNode.ServerRelativeUrl), nodeInfo.ServerRelativeUrl);
        node.Properties.Add("Uid", nodeInfo.Id);

        return node;
    }


    /// <summary>
    /// Maps the four known node types to fixed display names; any other value throws
    /// ArgumentException.
    /// </summary>
    private static string NodeTypeToName(SpNodeType nodeType)
    {
        switch (nodeType)
        {
            case SpNodeType.File:
                return "File";

            case SpNodeType.Folder:
                return "Folder";

            case SpNodeType.Library:
                return "Library";

            case SpNodeType.Site:
                return "Site";
        }
        throw new ArgumentException($"Node type '{nodeType}' is not valid");
    }
}
