/*
 * Exposes SharePoint file and folder search to the connector SDK: it declares the search settings,
 * lists the three search types and answers search requests. SearchNodesAsync opens a client
 * through the shared Connector, picks the start node (the caller's parent id, else the SiteUrl
 * setting, else the client's site URL), and turns the SDK query into a GroupSearchFilter. It then
 * asks the client for nodes of the chosen SPNode types and maps each one to a SearchNode. Each
 * SearchNode carries the same four properties that the result columns declare. Failures come back
 * as status codes and messages on the result rather than as thrown exceptions.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.SharePointOnline.Client.Search;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Service.Actions
{
    internal class DocumentAndFolderSearchProvider : ISearch
    {
        private const string SEARCH_TYPE = "SearchType";
        private const string LIST_URL = "SiteUrl";
        private const string MAX_RESULTS = "MaxResults";
        private const string FILES = "Files";
        private const string FILES_AND_FOLDERS = "Files and Folders";
        private const string FOLDERS = "Folders";

        private readonly Connector _connectionManager;

        /// <summary>
        /// Choices for the Search Type list setting; the default set in SettingDefinitions,
        /// FILES_AND_FOLDERS, must be one of these.
        /// </summary>
        readonly string[] SEARCH_TYPES = new[]
        {
            FILES,
            FILES_AND_FOLDERS,
            FOLDERS
        };

        /// <summary>
        /// Only keeps the connector; a new client is created and disposed on every SearchNodesAsync
        /// call, so no connection outlives a request.
        /// </summary>
        public DocumentAndFolderSearchProvider(Connector connection_manager)
        {
            _connectionManager = connection_manager;
        }

        #region IActionProvider

        /// <summary>
        /// Registers the three settings that SearchNodesAsync reads later by the same keys; Max
        /// Results is checked as an integer and starts at 200, and List URL may stay empty.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            search_settings.AddListSetting(SEARCH_TYPE, "Search Type", "The type of objects to search for", FILES_AND_FOLDERS, SEARCH_TYPES);
            search_settings.AddTextSetting(LIST_URL, "List URL", "The URL of the List to search", TextBoxValidations.NoValidations, "");
            search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.IsInteger, "200");
            return true;
        }

        #endregion

        #region ISearch

        /// <summary>
        /// Gives the same three types on every call and uses none of its arguments; the ids must
        /// match the case labels in SearchNodesAsync or that switch falls to its error branch.
        /// </summary>
        public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token = default)
        {
            var search_types = new List<ItemType>();
            search_types.Add(new ItemType(FILES, FILES));
            search_types.Add(new ItemType(FOLDERS, FOLDERS));
            search_types.Add(new ItemType(FILES_AND_FOLDERS, FILES_AND_FOLDERS));

            var result = new GetSearchTypesResult(search_types);

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Leaves a non-empty node id unchanged; a blank one becomes the List URL setting if that
        /// has a value, otherwise the client's SiteUrl. For example, with parent_id "" and an empty
        /// SiteUrl setting, the search starts at client.SiteUrl.
        /// </summary>
        private static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings search_settings, string node_id)
        {
            if (string.IsNullOrEmpty(node_id))
            {
                // Try to determine the root node
                if (!string.IsNullOrEmpty(search_settings[LIST_URL].Value))
                {
                    context.Logger.LogInformation("Using browse site url as parent id");
                    node_id = search_settings[LIST_URL].Value;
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
        /// A failed connection, an unknown search type and any exception all come back as a
        /// SearchNodesResult with a status and message, so callers check the status instead of
        /// catching.
        /// </summary>
        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token = default)
        {
            try
            {
                (var status_code, var client, var error_message) = _connectionManager.CreateConnection(context, connection_settings, client_authorisation);
                // A failed connection is returned with the connector's own status and message and
                // is not logged here.
                if (status_code != Sdk.Service.StatusCodes.Success)
                    return await Task.FromResult(new SearchNodesResult(status_code, error_message));

                // The client is disposed when the switch returns, on every branch.
                using (client)
                {
                    parent_id = GetRootNodeIdIfBlank(context, client, search_settings, parent_id);

                    // Read as an integer from the Max Results setting, with 200 passed to
                    // ValueAsInt32, and handed to the client as the cap on results.
                    var max_results = search_settings[MAX_RESULTS].ValueAsInt32(200);

                    switch (search_query.TypeId)
                    {
                        case FILES:

                            // Search for files
                            var columns1 = new List<NodeProperty>();
                            columns1.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                            columns1.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                            columns1.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
                            columns1.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));
                            // Each returned SPNode becomes a SearchNode whose property keys match
                            // the column ids above.
                            var search_nodes1 = client.SearchForNodes(parent_id, new[] { SPNodeType.File }, SearchQueryToSearchFilter(search_query), max_results)
                                            .Select(item => { return ConvertToSearchNode(item); });
                            return await Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Success, columns1, search_nodes1));

                        case FOLDERS:

                            // Search for folders
                            var columns2 = new List<NodeProperty>();
                            columns2.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                            columns2.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                            columns2.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
                            columns2.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));
                            var search_nodes2 = client.SearchForNodes(parent_id, new[] { SPNodeType.Folder }, SearchQueryToSearchFilter(search_query), max_results)
                                            .Select(item => { return ConvertToSearchNode(item); });
                            return await Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Success, columns2, search_nodes2));

                        case FILES_AND_FOLDERS:

                            // Search for files and folders
                            var columns3 = new List<NodeProperty>();
                            columns3.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                            columns3.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                            columns3.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
                            columns3.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));
                            // Passing both node types in one call gives a single mixed result list
                            // instead of two separate searches.
                            var search_nodes3 = client.SearchForNodes(parent_id, new[] { SPNodeType.File, SPNodeType.Folder }, SearchQueryToSearchFilter(search_query), max_results)
                                            .Select(item => { return ConvertToSearchNode(item); });
                            return await Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Success, columns3, search_nodes3));

                        default:
                            // Reached when TypeId matches none of the three ids from
                            // GetSearchTypesAsync; returns an Error status rather than throwing.
                            return await Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Error, $"Search type '{search_query.TypeId}' is not supported"));
                    }
                }
            }
            catch (ConnectionException e)
            {
                // Connection failures keep the status code carried by the exception and are not
                // logged.
                return await Task.FromResult(new SearchNodesResult(e.StatusCode, e.Message));
            }
            catch (Exception e)
            {
                // Any other exception, including the ArgumentException from an unsupported filter
                // field, is logged as a warning and reported as a generic Error.
                context.Logger.LogWarning(e, e.ToString());
                return await Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Error, e.Message));
            }
        }

        /// <summary>
        /// Builds one GroupSearchFilter that joins all query filters with the query's And/Or
        /// operator; any other operator value leaves Operator unset.
        /// </summary>
        static ISearchFilter SearchQueryToSearchFilter(SearchQuery search_query)
        {
            var group_filter = new GroupSearchFilter();
            switch (search_query.Operator)
            {
                case Sdk.Service.Actions.Search.LogicalOperators.And:
                    group_filter.Operator = Client.Search.LogicalOperators.And;
                    break;
                case Sdk.Service.Actions.Search.LogicalOperators.Or:
                    group_filter.Operator = Client.Search.LogicalOperators.Or;
                    break;
            }

            foreach (var filter in search_query.Filters)
            {
                // Only the SDK fields Name and Title can be searched; they map to the client
                // fields filename and title, and any other field throws, which ends the whole
                // search.
                var field_name = filter.FieldId switch
                {
                    "Name" => "filename",
                    "Title" => "title",
                    _ => throw new ArgumentException($"Search filter field '{filter.FieldId}' is not supported")
                };

                // Each of the four operators adds one field filter; any other operator adds
                // nothing for that filter.
                switch (filter.Operator)
                {
                    case FilterOperators.Contains:
                        group_filter.Items.Add(FieldSearchFilter.Contains(field_name, filter.Value));
                        break;
                    case FilterOperators.StartsWith:
                        group_filter.Items.Add(FieldSearchFilter.StartsWith(field_name, filter.Value));
                        break;
                    case FilterOperators.EndsWith:
                        group_filter.Items.Add(FieldSearchFilter.EndsWith(field_name, filter.Value));
                        break;
                    case FilterOperators.EqualTo:
                        group_filter.Items.Add(FieldSearchFilter.IsEqualTo(field_name, filter.Value));
                        break;
                }
            }

            return group_filter;
        }

        /// <summary>
        /// The node URL becomes the SearchNode Id, so the Id is what a later browse or download
        /// receives. Every type other than File is marked as a container that has children, so a
        /// Folder, Library or Site can be expanded.
        /// </summary>
        static SearchNode ConvertToSearchNode(SPNode node_info)
        {
            var node = new SearchNode() { Id = node_info.URL, Name = node_info.Name, IsContainer = (node_info.Type != SPNodeType.File) };
            node.HasChildren = node.IsContainer;
            node.Properties = new Dictionary<string, string>();
            node.Properties.Add("Name", node_info.Name);
            node.Properties.Add("NodeType", NodeTypeToName(node_info.Type));
            node.Properties.Add("ServerRelativeUrl", node_info.ServerRelativeUrl);
            node.Properties.Add("Uid", node_info.ID);
            return node;
        }

        /// <summary>
        /// Turns the four known node types into display names; any other value throws
        /// ArgumentException.
        /// </summary>
        static string NodeTypeToName(SPNodeType node_type)
        {
            return node_type switch
            {
                SPNodeType.File => "File",
                SPNodeType.Folder => "Folder",
                SPNodeType.Library => "Library",
                SPNodeType.Site => "Site",
                _ => throw new ArgumentException($"Node type '{node_type}' is not valid")
            };
        }

        #endregion
    }
}
