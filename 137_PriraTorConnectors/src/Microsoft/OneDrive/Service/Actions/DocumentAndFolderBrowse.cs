/*
 * Serves a browse tree of users, sites, drives, folders and documents through a OneDrive client,
 * where every node id is a serialised FolderItemMoniker that comes back in as node_id on the next
 * call. GetNodeAsync describes one node and GetChildrenAsync lists its children. Both run the same
 * steps: read the three checkbox flags, create a client from the connector, turn node_id into a
 * moniker, then switch on the moniker type. The MakeBrowseNode overloads turn Graph objects into
 * BrowseNode values whose ids feed the next round trip. Unauthorized client errors map to
 * AuthorizationFailed, and any other exception is logged and mapped to Failed.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Environment;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.OneDrive.Service.Actions
{
    /// <summary>
    /// Per-request flags that decide which tree levels get CanSelect set; all default to false, so
    /// an unchecked or absent value leaves that level unselectable.
    /// </summary>
    record DocumentAndFolderBrowseSettings
    {
        public bool BrowseDrives { get; init; } = false;
        public bool BrowseFolders { get; init; } = false;
        public bool BrowseDocuments { get; init; } = false;
    };

    /// <summary>
    /// Stateless apart from the connector, so one instance can serve many GetNodeAsync and
    /// GetChildrenAsync calls, each building its own client.
    /// </summary>
    internal class DocumentAndFolderBrowse : IBrowse
    {
        /// <summary>
        /// These keys link SettingDefinitions to LoadDocumentAndFolderBrowseSettings; renaming one
        /// without the other breaks the indexer lookup.
        /// </summary>
        const string BROWSE_DRIVES = "BrowseDrives";
        const string BROWSE_FOLDERS = "BrowseFolders";
        const string BROWSE_DOCUMENTS = "BrowseDocuments";


        /// <summary>
        /// Used only to create a fresh OneDrive client per call; no client is cached between calls.
        /// </summary>
        readonly Connector _connector;

        public DocumentAndFolderBrowse(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the three checkboxes whose Checked values LoadDocumentAndFolderBrowseSettings
        /// reads back; it always reports true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            browse_settings.AddCheckBoxSetting(BROWSE_DRIVES, "Browse Drives", "Browse for Drives to select", "true", "false");
            browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Folders", "Browse for Folders to select", "true", "false");
            browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents", "Browse for Documents to select", "true", "false");

            return true;
        }

        /// <summary>
        /// Expects browse_settings to contain all three keys defined in SettingDefinitions, since
        /// each one is read through the indexer without a check.
        /// </summary>
        DocumentAndFolderBrowseSettings LoadDocumentAndFolderBrowseSettings(ISettings action_settings)
        {
            return new DocumentAndFolderBrowseSettings()
            {
                BrowseDrives = action_settings[BROWSE_DRIVES].Checked,
                BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
                BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
            };
        }

        /// <summary>
        /// Returns the node for node_id itself plus the column definitions, fetching live data only
        /// for Site, Drive, Folder and Document monikers.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string? node_id, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadDocumentAndFolderBrowseSettings(browse_settings);

                // Client creation is checked before any request; on failure the status code is
                // kept and "Error logging on" is put ahead of the client's own errors.
                var status = _connector.CreateClient(context, connection_settings, client_authorisation, out var onedrive_client);
                if (status.Status != StatusCodes.OK)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new GetNodeResult(status.Status, new[] { "Error logging on" }.Concat(status.Errors));
                }

                // Only GetNodeAsync returns the column definitions; child lists carry values keyed
                // to the same names.
                var display_properties = GetDisplayProperties();

                // When the moniker cannot be produced from node_id, browsing starts at the top of
                // the tree.
                var browse_object = FolderItemMoniker.DeserialiseOrNull(node_id) ?? new FolderItemMoniker(FolderItemTypes.ServerRoot);

                BrowseNode? browse_node = null;
                switch (browse_object.Type)
                {
                    // The root is built locally with no request; its Id is a ServerRoot moniker,
                    // so passing it back to GetChildrenAsync yields the Users and Sites tabs.
                    case FolderItemTypes.ServerRoot:
                        {
                            browse_node = new()
                            {
                                Id = browse_object.Serialise(),
                                Name = "Root",
                                CanSelect = false,
                                IsContainer = true,
                                HasChildren = true,
                            };
                        }
                        break;

                    // Tab nodes are rebuilt exactly as PopulateRoot makes them, so a tab looks the
                    // same whether fetched alone or listed as a child.
                    case FolderItemTypes.Users:
                        {
                            browse_node = MakeTabBrowseNode(FolderItemTypes.Users, "Users");
                        }
                        break;

                    case FolderItemTypes.Sites:
                        {
                            browse_node = MakeTabBrowseNode(FolderItemTypes.Sites, "Sites");
                        }
                        break;

                    case FolderItemTypes.Site:
                        {
                            // Site monikers come from MakeBrowseNode(site), so the site key is
                            // read from the moniker's ItemId.
                            var response = await onedrive_client.GetSiteAsync(browse_object.Id!.ItemId, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var site = response.Value;
                            browse_node = MakeBrowseNode(site);
                        }
                        break;

                    case FolderItemTypes.Drive:
                        {
                            // The drive is looked up by DriveId and UserId, and the result is
                            // selectable only when BrowseDrives is checked.
                            var response = await onedrive_client.GetDriveAsync(browse_object.Id!.DriveId, browse_object.Id.UserId, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var drive = response.Value;
                            browse_node = MakeBrowseNode(drive, browse_object.Id.UserId, settings.BrowseDrives);
                        }
                        break;

                    case FolderItemTypes.Folder:
                        {
                            // Folders and documents are both fetched with GetFileAsync;
                            // MakeBrowseNode decides the kind from the returned item, and
                            // BrowseFolders is passed as can_select_folder.
                            var response = await onedrive_client.GetFileAsync(browse_object.Id!.ItemId, browse_object.Id.DriveId, browse_object.Id.UserId, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var file = response.Value;
                            browse_node = MakeBrowseNode(file, browse_object.Id.UserId, settings.BrowseFolders);
                        }
                        break;

                    case FolderItemTypes.Document:
                        {
                            var response = await onedrive_client.GetFileAsync(browse_object.Id!.ItemId, browse_object.Id.DriveId!, browse_object.Id.UserId, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var file = response.Value;
                            // The folder flag is false here, so a document is selectable only
                            // through BrowseDocuments.
                            browse_node = MakeBrowseNode(file, browse_object.Id.UserId, false, settings.BrowseDocuments);
                        }
                        break;

                    default:
                        // The throw is caught by the general handler below and returned as Failed
                        // with this message.
                        throw new Exception($"Invalid object type: {browse_object.Type}");

                }

                return new(StatusCodes.OK, display_properties, browse_node);
            }
            catch(OneDriveClientException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return new GetNodeResult(StatusCodes.AuthorizationFailed, ex.Message);
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the caller receives only the
                // message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new(StatusCodes.Failed, ex.Message);
            }
        }

        /// <summary>
        /// Lists the children of node_id, using the same settings, client and moniker steps as
        /// GetNodeAsync.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string? node_id, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadDocumentAndFolderBrowseSettings(browse_settings);

                var status = _connector.CreateClient(context, connection_settings, client_authorisation, out var onedrive_client);
                if (status.Status != StatusCodes.OK)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new GetChildrenResult(status.Status, new[] { "Error logging on" }.Concat(status.Errors));
                }

                var browse_object = FolderItemMoniker.DeserialiseOrNull(node_id) ?? new FolderItemMoniker(FolderItemTypes.ServerRoot);

                IEnumerable<BrowseNode>? browse_nodes = null;

                switch (browse_object.Type)
                {
                    // Root children are fixed and need no request.
                    case FolderItemTypes.ServerRoot:
                        browse_nodes = PopulateRoot();
                        break;

                    case FolderItemTypes.Users:
                        {
                            var response = await onedrive_client.GetUsersAsync(cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var results = response.Value;
                            // ToList builds every node inside the try, so an exception thrown
                            // while mapping is still caught below and not deferred to the caller's
                            // enumeration.
                            browse_nodes = results.Select(x => MakeBrowseNode(x)).ToList();
                        }
                        break;

                    case FolderItemTypes.User:
                        {
                            // For a User moniker ItemId holds the user id, which is passed to each
                            // drive node as user_id so later Drive and Folder requests address
                            // that user's drives.
                            var response = await onedrive_client.GetDrivesAsync(browse_object.Id!.ItemId, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var results = response.Value;
                            browse_nodes = results.Select(x => MakeBrowseNode(x, browse_object.Id.ItemId, settings.BrowseDrives)).ToList();
                        }
                        break;

                    case FolderItemTypes.Sites:
                        {
                            var response = await onedrive_client.GetSitesAsync(cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var results = response.Value;
                            browse_nodes = results.Select(x => MakeBrowseNode(x)).ToList();
                        }
                        break;

                    case FolderItemTypes.Site:
                        {
                            var response = await onedrive_client.GetSiteDrivesAsync(browse_object.Id!.ItemId, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var results = response.Value;
                            // Site drives get whatever UserId the site moniker carries; when that
                            // is null, MakeBrowseNode falls back to the user who created the
                            // drive.
                            browse_nodes = results.Select(x => MakeBrowseNode(x, browse_object.Id.UserId, settings.BrowseDrives)).ToList();
                        }
                        break;

                    case FolderItemTypes.Drive:
                        {
                            // A null folder id asks for the drive's top level; BrowseDocuments is
                            // passed both to the request and to node creation.
                            var response = await onedrive_client.GetFolderChildrenAsync(null, browse_object.Id!.DriveId, browse_object.Id.UserId, settings.BrowseDocuments, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var results = response.Value;
                            browse_nodes = results.Select(x => MakeBrowseNode(x, browse_object.Id.UserId, settings.BrowseFolders, settings.BrowseDocuments)).ToList();
                        }
                        break;

                    case FolderItemTypes.Folder:
                        {
                            // The same listing as the Drive case, but starting at the folder named
                            // by ItemId.
                            var response = await onedrive_client.GetFolderChildrenAsync(browse_object.Id!.ItemId, browse_object.Id!.DriveId, browse_object.Id.UserId, settings.BrowseDocuments, cancellation_token).ConfigureAwait(false);
                            if (!response.Success) return new(response.ToStatusCode(), response.ErrorMessage);
                            var results = response.Value;
                            browse_nodes = results.Select(x => MakeBrowseNode(x, browse_object.Id.UserId, settings.BrowseFolders, settings.BrowseDocuments)).ToList();
                        }
                        break;

                }

                // A type with no case here, such as Document, leaves browse_nodes null and still
                // returns OK.
                return new(StatusCodes.OK, browse_nodes);
            }
            catch (OneDriveClientException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return new GetChildrenResult(StatusCodes.AuthorizationFailed, ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new(StatusCodes.Failed, ex.Message);
            }
        }

        /// <summary>
        /// Column keys match the Properties keys set in the MakeBrowseNode overloads; only drive
        /// items fill Size.
        /// </summary>
        List<NodeProperty> GetDisplayProperties()
        {
            return new()
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.Text),
                new NodeProperty("Name", "Name", NodePropertyTypes.Text),
                new NodeProperty("Size", "Size", NodePropertyTypes.Text),
                new NodeProperty("Type", "Type", NodePropertyTypes.Text)
            };
        }

        /// <summary>
        /// The two tabs are the only top-level entries; users and sites are reached through them.
        /// </summary>
        List<BrowseNode> PopulateRoot()
        {
            return new()
            {
                MakeTabBrowseNode(FolderItemTypes.Users, "Users"),
                MakeTabBrowseNode(FolderItemTypes.Sites, "Sites"),
            };
        }

        /// <summary>
        /// A tab moniker carries only a type and no id, and tabs are never selectable.
        /// </summary>
        BrowseNode MakeTabBrowseNode(FolderItemTypes item_type, string name)
        {
            return new()
            {
                Id = new FolderItemMoniker(item_type).Serialise(),
                Name = name,
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,
            };
        }

        /// <summary>
        /// A missing user id becomes an empty string in the moniker, while the Id property keeps
        /// the raw value, which may be null.
        /// </summary>
        BrowseNode MakeBrowseNode(global::Microsoft.Graph.User user)
        {
            return new()
            {
                Id = new FolderItemMoniker(FolderItemTypes.User, user.Id ?? string.Empty).Serialise(),
                Name = user.DisplayName,
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,
                Properties = new() {
                    { "Id", user.Id },
                    { "Name", user.DisplayName },
                    { "Type", "User" }
                }
            };
        }

        /// <summary>
        /// Sites are containers only; selection starts at the drive level and below.
        /// </summary>
        BrowseNode MakeBrowseNode(global::Microsoft.Graph.Site site)
        {
            return new()
            {
                Id = new FolderItemMoniker(FolderItemTypes.Site, site.Id ?? string.Empty).Serialise(),
                Name = site.Name,
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,
                Properties = new() {
                    { "Id", site.Id },
                    { "Name", site.Name },
                    { "Type", "Site" }
                }
            };
        }

        /// <summary>
        /// The root item id, drive id and user are packed into one IdHandler, so later calls can
        /// address the drive without another lookup. The user is user_id if given, otherwise the
        /// drive creator's id. Root or Id being null throws, and the caller's general catch returns
        /// Failed.
        /// </summary>
        BrowseNode MakeBrowseNode(global::Microsoft.Graph.Drive drive, string? user_id = null, bool can_select = false)
        {
            var id_handler = new IdHandler(drive.Root!.Id!, drive.Id!, user_id ?? drive?.CreatedBy?.User?.Id);

            return new()
            {
                Id = new FolderItemMoniker(FolderItemTypes.Drive, id_handler).Serialise(),
                Name = drive!.Name,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,
                Properties = new() {
                    { "Id", drive.Id },
                    { "Name", drive.Name },
                    { "Type", "Drive" }
                }
            };
        }

        /// <summary>
        /// is_directory chooses the moniker type, container flags and Type text. Selection needs
        /// the flag matching the item's kind: a folder with can_select_folder true and
        /// can_select_document false is selectable, while a document with the same flags is not.
        /// The &amp;&amp; terms bind before ||.
        /// </summary>
        BrowseNode MakeBrowseNode(global::Microsoft.Graph.DriveItem file, string? user_id = null, bool can_select_folder = false, bool can_select_document = false)
        {
            bool is_directory = OneDriveClient.IsDirectory(file);
            bool allow_selection = (is_directory && can_select_folder || can_select_document && !is_directory);
            // The same serialised id is used in the moniker and in the Id property, so the
            // displayed Id matches what a later GetFileAsync call receives.
            string id = IdHandler.Serialise(user_id, file.ParentReference!.DriveId!, file.Id!);

            return new ()
            {
                Id = new FolderItemMoniker(is_directory ? FolderItemTypes.Folder : FolderItemTypes.Document, id).Serialise(),
                Name = file.Name,
                CanSelect = allow_selection,
                IsContainer = is_directory,
                HasChildren = is_directory,
                Properties = new() {
                        { "Id", id },
                        { "Name", file.Name },
                        { "Size", ByteFormatter.FormatValue((long)file.Size!, ByteFormats.Auto) },
                        { "Type", is_directory ? "Folder" : "Document"}
                }
            };
        } 
    }
}
