/*
 * Declares the operations the rest of the connector calls on the server, split into a main client
 * and two narrower clients that it creates. Every call is asynchronous and reports its outcome
 * through ClientResult; ClientResult<T> carries a value, so callers check Success before reading
 * Value. Nodes are addressed either by a volume and node id pair or by a whole NodeInfo. The
 * actions here read a node with GetNodeAsync and then pass the returned NodeInfo on to the calls
 * that take one.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using WebServices.Cws.DocumentManagement;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

/// <summary>The Content Server client the actions and controls use (Cws.ContentServerClient).</summary>
public interface IContentServerClient {
	Session Session { get; }
	Task<ClientResult> AuthenticateAsync();
	/// <summary>
	/// These hand out clients for the two narrower interfaces declared below.
	/// </summary>
	IRecordsManagementClient CreateRecordsManagementClient();
	ISecurityClearanceClient CreateSecurityClearanceClient();
	Task<ClientResult> DisconnectAsync();
	/// <summary>
	/// Returns the new document's id on success; JobOutputDocument passes 0 as parent_volume_id and
	/// the folder's ID as parent_id.
	/// </summary>
	Task<ClientResult<long>> CreateDocumentAsync(long parent_volume_id, long parent_id, string name, FileInfo file_info, List<CategoryValue> category_values, string description, bool uses_advanced_versioning, bool inherit_categories);
	/// <summary>
	/// Takes the existing document's whole NodeInfo rather than its ids; JobOutputDocument passes
	/// the node that GetNodeByNameAsync returned.
	/// </summary>
	Task<ClientResult> AddVersionAsync(NodeInfo document, FileInfo file_info, List<CategoryValue> category_values, string description, bool is_major_version, bool inherit_categories);
	Task<ClientResult<long>> StartWorkflowAsync(long volume_id, long workflow_map_id, long document_id);
	Task<ClientResult<List<NodeInfo>>> GetSubNodesAsync(NodeInfo parent_node);
	/// <summary>
	/// Writes the version's content into target_stream, which stays the caller's to close; the
	/// import action passes a new file stream and the node's VersionNum.
	/// </summary>
	Task<ClientResult> FetchVersionAsync(long document_volume_id, long document_id, long version_id, Stream target_stream);
	Task<ClientResult<MemberInfo>> GetMemberByIDAsync(long user_id);
	Task<ClientResult<List<MemberInfo>>> SearchMembersAsync(long group_id, MemberSearchTypes search_filter, MemberSearchColumns search_column, string starts_with);
	Task<ClientResult<List<MemberInfo>>> GetUsersAsync(string domain);
	Task<ClientResult<long>> CreateCompoundDocumentAsync(long volume_id, long parent_id, string document_name, List<CategoryValue> category_values);
	Task<ClientResult<long>> CreateFolderAsync(NodeInfo parent_node, string folder_name, List<CategoryValue> category_values);
	Task<ClientResult<AttributeGroup>> GetAttributeGroupTemplateAsync(long id, int version);
	/// <summary>
	/// The volume comes first here, the reverse of the order ObjectHandle's constructor takes in
	/// the browse provider.
	/// </summary>
	Task<ClientResult<NodeInfo>> GetNodeAsync(long node_volume_id, long node_id);
	Task<ClientResult<CategoryInfo>> GetCategoryAsync(long category_volume_id, long category_id, long category_version);
	Task<ClientResult> DeleteNodeAsync(long object_volume_id, long object_id);
	Task<ClientResult<MemberInfo>> GetCurrentUserAsync();
	Task<ClientResult<NodeInfo>> GetWorkspacesInfoAsync(WorkspaceTypes workspace_type);
	Task<ClientResult> UpdateNicknameAsync(long volume_id, long node_id, string nickname);
	/// <summary>
	/// JobOutputDocument reads a successful result with a null value as meaning no node of that
	/// name exists.
	/// </summary>
	Task<ClientResult<NodeInfo>> GetNodeByNameAsync(NodeInfo parent_node, string node_name);
}

/// <summary>The records management client (Cws.RecordsManagementClient).</summary>
public interface IRecordsManagementClient {
	Task<ClientResult<ClassificationInfo>> GetClassificationAsync(long classification_id);
	Task<ClientResult<ClassificationInfo>> GetClassificationRootAsync();
	Task<ClientResult<List<ClassificationInfo>>> GetClassificationChildrenAsync(long classification_id);
	Task<ClientResult<bool>> ClassifyAsync(long node_id, long class_id, ClassifyInfo classify_info);
	Task<ClientResult<bool>> MarkOfficialAsync(long node_id);
	Task<ClientResult<bool>> RemoveOfficialAsync(long node_id);
}

/// <summary>The security clearance client (Cws.SecurityClearanceClient).</summary>
public interface ISecurityClearanceClient {
	Task<ClientResult<bool>> SetSupplementalMarkingsOnDocumentAsync(long node_id, List<string> supplemental_markings);
	Task<ClientResult<bool>> SetSecurityLevelOnDocumentAsync(long node_id, int security_level);
	Task<ClientResult<List<SecurityLevelInfo>>> GetUserSecurityLevelsAsync(long user_id);
	Task<ClientResult<List<SuppMarkingInfo>>> GetUserSupplementalMarkingsAsync(long user_id);
}
