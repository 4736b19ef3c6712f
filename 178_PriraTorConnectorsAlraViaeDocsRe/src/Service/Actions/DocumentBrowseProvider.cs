/*
 * Exposes an eDocs library as a browse tree for the connector SDK. GetNodeAsync answers an empty
 * id with a made-up root node named after the library and carrying ROOT_ID. GetChildrenAsync
 * answers ROOT_ID with three fixed containers, and any other id with that folder's contents
 * fetched through the client. Both get a client from the Connector per call, pass a non-OK status
 * back unchanged, dispose the client when done, and turn any exception into a Failed result
 * carrying the exception message. GetBrowseNodeForItem is the shared mapping from an eDocs Item to
 * a BrowseNode.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Authorisation.Credentials;
using PriraTor.Connectors.Sdk.Service.Resources;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using Item = AlraVia.eDocs.RestApi.Item;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions
{
    /// <summary>
    /// Browse provider built on the Connector's client factory; it holds no state beyond the
    /// connector.
    /// </summary>
    internal class DocumentBrowseProvider : IBrowse
    {
        /// <summary>
        /// GetNodeAsync hands this id out for the root, and GetChildrenAsync compares against it
        /// with a case-sensitive ordinal match, so both sides must use this same constant.
        /// </summary>
        private const string ROOT_ID = "ROOT";

        private readonly Connector _connector;

        public DocumentBrowseProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Browsing declares no settings of its own, so nothing is added and true is returned.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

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
                (StatusCodes status_code, EdocsClient client, string status_text) =
                    await _connector.GetOrCreateClientAsync(context, connection_settings);
                // A client failure from the connector comes back as its own status and text rather
                // than as an exception.
                if (status_code != StatusCodes.OK)
                {
                    return new GetChildrenResult(status_code, status_text);
                }

                // The client is disposed when this block exits, including on the early return for
                // the root's children.
                using (client)
                {
                    // Only the exact id "ROOT" gets the fixed list; no server call is made for it.
                    if (string.Equals(node_id, ROOT_ID))
                    {
                        var nodes_static = new List<BrowseNode>
                        {
                            new BrowseNode
                            {
                                // These ids come back to GetChildrenAsync when expanded and, not
                                // being ROOT_ID, go to FoldersByIdGetAsync like any folder id.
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
                            },
                            new BrowseNode
                            {
                                Id = "checkedout",
                                Name = "Checked Out",
                                CanSelect = false,
                                IsContainer = true,
                                HasChildren = true
                            }
                        };
                        
                        return new GetChildrenResult(StatusCodes.OK, nodes_static);
                    }

                    context.Logger.LogInformation("Getting folder by id " + node_id);

                    // Fetches a single page only: offset 0, at most 250 items, ordered by DOCNAME,
                    // so a folder's items beyond the first 250 are not listed.
                    ListResponse<Item> response = await client.FoldersByIdGetAsync(node_id, client.ConnectionInfo.Library,
                        0, 250, "DOCNAME", null, null, null);
                    
                    var nodes = new List<BrowseNode>();
                    // Two passes over the same list put every non-document item ahead of the
                    // documents while keeping the server's DOCNAME order within each group; for
                    // example [docA, folderB, docC] becomes [folderB, docA, docC].
                    foreach (Item item in response.List)
                    {
                        if (item.Type != "documents")
                        {
                            BrowseNode node = GetBrowseNodeForItem(node_id, item);
                            nodes.Add(node);
                        }
                    }

                    foreach (Item item in response.List)
                    {
                        if (item.Type == "documents")
                        {
                            BrowseNode node = GetBrowseNodeForItem(node_id, item);
                            nodes.Add(node);
                        }
                    }

                    return new GetChildrenResult(StatusCodes.OK, nodes);
                }
            }
            catch (Exception e)
            {
                // The full exception goes to the log while the caller only sees its message.
                context.Logger.LogWarning(e, e.ToString());
                return new GetChildrenResult(StatusCodes.Failed, e.Message);
            }
        }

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
                (StatusCodes status_code, EdocsClient client, string status_text) =
                    await _connector.GetOrCreateClientAsync(context, connection_settings);
                if (status_code != StatusCodes.OK)
                {
                    return new GetNodeResult(status_code, status_text);
                }

                using (client)
                {
                    // Root
                    if (string.IsNullOrEmpty(node_id))
                    {
                        // An empty or null id asks for the top of the tree, which is built locally
                        // with ROOT_ID so that expanding it leads to the fixed list in
                        // GetChildrenAsync.
                        var root = new BrowseNode
                        {
                            Id = ROOT_ID,
                            Name = client.ConnectionInfo.Library,
                            CanSelect = false,
                            HasChildren = true,
                            IsContainer = true
                        };
                        return new GetNodeResult(StatusCodes.OK, root);
                    }

                    context.Logger.LogInformation("Getting folder by id " + node_id);

                    // Only the folder profile endpoint is called, so any non-empty node_id is
                    // looked up as a folder here.
                    Item item = await client.FoldersProfileByIdGetAsync(node_id, client.ConnectionInfo.Library);
                    
                    // A single profile lookup does not give the parent, so ParentId is left null.
                    BrowseNode node = GetBrowseNodeForItem(null, item);

                    return new GetNodeResult(StatusCodes.OK, node);
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new GetNodeResult(StatusCodes.Failed, e.Message);
            }
        }

        /// <summary>
        /// Maps one eDocs item to a browse node; parent_id is stored as given and may be null.
        /// </summary>
        private static BrowseNode GetBrowseNodeForItem(
            string parent_id,
            Item item)
        {
            var node = new BrowseNode
            {
                Id = item.Id.ToString(),
                Name = item.DocumentName,
                ParentId = parent_id,
                ParentName = "UNKNOWN",
                Properties = new Dictionary<string, string>()
            };

            // Only an item whose Type is exactly "documents" becomes a selectable leaf; every
            // other type becomes a container that is marked as having children without checking.
            if (item.Type == "documents")
            {
                node.CanSelect = true;
                node.IsContainer = false;
            }
            else
            {
                node.CanSelect = false;
                node.IsContainer = true;
                node.HasChildren = true;
            }

            // Author and typist ids are attached under the same keys the search provider uses for
            // its nodes.
            node.Properties.Add("AUTHOR_ID", item.AuthorId);
            node.Properties.Add("TYPIST_ID", item.TypistId);

            return node;
        }
    }
}
