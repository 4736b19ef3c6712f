using System.IO;
using System.Threading.Tasks;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using System.Linq;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    internal partial class ContentServerClient
    {
        /// <summary>
        /// Get current user account details.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to retrieve details for the current user based on the supplied session credentials.  Note that the metadata toolbar icons are not visible by default in the current version of the API console. 
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<AuthUserInfo>> GetCurrentUserInfoAsync(string fields = null, string expand = null, string expand_fields = null, bool? perspective = null, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // A null entry here is left out of the URL by BuildUrlPath. The bool? perspective is
            // written using bool's ToString, as "True" or "False".
            var query_params = new Dictionary<string, object> {
                { "fields", fields },
                { "expand", expand },
                { "expand_fields", expand_fields },
                { "perspective", perspective },
                { "suppress_response_codes", suppress_response_codes }
            };
            var request_uri = BuildUrlPath("v1/auth", query_params);
            return _httpClient.GetAsync<AuthUserInfo>(request_uri, cancellation_token);
        }
        /// <summary>
        /// Start a given process
        /// </summary>
        /// <param name="draftprocess_id">ID of the draftprocess to initiate</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<DraftprocessesDraftProcessPutV2EmptyResponse>> InitiateProcessAsync(long draftprocess_id, InitiateProcessRequest body = default, CancellationToken cancellation_token = default)
        {
            // The body defaults to null and is sent form-url-encoded, with no null check, unlike
            // CreateDraftProcessAsync.
            return _httpClient.PutAsync<InitiateProcessRequest, DraftprocessesDraftProcessPutV2EmptyResponse>($"v2/draftprocesses/{draftprocess_id}", body, ContentType.FormUrlEncoded, cancellation_token);
        }
        /// <summary>
        /// Create a draftprocess object.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to create a new draft process based on a workflow.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<DraftprocessesDraftProcessV2EmptyResponse>> CreateDraftProcessAsync(CreateDraftProcessRequest body, CancellationToken cancellation_token = default)
        {
            // A null body is rejected before any request is made.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            return _httpClient.PostAsync<CreateDraftProcessRequest, DraftprocessesDraftProcessV2EmptyResponse>("v2/draftprocesses", body, ContentType.FormUrlEncoded, cancellation_token);
        }
        /// <summary>
        /// Search for members matching given criteria.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to show available members in the current system. The endpoint shows a list of members which the authenticated user has permission to view. By default the results will be paginated.     By default this endpoint will show all active users and groups who have not been marked as hidden.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<MembersV2ResponseMembersSearch>> SearchMember2Async(int? where_type = null, string where_business_email = null, string where_name = null, string where_first_name = null, string where_last_name = null, int? limit = null, int? page = null, string sort = null, string query = null, string expand = null, string fields = null, bool? metadata = null, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // Every filter is optional, and unset ones are dropped from the query string. Paging
            // through the results is left to the caller through limit and page.
            var query_params = new Dictionary<string, object> {
                { "where_type", where_type },
                { "where_business_email", where_business_email },
                { "where_name", where_name },
                { "where_first_name", where_first_name },
                { "where_last_name", where_last_name },
                { "limit", limit },
                { "page", page },
                { "sort", sort },
                { "query", query },
                { "expand", expand },
                { "fields", fields },
                { "metadata", metadata },
                { "suppress_response_codes", suppress_response_codes }
            };
            var request_uri = BuildUrlPath("v2/members", query_params);
            return _httpClient.GetAsync<MembersV2ResponseMembersSearch>(request_uri, cancellation_token);
        }
        /// <summary>
        /// Get user or group information.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to display properties for a single user or group identified by ID. 
        /// </remarks>
        /// <param name="id">ID of targeted group or user. The current user can be targeted using the special token '-' (minus).</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<MembersV2ResponseMembersGet>> GetMemberInfo4Async(long id, string fields = null, bool? metadata = null, CancellationToken cancellation_token = default)
        {
            // The id is a long, so the "-" current-user token described for this parameter cannot
            // be passed through this method.
            var query_params = new Dictionary<string, object> {
                { "fields", fields },
                { "metadata", metadata }
            };
            var request_uri = BuildUrlPath($"v2/members/{id}", query_params);
            return _httpClient.GetAsync<MembersV2ResponseMembersGet>(request_uri, cancellation_token);
        }
        /// <summary>
        /// List subgroup and user member IDs for a group.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to show a list of users and groups (members) who are members of a given group. The endpoint shows a list of members who are direct members of the group (parent) who the authenticated user has permission to view.
        /// </remarks>
        /// <param name="id">ID of targeted group. The current user can be targeted using the special token '-' (minus).</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<MembersV2ResponseMembersSearch>> ListMembersAsync(long id, int? limit = null, int? page = null, string sort = null, string expand = null, string fields = null, bool? metadata = null, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // The id is a long here too, so the "-" token cannot be used. Paging is controlled by
            // the caller with limit and page.
            var query_params = new Dictionary<string, object> {
                { "limit", limit },
                { "page", page },
                { "sort", sort },
                { "expand", expand },
                { "fields", fields },
                { "metadata", metadata },
                { "suppress_response_codes", suppress_response_codes }
            };
            var request_uri = BuildUrlPath($"v2/members/{id}/members", query_params);
            return _httpClient.GetAsync<MembersV2ResponseMembersSearch>(request_uri, cancellation_token);
        }
        /// <summary>
        /// Update node nicknames
        /// </summary>
        /// <remarks>
        /// Use this endpoint to update (add, alter, and/or remove) nicknames for a node. Omitting a nickname from the list will remove it from the node.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<NicknamesV2Empty>> UpdateNicknameAsync(long id, UpdateNicknameRequest body, CancellationToken cancellation_token = default)
        {
            // The request is sent as a PUT with form-url-encoded fields. Per the remarks, any
            // nickname left out of the list is removed.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            return _httpClient.PutAsync<UpdateNicknameRequest, NicknamesV2Empty>($"v2/nodes/{id}/nicknames", body, ContentType.FormUrlEncoded, cancellation_token);
        }
        /// <summary>
        /// Show node information
        /// </summary>
        /// <remarks>
        /// Use this endpoint to browse node information using the node ID. Metadata for the node is returned by default.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<NodesV2ResponseElement>> GetNode2Async(long id, string actions = null, bool? perspective = null, string fields = null, string expand = null, string metadata = null, string state = null, string suppress_response_codes = null, long? reference_id = null, CancellationToken cancellation_token = default)
        {
            // reference_id is a long? and is added only when it is set.
            var query_params = new Dictionary<string, object> {
                { "actions", actions },
                { "perspective", perspective },
                { "fields", fields },
                { "expand", expand },
                { "metadata", metadata },
                { "state", state },
                { "suppress_response_codes", suppress_response_codes },
                { "reference_id", reference_id }
            };
            var request_uri = BuildUrlPath($"v2/nodes/{id}", query_params);
            return _httpClient.GetAsync<NodesV2ResponseElement>(request_uri, cancellation_token);
        }
        /// <summary>
        /// Delete a node.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to permanently delete a node. Container nodes are deleted recursively. If the authenticated user lacks permission a 403 error is thrown.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<NodesV2Empty>> DeleteNode2Async(long id, CancellationToken cancellation_token = default)
        {
            // This delete is permanent, and containers are removed with all their children, so no
            // confirmation or permission check happens at this point.
            return _httpClient.DeleteAsync<NodesV2Empty>($"v2/nodes/{id}", cancellation_token);
        }
        /// <summary>
        /// Show current node content.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to download a document using its Node ID.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<Stream>> GetContent3Async(long id, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // The content is returned as a Stream, and the caller is responsible for reading and
            // disposing it.
            var query_params = new Dictionary<string, object> {
                { "suppress_response_codes", suppress_response_codes }
            };
            var request_uri = BuildUrlPath($"v2/nodes/{id}/content", query_params);
            return _httpClient.GetStreamAsync(request_uri, cancellation_token);
        }
        /// <summary>
        /// Browse a container Node.
        /// </summary>
        /// <remarks>
        /// Use this endpoint to show items contained inside a container.  The default action is to 'browse_container_node' and return metadata for all contained child items that are visible to the current user.  The information returned shows all visible items inside the container without their child items, or contents.  Uses Navigation-only version control support. Hidden items are not included by default.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<NodesBrowseResult2>> GetSubnodes2Async(long id, IEnumerable<string> where_type = null, string where_name = null, string where_facet = null, IEnumerable<string> where_status = null, string actions = null, string sort = null, int? page = null, int? limit = null, bool? show_hidden = null, string fields = null, string expand = null, string metadata = null, string state = null, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // where_type and where_status are enumerables. BuildUrlPath writes them using
            // ToString, so the query holds the collection's type name rather than its items.
            var query_params = new Dictionary<string, object> {
                { "where_type", where_type },
                { "where_name", where_name },
                { "where_facet", where_facet },
                { "where_status", where_status },
                { "actions", actions },
                { "sort", sort },
                { "page", page },
                { "limit", limit },
                { "show_hidden", show_hidden },
                { "fields", fields },
                { "expand", expand },
                { "metadata", metadata },
                { "state", state },
                { "suppress_response_codes", suppress_response_codes }
            };
            var request_uri = BuildUrlPath($"v2/nodes/{id}/nodes", query_params);

            return _httpClient.GetAsync<NodesBrowseResult2>(request_uri, cancellation_token);
        }
        /// <summary>
        /// Get node for right_id
        /// </summary>
        /// <param name="right_id">ID of user or group to use for permissions</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<PermissionsV2ResponsePermission>> GetNodePermissionEffectiveAsync(long id, long right_id, string fields = null, string expand = null, string metadata = null, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // right_id goes into the path, not the query, so it must name an existing user or
            // group.
            var query_params = new Dictionary<string, object> {
                { "fields", fields },
                { "expand", expand },
                { "metadata", metadata },
                { "suppress_response_codes", suppress_response_codes }
            };
            var request_uri = BuildUrlPath($"v2/nodes/{id}/permissions/effective/{right_id}", query_params);
            return _httpClient.GetAsync<PermissionsV2ResponsePermission>(request_uri, cancellation_token);
        }
        /// <summary>
        /// Retrieve information about search regions.
        /// </summary>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<SearchSearchInfo>> GetRegionsInfo2Async(GetRegionsInfoV2Request body, CancellationToken cancellation_token = default)
        {
            // The search call is a POST with form fields rather than a GET with a query string,
            // and a null body is rejected up front.
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            return _httpClient.PostAsync<GetRegionsInfoV2Request, SearchSearchInfo>("v2/search", body, ContentType.FormUrlEncoded, cancellation_token);
        }
        /// <summary>
        /// Get the LATEST version of a document
        /// </summary>
        /// <param name="id">the node ID</param>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<VersionsLatestVersionInfo>> GetLatestVersionAsync(string id, string fields = null, string expand = null, string expand_fields = null, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // Both a null and an empty id are rejected. The id is concatenated into the path
            // without escaping, so characters like '/' or '?' alter the URL.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));
            var query_params = new Dictionary<string, object> {
                { "fields", fields },
                { "expand", expand },
                { "expand_fields", expand_fields },
                { "suppress_response_codes", suppress_response_codes }
            };
            // This call uses the v1 API, while the other node calls use v2.
            var request_uri = BuildUrlPath("v1/nodes/" + id + "/versions/latest", query_params);
            return _httpClient.GetAsync<VersionsLatestVersionInfo>(request_uri, cancellation_token);
        }
        /// <summary>
        /// Browse all volumes.
        /// </summary>
        /// <remarks>
        /// Use the volumes endpoint to show all system volumes viewable to the logged-in user. Volumes are unique root node containers representing data or service domains that cannot be deleted. Documents or other objects cannot be created using the volumes endpoint.  By default the following volumes will appear in this endpoint, representing the system volumes for search/category and classification functions; MyWorkspace, AppWorkspace, EnterpriseWorkspace, Recycle Bin, propagated Cat Vol, Classification.
        /// </remarks>
        /// <param name="cancellation_token">Callers could use this in order to cancel request</param>
        public Task<ClientResult<VolumesBrowseVolumes2>> GetVolumes2Async(string actions = null, string fields = null, string expand = null, string metadata = null, string suppress_response_codes = null, CancellationToken cancellation_token = default)
        {
            // All parameters are optional. GetClassificationVolume and the other volume helpers
            // call this with defaults and pick a volume by its type name.
            var query_params = new Dictionary<string, object> {
                { "actions", actions },
                { "fields", fields },
                { "expand", expand },
                { "metadata", metadata },
                { "suppress_response_codes", suppress_response_codes }
            };
            var request_uri = BuildUrlPath("v2/volumes", query_params);
            return _httpClient.GetAsync<VolumesBrowseVolumes2>(request_uri, cancellation_token);
        }
    }
}
