/*
 * Serves a NetDocuments browse tree to the connector SDK, covering fixed top-level containers,
 * repositories, cabinets, workspaces, folders and documents. Every node id is a serialised
 * ItemMoniker: GetNodeAsync describes a single node and GetChildrenAsync lists a node's children.
 * Both methods build an authenticated client through the connector on each call, read the five
 * checkbox settings into BrowseProviderSettings, decode the node id (an undecodable id becomes
 * Root), and then switch on the moniker type. The MakeBrowseNode overloads turn API models into
 * BrowseNodes whose ids come back as node_id on later calls, and the settings decide which nodes
 * can be selected and which levels get expanded. API failures come back as their status codes, and
 * thrown exceptions are logged and reported as CommunicationError.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.Environment;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.NetDocuments.Service.Actions
{
    /// <summary>
    /// Provides the Browse action capabilities for NetDocuments.
    /// Enables browsing of repositories, cabinets, workspaces, folders, and documents.
    /// </summary>
    internal class BrowseProvider : IBrowse, IActionProvider
    {
        #region Constants

        /// <summary>
        /// Setting keys. SettingDefinitions registers them and LoadSettings reads them back by the
        /// same strings, so renaming one constant changes both sides together.
        /// </summary>
        private const string BROWSE_REPOSITORIES = "BrowseRepositories";
        private const string BROWSE_CABINETS = "BrowseCabinets";
        private const string BROWSE_WORKSPACES = "BrowseWorkspaces";
        private const string BROWSE_FOLDERS = "BrowseFolders";
        private const string BROWSE_DOCUMENTS = "BrowseDocuments";

        #endregion

        #region Fields

        /// <summary>
        /// Used only to create and authenticate a NetDocuments client at the start of each browse
        /// call. No client is kept between calls.
        /// </summary>
        private readonly Connector _connector;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseProvider"/> class.
        /// </summary>
        /// <param name="connector">The connector instance.</param>
        public BrowseProvider(Connector connector)
        {
            _connector = connector;
        }

        #endregion

        #region IBrowse Implementation

        /// <summary>
        /// Registers one checkbox per browsable level, stored as "true"/"false". The keys must
        /// match what LoadSettings reads. Always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            browse_settings.AddCheckBoxSetting(BROWSE_REPOSITORIES, "Browse Repositories", "Browse for Repositories to select", trueValue: "true", falseValue: "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_CABINETS, "Browse Cabinets", "Browse for Cabinets to select", trueValue: "true", falseValue: "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_WORKSPACES, "Browse Workspaces", "Browse for Workspaces to select", trueValue: "true", falseValue: "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Folders", "Browse for Folders to select", trueValue: "true", falseValue: "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents", "Browse for Documents to select", trueValue: "true", falseValue: "false", true);

            return true;
        }

        /// <summary>
        /// Turns the checkbox states into plain booleans. It reads each key by indexer, so it
        /// depends on the settings having been defined through SettingDefinitions first.
        /// </summary>
        private static BrowseProviderSettings LoadSettings(ISettings action_settings)
        {
            return new BrowseProviderSettings
            {
                BrowseRepositories = action_settings[BROWSE_REPOSITORIES].Checked,
                BrowseCabinets = action_settings[BROWSE_CABINETS].Checked,
                BrowseWorkspaces = action_settings[BROWSE_WORKSPACES].Checked,
                BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
                BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
            };
        }

        /// <summary>
        /// Describes the node named by node_id and returns the property columns that apply to it.
        /// Only the Repository, Cabinet, Workspace, Folder and Document types reach the API.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // Create and authenticate the client
                var create_client_response = _connector.CreateClient(context, connection_settings, client_authorisation, out var ndClient, out var failReason);

                // A failed client creation returns its own status and reason before any settings
                // or node id are looked at.
                if (create_client_response != StatusCodes.Success)
                {
                    return new GetNodeResult(create_client_response, failReason);
                }
                var settings = LoadSettings(browse_settings);



                // A null, empty or unreadable id falls back to a Root moniker, so an empty node_id
                // returns the Root node instead of an error.
                var browse_object = ItemMoniker.DeserialiseOrNull(node_id);
                BrowseNode? end_node = null;
                List<NodeProperty> properties = new();
                if (browse_object is null)
                {
                    browse_object = new ItemMoniker(ItemTypes.Root);
                }
                // Root and the three fixed grouping containers are built locally with no API call.
                // They are never selectable, and their properties list stays empty.
                switch (browse_object.Type)
                {
                    case ItemTypes.Root:

                        end_node = new BrowseNode { Id = browse_object.Serialise(), Name = "Root", CanSelect = false, IsContainer = true, HasChildren = true };
                        break;
                    case ItemTypes.Repositories:
                        end_node = new BrowseNode { Id = browse_object.Serialise(), Name = "Repositories", CanSelect = false, IsContainer = true, HasChildren = true };
                        break;
                    case ItemTypes.RecentWorkspaces:
                        end_node = new BrowseNode { Id = browse_object.Serialise(), Name = "Recent Workspaces", CanSelect = false, IsContainer = true, HasChildren = true};
                        break;
                    case ItemTypes.Cabinets:
                        end_node = new BrowseNode { Id = browse_object.Serialise(), Name = "Cabinets", CanSelect = false, IsContainer = true, HasChildren = true };
                        break;
                    case ItemTypes.Repository:
                        {
                            // Finds the repository by matching the moniker's Id against the user's
                            // full membership list.
                            var repositories = await ndClient.UserMembershipAsync(cancellationToken: cancellation_token).ConfigureAwait(false);
                            if (!repositories.Success)
                            {
                                return new GetNodeResult(repositories.ToStatusCode(), repositories.ErrorMessage);
                            }
                            var repository = repositories.Value!.Repositories.FirstOrDefault(x => x.Id == browse_object.Id);
                            end_node = MakeBrowseNode(repository!, settings.BrowseRepositories );
                            properties = GetRepositoryProperties();
                        }
                        break;
                    case ItemTypes.Cabinet:
                        {
                            var repositories = await ndClient.UserMembershipAsync(cancellationToken: cancellation_token).ConfigureAwait(false);
                            if (!repositories.Success)
                            {
                                return new GetNodeResult(repositories.ToStatusCode(), repositories.ErrorMessage);
                            }
                            // Cabinets is a dictionary whose values are collections. They are
                            // flattened so the search covers every cabinet under every key.
                            var cabinet = repositories.Value!.Cabinets.Values.SelectMany(x=>x).FirstOrDefault(x => x.Id == browse_object.Id);
                            end_node = MakeBrowseNode(cabinet!, settings.BrowseCabinets );
                            properties = GetCabinetProperties();
                        }
                        break;
                    // Workspaces, folders and documents share one container info call.
                    // MakeBrowseNode then decides between the kinds by extension.
                    case ItemTypes.Workspace:
                    case ItemTypes.Folder:
                    case ItemTypes.Document:
                        {
                            var folder = await ndClient.ContainerGetInfoAsync(browse_object.Id, cancellationToken: cancellation_token).ConfigureAwait(false);
                            if (!folder.Success)
                            {
                                return new GetNodeResult(folder.ToStatusCode(), folder.ErrorMessage);
                            }

                            end_node = MakeBrowseNode(folder.Value!, settings);
                            // The moniker type decides only the column set. A Document moniker
                            // gets the size, creator and extension columns, while workspaces and
                            // folders get Id and Name.
                            properties = browse_object.Type == ItemTypes.Document ? GetDocumentDisplayProperties() : GetFolderDisplayProperties();
                        }
                        break;
                    default:
                        // Unknown moniker types throw. The catch below then turns this into a
                        // CommunicationError result with the message.
                        throw new System.Exception($"Invalid object type: {browse_object.Type}");
                }


                // For the fixed containers, properties is the empty list created above, not null.
                return new GetNodeResult(StatusCodes.Success, properties, end_node);
            }
            catch (System.Exception ex)
            {
                // Every unexpected exception, including API exceptions and the invalid-type throw,
                // is logged as a warning and reported as CommunicationError instead of being
                // rethrown.
                context.Logger.LogWarning(ex, ex.Message);
                return new GetNodeResult(StatusCodes.CommunicationError, ex.Message);
            }

        }


        /// <summary>
        /// Lists the children of node_id. Levels turned off in the settings are left unexpanded,
        /// and a successful result may then carry null nodes and properties.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // Unlike GetNodeAsync, an empty id is rejected here before a client is created. A
                // non-empty but undecodable id still falls back to Root further down.
                if (string.IsNullOrEmpty(node_id))
                {
                    context.Logger.LogWarning("Invalid node id");
                    return new GetChildrenResult(StatusCodes.CommunicationError, "Invalid node id");
                }
                // Create and authenticate the client
                var create_client_response = _connector.CreateClient(context, connection_settings, client_authorisation, out var ndClient, out var failReason);

                if (create_client_response != StatusCodes.Success)
                {
                    return new GetChildrenResult(create_client_response, failReason);
                }
                var settings = LoadSettings(browse_settings);

                var browse_object = ItemMoniker.DeserialiseOrNull(node_id);
                // Both lists start as null. They stay null when a settings gate skips a branch or
                // a paged stream yields no pages, and are returned that way on success.
                List<BrowseNode>? nodes = default;
                List<NodeProperty>? properties = default;
                if (browse_object is null)
                {
                    browse_object = new ItemMoniker(ItemTypes.Root);
                }
                switch (browse_object.Type)
                {
                    // Root always has the same three children, in this order: Cabinets, Recent
                    // Workspaces, Repositories. Their monikers carry no Id.
                    case ItemTypes.Root:
                        var cabinets_node = new ItemMoniker(ItemTypes.Cabinets);
                        var recent_node = new ItemMoniker(ItemTypes.RecentWorkspaces);
                        var repositories_node = new ItemMoniker(ItemTypes.Repositories);

                        nodes = new List<BrowseNode>()
                        {
                            new BrowseNode{ Id=cabinets_node.Serialise(),Name="Cabinets", CanSelect=false, IsContainer=true, HasChildren = true },
                            new BrowseNode{Id=recent_node.Serialise(),Name = "Recent Workspaces", CanSelect = false, IsContainer = true, HasChildren = true},
                            new BrowseNode{Id=repositories_node.Serialise(),Name="Repositories", CanSelect=false, IsContainer=true, HasChildren = true },
                        };
                        break;
                    case ItemTypes.Repositories:
                    case ItemTypes.Cabinets:
                    case ItemTypes.RecentWorkspaces:
                        {
                            // One membership call is shared by all three grouping branches. For
                            // RecentWorkspaces only its success is checked, and the recent list
                            // comes from the calls further down.
                            var repositories = await ndClient.UserMembershipAsync(cancellationToken: cancellation_token).ConfigureAwait(false);
                            if (!repositories.Success)
                            {
                                return new GetChildrenResult(repositories.ToStatusCode(), repositories.ErrorMessage);
                            }

                            if (browse_object.Type == ItemTypes.Cabinets)
                            {
                                // Lists every cabinet from every dictionary entry. Cabinets always
                                // appear here, and BrowseCabinets only controls whether they can
                                // be selected.
                                nodes = [.. repositories.Value!.Cabinets.SelectMany(x => x.Value.Select(item => MakeBrowseNode(item, settings.BrowseCabinets)))];
                                properties = GetCabinetProperties();
                            }
                            else if (browse_object.Type == ItemTypes.Repositories)
                            {
                                // Repositories are always listed, and BrowseRepositories only sets
                                // CanSelect.
                                nodes = [.. repositories.Value!.Repositories.Select( x=>MakeBrowseNode(x, settings.BrowseRepositories))];
                                properties = GetRepositoryProperties();
                            }
                            else if (browse_object.Type == ItemTypes.RecentWorkspaces)
                            {
                                // Recent workspaces are scoped to the user's primary cabinet, so
                                // its guid must be fetched first.
                                var primary_cabinet = await ndClient.UserGetPrimaryCabinetAsync(cancellation_token).ConfigureAwait(false);
                                if (!primary_cabinet.Success)
                                {
                                    return new GetChildrenResult(primary_cabinet.ToStatusCode(), primary_cabinet.ErrorMessage);
                                }
                                var recent_workspaces = ndClient.UserRecentWorkspacesGetAsync(primary_cabinet.Value!.CabinetGuid, cancellationToken: cancellation_token).ConfigureAwait(false);
                                // Results arrive page by page, and each successful page is
                                // appended. The first failed page returns its error and discards
                                // the pages gathered so far.
                                await foreach (var result in recent_workspaces)
                                {
                                    if (result.Success)
                                    {
                                        nodes ??= new();
                                        nodes.AddRange(result.Value!.Select(item => MakeBrowseNode(item, settings)));
                                    }
                                    else
                                    {
                                        return new GetChildrenResult(result.ToStatusCode(), result.ErrorMessage);
                                    }
                                }

                                properties = GetFolderDisplayProperties();
                            }
                        }
                        break;
                    case ItemTypes.Cabinet:
                        // Cabinet contents are fetched only when at least one level below cabinets
                        // is enabled. Otherwise nodes and properties stay null.
                        if (settings.BrowseWorkspaces || settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // Workspaces are fetched first and top-level folders are appended
                            // after them, so workspaces always come first in the list. With no
                            // workspaces, nodes stays null until a folder page arrives.
                            var all = ndClient.CabinetWorkspacesGetAsync(browse_object.Id, cancellation_token).ConfigureAwait(false);
                            var result = await all;
                            if(!result.Success)
                            {
                                return new GetChildrenResult(result.ToStatusCode(), result.ErrorMessage);
                            }
                            if (result.Value!.Any())
                            {
                                nodes = result.Value!.Select(item => MakeBrowseNode(item, settings)).ToList();
                            }    
                            var top_level_folder = ndClient.CabinetTopLevelFolderGetAsync(browse_object.Id,cancellationToken:cancellation_token).ConfigureAwait(false);
                            await foreach (var top_level_folder_result in top_level_folder)
                            {
                                if (top_level_folder_result.Success)
                                {
                                    nodes ??= new();
                                    nodes.AddRange(top_level_folder_result.Value!.Select(item => MakeBrowseNode(item, settings)));
                                }
                                else
                                {
                                    return new GetChildrenResult(top_level_folder_result.ToStatusCode(), top_level_folder_result.ErrorMessage);
                                }
                            }
                            properties = GetFolderDisplayProperties();

                        }
                        break;
                    case ItemTypes.Repository:
                        // Repository children are its cabinets, but the gate checks the lower
                        // levels rather than BrowseCabinets. With all three of workspaces, folders
                        // and documents off, nothing is listed.
                        if (settings.BrowseWorkspaces || settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            var membership = await ndClient.UserMembershipAsync(cancellationToken: cancellation_token).ConfigureAwait(false);
                            if (!membership.Success)
                            {
                                return new GetChildrenResult(membership.ToStatusCode(), membership.ErrorMessage);
                            }
                            var repo = membership.Value!.Repositories.FirstOrDefault(x=>x.Id == browse_object.Id);

                            // An unmatched repository id, or one with no cabinets, leaves nodes
                            // null through the null-conditional chain, while the cabinet columns
                            // are still returned.
                            nodes = repo?.Cabinets?.Select( x=>MakeBrowseNode(x, settings.BrowseCabinets) )?.ToList();                            
                            properties = GetCabinetProperties();

                        }
                        break;
                    case ItemTypes.Workspace:
                        if (settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // The summary value is a nested collection. It is flattened before
                            // each entry is turned into a node.
                            var summary = await ndClient.ContainerGetSummaryAsync(browse_object.Id, cancellationToken: cancellation_token);
                            if (!summary.Success)
                            {
                                return new GetChildrenResult(summary.ToStatusCode(), summary.ErrorMessage);
                            }

                            nodes = summary.Value!.SelectMany(x => x).Select(item => MakeBrowseNode(item, settings)).Where(x => x != null).ToList();
                            properties = GetFolderDisplayProperties();
                        }

                        break;
                    case ItemTypes.Folder:
                        if (settings.BrowseFolders || settings.BrowseDocuments)
                        {
                            // With documents off, the server is asked for folder items only, using
                            // the same ndfld extension that MakeBrowseNode treats as a folder. For
                            // example, BrowseFolders true and BrowseDocuments false sends the
                            // filter, while BrowseDocuments true sends null and gets every item.
                            string? filter = settings.BrowseDocuments ? null : "extension eq ndfld";
                            var children = ndClient.ContainerContentsGetAsync(browse_object.Id, filter: filter, cancellationToken: cancellation_token).ConfigureAwait(false);
                            await foreach (var result in children)
                            {
                                if (result.Success)
                                {
                                    nodes ??= new();
                                    nodes.AddRange(result.Value!.Select(item => MakeBrowseNode(item, settings)));
                                }
                                else
                                {
                                    return new GetChildrenResult(result.ToStatusCode(), result.ErrorMessage);
                                }
                            }

                            properties = GetFolderDisplayProperties();
                        }

                        break;
                    default:
                        // Document monikers, and any other type, land here. They return a
                        // default-constructed result without any API call.
                        return new GetChildrenResult();
                }




                // Success is returned even when nodes or properties are null because of the gates
                // above.
                return new GetChildrenResult(StatusCodes.Success, properties, nodes);
            }
            catch (System.Exception ex)
            {
                context.Logger.LogWarning(ex, ex.Message);
                return new GetChildrenResult(StatusCodes.CommunicationError, ex.Message);
            }

        }

        /// <summary>
        /// Each column's key matches a key in BrowseNode.Properties set by MakeBrowseNode. The
        /// second argument is the label shown, as in CreatedBy shown as "Created By".
        /// </summary>
        private List<NodeProperty> GetRepositoryProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id"),
                new NodeProperty("Name", "Name")
            };
        }

        /// <summary>
        /// Matches the three keys the cabinet overload of MakeBrowseNode puts into Properties.
        /// </summary>
        private List<NodeProperty> GetCabinetProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id"),
                new NodeProperty("Description", "Description"),
                new NodeProperty("Name", "Name")
            };
        }

        private List<NodeProperty> GetFolderDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id"),
                new NodeProperty("Name", "Name")
            };
        }


        /// <summary>
        /// These extra columns line up with the Size, CreatedBy and Ext keys that only the document
        /// branches of MakeBrowseNode add.
        /// </summary>
        private List<NodeProperty> GetDocumentDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id"),
                new NodeProperty("Name", "Name"),
                new NodeProperty("Size", "Size"),
                new NodeProperty("CreatedBy", "Created By"),
                new NodeProperty("Ext", "Ext")
            };
        }


        /// <summary>
        /// A cabinet is always an expandable container. A null Id becomes an empty string in both
        /// the moniker and the properties. It is not selectable unless can_select is passed.
        /// </summary>
        private BrowseNode MakeBrowseNode(CabinetInformation cabinet, bool can_select = false)
        {
            var moniker = new ItemMoniker(ItemTypes.Cabinet, cabinet.Id??"");

            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = cabinet.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,
                Properties = new Dictionary<string, string>
                {
                    { nameof(cabinet.Id), cabinet.Id??"" },
                    { nameof(cabinet.Description), cabinet.Description },
                    { nameof(cabinet.Name), cabinet.Name }
                }
            };
        }

        /// <summary>
        /// Builds a repository node the same way as a cabinet node, with only Id and Name
        /// properties. A null Id is stored as an empty string.
        /// </summary>
        private BrowseNode MakeBrowseNode(RepositoryInformation repository, bool can_select = false)
        {
            var moniker = new ItemMoniker(ItemTypes.Repository, repository.Id??"");
            return new BrowseNode
            {
                Id = moniker.Serialise(),
                Name = repository.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,
                Properties = new Dictionary<string, string>
                {
                    { nameof(repository.Id), repository.Id??"" },
                    { nameof(repository.Name), repository.Name }
                }
            };
        }

        /// <summary>
        /// The kind of item is chosen by its extension rather than by the moniker it was requested
        /// under. A workspace extension gives a selectable-if-enabled workspace container, a folder
        /// extension gives a folder container, and anything else, such as "pdf", gives a leaf
        /// Document node with extra columns.
        /// </summary>
        private BrowseNode MakeBrowseNode(DocumentModel item, BrowseProviderSettings settings)
        {
            ItemMoniker? item_node = null;
            bool can_select = false;
            bool is_container = true;
            bool can_expand = true;
            var properties = new Dictionary<string, string>()
                {
                    { nameof(item.Id), item.Id },
                    { nameof(item.Attributes.Name), item.Attributes?.Name! }
                };


            // Only the exact strings "ndws" and "ndfld" give containers. Any other value,
            // including null, takes the document branch.
            switch (item.Attributes.Ext)
            {
                case "ndws":
                    item_node = new ItemMoniker(ItemTypes.Workspace, item.Id);
                    can_select = settings.BrowseWorkspaces;
                    break;
                case "ndfld":
                    item_node = new ItemMoniker(ItemTypes.Folder, item.Id);
                    can_select = settings.BrowseFolders;
                    break;
                default:
                    item_node = new ItemMoniker(ItemTypes.Document, item.Id);
                    // A missing size is formatted as 0. ByteFormats.Auto picks the unit, and the
                    // two patterns give the number format.
                    var formatted_size = ByteFormatter.FormatValue(item?.Attributes?.Size ?? 0, ByteFormats.Auto, "#,##0", "#,##0.0");
                    properties.Add("Size", formatted_size);
                    properties.Add("CreatedBy", item?.Attributes?.CreatedBy!);
                    properties.Add("Ext", item?.Attributes?.Ext!);
                    can_select = settings.BrowseDocuments;
                    // Documents are leaves: they are neither containers nor expandable, which
                    // matches GetChildrenAsync having no Document case.
                    is_container = false;
                    can_expand = false;
                    break;
            }

            return new BrowseNode
            {
                Id = item_node.Serialise(),
                Name = item.Attributes?.Name!,
                CanSelect = can_select,
                IsContainer = is_container,
                HasChildren = can_expand,
                Properties = properties
            };
        }

        /// <summary>
        /// Same classification as the DocumentModel overload, but reading the flat Extension, Name,
        /// Size and CreatedBy fields of a version record. Size is passed straight to the formatter
        /// with no null fallback.
        /// </summary>
        private BrowseNode MakeBrowseNode(DocumentVersion item, BrowseProviderSettings settings)
        {
            ItemMoniker? item_node = null;
            bool can_select = false;
            bool is_container = true;
            bool can_expand = true;
            var properties = new Dictionary<string, string>()
                {
                    { nameof(item.Id), item.Id },
                    { nameof(item.Name), item.Name! }
                };


            // The "ndws" extension makes a Workspace moniker and "ndfld" a Folder moniker. Every
            // other extension becomes a Document.
            switch (item.Extension)
            {
                case "ndws":
                    item_node = new ItemMoniker(ItemTypes.Workspace, item.Id);
                    can_select = settings.BrowseWorkspaces;
                    break;
                case "ndfld":
                    item_node = new ItemMoniker(ItemTypes.Folder, item.Id);
                    can_select = settings.BrowseFolders;
                    break;
                default:
                    item_node = new ItemMoniker(ItemTypes.Document, item.Id);
                    var formatted_size = ByteFormatter.FormatValue(item.Size, ByteFormats.Auto, "#,##0", "#,##0.0");
                    properties.Add("Size", formatted_size);
                    properties.Add("CreatedBy", item.CreatedBy!);
                    properties.Add("Ext", item.Extension!);
                    can_select = settings.BrowseDocuments;
                    is_container = false;
                    can_expand = false;
                    break;
            }

            return new BrowseNode
            {
                Id = item_node.Serialise(),
                Name = item.Name!,
                CanSelect = can_select,
                IsContainer = is_container,
                HasChildren = can_expand,
                Properties = properties
            };
        }
        /// <summary>
        /// A section always becomes a Folder moniker keyed by its EnvId, with an empty string when
        /// EnvId is null. That lets GetChildrenAsync expand it through the folder contents call.
        /// </summary>
        private BrowseNode MakeBrowseNode(Section section, BrowseProviderSettings settings)
        {
            var item_node = new ItemMoniker(ItemTypes.Folder, section.EnvId??"");
            var properties = new Dictionary<string, string>
                {
                    { nameof(section.EnvId), section.EnvId??"" },
                    { nameof(section.Name), section.Name }
                };
            // One flag serves as both IsContainer and HasChildren, so a section is always an
            // expandable container. CanSelect follows BrowseFolders.
            bool is_container = true;

            return new BrowseNode
            {
                Id = item_node.Serialise(),
                Name = section.Name,
                CanSelect = settings.BrowseFolders,
                IsContainer = is_container,
                HasChildren = is_container,
                Properties = properties
            };
        }
        #endregion
    }
}
