using System.Text.Json;
using System.Text.Json.Serialization;

namespace AlraVia.ContentServer.Rest.Api.Models.Base
{
    // The Content Server REST models that the clients of this part (213) and the connector (241) use, written from
    // their calls: JSON names are the snake_case forms of the property names (JsonHttpClient's naming policy).

    /// <summary>The form fields of the credentials sign-in (v1/auth).</summary>
    public class AuthenticateRequest
    {
        public string? Username { get; set; }

        public string? Password { get; set; }

        public string? Domain { get; set; }
    }

    /// <summary>The answer of the credentials sign-in: its ticket.</summary>
    public class AuthAuthenticationInfo
    {
        public string Ticket { get; set; } = string.Empty;
    }

    /// <summary>The signed-in user (GET v1/auth).</summary>
    public class AuthUserInfo
    {
        public AuthData Data { get; set; } = new();
    }

    public class AuthData
    {
        public long Id { get; set; }

        public string? Name { get; set; }
    }

    /// <summary>The roles of a node to create: its categories' attribute values by key ("{category}_{attribute}").</summary>
    public class NodeV2Roles
    {
        public Dictionary<string, object>? Categories { get; set; }
    }

    /// <summary>The properties of a node.</summary>
    public class NodesV2Properties
    {
        public long Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Description { get; set; }

        public int Type { get; set; }

        public string? TypeName { get; set; }

        public long ParentId { get; set; }

        public long VolumeId { get; set; }

        public bool Container { get; set; }

        public int? ContainerSize { get; set; }

        public bool Hidden { get; set; }

        public bool? AdvancedVersioning { get; set; }

        /// <summary>The node's other properties (mime_type, class_selectable, class_file_number, ...) as plain values.</summary>
        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>A node's data: its properties, and its categories where asked for.</summary>
    public class NodesV2Data
    {
        public NodesV2Properties Properties { get; set; } = new();

        public Dictionary<string, JsonElement>? Categories { get; set; }
    }

    /// <summary>One node of an answer.</summary>
    public class NodesV2Result
    {
        public NodesV2Data Data { get; set; } = new();
    }

    /// <summary>The answer of a node call (GET/POST v2/nodes...).</summary>
    public class NodesV2ResponseElement
    {
        public NodesV2Result Results { get; set; } = new();
    }

    /// <summary>The (empty) answer of a delete.</summary>
    public class NodesV2Empty
    {
    }

    /// <summary>The paging of a browse answer.</summary>
    public class NodesPaging
    {
        public int Page { get; set; }

        public int PageTotal { get; set; }

        public int Limit { get; set; }

        public int TotalCount { get; set; }
    }

    public class NodesCollection
    {
        public NodesPaging Paging { get; set; } = new();
    }

    /// <summary>A page of a node's children (GET v2/nodes/{id}/nodes).</summary>
    public class NodesBrowseResult2
    {
        public List<NodesV2Result> Results { get; set; } = [];

        public NodesCollection Collection { get; set; } = new();
    }

    /// <summary>The volumes (GET v2/volumes).</summary>
    public class VolumesBrowseVolumes2
    {
        public List<NodesV2Result> Results { get; set; } = [];
    }

    /// <summary>A user's effective permissions on a node.</summary>
    public class PermissionsV2ResponsePermission
    {
        public PermissionsV2Result Results { get; set; } = new();
    }

    public class PermissionsV2Result
    {
        public PermissionsV2Data Data { get; set; } = new();
    }

    public class PermissionsV2Data
    {
        public PermissionsV2Permissions Permissions { get; set; } = new();
    }

    public class PermissionsV2Permissions
    {
        public List<string> Permissions { get; set; } = [];

        public long? RightId { get; set; }
    }

    /// <summary>A user or group.</summary>
    public class MembersV2PropertiesMembersSearch
    {
        public long Id { get; set; }

        public string? Name { get; set; }

        public int Type { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        public string? BusinessEmail { get; set; }

        public string? DisplayName { get; set; }

        public long? GroupId { get; set; }

        public string? OfficeLocation { get; set; }
    }

    public class MembersV2DataMembersSearch
    {
        public MembersV2PropertiesMembersSearch Properties { get; set; } = new();
    }

    public class MembersV2ResultMembersSearch
    {
        public MembersV2DataMembersSearch Data { get; set; } = new();
    }

    /// <summary>A page of users and groups (GET v2/members, v2/members/{id}/members).</summary>
    public class MembersV2ResponseMembersSearch
    {
        public List<MembersV2ResultMembersSearch> Results { get; set; } = [];

        public NodesCollection Collection { get; set; } = new();
    }

    /// <summary>One user or group (GET v2/members/{id}).</summary>
    public class MembersV2ResponseMembersGet
    {
        public MembersV2ResultMembersSearch Results { get; set; } = new();
    }

    /// <summary>A node's nickname (PUT v2/nodes/{id}/nicknames).</summary>
    public class UpdateNicknameRequest
    {
        public string? Nickname { get; set; }
    }

    public class NicknamesV2Empty
    {
    }

    /// <summary>A draft process of a workflow map (POST v2/draftprocesses).</summary>
    public class CreateDraftProcessRequest
    {
        public long WorkflowId { get; set; }

        public string? DocIds { get; set; }
    }

    public class DraftprocessesDraftProcessV2EmptyResponse
    {
        public List<DraftprocessesResult> Results { get; set; } = [];
    }

    public class DraftprocessesResult
    {
        public long DraftprocessId { get; set; }
    }

    /// <summary>Starts a draft process (PUT v2/draftprocesses/{id}).</summary>
    public class InitiateProcessRequest
    {
        public string? Action { get; set; }

        public string? Comment { get; set; }
    }

    public class DraftprocessesDraftProcessPutV2EmptyResponse
    {
        public List<DraftprocessesProcessResult> Results { get; set; } = [];
    }

    public class DraftprocessesProcessResult
    {
        public long ProcessId { get; set; }
    }

    /// <summary>A search (POST v2/search): its query and the regions to answer with.</summary>
    public class GetRegionsInfoV2Request
    {
        public string? Where { get; set; }

        public int? Limit { get; set; }

        public int? Page { get; set; }
    }

    public class SearchSearchInfo
    {
        public List<NodesV2Result> Results { get; set; } = [];
    }

    /// <summary>The latest version of a document (GET v1/nodes/{id}/versions/latest).</summary>
    public class VersionsLatestVersionInfo
    {
        public VersionsVersionData Data { get; set; } = new();
    }

    public class VersionsVersionData
    {
        public string? FileName { get; set; }

        public string? MimeType { get; set; }

        public long? FileSize { get; set; }

        public int? VersionNumber { get; set; }
    }
}

// A namespace the connector (241) imports and uses no type of; a namespace with no type is not written to the assembly,
// so it holds an internal marker.
namespace AlraVia.ContentServer.Rest.Api.Models.Admin { internal static class NamespaceMarker { } }
