using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

using Microsoft.Extensions.Logging;

using AlraVia.eDocs.RestApi;

using RestItem = AlraVia.eDocs.RestApi.Item;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions
{
    /// <seealso cref="PriraTor.Connectors.Sdk.Service.Actions.IBrowse" />
    /// <seealso cref="PriraTor.Connectors.Sdk.Service.IActionProvider" />
    internal class FolderBrowseProvider : IBrowse, IActionProvider
    {
        /// <summary>
        /// Sentinel id handed out by GetNodeAsync for the library root; GetChildrenAsync compares
        /// against it with an ordinal, case-sensitive match.
        /// </summary>
        private const string ROOT_ID = "ROOT";

        private readonly Connector _connector;

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderBrowseProvider"/> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <exception cref="System.ArgumentNullException">connector</exception>
        public FolderBrowseProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Get the settings definitions required by this action provider.
        /// </summary>
        /// <param name="context">Context for the action.</param>
        /// <param name="setting_definitions">Setting collection to define and add settings to.</param>
        /// <returns>
        /// True if successful, otherwise false;
        /// </returns>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        /// <summary>
        /// Gets the child nodes of a parent node.
        /// </summary>
        /// <param name="context">Context for the action.</param>
        /// <param name="connection_settings">Connection settings to use for the connection to the document store.</param>
        /// <param name="client_authorisation">Client authorisation information from connected user.</param>
        /// <param name="browse_settings">Browse action settings.</param>
        /// <param name="node_id">The node's id.</param>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>
        /// Result of action indicating success, failure, or cancellation of the action.
        /// </returns>
        public async Task<GetChildrenResult> GetChildrenAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings browse_settings,
            string node_id,
            CancellationToken cancellation_token)
        {
            // Every failure, including client creation, is turned into an BeltafenGenFail result
            // carrying the exception message rather than thrown to the caller.
            try
            {
                var (status, client, error) = await _connector.GetOrCreateClientAsync(
                        context,
                        connection_settings).ConfigureAwait(false);

                if (status != StatusCodes.BeltafenOk)
                {
                    return new GetChildrenResult(status, error);
                }

                // The client is disposed when this call ends, so each browse request works on its
                // own client instance.
                using (client)
                {
                    // The root has no server-side folder to list, so its two fixed groups are
                    // returned without any REST call.
                    if (string.Equals(node_id, ROOT_ID))
                    {
                        var roots = new List<BrowseNode>
                        {
                            new BrowseNode
                            {
                                // These ids are passed back as node_id on the next call and go to
                                // FoldersByIdGetAsync unchanged, so they must be ids the server
                                // accepts.
                                Id = "recentedits",
                                Name = "Recently Edited",
                                CanSelect = false,
                                IsContainer = true,
                                HasChildren = true
                            },
                            new BrowseNode
                            {
                                Id = "public",
                                Name = "Public Folders",
                                CanSelect = false,
                                IsContainer = true,
                                HasChildren = true
                            }
                        };

                        return new GetChildrenResult(StatusCodes.BeltafenOk, roots);
                    }
                    else
                    {
                        context.Logger.LogInformation("Getting folder by id " + node_id);

                        // Only the first page is read: start 0, count 250, sorted by DOCNAME, so a
                        // folder holding more than 250 matching items shows just the first 250.
                        var children = await client.FoldersByIdGetAsync(
                            node_id,
                            client.ConnectionInfo.Library,
                            0,
                            250,
                            "DOCNAME",
                          null,
                            null,
                            "ITEM_TYPE=F,W")
                            .ConfigureAwait(false);

                        var nodes = new List<BrowseNode>();
                        foreach (var child in children.List)
                        {
                            // Items typed "documents" are dropped so the tree offers only
                            // containers as destinations.
                            if (child.Type != "documents")
                            {
                                // Children record the requested node as their parent, so the tree
                                // can place them without a further lookup.
                                var node = GetBrowseNodeForItem(node_id, child);
                                nodes.Add(node);
                            }
                        }

                        return new GetChildrenResult(StatusCodes.BeltafenOk, nodes);

                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                return new GetChildrenResult(StatusCodes.BeltafenGenFail, ex.Message);
            }
        }

        /// <summary>
        /// Gets the details of a single node.
        /// </summary>
        /// <param name="context">Context for the action.</param>
        /// <param name="connection_settings">Connection settings to use for the connection to the document store.</param>
        /// <param name="client_authorisation">Client authorisation information from connected user.</param>
        /// <param name="browse_settings">Browse action settings.</param>
        /// <param name="node_id">The node's id.</param>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>
        /// Result of action indicating success, failure, or cancellation of the action.
        /// </returns>
        public async Task<GetNodeResult> GetNodeAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings browse_settings,
            string node_id,
            CancellationToken cancellation_token)
        {
            try
            {
                var (status, client, error) = await _connector.GetOrCreateClientAsync(
                        context,
                        connection_settings).ConfigureAwait(false);

                if (status != StatusCodes.BeltafenOk)
                {
                    return new GetNodeResult(status, error);
                }

                using (client)
                {
                    // A null or empty id asks for the top of the tree, shown under the library
                    // name and not selectable.
                    if (string.IsNullOrEmpty(node_id))
                    {
                        var root = new BrowseNode
                        {
                            Id = ROOT_ID,
                            Name = client.ConnectionInfo.Library,
                            CanSelect = false,
                            HasChildren = true,
                            IsContainer = true
                        };

                        return new GetNodeResult(StatusCodes.BeltafenOk, root);
                    }
                    else
                    {
                        context.Logger.LogInformation("Getting folder by id " + node_id);

                        var child = await client.FoldersProfileByIdGetAsync(
                            node_id,
                            client.ConnectionInfo.Library)
                            .ConfigureAwait(false);

                        // A single node is fetched without its parent, so ParentId stays null
                        // here.
                        var node = GetBrowseNodeForItem(null, child);

                        return new GetNodeResult(StatusCodes.BeltafenOk, node);
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                return new GetNodeResult(StatusCodes.BeltafenGenFail, ex.Message);
            }
        }

        private static BrowseNode GetBrowseNodeForItem(
            string parent_id,
            RestItem item)
        {
            // ParentName is never looked up; it is always the literal "UNKNOWN".
            var node = new BrowseNode
            {
                Id = item.Id.ToString(),
                Name = item.DocumentName,
                ParentId = parent_id,
                ParentName = "UNKNOWN",
                Properties = new Dictionary<string, string>()
            };

            // Every item mapped here is treated as a selectable container that may have children,
            // without checking whether it really has any.
            node.CanSelect = true;
            node.IsContainer = true;
            node.HasChildren = true;

            // Adding into a fresh dictionary cannot hit a duplicate key; a null author or typist
            // id is stored as a null value.
            node.Properties.Add("AUTHOR_ID", item.AuthorId);
            node.Properties.Add("TYPIST_ID", item.TypistId);

            return node;
        }
    }
}
