using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint2016.Library.Search;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service.Actions;
using Search = PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.SharePoint2016.Service.Actions
{
    /// <summary>
    /// Find documents and/or folders in a document library
    /// </summary>
    internal class DocumentAndFolderSearchProvider : ISearch, IActionProvider
    {
        /// <summary>
        /// Setting keys are the names stored in the search settings; renaming one orphans values
        /// already saved under the old key.
        /// </summary>
        private const string SEARCH_TYPE = "SearchType";
        private const string LIST_URL = "SiteUrl";
        private const string MAX_RESULTS = "MaxResults";

        /// <summary>
        /// These strings are both the choices offered to the user and the TypeId values matched in
        /// SearchNodesAsync, so a change here must be made in both places at once.
        /// </summary>
        private const string FILES = "Files";
        private const string FILES_AND_FOLDERS = "Files and Folders";
        private const string FOLDERS = "Folders";

        /// <summary>
        /// Order here is the order the choices are listed in the Search Type setting.
        /// </summary>
        private readonly string[] SEARCH_TYPES = new string[] { FILES, FILES_AND_FOLDERS, FOLDERS };
        private readonly Connector _connectionManager;

        public DocumentAndFolderSearchProvider(Connector connection_manager)
        {
            _connectionManager = connection_manager;
        }

        /// <summary>
        /// Defines the settings required for this integration
        /// </summary>
        /// <param name="context">The integration context</param>
        /// <param name="search_settings">The integration settings</param>
        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            //The type of objects to search for
            search_settings.AddListSetting(SEARCH_TYPE, "Search Type", "The type of objects to search for", FILES_AND_FOLDERS, SEARCH_TYPES);

            //[Optional] the url of the site to search for
            search_settings.AddTextSetting(LIST_URL, "List URL", "The URL of the List to search", TextBoxValidations.None, "");

            //Specify how many results can be returned
            search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Numeric_Positive, "200");

            return true;
        }

        /// <summary>
        /// Sets the "Type to Search" setting with the specified options of Files, Files and Folders, or Folders.
        /// </summary>
        public async Task<Search.GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            search_settings.GetSetting(SEARCH_TYPE).Set(SEARCH_TYPES);

            return await Task.Run(() => new Search.GetSearchTypesResult(StatusCodes.OK));
        }

        /// <summary>
        /// A blank node_id falls back first to the configured List URL, then to the connection's
        /// site URL; a non-blank one is returned unchanged.
        /// </summary>
        private static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings search_settings, string node_id)
        {
            if (string.IsNullOrEmpty(node_id))
            {
                //if the search_settings defines a site to search, then use that
                if(!string.IsNullOrEmpty(search_settings[LIST_URL].Value))
                {
                    context.Logger.LogInformation("Using browse site url as parent id");

                    node_id = search_settings[LIST_URL].Value;
                }
                else // use the connection URL
                {
                    context.Logger.LogInformation("Using connection site url as node id");

                    node_id = client.SiteUrl;
                }
            }

            return node_id;
        }

        /// <summary>
        /// returns the container (Folder) nodes and/or the object (Document) nodes
        /// </summary>
        /// <param name="context">provides context about the currently executing operation</param>
        /// <param name="connection_settings">the settings which configure the connection with SharePoint</param>
        /// <param name="client_authorisation">the authorisation objects as required for this connection</param>
        /// <param name="search_settings">specific settings required for this search</param>
        /// <param name="search_query">the query to determine which nodes to return</param>
        /// <param name="parent_id">the list URL, or blank to use the configured list URL or else the connection site URL</param>
        /// <param name="cancellation_token">provides the ability to cancel a long running operation</param>
        public async Task<Search.SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            try
            {
                // A failed connection is reported with its own status and message rather than as
                // an exception.
                var (status_code, client, msg) = _connectionManager.CreateConnection(context, connection_settings, client_authorisation);
                if (status_code != StatusCodes.OK)
                    return new Search.SearchNodesResult(status_code, msg);

                // The client is disposed when the method returns, so the searches below run while
                // it is still open.
                using var c = client;

                //if the no parent/list url has been passed in then define it as either the SiteUrl found in the client or the LIST_URL setting
                parent_id = GetRootNodeIdIfBlank(context, c, search_settings, parent_id);

                // A missing or unreadable Max Results value falls back to 200, matching the
                // setting's default.
                var max_results = search_settings[MAX_RESULTS].ValueAsInt32(200);

                //search for the specified type
                switch(search_query.TypeId)
                {
                    case FILES:
                        {
                            // These property ids must match the keys ConvertToSearchNode adds to
                            // each node's Properties.
                            var properties = new List<NodeProperty>();
                            properties.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));

                            // Results are projected lazily with Select; the list returned by
                            // SearchForNodes is consumed by the caller after this method returns.
                            var items = c.SearchForNodes(parent_id, new[] { SPNodeType.File }, SearchQueryToSearchFilter(search_query), max_results).Select(item => ConvertToSearchNode(item));
                            return new Search.SearchNodesResult(StatusCodes.OK, properties, items);
                        }
                    case FOLDERS:
                        {
                            var properties = new List<NodeProperty>();
                            properties.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));

                            var items = c.SearchForNodes(parent_id, new[] { SPNodeType.Folder }, SearchQueryToSearchFilter(search_query), max_results).Select(item => ConvertToSearchNode(item));
                            return new Search.SearchNodesResult(StatusCodes.OK, properties, items);
                        }
                    case FILES_AND_FOLDERS:
                        {
                            var properties = new List<NodeProperty>();
                            properties.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
                            properties.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));

                            // Both node types are passed so one query returns files and folders
                            // together, still capped at max_results.
                            var items = c.SearchForNodes(parent_id, new[] { SPNodeType.File, SPNodeType.Folder }, SearchQueryToSearchFilter(search_query), max_results).Select(item => ConvertToSearchNode(item));
                            return new Search.SearchNodesResult(StatusCodes.OK, properties, items);
                        }
                    default:
                        // An unknown type is returned as an error result instead of being thrown.
                        return new Search.SearchNodesResult(StatusCodes.Error, $"Search type '{search_query.TypeId}' is not supported");
                }

            }
            catch (ConnectionException ce)
            {
                // Connection failures carry their own status code, which is passed through
                // unchanged.
                return new Search.SearchNodesResult(ce.StatusCode, ce.Message);
            }
            catch (Exception e)
            {
                // Anything else, including the ArgumentException thrown for an unsupported filter
                // field, is logged and returned as a generic error.
                context.Logger.LogWarning(e, e.ToString());
                return new Search.SearchNodesResult(StatusCodes.Error, e.Message);
            }
        }

        /// <summary>
        /// Builds a single group filter whose clauses are joined by the query's operator; an empty
        /// Filters list yields a group with no items.
        /// </summary>
        private static ISearchFilter SearchQueryToSearchFilter(SearchQuery search_query)
        {
            var filter = new GroupSearchFilter();

            //the type of join to create [AND or OR]
            switch (search_query.Operator)
            {
                case Search.LogicalOperators.And:
                    filter.Operator = Library.Search.LogicalOperators.And;
                    break;
                case Search.LogicalOperators.Or:
                    filter.Operator = Library.Search.LogicalOperators.Or;
                    break;
            }

            //for each filter statement... (each clause)
            foreach (var clause in search_query.Filters)
            {
                //what is being searched on
                var clause_path = "";
                // Only Name and Title can be searched; Name maps to the FileLeafRef field, which
                // holds the file or folder name.
                switch (clause.FieldId)
                {
                    case "Name":
                        clause_path = "FileLeafRef";
                        break;
                    case "Title":
                        clause_path = "Title";
                        break;
                    default:
                        // Throwing here aborts the whole search rather than dropping the clause.
                        throw new ArgumentException($"Search filter field '{clause.FieldId}' is not supported");
                }

                //the type of comparison [eg. equals, contains, etc]
                switch (clause.Operator)
                {
                    case FilterOperators.Contains:
                        filter.Items.Add(FieldSearchFilter.Contains(clause_path, clause.Value));
                        break;
                    case FilterOperators.BeginsWith:
                        filter.Items.Add(FieldSearchFilter.StartsWith(clause_path, clause.Value));
                        break;
                    case FilterOperators.EndsWith:
                        filter.Items.Add(FieldSearchFilter.EndsWith(clause_path, clause.Value));
                        break;
                    case FilterOperators.Equals:
                        filter.Items.Add(FieldSearchFilter.IsEqualTo(clause_path, clause.Value));
                        break;
                }
            }

            return filter;
        }

        private static Search.SearchNode ConvertToSearchNode(SPNode node_info)
        {
            // The node URL is used as the Id, which is the value later passed back as parent_id or
            // to download.
            var node = new Search.SearchNode()
            {
                Id = node_info.URL,
                Name = node_info.Name,
                IsContainer = node_info.Type != SPNodeType.File
            };

            //if this node is a folder or site, then obviously we can get children from it
            node.HasChildren = node.IsContainer;

            node.Properties = new Dictionary<string, string>();
            node.Properties.Add("Name", node_info.Name);
            node.Properties.Add("NodeType", NodeTypeToName(node_info.Type));
            node.Properties.Add("ServerRelativeUrl", node_info.ServerRelativeUrl);
            node.Properties.Add("Uid", node_info.ID);

            return node;
        }

        /// <summary>
        /// An SPNodeType outside these four throws, which fails the search that produced the node.
        /// </summary>
        private static string NodeTypeToName(SPNodeType node_type)
        {
            switch (node_type)
            {
                case SPNodeType.File: return "File";
                case SPNodeType.Folder: return "Folder";
                case SPNodeType.Library: return "Library";
                case SPNodeType.Site: return "Site";
                default:
                    throw new ArgumentException($"Node type '{node_type}' is not valid");
            }
        }
    }
}
