/*
 * Presents an iManage Work repository as a browsable tree for the connector SDK. It turns tree
 * node ids into REST calls and turns REST models into BrowseNode entries. Each node id is a
 * serialised FolderItemMoniker. GetNodeAsync and GetChildrenAsync deserialise it, treat a null
 * result as the server root, and switch on its type to choose the API call and the display
 * columns. The four check-box settings decide which branches fetch children and which kinds of
 * node can be selected. Each request gets a REST client through the connector, and exceptions
 * raised inside the try blocks become failed results.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Browse;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Actions
{
    /// <summary>
    /// Serves both browse requests and setting definitions. It holds no per-request state, so one
    /// instance can answer calls for different settings and authorisations.
    /// </summary>
    internal class DocumentAndFolderBrowse : IBrowse, IActionProvider
    {
        /// <summary>
        /// These keys are shared by SettingDefinitions, which registers them, and LoadSettings,
        /// which indexes by them. Renaming a key in only one place would break the settings lookup.
        /// </summary>
        private const string BROWSE_DOCUMENTS = "BrowseDocuments";
        private const string BROWSE_FOLDERS = "BrowseFolders";
        private const string BROWSE_TABS = "BrowseTabs";
        private const string BROWSE_WORKSPACES = "BrowseWorkspaces";
        private const string USER_ID = "UserId";

        /// <summary>
        /// Used only to build an authorised IRestClient at the start of each browse request.
        /// </summary>
        private readonly Connector _connector;

        public DocumentAndFolderBrowse(Connector connector)
        {
            // The connector reference is stored as given and is not checked for null here.
            _connector = connector;
        }

        //-------------------------------------------------------------------------
        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            // BrowseDocuments is the only check box given true as its final argument. The other
            // three receive false.
            browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, 
                "Browse Documents", "Browse for Documents to select", "true", "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, 
                "Browse Folders", "Browse for Folders to select", "true", "false", false);
            browse_settings.AddCheckBoxSetting(BROWSE_TABS,
                "Browse Tabs", "Browse for Tabs to select", "true", "false", false);
            browse_settings.AddCheckBoxSetting(BROWSE_WORKSPACES, 
                "Browse Workspaces", "Browse for Workspaces to select", "true", "false", false);
    
            // Defaults to an empty string. That value reaches GetRecentMattersAsync and
            // GetMyMattersAsync unchanged when the user leaves the box blank.
            browse_settings.AddTextSetting(USER_ID, "User Id", 
                "Specify the User Id to browse for matters/workspaces from their perspective.",
                TextBoxValidations.None, string.Empty);
 
            // Always reports success. No setting here can fail to register through this code path.
            return true;
        }

        /// <summary>
        /// Copies the raw settings into a typed snapshot once per request, so every branch and node
        /// builder sees the same flag values. Check boxes are read through Checked and the user id
        /// through Value.
        /// </summary>
        private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings) => new ()
        {
            BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked,
            BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
            BrowseTabs = action_settings[BROWSE_TABS].Checked,
            BrowseWorkspaces = action_settings[BROWSE_WORKSPACES].Checked,
            UserId = action_settings[USER_ID].Value,
        }; 

        //-------------------------------------------------------------------------
        public async Task<GetNodeResult> GetNodeAsync(
            IContext context,
            ISettings connection_settings, 
            ClientAuthorisation client_authorisation,
            ISettings browse_settings,
            string node_id,
            CancellationToken cancellation_token)
        {
            // Client creation sits inside the try, so any exception it raises is also turned into
            // a result instead of escaping to the caller.
            try
            {
                StatusCodes status = _connector.CreateClient(context,
                    connection_settings, client_authorisation, 
                    out IRestClient client, out string error_message);
                // A failed client creation passes the connector's own status and message straight
                // back, and no API call is made.
                if (status != StatusCodes.OK)
                    return new GetNodeResult(status, error_message);

                DocumentAndFolderBrowseSettings settings = LoadSettings(browse_settings);
                // A null node_id is not rejected here, unlike in GetChildrenAsync. Whenever
                // deserialisation yields null, the request is answered as the server root.
                FolderItemMoniker? browse_object = FolderItemMoniker.DeserialiseOrNull(node_id);

                // Starts empty. The root and the six tab cases keep this empty list, and only the
                // object cases replace it with their column set.
                List<NodeProperty> display_properties = new ();

                if (browse_object == null)
                {
                    browse_object = new FolderItemMoniker(FolderItemTypes.ServerRoot, null);
                }

                BrowseNode browse_node;

                // Tab-type monikers need no API call because the node is built from the type and a
                // fixed label. Every object type makes one REST call for its own id and then
                // converts the returned Data.
                switch (browse_object.Type)
                {
                    // The root node is a container with children that cannot be selected. Its Id
                    // re-serialises the moniker, so a null-derived root gets a proper root id.
                    case FolderItemTypes.ServerRoot:
                        browse_node = new BrowseNode()
                        {
                            Id = browse_object.Serialise(),
                            Name = "Root",
                            CanSelect = false,
                            IsContainer = true,
                            HasChildren = true,
                        };
                        break;
                    case FolderItemTypes.RecentClientsTab:
                        // These labels must match those in PopulateRoot, so that a node looks the
                        // same whether it is fetched alone or listed as a child.
                        browse_node = MakeTabBrowseNode(FolderItemTypes.RecentClientsTab, "Recent Clients");
                        break;
                    case FolderItemTypes.RecentMattersTab:
                        browse_node = MakeTabBrowseNode(FolderItemTypes.RecentMattersTab, "Recent Matters");
                        break;
                    case FolderItemTypes.MyMattersTab:
                        browse_node = MakeTabBrowseNode(FolderItemTypes.MyMattersTab, "My Matters");
                        break;
                    case FolderItemTypes.ClientsTab:
                        browse_node = MakeTabBrowseNode(FolderItemTypes.ClientsTab, "Clients");
                        break;
                    case FolderItemTypes.MattersTab:
                        browse_node = MakeTabBrowseNode(FolderItemTypes.MattersTab, "Matters");
                        break;
                    case FolderItemTypes.FavouritesTab:
                        browse_node = MakeTabBrowseNode(FolderItemTypes.FavouritesTab, "Favourites");
                        break;
                    case FolderItemTypes.Client:
                        // GetChildrenAsync passes the same first argument, 1, to
                        // SearchCustomAttributesAsync for the Clients tab. Both paths must agree
                        // for a client node to resolve to the same record.
                        ApiResponse<Custom> client_result = await client
                            .GetCustomAttributeAsync(1, 
                                browse_object.ObjectId, cancellation_token)
                            .ConfigureAwait(false);

                        browse_node = MakeBrowseNode(FolderItemTypes.Client, client_result.Data);
                        display_properties = GetCustomDisplayProperties();
                        break;
                    case FolderItemTypes.Matter:
                        // Matter lookups need both ids. ClientId here is the value that
                        // MakeBrowseNode(FolderItemTypes, Custom) stored from the custom's Parent
                        // when the matter node was listed.
                        ApiResponse<Custom> matter_result = await client
                            .GetCustom2AttributeAsync(browse_object.ClientId,
                                browse_object.ObjectId, cancellation_token)
                            .ConfigureAwait(false);

                        browse_node = MakeBrowseNode(FolderItemTypes.Matter, matter_result.Data);
                        display_properties = GetCustomDisplayProperties();
                        break;
                    case FolderItemTypes.Workspace:
                        ApiResponse<Workspace> workspace_result = await client
                            .GetWorkspaceAsync(browse_object.ObjectId, cancellation_token)
                            .ConfigureAwait(false);

                        // Selectability follows the BrowseWorkspaces flag. With that check box
                        // off, a workspace is still returned but CanSelect is false.
                        browse_node = MakeBrowseNode(workspace_result.Data, settings.BrowseWorkspaces);
                        display_properties = GetWorkspaceDisplayProperties();
                        break;
                    case FolderItemTypes.Tab:
                        ApiResponse<Tab> tab_result = await client
                            .GetTabAsync(browse_object.ObjectId, 
                                cancellation_token)
                            .ConfigureAwait(false);

                        // Tabs fetched here use the document column set, while tabs listed as
                        // children of a workspace use the workspace column set.
                        browse_node = MakeBrowseNode(tab_result.Data, settings.BrowseTabs);
                        display_properties = GetDocumentDisplayProperties();
                        break;
                    case FolderItemTypes.Folder:
                        ApiResponse<Folder> folder_result = await client
                            .GetFolderAsync(browse_object.ObjectId, cancellation_token)
                            .ConfigureAwait(false);
                        
                        browse_node = MakeBrowseNode(folder_result.Data, settings.BrowseFolders);
                        display_properties = GetDocumentDisplayProperties();
                        break;
                    case FolderItemTypes.Document:
                        ApiResponse<Document> document_result = await client
                            .GetDocumentAsync(browse_object.ObjectId, cancellation_token)
                            .ConfigureAwait(false);

                        // Email children are also serialised with the Document type, so looking
                        // one up again goes through GetDocumentAsync.
                        browse_node = MakeBrowseNode(document_result.Data, settings.BrowseDocuments);
                        display_properties = GetDocumentDisplayProperties();
                        break;
                    default:
                        // This exception is caught by the generic handler below and comes back as
                        // StatusCodes.ERROR with this message.
                        throw new Exception($"Invalid object type: {browse_object.Type}");
                }

                return new GetNodeResult(
                    StatusCodes.OK,
                    display_properties,
                    browse_node);
            }
            catch (ApiException ex)
            {
                // ApiException is caught first so that its service-specific status reaches the
                // caller. Any other exception, including cancellation, falls through to ERROR.
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetNodeResult(ex.GetServiceStatusCode(), ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetNodeResult(StatusCodes.ERROR, ex.Message);
            }
        }

        //-------------------------------------------------------------------------
        public async Task<GetChildrenResult> GetChildrenAsync(
            IContext context,
            ISettings connection_settings, 
            ClientAuthorisation client_authorisation,
            ISettings browse_settings,
            string node_id,
            CancellationToken cancellation_token)
        {
            try
            {
                // Empty ids are rejected before a client is created. As a result, only a non-empty
                // id that deserialises to null falls back to the root below.
                if (string.IsNullOrEmpty(node_id))
                {
                    context.Logger.LogWarning("Invalid node id");
                    return new GetChildrenResult(StatusCodes.ERROR, "Invalid node id");
                }

                StatusCodes status = _connector.CreateClient(context, 
                    connection_settings, client_authorisation, 
                    out IRestClient client, out string error_message);
                if (status != StatusCodes.OK) 
                    return new GetChildrenResult(status, error_message);

                DocumentAndFolderBrowseSettings settings = LoadSettings(browse_settings);
                FolderItemMoniker? browse_object = FolderItemMoniker.DeserialiseOrNull(node_id);

                // These stay null unless a branch assigns them. When a branch's check-box gate is
                // false, the OK result below is built with null lists, not empty ones.
                List<BrowseNode>? browse_nodes = null;
                List<NodeProperty>? display_properties = null;

                if (browse_object == null) 
                    browse_object = new FolderItemMoniker(FolderItemTypes.ServerRoot, null);

                // Each case chooses the API call for the parent's type, maps every returned item
                // to a child node, and picks the columns that describe those children.
                switch (browse_object.Type)
                {
                    case FolderItemTypes.ServerRoot:
                        // The root's children are the six fixed tab nodes. For example, the Id of
                        // the Recent Matters child deserialises to RecentMattersTab, which leads a
                        // later call into the case below.
                        browse_nodes = PopulateRoot();
                        display_properties = new List<NodeProperty>();
                        break;
                    case FolderItemTypes.RecentMattersTab:
                        // The user id setting passes through as given, so the same tab can list
                        // another user's recent matters when the box is filled in.
                        ApiResponse<IList<Workspace>> recent_matters_result = await client
                            .GetRecentMattersAsync(settings.UserId, cancellation_token)
                            .ConfigureAwait(false);
                        IList<Workspace> recent_matters = recent_matters_result.Data;
                        browse_nodes = 
                            recent_matters.Select(item => MakeBrowseNode(item, settings.BrowseWorkspaces)).ToList();
                        display_properties = GetWorkspaceDisplayProperties();
                        break;
                    case FolderItemTypes.MyMattersTab:
                        ApiResponse<IList<IShortcut>> my_matters_result = await client
                            .GetMyMattersAsync(settings.UserId, cancellation_token)
                            .ConfigureAwait(false);
                        IList<IShortcut> my_matters = my_matters_result.Data;
                        // My Matters returns shortcuts of mixed kinds, so each one goes through
                        // the IShortcut dispatcher, which chooses the node builder and the
                        // selection flag by runtime type.
                        browse_nodes =
                            my_matters.Select(item => MakeBrowseNode(item, settings)).ToList();
                        display_properties = GetWorkspaceDisplayProperties();
                        break;
                    case FolderItemTypes.RecentClientsTab:
                        ApiResponse<IList<Custom>> recent_clients_result = await client
                            .GetRecentClientsAsync(cancellation_token)
                            .ConfigureAwait(false);
                        IList<Custom> recent_clients = recent_clients_result.Data;
                        browse_nodes =
                            recent_clients.Select(item => MakeBrowseNode(FolderItemTypes.Client, item)).ToList();
                        display_properties = GetCustomDisplayProperties();
                        break;
                    case FolderItemTypes.MattersTab:
                        // The query sends default CustomsQueryParams and an empty string, so the
                        // call itself adds no filter. The value 2 matches no other call in this
                        // file.
                        ApiResponse<IList<Custom>> matters_result = await client
                           .SearchCustomAttributesAsync(
                               2, new CustomsQueryParams(), 
                               string.Empty, cancellation_token)
                           .ConfigureAwait(false);

                        IList<Custom>matters = matters_result.Data;
                        browse_nodes =
                            matters.Select(item => MakeBrowseNode(FolderItemTypes.Matter, item)).ToList();
                        display_properties = GetCustomDisplayProperties();
                        break;
                    case FolderItemTypes.ClientsTab:
                        ApiResponse<IList<Custom>> clients_result = await client
                            .SearchCustomAttributesAsync(
                                1, new CustomsQueryParams(),
                                string.Empty, cancellation_token)
                            .ConfigureAwait(false);
                        IList<Custom> clients = clients_result.Data;
                        browse_nodes =
                            clients.Select(item => MakeBrowseNode(FolderItemTypes.Client, item)).ToList();
                        display_properties = GetCustomDisplayProperties();
                        break;
                    case FolderItemTypes.FavouritesTab:
                        ApiResponse<IList<IShortcut>> favourites_result = await client
                            .GetFavouritesAsync(cancellation_token)
                            .ConfigureAwait(false);
                        IList<IShortcut> favourites = favourites_result.Data;
                        browse_nodes =
                            favourites.Select(item => MakeBrowseNode(item, settings)).ToList();
                        display_properties = GetShortcutDisplayProperties();
                        break;
                    case FolderItemTypes.Client:
                        // The search runs only if some kind of result below a client could be
                        // wanted. With only BrowseTabs checked, nothing is fetched and the
                        // children come back null.
                        if (settings.BrowseWorkspaces || settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // Custom1 filters workspaces by client id. The Matter branch also
                            // uses Custom2 with the matter id.
                            var search_params = new WorkspacesQueryParams
                            {
                                Custom1 = browse_object.ObjectId
                            };
                            var workspaces_result = await client
                                .SearchWorkspacesAsync(search_params, cancellation_token)
                                .ConfigureAwait(false);
                            var workspaces = workspaces_result.Data;
                            browse_nodes =
                                workspaces.Select(x => MakeBrowseNode(x, settings.BrowseWorkspaces)).ToList();
                            display_properties = GetCustomDisplayProperties();
                        }
                        break;
                    case FolderItemTypes.Matter:
                        if (settings.BrowseWorkspaces || settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // Filtering on both the client and the matter narrows the search to
                            // workspaces that sit under this particular matter of this client.
                            var search_params = new WorkspacesQueryParams
                            {
                                Custom1 = browse_object.ClientId,
                                Custom2 = browse_object.ObjectId
                            };
                            var workspaces_result = await client
                                .SearchWorkspacesAsync(search_params, cancellation_token)
                                .ConfigureAwait(false);
                            var workspaces = workspaces_result.Data;
                            browse_nodes =
                                workspaces.Select(x => MakeBrowseNode(x, settings.BrowseWorkspaces)).ToList();
                            display_properties = GetCustomDisplayProperties();
                        }
                        break;
                    case FolderItemTypes.Workspace:
                        // Workspaces are entered only to reach folders or documents, so this
                        // branch ignores BrowseWorkspaces and BrowseTabs when deciding whether to
                        // fetch.
                        if (settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // Limit is left null and the total is not requested, so the page size
                            // is whatever the API applies by default.
                            var pagination_options = new PaginationOptions
                            {
                                Limit = null,
                                IncludeTotal = false,
                            };
                            // This call is not awaited. It returns a collection object, and
                            // nothing is fetched until GetFirstPageAsync runs.
                            IApiCollection<IShortcut> paginated_collection = client
                                .GetWorkspaceSubfoldersAsync(
                                    browse_object.ObjectId, pagination_options, 
                                    cancellation_token);
                            // Only the first page is loaded, and Items is read only after this
                            // await completes. Later pages are never requested here.
                            await paginated_collection.GetFirstPageAsync(cancellation_token)
                                .ConfigureAwait(false);
                            var folder_items = paginated_collection.Items;
                            browse_nodes =
                                folder_items.Select(x => MakeBrowseNode(x, settings)).ToList();
                            display_properties = GetWorkspaceDisplayProperties();
                        }
                        break;
                    case FolderItemTypes.Folder:
                    case FolderItemTypes.Tab:
                        // Folders and tabs share this branch because both are opened through
                        // GetFolderChildrenAsync using the moniker's object id.
                        if (settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // Folders are always requested so the user can navigate down. For
                            // example, with BrowseDocuments off, ExcludeDocs is true and only
                            // folders return. With BrowseFolders off, folders still return but
                            // cannot be selected.
                            var search_params = new FolderChildrenQueryParams
                            {
                                IncludeFolders = true,
                                ExcludeDocs = !settings.BrowseDocuments
                            };
                            var folder_items_result = await client
                                .GetFolderChildrenAsync(browse_object.ObjectId,
                                    search_params, cancellation_token)
                                .ConfigureAwait(false);
                            var folder_items = folder_items_result.Data;
                            browse_nodes =
                                folder_items.Select(x => MakeBrowseNode(x, settings)).ToList();
                            display_properties = GetDocumentDisplayProperties();
                        }
                        break;
                    default:
                        // Any type not listed above gets a default-constructed result instead of
                        // an exception, unlike the default case in GetNodeAsync.
                        return new GetChildrenResult();
                }

                return new GetChildrenResult(
                    StatusCodes.OK,
                    display_properties,
                    browse_nodes);
            }
            catch (ApiException ex)
            {
                // This follows the same error mapping as GetNodeAsync: ApiException keeps its
                // service status, and everything else becomes ERROR.
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetChildrenResult(ex.GetServiceStatusCode(), ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetChildrenResult(StatusCodes.ERROR, ex.Message);
            }
        }

        //-------------------------------------------------------------------------
        private List<NodeProperty> GetCustomDisplayProperties() => new ()
        {
            new NodeProperty("Id", "Id", NodePropertyTypes.Text),
            new NodeProperty("Name", "Name", NodePropertyTypes.Text),
            new NodeProperty("Description", "Description", NodePropertyTypes.Text),
        };

        /// <summary>
        /// Favourites are listed with only these two columns because the shortcut node builders do
        /// not always fill Description or Class.
        /// </summary>
        private List<NodeProperty> GetShortcutDisplayProperties() => new()
        {
            new NodeProperty("Id", "Id", NodePropertyTypes.Text),
            new NodeProperty("Name", "Name", NodePropertyTypes.Text),
        };

        /// <summary>
        /// Its five keys match the Properties dictionary that MakeBrowseNode(Workspace) fills in.
        /// </summary>
        private List<NodeProperty> GetWorkspaceDisplayProperties() => new ()
        {
            new NodeProperty("Id", "Id", NodePropertyTypes.Text),
            new NodeProperty("Name", "Name", NodePropertyTypes.Text),
            new NodeProperty("Description", "Description", NodePropertyTypes.Text),
            new NodeProperty("Class", "Class", NodePropertyTypes.Text),
            new NodeProperty("Owner", "Owner", NodePropertyTypes.Text),
        };

        /// <summary>
        /// These column keys are looked up in each node's Properties. A node that lacks a key, such
        /// as a document without Description, simply has no value for that column.
        /// </summary>
        private List<NodeProperty> GetDocumentDisplayProperties() => new ()
        {
            new NodeProperty("Id", "Id", NodePropertyTypes.Text),
            new NodeProperty("Name", "Name", NodePropertyTypes.Text),
            new NodeProperty("Description", "Description", NodePropertyTypes.Text),
            new NodeProperty("Class", "Class", NodePropertyTypes.Text),
        };

        //-------------------------------------------------------------------------
        private List<BrowseNode> PopulateRoot()
        {
            // The six tabs are listed in this fixed order. Each tab type has a matching case in
            // GetChildrenAsync, so a tab added here needs a case there as well.
            var nodes = new List<BrowseNode>()
            {
                MakeTabBrowseNode(FolderItemTypes.RecentClientsTab, "Recent Clients"),
                MakeTabBrowseNode(FolderItemTypes.RecentMattersTab, "Recent Matters"),
                MakeTabBrowseNode(FolderItemTypes.MyMattersTab, "My Matters"),
                MakeTabBrowseNode(FolderItemTypes.ClientsTab, "Clients"),
                MakeTabBrowseNode(FolderItemTypes.MattersTab, "Matters"),
                MakeTabBrowseNode(FolderItemTypes.FavouritesTab, "Favourites"),
            };

            // A new list is returned on every call, so callers can change it without affecting
            // later requests.
            return nodes;
        }

        //-------------------------------------------------------------------------
        private BrowseNode MakeTabBrowseNode(FolderItemTypes item_type, string name) => new()
        {
            Id = new FolderItemMoniker(item_type, null).Serialise(),
            Name = name,
            CanSelect = false,
            IsContainer = true,
            HasChildren = true,
        };

        /// <summary>
        /// Clients and matters share this builder, and the caller supplies the moniker type. These
        /// nodes are never selectable, and Description is used as both the Name and the
        /// Description.
        /// </summary>
        private BrowseNode MakeBrowseNode(FolderItemTypes item_type, Custom custom)
        {
            // ClientId is taken from the custom's Parent and serialised into the node id. A matter
            // later depends on this value in both Matter cases.
            var folder_item = new FolderItemMoniker(item_type, custom.Id)
            {
                ClientId = custom.Parent?.Id
            };
            return new BrowseNode()
            {
                Id = folder_item.Serialise(),
                Name = custom.Description,
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,
                Properties = new Dictionary<string, string?>
                {
                    { "Id", custom.Id },
                    { "Name", custom.Description },
                    { "Description", custom.Description },
                }
            };
        }

        /// <summary>
        /// The default of false applies whenever a caller omits the flag. Every call in this file
        /// passes one explicitly.
        /// </summary>
        private BrowseNode MakeBrowseNode(Tab tab, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Tab, tab.Id).Serialise(),
            Name = tab.Name,
            CanSelect = can_select,
            IsContainer = true,
            HasChildren = true,
            Properties = new Dictionary<string, string?>
            {
                { "Id", tab.Id },
                { "Name", tab.Name },
                { "Description", tab.Description },
                { "Owner", tab.Owner },
            }
        };

        /// <summary>
        /// Workspaces are always marked as having children, even before any subfolder request is
        /// made.
        /// </summary>
        private BrowseNode MakeBrowseNode(Workspace workspace, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Workspace, workspace.Id).Serialise(),
            Name = workspace.Name,
            CanSelect = can_select,
            IsContainer = true,
            HasChildren = true,
            Properties = new Dictionary<string, string?>
            {
                { "Id", workspace.Id },
                { "Name", workspace.Name },
                { "Description", workspace.Description },
                { "Class", workspace.Class },
                { "Owner", workspace.Owner },
            }
        };

        /// <summary>
        /// The moniker and the Id property use the shortcut's Target id, so opening the shortcut
        /// fetches the target workspace. A null Target gives a null object id.
        /// </summary>
        private BrowseNode MakeBrowseNode(WorkspaceShortcut workspace_shortcut, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Workspace, workspace_shortcut.Target?.Id).Serialise(),
            Name = workspace_shortcut.Name,
            CanSelect = can_select,
            IsContainer = true,
            HasChildren = true,
            Properties = new Dictionary<string, string?>
            {
                { "Id", workspace_shortcut.Target?.Id },
                { "Name", workspace_shortcut.Name },
                { "Owner", workspace_shortcut.Owner },
            }
        };

        /// <summary>
        /// Class comes from the folder's Profile. When Profile is null, that column's value is
        /// null.
        /// </summary>
        private BrowseNode MakeBrowseNode(Folder folder, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Folder, folder.Id).Serialise(),
            Name = folder.Name,
            CanSelect = can_select,
            IsContainer = true,
            HasChildren = true,
            Properties = new Dictionary<string, string?>
            {
                { "Id", folder.Id },
                { "Name", folder.Name },
                { "Description", folder.Description },
                { "Class", folder.Profile?.Class },
                { "Owner", folder.Owner },
            }
        };

        /// <summary>
        /// Like the workspace shortcut, this builder serialises the target's id as a Folder
        /// moniker, not the shortcut's own id.
        /// </summary>
        private BrowseNode MakeBrowseNode(FolderShortcut folder_shortcut, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Folder, folder_shortcut.Target?.Id).Serialise(),
            Name = folder_shortcut.Name,
            CanSelect = can_select,
            IsContainer = true,
            HasChildren = true,
            Properties = new Dictionary<string, string?>
            {
                { "Id", folder_shortcut.Target?.Id },
                { "Name", folder_shortcut.Name },
                { "Owner", folder_shortcut.Owner },
            }
        };

        /// <summary>
        /// Emails are leaf nodes stored with the Document moniker type, so they are treated as
        /// documents when looked up again.
        /// </summary>
        private BrowseNode MakeBrowseNode(Email email, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Document, email.Id).Serialise(),
            Name = email.Name,
            CanSelect = can_select,
            IsContainer = false,
            HasChildren = false,
            Properties = new Dictionary<string, string?>
            {
                { "Id", email.Id },
                { "Name", email.Name },
                { "Class", email.Class }
            }
        };

        /// <summary>
        /// Documents have no children, so GetChildrenAsync on a Document id reaches its default
        /// case.
        /// </summary>
        private BrowseNode MakeBrowseNode(Document document, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Document, document.Id).Serialise(),
            Name = document.Name,
            CanSelect = can_select,
            IsContainer = false,
            HasChildren = false,
            Properties = new Dictionary<string, string?>
            {
                { "Id", document.Id },
                { "Name", document.Name },
                { "Class", document.Class },
            }
        };

        /// <summary>
        /// Only Id and Name are filled. Class and Description columns stay empty for document
        /// shortcuts.
        /// </summary>
        private BrowseNode MakeBrowseNode(DocumentShortcut document_shortcut, bool can_select = false) => new()
        {
            Id = new FolderItemMoniker(FolderItemTypes.Document, document_shortcut.Target?.Id).Serialise(),
            Name = document_shortcut.Name,
            CanSelect = can_select,
            IsContainer = false,
            HasChildren = false,
            Properties = new Dictionary<string, string?>
            {
                { "Id", document_shortcut.Target?.Id },
                { "Name", document_shortcut.Name },
            }
        };

        /// <summary>
        /// Dispatches a polymorphic child to the matching builder, and pairs each kind with the
        /// check box that controls its selectability.
        /// </summary>
        private BrowseNode MakeBrowseNode(IShortcut folder_child, DocumentAndFolderBrowseSettings browse_settings)
        {
            // Type patterns are tested in the order written. If one listed type derived from
            // another listed earlier, the earlier case would catch it.
            switch (folder_child)
            {
                case null:
                    // A null item in an API list throws here, and GetChildrenAsync reports that as
                    // ERROR for the whole request.
                    throw new ArgumentNullException(nameof(folder_child));
                case Tab tab:
                    return MakeBrowseNode(tab, browse_settings.BrowseTabs);
                case Workspace workspace:
                    return MakeBrowseNode(workspace, browse_settings.BrowseWorkspaces);
                case WorkspaceShortcut workspace_shortcut:
                    return MakeBrowseNode(workspace_shortcut, browse_settings.BrowseWorkspaces);
                case Folder folder:
                    return MakeBrowseNode(folder, browse_settings.BrowseFolders);
                case FolderShortcut folder_shortcut:
                    return MakeBrowseNode(folder_shortcut, browse_settings.BrowseFolders);
                case Email email:
                    return MakeBrowseNode(email, browse_settings.BrowseDocuments);
                case Document document:
                    return MakeBrowseNode(document, browse_settings.BrowseDocuments);
                case DocumentShortcut document_shortcut:
                    return MakeBrowseNode(document_shortcut, browse_settings.BrowseDocuments);
                default:
                    // An unrecognised runtime type stops the whole child list with ERROR instead
                    // of skipping that one item.
                    throw new ArgumentException($"Unsupported browse type '{folder_child.GetType().Name}'");
            }
        }
    }
}
