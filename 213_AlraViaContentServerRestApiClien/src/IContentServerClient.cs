/*
 * Declares the calls a content server client offers: workspace and volume lookups, permission
 * checks, node creation, update, browsing and deletion, member and nickname calls, draft
 * processes, versions and volumes. Every remote call returns a task of ClientResult wrapping the
 * typed response model, and most take an optional cancellation token. The permission checks come
 * in pairs, one asking the server and one deciding locally from permission names. The interface
 * extends IDisposable, so a holder of it must dispose it when done.
 */
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Models.Upload;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>The Content Server calls of ContentServerClient, as the connector (241) makes them (its parameter names).</summary>
    public interface IContentServerClient : IDisposable
    {
        /// <summary>
        /// The four root lookups take no id and return the root node of their area as a
        /// NodesV2ResponseElement.
        /// </summary>
        Task<ClientResult<NodesV2ResponseElement>> GetClassificationVolume(CancellationToken cancellationToken = default);

        Task<ClientResult<NodesV2ResponseElement>> GetCategoriesVolume(CancellationToken cancellationToken = default);

        Task<ClientResult<NodesV2ResponseElement>> GetEnterpriseWorkspace(CancellationToken cancellationToken = default);

        Task<ClientResult<NodesV2ResponseElement>> GetPersonalWorkspace(CancellationToken cancellationToken = default);

        /// <summary>
        /// The asynchronous form of each Has...Permission pair asks about one node for one user and
        /// returns its answer inside ClientResult.
        /// </summary>
        Task<ClientResult<bool>> HasDeletePermission(long node_id, long current_user_id);

        /// <summary>
        /// The synchronous form takes no id and no token, so it can only decide from permission
        /// names the caller already holds, such as the list GetEffectiveNodePermissions returns.
        /// </summary>
        bool HasDeletePermission(IList<string> permissions);

        Task<ClientResult<bool>> HasSeeContentsPermission(long node_id, long current_user_id);

        bool HasSeeContentsPermission(IList<string> permissions);

        Task<ClientResult<bool>> HasSeePermission(long node_id, long current_user_id);

        bool HasSeePermission(IList<string> permissions);

        Task<ClientResult<bool>> HasCreateNodePermission(long node_id, long current_user_id);

        bool HasCreateNodePermission(IList<string> permissions);

        Task<ClientResult<List<string>>> GetEffectiveNodePermissions(long node_id, long current_user_id);

        /// <summary>
        /// Looks up a child of parent_node_id by its name and returns its properties rather than
        /// the full response element.
        /// </summary>
        Task<ClientResult<NodesV2Properties>> GetNodeByNameOrNull(long parent_node_id, string name, CancellationToken cancellationToken = default);

        /// <summary>
        /// Creation and update take an UploadRequest with the node's fields plus an UploadFile with
        /// the content; the update also names the existing node by node_id.
        /// </summary>
        Task<ClientResult<NodesV2ResponseElement>> CreateDocumentAsync(UploadRequest create_document_request, UploadFile upload_file, CancellationToken cancellationToken = default);

        Task<ClientResult<NodesV2ResponseElement>> CreateFolderAsync(UploadRequest create_folder_request, CancellationToken cancellationToken = default);

        Task<ClientResult<NodesV2ResponseElement>> UpdateDocumentAsync(long node_id, UploadRequest update_document_request, UploadFile upload_file, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns an async stream of pages, so pages are fetched as the caller enumerates;
        /// page_size is 50 unless given, and a token stops the enumeration.
        /// </summary>
        IAsyncEnumerable<ClientResult<NodesBrowseResult2>> GetSubnodes2PaginatedAsync(long node_id, int page_size = 50, CancellationToken cancellationToken = default);

        /// <summary>
        /// The null! defaults only silence nullable warnings, so callers pass just the query
        /// options they need.
        /// </summary>
        Task<ClientResult<AuthUserInfo>> GetCurrentUserInfoAsync(string fields = null!, string expand = null!, string expand_fields = null!, bool? perspective = null, string suppress_response_codes = null!, CancellationToken cancellationToken = default);

        Task<ClientResult<DraftprocessesDraftProcessPutV2EmptyResponse>> InitiateProcessAsync(long draftprocess_id, InitiateProcessRequest body = default!, CancellationToken cancellationToken = default);

        Task<ClientResult<DraftprocessesDraftProcessV2EmptyResponse>> CreateDraftProcessAsync(CreateDraftProcessRequest body, CancellationToken cancellationToken = default);

        Task<ClientResult<MembersV2ResponseMembersSearch>> SearchMember2Async(int? where_type = null, string where_business_email = null!, string where_name = null!, string where_first_name = null!, string where_last_name = null!, int? limit = null, int? page = null, string sort = null!, string query = null!, string expand = null!, string fields = null!, bool? metadata = null, string suppress_response_codes = null!, CancellationToken cancellationToken = default);

        Task<ClientResult<MembersV2ResponseMembersGet>> GetMemberInfo4Async(long id, string fields = null!, bool? metadata = null, CancellationToken cancellationToken = default);

        Task<ClientResult<MembersV2ResponseMembersSearch>> ListMembersAsync(long id, int? limit = null, int? page = null, string sort = null!, string expand = null!, string fields = null!, bool? metadata = null, string suppress_response_codes = null!, CancellationToken cancellationToken = default);

        Task<ClientResult<NicknamesV2Empty>> UpdateNicknameAsync(long id, UpdateNicknameRequest body, CancellationToken cancellationToken = default);

        Task<ClientResult<NodesV2ResponseElement>> GetNode2Async(long id, string actions = null!, bool? perspective = null, string fields = null!, string expand = null!, string metadata = null!, string state = null!, string suppress_response_codes = null!, long? reference_id = null, CancellationToken cancellationToken = default);

        Task<ClientResult<NodesV2Empty>> DeleteNode2Async(long id, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the node's content as a Stream, which the caller then owns.
        /// </summary>
        Task<ClientResult<Stream>> GetContent3Async(long id, string suppress_response_codes = null!, CancellationToken cancellationToken = default);

        Task<ClientResult<NodesBrowseResult2>> GetSubnodes2Async(long id, IEnumerable<string> where_type = null!, string where_name = null!, string where_facet = null!, IEnumerable<string> where_status = null!, string actions = null!, string sort = null!, int? page = null, int? limit = null, bool? show_hidden = null, string fields = null!, string expand = null!, string metadata = null!, string state = null!, string suppress_response_codes = null!, CancellationToken cancellationToken = default);

        Task<ClientResult<PermissionsV2ResponsePermission>> GetNodePermissionEffectiveAsync(long id, long right_id, string fields = null!, string expand = null!, string metadata = null!, string suppress_response_codes = null!, CancellationToken cancellationToken = default);

        Task<ClientResult<SearchSearchInfo>> GetRegionsInfo2Async(GetRegionsInfoV2Request body, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the other node calls, this takes the id as a string.
        /// </summary>
        Task<ClientResult<VersionsLatestVersionInfo>> GetLatestVersionAsync(string id, string fields = null!, string expand = null!, string expand_fields = null!, string suppress_response_codes = null!, CancellationToken cancellationToken = default);

        Task<ClientResult<VolumesBrowseVolumes2>> GetVolumes2Async(string actions = null!, string fields = null!, string expand = null!, string metadata = null!, string suppress_response_codes = null!, CancellationToken cancellationToken = default);
    }
}
