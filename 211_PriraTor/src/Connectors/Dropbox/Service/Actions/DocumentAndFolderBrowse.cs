/*
 * Serves the Dropbox browse action. Each call reads the two checkbox settings and asks the
 * connector for a connected client built from the caller's authorisation. It then fetches either
 * one item or a folder's entries and turns the returned metadata into browse nodes with a fixed
 * set of display columns. A null node id stands for the root folder. Whether a node is selectable
 * depends on whether it is a folder or a file and on the matching checkbox. Both lookup methods
 * catch exceptions and report failures as status codes.
 */
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.Environment;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Service.Actions
{
    /// <summary>
    /// Built by the factory registered in Connector.RegisterActions, which passes that connector
    /// in; here the connector is used only to create a Dropbox client for each call.
    /// </summary>
    internal class DocumentAndFolderBrowse(Connector connector) : IBrowse
    {
        /// <summary>
        /// Setting keys are the settings record's property names, so renaming a property changes
        /// the key that both SettingDefinitions and LoadSettings use.
        /// </summary>
        private const string BROWSE_FOLDERS = nameof(DocumentAndFolderBrowseSettings.BrowseFolders);
        private const string BROWSE_DOCUMENTS = nameof(DocumentAndFolderBrowseSettings.BrowseDocuments);
        private readonly Connector _connector = connector;

        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            // Documents and folders get separate checkboxes; LoadSettings reads them back by the
            // same keys as Checked flags, and DetermineSelect applies one of the two per node.
            browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS,
                                               "Browse Documents",
                                               "Browse for Documents to select",
                                               "true",
                                               "false",
                                               true);
            browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS,
                                               "Browse Collections",
                                               "Browse for Folders to select",
                                               "true",
                                               "false",
                                               false);
            return true;
        }

        /// <summary>
        /// Indexes the settings by the keys defined in SettingDefinitions and builds a new record
        /// on every browse call rather than keeping one.
        /// </summary>
        private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
        {
            return new DocumentAndFolderBrowseSettings
            {
                BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
                BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
            };
        }

        /// <summary>
        /// Returns a single node: a null node_id means the Dropbox root '/', and any other id is
        /// looked up through GetFileAsync, whose metadata may describe a file or a folder.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(browse_settings);
                // A new client is created and connected on every call; client is only usable when
                // the returned status is Success, which is why the status check comes before any
                // use of it.
                var action_result = _connector.CreateClient(context, connection_settings, client_authorisation,out var client);

                if (action_result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    // The fixed log-on message is placed ahead of the connector's own errors in
                    // the returned list.
                    return new GetNodeResult(action_result.Status,
                                             new[] { "Error logging on" }.Concat(action_result.Errors));
                }

                var display_properties = GetDisplayProperties();
                var result = await client.GetFileAsync(node_id).ConfigureAwait(false);

                BrowseNode browse_node;

                // For the root, even a failed lookup produces a node: the metadata may then be
                // missing, and MakeBrowseNode's default branch builds the 'Root' folder node with
                // a null Id and CanSelect false, whatever DetermineSelect returned.
                if (result.Success || node_id == null) //Our root folder is null, which means the '/' folder
                {
                    browse_node = MakeBrowseNode(result?.Value, DetermineSelect(settings, result?.Value));
                }
                else
                {
                    // Cancelled lookups are still returned as errors, but they are not logged as
                    // warnings.
                    if (!result.Cancelled)
                    {
                        context.Logger.LogWarning("Browse failed - " + result.ErrorMessage);
                    }

                    return new GetNodeResult(result.ToStatusCode(), result.ErrorMessage);
                }

                return new GetNodeResult(StatusCodes.Success, display_properties, browse_node);
            }
            catch (Exception ex)
            {
                // Any exception is logged with its full text, but only its message goes back to
                // the caller with UnexpectedError.
                context.Logger.LogWarning(ex,ex.ToString());
                return new GetNodeResult(StatusCodes.UnexpectedError, ex.Message);
            }
        }

        /// <summary>
        /// Lists a folder in two round trips: DirectoryExistsAsync first checks whether node_id is
        /// a folder, then GetFolderChildrenAsync fetches its entries; a null node_id lists the root
        /// whatever the check returned.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                var settings  = LoadSettings(browse_settings);
                var action_result     = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);

                if (action_result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new GetChildrenResult(action_result.Status, 
                                                 new[] { "Error logging on" }.Concat(action_result.Errors));
                }

                List<BrowseNode> browse_nodes             = null;
                var              display_properties       = new List<NodeProperty>();
                var              dropbox_result           = await client.DirectoryExistsAsync(node_id).ConfigureAwait(false); //Our root folder is null, which means the '/' folder
                ClientResult<IList<global::Dropbox.Api.Files.Metadata>> result;

                // && binds tighter than ||, so this reads (lookup succeeded and the path is a
                // folder) or the root was requested; a file id or a failed lookup goes to the else
                // branch.
                if (dropbox_result.Success && dropbox_result.Value || node_id == null)
                {
                    //Our root folder is null, which means the '/' folder
                    result = await client.GetFolderChildrenAsync(node_id).ConfigureAwait(false);

                    if (result.Success)
                    {
                        // Each entry's CanSelect follows its kind: with BrowseDocuments on and
                        // BrowseFolders off, files are selectable and subfolders are not, though
                        // subfolders can still be opened. Display columns are attached only when
                        // the listing succeeded.
                        browse_nodes       = result.Value.Select(x => MakeBrowseNode(x, DetermineSelect(settings, x))).ToList();
                        display_properties = GetDisplayProperties();
                    }
                }
                else
                {
                    return new(dropbox_result.ToStatusCode(), dropbox_result.ErrorMessage);
                }

                if (result == null)
                {
                    return new GetChildrenResult(StatusCodes.UnexpectedError, "Path was not a folder");
                }

                if (result.Success)
                {
                    return new GetChildrenResult(StatusCodes.Success, display_properties, browse_nodes);
                }

                // A failed listing leaves browse_nodes null, so only the listing's mapped status
                // and error message are returned.
                return new (result.ToStatusCode(), result.ErrorMessage);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex,ex.ToString());
                return new GetChildrenResult(StatusCodes.UnexpectedError, ex.Message);
            }
        }

        /// <summary>
        /// DropboxClient.IsDirectory makes the folder-or-file decision, and the result only picks
        /// which checkbox applies; MakeBrowseNode's default branch ignores it.
        /// </summary>
        private bool DetermineSelect(DocumentAndFolderBrowseSettings document_and_folder_browse_settings, global::Dropbox.Api.Files.Metadata file)
        {
            return DropboxClient.IsDirectory(file) ? document_and_folder_browse_settings.BrowseFolders : document_and_folder_browse_settings.BrowseDocuments;
        }

        /// <summary>
        /// Column ids must match the keys in each node's Properties dictionary; folder and root
        /// nodes have no Size entry.
        /// </summary>
        private List<NodeProperty> GetDisplayProperties()
        {
            return new List<NodeProperty>()
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.String),
                new NodeProperty("Name", "Name", NodePropertyTypes.String),
                new NodeProperty("Size", "Size", NodePropertyTypes.String), 
                new NodeProperty("Type", "Type", NodePropertyTypes.String), 
            };
        }

        /// <summary>
        /// Switches on the metadata type; anything that is neither FileMetadata nor FolderMetadata,
        /// including null (a type pattern never matches null), becomes the root node.
        /// </summary>
        private BrowseNode MakeBrowseNode(global::Dropbox.Api.Files.Metadata metadata, bool can_select = false)
        {
            switch (metadata)
            {
                // Files are leaf nodes; Size is cast to long for ByteFormatter, which produces the
                // display string.
                case global::Dropbox.Api.Files.FileMetadata file:
                    return new BrowseNode
                    {
                        Id          = file.Id,
                        Name        = file.Name,
                        CanSelect   = can_select,
                        IsContainer = false,
                        HasChildren = false,
                        Properties = new Dictionary<string, string>
                        {
                            {"Id", file.Id},
                            {"Name", file.Name},
                            {"Size", ByteFormatter.FormatValue((long)file.Size)},
                            {"Type", "Document"},
                        }
                    };
                // HasChildren is set without checking the folder's contents, so an empty folder
                // shows up as empty only when GetChildrenAsync lists it.
                case global::Dropbox.Api.Files.FolderMetadata folder:
                    return new BrowseNode
                    {
                        Id          = folder.Id,
                        Name        = folder.Name,
                        CanSelect   = can_select,
                        IsContainer = true,
                        HasChildren = true,
                        Properties = new Dictionary<string, string>
                        {
                            {"Id", folder.Id},
                            {"Name", folder.Name},
                            {"Type", "Folder"},
                        }
                    };                
                // The null Id matches the null node_id that both lookup methods treat as '/', and
                // CanSelect is fixed to false so the root itself cannot be chosen.
                default:
                    return new BrowseNode
                    {
                        Id          = null,
                        Name        = "Root",
                        CanSelect   = false,
                        IsContainer = true,
                        HasChildren = true,
                        Properties = new Dictionary<string, string>
                        {
                            {"Id", ""},
                            {"Name", "Root"},
                            {"Type", "Folder"},
                        }
                    };                
            }
        }
    }
}
