/*
 * Serves a lazily browsed tree of matters and their nested document folders, where the root lists
 * matters, a matter lists its top-level folders and a folder lists its subfolders. Both entry
 * points build an API client through the connector, read the two checkbox settings, then decode
 * the node id into a moniker that says which level is being asked for. A folder's moniker carries
 * its matter id and the full chain of folder ids from the top level down, so FindFolderInTree can
 * walk the folder tree returned for the matter to reach it again. Which settings are checked
 * decides whether matters or folders can be selected and whether folder levels are fetched at all.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Extensions;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    /// <summary>
    /// Snapshot of the two checkbox values, built fresh by LoadSettings on every call so that each
    /// request sees the current settings.
    /// </summary>
    internal record BrowseMattersFoldersSettings
    {
        public bool BrowseMatters { get; init; }

        public bool BrowseFolders { get; init; }
    }

    /// <summary>
    /// Stateless apart from the connector, so each GetNodeAsync or GetChildrenAsync call creates
    /// its own client and looks up its data again.
    /// </summary>
    internal class BrowseMattersFolders : IBrowse
    {
        private const string BROWSE_MATETRS = "BrowseMatters";
        private const string BROWSE_FOLDERS = "BrowseFolders";

        private readonly Connector _connector;

        public BrowseMattersFolders(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the two checkbox keys that LoadSettings later reads by the same constants, so
        /// renaming one side alone would break the lookup.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            browse_settings.AddCheckBoxSetting(BROWSE_MATETRS, "Browse Matters", "Browse for Matters to select", "true", "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Folders", "Browse for Folders to select", "true", "false", false);

            return true;
        }

        /// <summary>
        /// Reads only the Checked state of each checkbox; a key that was never registered fails
        /// inside the indexer, and the callers' catch blocks turn that failure into
        /// NONSPECIFIC_ERROR.
        /// </summary>
        private static BrowseMattersFoldersSettings LoadSettings(ISettings action_settings) =>
            new ()
            {
                BrowseMatters = action_settings[BROWSE_MATETRS].Checked,
                BrowseFolders = action_settings[BROWSE_FOLDERS].Checked
            };

        /// <summary>
        /// Resolves one node id into a node plus the column definitions for its level, and makes at
        /// most one API call after the client is created.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                StatusCodes status = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message);
                if (status != StatusCodes.SUCCESSFUL)
                {
                    return new GetNodeResult(status, error_message);
                }

                var settings = LoadSettings(browse_settings);

                context.Logger.LogInformation("Parsing node id: '{NodeId}'", node_id);
                // A null or unparseable id is not an error here; the code below falls back to the
                // root "Matters" node.
                var browse_object = FolderMatterItemMoniker.DeserialiseOrNull(node_id);
                BrowseNode? node = null;
                List<NodeProperty> display_info = new();

                if (browse_object == null)
                {
                    browse_object = new FolderMatterItemMoniker(ItemTypes.Matters, null, null);
                }

                // The root node needs no API call, a matter is fetched by its id, and a folder
                // needs the whole folder tree of its matter because folders are located by path.
                switch (browse_object.Type)
                {
                    case ItemTypes.Matters:
                        node = new BrowseNode
                        {
                            Id = browse_object.Serialise(),
                            Name = "Matters",
                            CanSelect = false,
                            IsContainer = true,
                            HasChildren = true
                        };
                        break;
                    case ItemTypes.Matter:
                        // Guid.Parse throws on a malformed matter id, which the outer catch
                        // reports as NONSPECIFIC_ERROR.
                        var matter_id = Guid.Parse(browse_object.MatterId);

                        context.Logger.LogInformation("Getting matter by id '{MatterId}'", matter_id);
                        var matter_response = await client.GetMatterByIdAsync(matter_id).ConfigureAwait(false);
                        if (!matter_response.Success)
                        {
                            return new GetNodeResult(matter_response.ToStatusCode(), matter_response.ErrorMessage);
                        }

                        node = MakeBrowseNode(matter_response.Value, settings.BrowseMatters);
                        display_info = GetMatterDisplayProperties();
                        break;

                    case ItemTypes.Folder:
                        var matter_id_f = Guid.Parse(browse_object.MatterId);
                        var folder_response = await client.MatterFoldersGetAsync(matter_id_f).ConfigureAwait(false);
                        if (!folder_response.Success)
                        {
                            return new GetNodeResult(folder_response.ToStatusCode(), folder_response.ErrorMessage);
                        }

                        // The last folder id in the path is the folder being asked for, and it
                        // also appears in the not-found message below.
                        if (!FindFolderInTree(browse_object.FolderIds, folder_response.Value, out var folder))
                        {
                            return new GetNodeResult(StatusCodes.RESOURCE_NOT_FOUND, "Could not find matter folder. Id='" + browse_object.FolderIds.Last() + "'");
                        }

                        node = MakeBrowseNode(folder, matter_id_f, browse_object.FolderIds.ToArray(), settings.BrowseFolders);
                        display_info = GetFolderDisplayProperties();
                        break;
                    default:
                        // The thrown exception does not escape; the catch block below returns it
                        // as NONSPECIFIC_ERROR with its message.
                        throw new Exception($"Invalid object type: {browse_object.Type}");
                }

                return new GetNodeResult(StatusCodes.SUCCESSFUL, display_info, node);
            }
            catch (Exception error)
            {
                // Every failure inside the try, from parsing to API calls to lookups, is logged
                // with its full exception text and reported as a failed result rather than thrown.
                context.Logger.LogWarning(error, error.ToString());
                return new GetNodeResult(StatusCodes.NONSPECIFIC_ERROR, error.Message);
            }
        }

        /// <summary>
        /// Lists the children of a node: all matters under the root, the top-level folders of a
        /// matter, or the direct subfolders of a folder.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // Only a null or empty id is rejected; a non-empty id that does not parse still
                // falls back to the root, unlike GetNodeAsync, where an empty id also maps to the
                // root.
                if (string.IsNullOrEmpty(node_id))
                {
                    context.Logger.LogWarning("Invalid node id");
                    return new GetChildrenResult(StatusCodes.NONSPECIFIC_ERROR, "Invalid node id");
                }

                StatusCodes status = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message);
                if (status != StatusCodes.SUCCESSFUL)
                {
                    return new GetChildrenResult(status, error_message);
                }

                var settings = LoadSettings(browse_settings);

                var browse_object = FolderMatterItemMoniker.DeserialiseOrNull(node_id);
                // Both stay null when a level is skipped because of the settings, and the result
                // is then SUCCESSFUL with no nodes.
                List<BrowseNode>? nodes = null;
                List<NodeProperty>? display_info = null;

                if (browse_object == null)
                {
                    browse_object = new FolderMatterItemMoniker(ItemTypes.Matters, null, null);
                }

                switch (browse_object.Type)
                {
                    case ItemTypes.Matters:
                        // Every filter argument is null, so the result depends only on the API's
                        // defaults.
                        var matter_list_response = await client.MattersGetAsync(null, null, null, null).ConfigureAwait(false);
                        if (!matter_list_response.Success)
                        {
                            return new GetChildrenResult(matter_list_response.ToStatusCode(), matter_list_response.ErrorMessage);
                        }

                        // Each matter is selectable only when BrowseMatters is checked.
                        nodes = matter_list_response.Value.MatterList
                            .Select(item =>
                            {
                                return MakeBrowseNode(item, settings.BrowseMatters);
                            })
                            .ToList();
                        display_info = GetMatterDisplayProperties();
                        break;

                    case ItemTypes.Matter:
                        // Folders under a matter are listed when either option is checked; with
                        // only BrowseMatters checked they are shown, but the folder nodes cannot
                        // be selected because that uses BrowseFolders.
                        if (settings.BrowseMatters || settings.BrowseFolders)
                        {
                            var matter_id = Guid.Parse(browse_object.MatterId);
                            var folder_response = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
                            if (!folder_response.Success)
                            {
                                return new GetChildrenResult(folder_response.ToStatusCode(), folder_response.ErrorMessage);
                            }

                            nodes = folder_response.Value
                                .Select(item =>
                                {
                                    // A top-level folder's path holds only its own id, for example
                                    // ["f1"].
                                    return MakeBrowseNode(item, matter_id, new[] { item.FolderId }, settings.BrowseFolders);
                                })
                                .ToList();

                            display_info = GetFolderDisplayProperties();
                        }
                        break;

                    case ItemTypes.Folder:
                        // Below the top level, subfolders are listed only when BrowseFolders is
                        // checked.
                        if (settings.BrowseFolders)
                        {
                            var matter_id = Guid.Parse(browse_object.MatterId);
                            var folder_response = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
                            if (!folder_response.Success)
                            {
                                return new GetChildrenResult(folder_response.ToStatusCode(), folder_response.ErrorMessage);
                            }

                            if (!FindFolderInTree(browse_object.FolderIds, folder_response.Value, out var parent))
                            {
                                return new GetChildrenResult(StatusCodes.RESOURCE_NOT_FOUND, "Could not find matter folder. Id='" + browse_object.FolderIds.Last() + "'");
                            }

                            // If the parent has no Folders collection, nodes ends up null instead
                            // of an empty list.
                            nodes = parent.Folders?
                                .Select(item =>
                                {
                                    // Each child gets a copy of the parent path with its own id
                                    // appended, for example ["f1","f2"] becomes ["f1","f2","f3"],
                                    // so sibling nodes do not share one list.
                                    var ids = browse_object.FolderIds.ToList();
                                    ids.Add(item.FolderId);
                                    return MakeBrowseNode(item, matter_id, ids.ToArray(), settings.BrowseFolders);
                                })
                                .ToList();

                            display_info = GetFolderDisplayProperties();
                        }
                        break;
                    default:
                        return new GetChildrenResult();
                }

                return new GetChildrenResult(StatusCodes.SUCCESSFUL, display_info, nodes);
            }
            catch (Exception error)
            {
                context.Logger.LogWarning(error, error.ToString());
                return new GetChildrenResult(StatusCodes.NONSPECIFIC_ERROR, error.Message);
            }
        }

        /// <summary>
        /// Walks down by id: for the path ["a","b","c"] it finds "a" among the root folders, then
        /// "b" among the children of "a", then looks up "c" among the children of "b". It returns
        /// false as soon as an id is missing or an intermediate folder has no children. An empty
        /// path makes Last throw, and duplicate FolderIds at any level make ToDictionary throw;
        /// both are caught by the callers.
        /// </summary>
        private bool FindFolderInTree(IList<string> ids_path, IList<MatterDocFoldersJson> root_folders, out MatterDocFoldersJson match)
        {
            match = null;
            var test = root_folders.ToDictionary(x => x.FolderId, x => x);

            var search_path = ids_path.Take(ids_path.Count - 1);
            var last_id = ids_path.Last();


            foreach (var id in search_path)
            {
                if (test.TryGetValue(id, out var folder))
                {
                    if (folder.Folders?.Any() == true)
                    {
                        // Any() being true above means Folders is not null here, so the dictionary
                        // is always replaced.
                        test = folder.Folders?.ToDictionary(x => x.FolderId, x => x);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return test.TryGetValue(last_id, out match);
        }

        /// <summary>
        /// The ids here must match the Properties keys set by the two matter overloads of
        /// MakeBrowseNode, and the second value is the column caption.
        /// </summary>
        private List<NodeProperty> GetMatterDisplayProperties()
        {
            return new()
            {
                new NodeProperty ("Id", "Id", NodePropertyTypes.String),
                new NodeProperty ("Number", "Number", NodePropertyTypes.String),
                new NodeProperty ("Description", "Description", NodePropertyTypes.String),
                new NodeProperty ("ClientName", "Client", NodePropertyTypes.String),
                new NodeProperty ("State", "State", NodePropertyTypes.String),
                new NodeProperty ("Status", "Status", NodePropertyTypes.String),
                new NodeProperty ("Type", "Matter Type", NodePropertyTypes.String)
            };
        }

        /// <summary>
        /// Matches the "Id" and "Name" keys written by the folder overload of MakeBrowseNode.
        /// </summary>
        private List<NodeProperty> GetFolderDisplayProperties()
        {
            return new()
            {
                new NodeProperty ("Id", "Id", NodePropertyTypes.String),
                new NodeProperty ("Name", "Name", NodePropertyTypes.String),
            };
        }

        /// <summary>
        /// The moniker stores the matter id as text, and GetNodeAsync and GetChildrenAsync later
        /// turn it back with Guid.Parse. ClientName and the node name both come from
        /// FirstDescription in this overload.
        /// </summary>
        private BrowseNode MakeBrowseNode(IMatter matter, bool can_select = false)
        {
            var browse_node = new FolderMatterItemMoniker(ItemTypes.Matter, $"{matter.MatterId}", null);
            return new BrowseNode
            {
                Id = browse_node.Serialise(),
                Name = matter.FirstDescription,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,
                Properties = new()
                {
                    { "Id", $"{matter.MatterId}" },
                    { "Number", matter.FileNumber },
                    { "Description", matter.CustomDescription },
                    { "ClientName", matter.FirstDescription },
                    { "State", matter.State },
                    { "Status", matter.MatterStatus },
                    { "Type", matter.MatterType }
                }
            };
        }

        /// <summary>
        /// Fills the same property keys as the IMatter overload but from nested members; Status is
        /// always an empty string because this model supplies no status value here.
        /// </summary>
        private BrowseNode MakeBrowseNode(MattersReadMatter matter, bool can_select = false)
        {
            var browse_node = new FolderMatterItemMoniker(ItemTypes.Matter, $"{matter.MatterId}", null);
            return new BrowseNode
            {
                Id = browse_node.Serialise(),
                Name = matter.Description.First,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,
                Properties = new()
                {
                    { "Id", $"{matter.MatterId}" },
                    { "Number", matter._File.Number },
                    { "Description", matter.CustomDescription },
                    { "ClientName", matter.Title._Client },
                    { "State", matter.State },
                    { "Status", string.Empty },
                    { "Type", matter.MatterTypeId }
                }
            };
        }

        /// <summary>
        /// HasChildren is always true, even for a folder with no subfolders, so the client learns
        /// that a folder is empty only when it asks GetChildrenAsync and gets no nodes back.
        /// </summary>
        private BrowseNode MakeBrowseNode(MatterDocFoldersJson folder, Guid? matter_id, string[] folder_ids, bool can_select = false)
        {
            var browse_folder = new FolderMatterItemMoniker(ItemTypes.Folder, $"{matter_id}", folder_ids);

            return new BrowseNode
            {
                Id = browse_folder.Serialise(),
                Name = folder.FolderName,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,
                Properties = new()
                {
                    { "Id", folder.FolderId},
                    { "Name", folder.FolderName},
                }
            };
        }

    }
}
