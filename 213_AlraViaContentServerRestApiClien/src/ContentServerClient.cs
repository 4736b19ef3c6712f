using System.Runtime.CompilerServices;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Models.Upload;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    internal partial class ContentServerClient : IContentServerClient
    {
        /// <summary>
        /// Get Classification volume node.
        /// </summary>
        public async Task<ClientResult<NodesV2ResponseElement>> GetClassificationVolume(CancellationToken cancellation_token = default)
        {
            var volumes_result = await GetVolumes2Async(cancellation_token: cancellation_token).ConfigureAwait(false);
            // The volume is matched by its exact type name, and First throws if no visible volume
            // carries it. A failed volumes call is returned as a failed ClientResult.
            if (!volumes_result.Success)
            {
                return volumes_result.AsType<NodesV2ResponseElement>();
            }
            var volume = volumes_result.Value.Results.First(x => x.Data.Properties.TypeName == "Classification Volume");
            var id = volume.Data.Properties.Id;
            // Two requests are made, one to list the volumes and one to fetch the full node, so
            // the returned element is the node view rather than the volume listing entry.
            return await GetNode2Async(id, cancellation_token: cancellation_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Get Categories volume node.
        /// </summary>
        public async Task<ClientResult<NodesV2ResponseElement>> GetCategoriesVolume(CancellationToken cancellation_token = default)
        {
            // The same lookup pattern applies here. The name must match exactly, a missing volume
            // makes First throw, and a failed volumes call is returned as a failed result.
            var volumes_result = await GetVolumes2Async(cancellation_token: cancellation_token).ConfigureAwait(false);
            if (!volumes_result.Success)
            {
                return volumes_result.AsType<NodesV2ResponseElement>();
            }
            var volume = volumes_result.Value.Results.First(x => x.Data.Properties.TypeName == "Categories Volume");
            var id = volume.Data.Properties.Id;
            return await GetNode2Async(id, cancellation_token: cancellation_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Get EnterpriseWorkspace volume node.
        /// </summary>
        public async Task<ClientResult<NodesV2ResponseElement>> GetEnterpriseWorkspace(CancellationToken cancellation_token = default)
        {
            // The name "Enterprise Workspace" is matched exactly. If several volumes share a type
            // name, First picks whichever the server lists first.
            var volumes_result = await GetVolumes2Async(cancellation_token: cancellation_token).ConfigureAwait(false);
            if (!volumes_result.Success)
            {
                return volumes_result.AsType<NodesV2ResponseElement>();
            }
            var volume = volumes_result.Value.Results.First(x => x.Data.Properties.TypeName == "Enterprise Workspace");
            var id = volume.Data.Properties.Id;
            return await GetNode2Async(id, cancellation_token: cancellation_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Get PersonalWorkspace volume node.
        /// </summary>
        public async Task<ClientResult<NodesV2ResponseElement>> GetPersonalWorkspace(CancellationToken cancellation_token = default)
        {
            // The personal workspace is found under the type name "My Workspace", not "Personal
            // Workspace". First throws when it is absent.
            var volumes_result = await GetVolumes2Async(cancellation_token: cancellation_token).ConfigureAwait(false);
            if (!volumes_result.Success)
            {
                return volumes_result.AsType<NodesV2ResponseElement>();
            }
            var volume = volumes_result.Value.Results.First(x => x.Data.Properties.TypeName == "My Workspace");
            var id = volume.Data.Properties.Id;
            return await GetNode2Async(id, cancellation_token: cancellation_token).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks if the user has delete permissions for the node.
        /// </summary>
        public async Task<ClientResult<bool>> HasDeletePermission(long node_id, long current_user_id)
        {
            // No cancellation token is passed on, so this request cannot be cancelled by the
            // caller.
            var permissions_result = await GetEffectiveNodePermissions(node_id, current_user_id);
            if (!permissions_result.Success)
            {
                // A failed lookup is passed through with its failure details, so callers can tell
                // a denied right apart from a request that failed.
                return permissions_result.AsType<bool>();
            }

            return ClientResult.Ok(HasDeletePermission(permissions_result.Value!));
        }

        /// <summary>
        /// Checks if the user has delete permissions for the node.
        /// </summary>
        public bool HasDeletePermission(IList<string> permissions)
        {
            // The match is exact and case-sensitive against the permission strings the server
            // returns.
            return permissions.Contains("delete");
        }

        /// <summary>
        /// Checks if the user has permission to see individual item contents in a container item.
        /// </summary>
        public async Task<ClientResult<bool>> HasSeeContentsPermission(long node_id, long current_user_id)
        {
            var permissions_result = await GetEffectiveNodePermissions(node_id, current_user_id);
            if (!permissions_result.Success)
            {
                return permissions_result.AsType<bool>();
            }

            return ClientResult.Ok(HasSeeContentsPermission(permissions_result.Value!));
        }

        /// <summary>
        /// Checks if the user has permission to see individual item contents in a container item.
        /// </summary>
        public bool HasSeeContentsPermission(IList<string> permissions)
        {
            return permissions.Contains("see_contents");
        }

        /// <summary>
        /// Checks permissions to see the item in the enterprise workspace and related APIs.
        /// </summary>
        public async Task<ClientResult<bool>> HasSeePermission(long node_id, long current_user_id)
        {
            var permissions_result = await GetEffectiveNodePermissions(node_id, current_user_id);
            if (!permissions_result.Success)
            {
                return permissions_result.AsType<bool>();
            }

            return ClientResult.Ok(HasSeePermission(permissions_result.Value!));
        }

        /// <summary>
        /// Checks permissions to see the item in the enterprise workspace and related APIs.
        /// </summary>
        public bool HasSeePermission(IList<string> permissions)
        {
            return permissions.Contains("see");
        }

        /// <summary>
        /// Checks if the user has permission to create items in the node.
        /// </summary>
        public async Task<ClientResult<bool>> HasCreateNodePermission(long node_id, long current_user_id)
        {
            var permissions_result = await GetEffectiveNodePermissions(node_id, current_user_id);
            if (!permissions_result.Success)
            {
                return permissions_result.AsType<bool>();
            }

            return ClientResult.Ok(HasCreateNodePermission(permissions_result.Value!));
        }

        /// <summary>
        /// Checks if the user has permission to create items in the node.
        /// </summary>
        public bool HasCreateNodePermission(IList<string> permissions)
        {
            // Either "create_node" or "add_items" grants creation, so a set holding only one of
            // them still returns true.
            return permissions.Contains("create_node") || permissions.Contains("add_items");
        }

        /// <summary>
        /// Gets the effective permissions of the node.
        /// </summary>
        public async Task<ClientResult<List<string>>> GetEffectiveNodePermissions(long node_id, long current_user_id)
        {
            // The rights are those effective for current_user_id on this node, not the rights of
            // the session user, unless the two are the same.
            var permissions_result = await GetNodePermissionEffectiveAsync(node_id, current_user_id);
            if (!permissions_result.Success)
            {
                return permissions_result.AsType<List<string>>();
            }

            // This assumes a successful response always carries Results.Data.Permissions. A
            // missing part throws a NullReferenceException instead of returning a failure.
            return ClientResult.Ok(permissions_result.Value!.Results.Data.Permissions.Permissions);
        }

        /// <summary>
        /// Get node by name or null if there is no node with the given name.
        /// </summary>
        public async Task<ClientResult<NodesV2Properties>> GetNodeByNameOrNull(long parent_node_id, string name, CancellationToken cancellation_token)
        {
            // With limit 1, only the first match the server returns is used. If where_name matches
            // several children, which one comes back depends on the server's ordering, since no
            // sort is given.
            var subnodes_result = await GetSubnodes2Async(
                parent_node_id,
                where_name: name,
                sort: null, page: null, limit: 1,
                cancellation_token: cancellation_token).ConfigureAwait(false);
            if (!subnodes_result.Success)
            {
                return subnodes_result.AsType<NodesV2Properties>();
            }

            // An empty page means no child matched, which is reported as a success holding null,
            // not as an error.
            if (subnodes_result.Value!.Results.Count == 0)
            {
                return ClientResult.Ok<NodesV2Properties>(null);
            }

            return ClientResult.Ok(subnodes_result.Value.Results[0].Data.Properties);
        }

        /// <summary>
        /// Creates a new file in AlraVia using multipart/form-data encoding, allowing file content to be uploaded together with some metadata. Received file is an existing file with new contents appended to the end.
        /// </summary>
        /// <remarks>Use this endpoint to create a new document or directory under a parent by providing the file name, and optionally the parent node ID (or path). When creating a document, the new document content is added to the version control instead of overwriting. Any shorthand metadata fields included in the request will overwrite inherited values. Uses version control.</remarks>
        /// <param name="create_document_request">Request arguments</param>
        /// <param name="upload_file">Request file</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<NodesV2ResponseElement>> CreateDocumentAsync(UploadRequest create_document_request, UploadFile upload_file, CancellationToken cancellation_token = default)
        {
            // This is the same endpoint as CreateFolderAsync. The file part is what makes the
            // request a document upload.
            return _httpClient.PostAsync<UploadRequest, NodesV2ResponseElement>("v2/nodes", create_document_request, upload_file, cancellation_token);
        }

        /// <summary>
        /// Create a new folder in AlraVia.
        /// </summary>
        /// <remarks>Use the create folder endpoint to create a new folder. A folder is a generic (empty) container item. Use the File Types endpoints to show registered types.  Shorthand metadata specific to folder creation is listed as body parameters in the interactive API console below. Any shorthand metadata fields included in the request which are not required or present as defaults will overwrite inherited values.</remarks>
        /// <param name="create_folder_request">Request arguments</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<NodesV2ResponseElement>> CreateFolderAsync(UploadRequest create_folder_request, CancellationToken cancellation_token = default)
        {
            // The cast picks the PostAsync overload that takes an UploadFile, so the folder
            // request is sent with no file part.
            return _httpClient.PostAsync<UploadRequest, NodesV2ResponseElement>("v2/nodes", create_folder_request, (UploadFile)null, cancellation_token);
        }

        /// <summary>
        /// Create a new version for a document in AlraVia
        /// </summary>
        /// <remarks>Use this endpoint to update a document by adding a new version using version control. The request requires the target node ID and can be used to update the document content and any metadata by passing the relevant form-encoded (multi-part) form fields.  Only the latest version of a document is returned via this endpoint. To access the content of a specific version, each available version can be accessed through the Node version endpoints.</remarks>
        /// <param name="node_id">ID of targeted node</param>
        /// <param name="update_document_request">Request arguments</param>
        /// <param name="upload_file">Request file</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<NodesV2ResponseElement>> UpdateDocumentAsync(long node_id, UploadRequest update_document_request, UploadFile upload_file, CancellationToken cancellation_token = default)
        {
            // The new version is posted under the node's versions path, so node_id must point to
            // an existing document.
            return _httpClient.PostAsync<UploadRequest, NodesV2ResponseElement>($"v2/nodes/{node_id}/versions", update_document_request, upload_file, cancellation_token);
        }

        /// <summary>
        /// Browse a container Node in AlraVia.
        /// </summary>
        /// <remarks>Use this endpoint to show items contained inside a container.  The default action is to 'browse_container_node' and return metadata for all contained child items that are visible to the current user.  The information returned shows all visible items inside the container without their child items, or contents.  Uses Navigation-only version control support. Hidden items are not included by default.</remarks>
        /// <param name="node_id">ID of target container</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public async IAsyncEnumerable<ClientResult<NodesBrowseResult2>> GetSubnodes2PaginatedAsync(long node_id, int page_size = 50, [EnumeratorCancellation] CancellationToken cancellation_token = default)
        {
            // This loop walks pages starting at 1. Every response is yielded, including a failed
            // one, and after a failure the loop stops.
            bool has_more;
            int page = 1;
            do
            {
                ClientResult<NodesBrowseResult2> response = null;

                // page++ uses the current value and then advances it, so the requests ask for
                // pages 1, 2, 3 and so on.
                response = await GetSubnodes2Async(node_id, page: page++, limit: page_size, cancellation_token: cancellation_token).ConfigureAwait(false);
                yield return response;
                // Paging continues while the reported page is below PageTotal. For example, page 2
                // of 3 fetches another page, and page 3 of 3 ends the loop. If the consumer stops
                // early, no further requests are made.
                has_more = response.Success && response.Value.Collection.Paging.Page < response.Value.Collection.Paging.PageTotal;
            }
            while (has_more);
        }
    }
}
