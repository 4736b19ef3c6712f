/*
 * Lets a user browse a document management server as a tree and pick items from it. Every node id
 * is a serialised FolderItemMoniker that records the item's type, its object id and, for matters,
 * the parent client id. GetNodeAsync and GetChildrenAsync both decode that id, create an API
 * client through the connector and switch on the type. They then build BrowseNode objects through
 * the MakeBrowseNode overloads, together with a column list whose keys match each node's
 * Properties dictionary. The browse settings choose which kinds of item are selectable, and for
 * folders and documents whether they are listed at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;

namespace PriraTor.Connectors.iManageWork.Service.Actions
{
    /// <summary>
    /// Browse action for the connector. It keeps no state between calls apart from the connector it
    /// was built with, so each request creates its own client and reloads the settings.
    /// </summary>
    internal class DocumentAndFolderBrowse : IBrowse
    {
        /// <summary>
        /// These setting keys are shared by SettingDefinitions, which registers them, and
        /// LoadSettings, which reads them back by the same string, so the two must stay in step.
        /// </summary>
        private const string BROWSE_DOCUMENTS = "BrowseDocuments";
        private const string BROWSE_FOLDERS = "BrowseFolders";
        private const string BROWSE_TABS = "BrowseTabs";
        private const string BROWSE_WORKSPACES = "BrowseWorkspaces";
        private const string USER_ID = "UserId";
        /// <summary>
        /// Used only to create an authorised API client at the start of each browse call.
        /// </summary>
        private readonly Connector _connector;

        public DocumentAndFolderBrowse(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the four type checkboxes and the user id text box. Only the documents checkbox
        /// is given true as its final argument. The user id is empty unless it is set, and it is
        /// passed to the recent-matters and my-matters calls.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents", "Browse for Documents to select", "true", "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Folders", "Browse for Folders to select", "true", "false", false);
            browse_settings.AddCheckBoxSetting(BROWSE_TABS, "Browse Tabs", "Browse for Tabs to select", "true", "false", false);
            browse_settings.AddCheckBoxSetting(BROWSE_WORKSPACES, "Browse Workspaces", "Browse for Workspaces to select", "true", "false", false);
            browse_settings.AddTextSetting(USER_ID, "User Id", "Specify the User Id to browse for matters/workspaces from their perspective.", TextBoxValidations.None, String.Empty);

            return true;
        }

        /// <summary>
        /// Copies the checkbox states and the user id into a typed settings object, so the rest of
        /// the class never reads settings by key.
        /// </summary>
        private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
        {
            return new DocumentAndFolderBrowseSettings
            {
                BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked,
                BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
                BrowseTabs = action_settings[BROWSE_TABS].Checked,
                BrowseWorkspaces = action_settings[BROWSE_WORKSPACES].Checked,
                UserId = action_settings[USER_ID].Value,
            };
        }

        /// <summary>
        /// Describes the single node named by node_id. If client creation fails, its status and
        /// message are returned before any setting or id is read. Typed nodes are fetched from the
        /// API and built with the matching MakeBrowseNode overload, and tab nodes are rebuilt
        /// locally without a call.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                var status = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message);
                if (status != Sdk.Service.StatusCodes.ActionCompletedSuccessfully)
                {
                    return new GetNodeResult(status, error_message);
                }

                // Settings are read here only to decide CanSelect for workspace, tab, folder and
                // document nodes.
                var settings = LoadSettings(browse_settings);

                var moniker = FolderItemMoniker.DeserialiseOrNull(node_id);

                BrowseNode node = null;
                var node_properties = new List<NodeProperty>();
                
                // A null moniker is treated as the server root, so a caller with no usable id gets
                // the root node rather than an error.
                moniker = moniker ?? new FolderItemMoniker(FolderItemTypes.ServerRoot, null);

                // Each case sets both the node and the column list for the client to display. The
                // local tabs have no columns, so node_properties stays as the empty list created
                // above.
                switch (moniker.Type)
                {
                    case FolderItemTypes.ServerRoot:
                        node = new BrowseNode
                        {
                            Id = moniker.Serialise(),
                            Name = "Root",
                            CanSelect = false,
                            IsContainer = true,
                            HasChildren = true,
                        };
                        break;

                    case FolderItemTypes.RecentClientsTab:
                        node = MakeTabBrowseNode(FolderItemTypes.RecentClientsTab, "Recent Clients");
                        break;

                    case FolderItemTypes.RecentMattersTab:
                        node = MakeTabBrowseNode(FolderItemTypes.RecentMattersTab, "Recent Matters");
                        break;

                    case FolderItemTypes.MyMattersTab:
                        node = MakeTabBrowseNode(FolderItemTypes.MyMattersTab, "My Matters");
                        break;

                    case FolderItemTypes.ClientsTab:
                        node = MakeTabBrowseNode(FolderItemTypes.ClientsTab, "Clients");
                        break;

                    case FolderItemTypes.MattersTab:
                        node = MakeTabBrowseNode(FolderItemTypes.MattersTab, "Matters");
                        break;

                    case FolderItemTypes.FavouritesTab:
                        node = MakeTabBrowseNode(FolderItemTypes.FavouritesTab, "Favourites");
                        break;
                    
                    case FolderItemTypes.Client:
                        {
                            // Client nodes are looked up by object id alone. The result goes
                            // through the Custom overload, which stores the parent id in the
                            // moniker.
                            var resp = await client.GetCustomAttributeAsync(1, moniker.ObjectId, cancellation_token).ConfigureAwait(false);
                            node = MakeBrowseNode(FolderItemTypes.Client, resp.Data);
                            node_properties = GetCustomDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Matter:
                        {
                            // Matter lookups need the client id as well as the matter id. That
                            // client id was saved in the moniker when the matter node was built
                            // from its parent.
                            var resp = await client.GetCustom2AttributeAsync(moniker.ClientId, moniker.ObjectId, cancellation_token).ConfigureAwait(false);
                            node = MakeBrowseNode(FolderItemTypes.Matter, resp.Data);
                            node_properties = GetCustomDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Workspace:
                        {
                            var resp = await client.GetWorkspaceAsync(moniker.ObjectId, cancellation_token).ConfigureAwait(false);
                            node = MakeBrowseNode(resp.Data, settings.BrowseWorkspaces);
                            node_properties = GetWorkspaceDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Tab:
                        {
                            var resp = await client.GetTabAsync(moniker.ObjectId, cancellation_token).ConfigureAwait(false);
                            // A tab node gets the document column list here, the same list used
                            // for folders and documents.
                            node = MakeBrowseNode(resp.Data, settings.BrowseTabs);
                            node_properties = GetDocumentDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Folder:
                        {
                            var resp = await client.GetFolderAsync(moniker.ObjectId, cancellation_token).ConfigureAwait(false);
                            node = MakeBrowseNode(resp.Data, settings.BrowseFolders);
                            node_properties = GetDocumentDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Document:
                        {
                            var resp = await client.GetDocumentAsync(moniker.ObjectId, cancellation_token).ConfigureAwait(false);
                            node = MakeBrowseNode(resp.Data, settings.BrowseDocuments);
                            node_properties = GetDocumentDisplayProperties();
                        }
                        break;

                    default:
                        // An unknown moniker type is thrown rather than returned. The generic
                        // catch below logs it and turns it into ActionFailed with this message.
                        throw new Exception($"Invalid object type: {moniker.Type}");
                }

                return new GetNodeResult(Sdk.Service.StatusCodes.ActionCompletedSuccessfully, node_properties, node);
            }
            catch (ApiException ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetNodeResult(ex.GetServiceStatusCode(), ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetNodeResult(Sdk.Service.StatusCodes.ActionFailed, ex.Message);
            }
        }

        /// <summary>
        /// Lists the children of node_id. The root gives six fixed tabs, and the tabs give clients,
        /// matters, workspaces or favourites from the API. Clients and matters give workspaces,
        /// while workspaces, folders and tabs give their contents, filtered by the browse settings.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // It is unclear as to whether this can actually happen but keep for defensive purposes
                if (String.IsNullOrEmpty(node_id))
                {
                    context.Logger.LogWarning("Invalid node id");
                    return new GetChildrenResult(Sdk.Service.StatusCodes.ActionFailed, "Invalid node id");
                }

                var status = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message);
                if (status != Sdk.Service.StatusCodes.ActionCompletedSuccessfully)
                {
                    return new GetChildrenResult(status, error_message);
                }

                var settings = LoadSettings(browse_settings);

                var moniker = FolderItemMoniker.DeserialiseOrNull(node_id);

                // Both start as null. The client, matter, workspace, folder and tab cases assign
                // them only when a relevant type is enabled, so otherwise the result still reports
                // success but carries null lists.
                List<BrowseNode> results = null;
                List<NodeProperty> node_properties = null;

                // Root node
                moniker = moniker ?? new FolderItemMoniker(FolderItemTypes.ServerRoot, null);

                switch (moniker.Type)
                {
                    // The root makes no API call. It returns the tab nodes from PopulateRoot with
                    // an empty column list.
                    case FolderItemTypes.ServerRoot:
                        results = PopulateRoot();
                        node_properties = new List<NodeProperty>();
                        break;

                    case FolderItemTypes.RecentMattersTab:
                        // The configured user id decides whose recent matters are listed. Each
                        // item uses the overload picked for its static type, and selection follows
                        // BrowseWorkspaces.
                        results = (await client.GetRecentMattersAsync(settings.UserId, cancellation_token).ConfigureAwait(false))
                            .Data
                            .Select(item =>
                            {
                                return MakeBrowseNode(item, settings.BrowseWorkspaces);
                            })
                            .ToList();
                        node_properties = GetWorkspaceDisplayProperties();
                        break;

                    case FolderItemTypes.MyMattersTab:
                        // Items here go through the IShortcut dispatcher, so each one's runtime
                        // type decides its node kind and which setting makes it selectable.
                        results = (await client.GetMyMattersAsync(settings.UserId, cancellation_token).ConfigureAwait(false))
                            .Data
                            .Select(item =>
                            {
                                return MakeBrowseNode(item, settings);
                            })
                            .ToList();
                        node_properties = GetWorkspaceDisplayProperties();
                        break;

                    case FolderItemTypes.RecentClientsTab:
                        // Recent clients become Client monikers, so opening one runs the Client
                        // case below.
                        results = (await client.GetRecentClientsAsync(cancellation_token).ConfigureAwait(false))
                            .Data
                            .Select(item =>
                            {
                                return MakeBrowseNode(FolderItemTypes.Client, item);
                            })
                            .ToList();
                        node_properties = GetCustomDisplayProperties();
                        break;

                    case FolderItemTypes.MattersTab:
#pragma warning disable CS0618 // Type or member is obsolete
                        results = (await client.SearchCustomAttributesAsync(2, new CustomsQueryParams(), "", cancellation_token).ConfigureAwait(false))
                            .Data
                            .Select(item =>
                            {
                               return MakeBrowseNode(FolderItemTypes.Matter, item);
                            })
                            .ToList();
                        node_properties = GetCustomDisplayProperties();
#pragma warning restore CS0618 // Type or member is obsolete
                        break;

                    case FolderItemTypes.ClientsTab:
#pragma warning disable CS0618 // Type or member is obsolete
                        // The same search as the matters tab, with 1 instead of 2 as the first
                        // argument, and each result is mapped to a Client node.
                        results = (await client.SearchCustomAttributesAsync(1, new CustomsQueryParams(), "", cancellation_token).ConfigureAwait(false))
                            .Data
                            .Select(item =>
                            {
                                return MakeBrowseNode(FolderItemTypes.Client, item);
                            })
                            .ToList();
                        node_properties = GetCustomDisplayProperties();
#pragma warning restore CS0618 // Type or member is obsolete
                        break;

                    case FolderItemTypes.FavouritesTab:
                        // Favourites can be of mixed kinds, so each one goes through the IShortcut
                        // dispatcher. The shortcut column list shows only Id and Name.
                        results = (await client.GetFavouritesAsync(cancellation_token).ConfigureAwait(false))
                            .Data
                            .Select(item =>
                            {
                                return MakeBrowseNode(item, settings);
                            })
                            .ToList();
                        node_properties = GetShortcutDisplayProperties();
                        break;

                    case FolderItemTypes.Client:
                        // Workspaces are searched whenever any lower level is enabled, so the user
                        // can still reach folders and documents through them. The workspaces are
                        // selectable only if BrowseWorkspaces is set.
                        if (settings.BrowseWorkspaces || settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // Filters the workspace search by the client's object id in Custom1.
                            var @params = new WorkspacesQueryParams
                            {
                                Custom1 = moniker.ObjectId,
                            };
                            results = (await client.SearchWorkspacesAsync(@params, cancellation_token).ConfigureAwait(false))
                                .Data
                                .Select(x =>
                                {
                                    return MakeBrowseNode(x, settings.BrowseWorkspaces);
                                })
                                .ToList();
                            node_properties = GetCustomDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Matter:
                        if (settings.BrowseWorkspaces || settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // For a matter, the search is filtered by both levels. Custom1 takes
                            // the client id saved in the moniker and Custom2 takes the matter id,
                            // so a matter built without a parent sends a null Custom1.
                            var @params = new WorkspacesQueryParams
                            {
                                Custom1 = moniker.ClientId,
                                Custom2 = moniker.ObjectId,
                            };
                            results = (await client.SearchWorkspacesAsync(@params, cancellation_token).ConfigureAwait(false))
                                .Data
                                .Select(x =>
                                {
                                    return MakeBrowseNode(x, settings.BrowseWorkspaces);
                                })
                                .ToList();
                            node_properties = GetCustomDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Workspace:
                        // Workspaces hold folders, so their children are fetched only when folders
                        // or documents are enabled. Enabling only workspaces leaves a workspace
                        // with no listed children.
                        if (settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            var @params = new PaginationOptions
                            {
                                Limit = null,
                                IncludeTotal = false
                            };
                            // The paginated collection is only a handle until a page is requested.
                            // The first page is awaited, its return value is discarded, and Items
                            // is read only after that.
                            var paginated_collection = client.GetWorkspaceSubfoldersAsync(moniker.ObjectId, @params, cancellation_token);
                            _ = await paginated_collection.GetFirstPageAsync(cancellation_token).ConfigureAwait(false);
                            results = paginated_collection.Items.Select(x =>
                                {
                                    return MakeBrowseNode(x, settings);
                                })
                                .ToList();
                            node_properties = GetWorkspaceDisplayProperties();
                        }
                        break;

                    case FolderItemTypes.Folder:
                    case FolderItemTypes.Tab:
                        // Folders and tabs share one path because both are opened by object id
                        // through GetFolderChildrenAsync.
                        if (settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // Subfolders are always requested, and documents only when they are
                            // enabled. For example, with folders on and documents off, ExcludeDocs
                            // is true and only folders come back.
                            var @params = new FolderChildrenQueryParams
                            {
                                IncludeFolders = true,
                                ExcludeDocs = !settings.BrowseDocuments,
                            };
                            results = (await client.GetFolderChildrenAsync(moniker.ObjectId, @params, cancellation_token).ConfigureAwait(false))
                                .Data
                                .Select(x =>
                                {
                                    return MakeBrowseNode(x, settings);
                                })
                                .ToList();
                            node_properties = GetDocumentDisplayProperties();
                        }
                        break;

                    default:
                        // Unlike GetNodeAsync, an unexpected type here returns a
                        // default-constructed result instead of throwing.
                        return new GetChildrenResult();
                }

                return new GetChildrenResult(Sdk.Service.StatusCodes.ActionCompletedSuccessfully, node_properties, results);
            }
            catch (ApiException ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetChildrenResult(ex.GetServiceStatusCode(), ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetChildrenResult(Sdk.Service.StatusCodes.ActionFailed, ex.Message);
            }
        }

        /// <summary>
        /// Column list for client and matter nodes. Its keys match the Properties dictionary built
        /// by the Custom overload.
        /// </summary>
        private List<NodeProperty> GetCustomDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.String),
                new NodeProperty("Name", "Name", NodePropertyTypes.String),
                new NodeProperty("Description", "Description", NodePropertyTypes.String),
            };
        }

        /// <summary>
        /// Column list for favourites. Only Id and Name are shown, although shortcut nodes may also
        /// carry an Owner property.
        /// </summary>
        private List<NodeProperty> GetShortcutDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.String),
                new NodeProperty("Name", "Name", NodePropertyTypes.String),
            };
        }

        /// <summary>
        /// Column list for workspace listings. Workspace shortcut nodes leave Description and Class
        /// unset, so those cells have no value.
        /// </summary>
        private List<NodeProperty> GetWorkspaceDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.String),
                new NodeProperty("Name", "Name", NodePropertyTypes.String),
                new NodeProperty("Description", "Description", NodePropertyTypes.String),
                new NodeProperty("Class", "Class", NodePropertyTypes.String),
                new NodeProperty("Owner", "Owner", NodePropertyTypes.String),
            };
        }

        /// <summary>
        /// Column list used for folder, tab and document listings and nodes.
        /// </summary>
        private List<NodeProperty> GetDocumentDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.String),
                new NodeProperty("Name", "Name", NodePropertyTypes.String),
                new NodeProperty("Description", "Description", NodePropertyTypes.String),
                new NodeProperty("Class", "Class", NodePropertyTypes.String),
            };
        }

        /// <summary>
        /// Builds the six fixed top-level tabs. GetNodeAsync gives each tab the same name when it
        /// is looked up on its own, so a label change must be made in both places.
        /// </summary>
        private List<BrowseNode> PopulateRoot()
        {
            return new List<BrowseNode>
            {
                MakeTabBrowseNode(FolderItemTypes.RecentClientsTab, "Recent Clients"),
                MakeTabBrowseNode(FolderItemTypes.RecentMattersTab, "Recent Matters"),
                MakeTabBrowseNode(FolderItemTypes.MyMattersTab, "My Matters"),
                MakeTabBrowseNode(FolderItemTypes.ClientsTab, "Clients"),
                MakeTabBrowseNode(FolderItemTypes.MattersTab, "Matters"),
                MakeTabBrowseNode(FolderItemTypes.FavouritesTab, "Favourites"),
            };
        }

        /// <summary>
        /// Tab nodes carry no object id, only their type, and can never be selected.
        /// </summary>
        private BrowseNode MakeTabBrowseNode(FolderItemTypes item_type, string name)
        {
            return new BrowseNode
            {
                Id = new FolderItemMoniker(item_type, null).Serialise(),
                Name = name,
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,
            };
        }

        /// <summary>
        /// Clients and matters are always containers and never selectable. The parent's id goes
        /// into ClientId so that a matter's moniker holds its client, and a client whose Parent is
        /// null gets a null ClientId.
        /// </summary>
        private BrowseNode MakeBrowseNode(FolderItemTypes item_type, Custom custom)
        {
            var moniker = new FolderItemMoniker(item_type, custom.Id)
            {
                ClientId = custom.Parent?.Id,
            };
            // Custom items have no separate name, so Description fills the node name and both the
            // Name and Description properties.
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = custom.Description,
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", custom.Id },
                    { "Name", custom.Description },
                    { "Description", custom.Description },
                }
            };
        }

        /// <summary>
        /// The moniker is built from the tab's own id, so opening the node runs the Tab case in
        /// both browse methods.
        /// </summary>
        private BrowseNode MakeBrowseNode(Tab tab, bool can_select = false)
        {
            var moniker = new FolderItemMoniker(FolderItemTypes.Tab, tab.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = tab.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", tab.Id },
                    { "Name", tab.Name },
                    { "Description", tab.Description },
                    { "Owner", tab.Owner },
                }
            };
        }

        private BrowseNode MakeBrowseNode(Workspace workspace, bool can_select = false)
        {
            var moniker = new FolderItemMoniker(FolderItemTypes.Workspace, workspace.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = workspace.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", workspace.Id },
                    { "Name", workspace.Name },
                    { "Description", workspace.Description },
                    { "Class", workspace.Class },
                    { "Owner", workspace.Owner },
                }
            };
        }

        private BrowseNode MakeBrowseNode(WorkspaceShortcut workspace_shortcut, bool can_select = false)
        {
            // A shortcut is given a Workspace moniker for its target's id, so opening it browses
            // the real workspace. A missing Target gives a null object id.
            var moniker = new FolderItemMoniker(FolderItemTypes.Workspace, workspace_shortcut.Target?.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = workspace_shortcut.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", workspace_shortcut.Target?.Id },
                    { "Name", workspace_shortcut.Name },
                    { "Owner", workspace_shortcut.Owner },
                }
            };
        }

        private BrowseNode MakeBrowseNode(Folder folder, bool can_select = false)
        {
            var moniker = new FolderItemMoniker(FolderItemTypes.Folder, folder.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = folder.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", folder.Id },
                    { "Name", folder.Name },
                    { "Description", folder.Description },
                    { "Class", folder.Profile?.Class },
                    { "Owner", folder.Owner },
                }
            };
        }

        private BrowseNode MakeBrowseNode(FolderShortcut folder_shortcut, bool can_select = false)
        {
            // As with workspace shortcuts, the moniker points at the target folder. The shortcut's
            // own Owner is kept as a property, but not its description or class.
            var moniker = new FolderItemMoniker(FolderItemTypes.Folder, folder_shortcut.Target?.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = folder_shortcut.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", folder_shortcut.Target?.Id },
                    { "Name", folder_shortcut.Name },
                    { "Owner", folder_shortcut.Owner },
                }
            };
        }

        private BrowseNode MakeBrowseNode(Email email, bool can_select = false)
        {
            // Emails get a Document moniker, so a later GetNodeAsync on them goes through
            // GetDocumentAsync. They are leaves with no children.
            var moniker = new FolderItemMoniker(FolderItemTypes.Document, email.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = email.Name,
                CanSelect = can_select,
                IsContainer = false,
                HasChildren = false,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", email.Id },
                    { "Name", email.Name },
                    { "Class", email.Class },
                }
            };
        }

        /// <summary>
        /// Documents are leaf nodes. Whether they can be selected is decided by the caller, which
        /// passes BrowseDocuments.
        /// </summary>
        private BrowseNode MakeBrowseNode(Document document, bool can_select = false)
        {
            var moniker = new FolderItemMoniker(FolderItemTypes.Document, document.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = document.Name,
                CanSelect = can_select,
                IsContainer = false,
                HasChildren = false,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", document.Id },
                    { "Name", document.Name },
                    { "Class", document.Class },
                }
            };
        }

        private BrowseNode MakeBrowseNode(DocumentShortcut document_shortcut, bool can_select = false)
        {
            // The node id refers to the target document, while the name stays the shortcut's own.
            var moniker = new FolderItemMoniker(FolderItemTypes.Document, document_shortcut.Target?.Id);
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = document_shortcut.Name,
                CanSelect = can_select,
                IsContainer = false,
                HasChildren = false,

                Properties = new Dictionary<String, String>()
                {
                    { "Id", document_shortcut.Target?.Id },
                    { "Name", document_shortcut.Name },
                }
            };
        }

        /// <summary>
        /// Dispatches a mixed child on its runtime type to the matching overload and passes that
        /// type's setting as CanSelect. Cases are tested in order and the first match wins, so a
        /// more derived type must come before its base for its own case to be used.
        /// </summary>
        private BrowseNode MakeBrowseNode(IShortcut folder_child, DocumentAndFolderBrowseSettings browse_settings)
        {
            switch (folder_child)
            {
                case null:
                    // A null child in any listing throws here, and the caller's generic catch
                    // turns this into ActionFailed for the whole listing.
                    throw new ArgumentNullException(nameof(folder_child));
                case Tab item:
                    return MakeBrowseNode(item, browse_settings.BrowseTabs);
                case Workspace item:
                    return MakeBrowseNode(item, browse_settings.BrowseWorkspaces);
                case WorkspaceShortcut item:
                    return MakeBrowseNode(item, browse_settings.BrowseWorkspaces);
                case Folder item:
                    return MakeBrowseNode(item, browse_settings.BrowseFolders);
                case FolderShortcut item:
                    return MakeBrowseNode(item, browse_settings.BrowseFolders);
                case Email item:
                    return MakeBrowseNode(item, browse_settings.BrowseDocuments);
                case Document item:
                    return MakeBrowseNode(item, browse_settings.BrowseDocuments);
                case DocumentShortcut item:
                    return MakeBrowseNode(item, browse_settings.BrowseDocuments);
                default:
                    // Any other IShortcut type fails the whole listing in the same way, and the
                    // type's name appears in the message.
                    throw new ArgumentException("Unsupported browse type '" + folder_child.GetType().Name + "'");
            }
        }
    }
}
