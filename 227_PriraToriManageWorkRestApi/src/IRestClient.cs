/*
 * Declares the client contract for a document store's REST service: connection info, an
 * administrative sub-API, and searches, reads and writes on documents, folders, workspaces, tabs,
 * classes, users and custom attributes. Most calls are asynchronous, take an optional cancellation
 * token and wrap results in ApiResponse or ApiResponse<T>. Security calls return SecurityResponse,
 * and a few return plain values such as bool, Stream, string, Document or Folder. Subfolder
 * listings return an IApiCollection paged by PaginationOptions instead of a Task. The interface
 * extends IDisposable, so whoever holds a client should dispose it when finished.
 */
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.iManageWork.RestApi
{
    public interface IRestClient : IDisposable
    {
        /// <summary>
        /// Synchronous and takes no cancellation token, unlike the request methods below.
        /// </summary>
        ConnectionInfo GetConnectionInfo();

        /// <summary>Administrative calls on the library.</summary>
        IAdminApi AdminApi { get; }
        /// <summary>
        /// Returns a read-only list, and locale defaults to Locales.EnglishUS when omitted.
        /// </summary>
        Task<ApiResponse<IReadOnlyList<Caption>>> GetCaptions(string alias, int locale = Locales.EnglishUS, CancellationToken cancellation_token = default);
        /// <summary>
        /// Returns only the id string, while GetMeAsync returns the wrapped User.
        /// </summary>
        Task<string> GetCurrentUserIdAsync(CancellationToken cancellation_token = default);

        Task<ApiResponse<IList<Class>>> SearchClassesAsync(ClassesQueryParams query_params, string parent_alias = "", CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<User>>> SearchUsersAsync(UsersQueryParams query_params, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Document>>> SearchDocumentsAsync(DocumentsQueryParams query_params, CancellationToken cancellation_token = default);
        /// <summary>
        /// The private, public and general folder searches share FoldersQueryParams, and only
        /// SearchFoldersAsync also takes a root_folder, which defaults to empty.
        /// </summary>
        Task<ApiResponse<IList<Folder>>> SearchPrivateFoldersAsync(FoldersQueryParams query_params, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Folder>>> SearchPublicFoldersAsync(FoldersQueryParams query_params, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Folder>>> SearchFoldersAsync(FoldersQueryParams query_params, string root_folder = "", CancellationToken cancellation_token = default);
        /// <summary>
        /// The list and search variants both take WorkspacesQueryParams and return the same wrapped
        /// list of Workspace.
        /// </summary>
        Task<ApiResponse<IList<Workspace>>> ListWorkspacesAsync(WorkspacesQueryParams query_params, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Workspace>>> SearchWorkspacesAsync(WorkspacesQueryParams query_params, CancellationToken cancellation_token = default);
        /// <summary>
        /// Addresses the custom attribute by its number, whereas GetCustom2AttributeAsync takes a
        /// parent alias instead.
        /// </summary>
        Task<ApiResponse<Custom>> GetCustomAttributeAsync(int custom_number, string custom_alias, CancellationToken cancellation_token = default);
        Task<ApiResponse<Custom>> GetCustom2AttributeAsync(string parent_alias, string custom_alias, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Custom>>> SearchCustomAttributesAsync(int custom_number, CustomsQueryParams query_params, string parent_custom_alias = "", CancellationToken cancellation_token = default);
        /// <summary>
        /// Unlike SearchCustomAttributesAsync, this adds an optional parent_custom_number next to
        /// the parent alias, defaulting to null and empty.
        /// </summary>
        Task<ApiResponse<IList<Custom>>> SearchCustomAttributesDirectAsync(int custom_number, CustomsQueryParams query_params, int? parent_custom_number = null, string parent_custom_alias = "", CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Folder>>> GetDocumentFoldersAsync(string doc_id, CancellationToken cancellation_token = default);
        Task<ApiResponse<Folder>> GetFolderAsync(string folder_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Security reads and writes return SecurityResponse rather than an ApiResponse wrapper.
        /// </summary>
        Task<SecurityResponse> GetFolderSecurityAsync(string folder_id, CancellationToken cancellation_token = default);
        Task<ApiResponse<Tab>> GetTabAsync(string tab_id, CancellationToken cancellation_token = default);
        Task<SecurityResponse> GetTabSecurityAsync(string tab_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Returns an IApiCollection directly rather than a Task, and its paging follows
        /// pagination_options.
        /// </summary>
        IApiCollection<Folder> GetFolderSubfoldersAsync(string folder_id, PaginationOptions pagination_options, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<FolderPath>>> GetFolderPathAsync(string folder_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Children come back as IShortcut, so each entry carries only an id, an optional type and
        /// an optional name.
        /// </summary>
        Task<ApiResponse<IList<IShortcut>>> GetFolderChildrenAsync(string folder_id, FolderChildrenQueryParams search_params, CancellationToken cancellation_token = default);
        Task<ApiResponse<FolderOperations>> GetFolderOperationsAsync(string folder_id, CancellationToken cancellation_token = default);
        Task<ApiResponse<Workspace>> GetWorkspaceAsync(string workspace_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Paged like GetFolderSubfoldersAsync, but its items are IShortcut rather than Folder.
        /// </summary>
        IApiCollection<IShortcut> GetWorkspaceSubfoldersAsync(string workspace_id, PaginationOptions pagination_options, CancellationToken cancellation_token = default);
        Task<ApiResponse<WorkspaceOperations>> GetWorkspaceOperationsAsync(string workspace_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Returns a bare bool rather than an ApiResponse.
        /// </summary>
        Task<bool> IsWorkspaceAsync(string workspace_id, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Class>>> GetClassesAsync(CancellationToken cancellation_token = default);
        Task<ApiResponse<Class>> GetClassAsync(string alias_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// child_id is optional and defaults to an empty string.
        /// </summary>
        Task<ApiResponse<IList<Class>>> GetSubClassesAsync(string alias_id, string child_id = "", CancellationToken cancellation_token = default);
        Task<ApiResponse<User>> GetUserByIdAsync(string user_alias, CancellationToken cancellation_token = default);
        Task<ApiResponse<User>> GetMeAsync(CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Database>>> GetDatabasesAsyc(CancellationToken cancellation_token = default);
        Task<ApiResponse<Document>> GetDocumentAsync(string doc_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Returns the non-generic ApiResponse, so no Document is handed back.
        /// </summary>
        Task<ApiResponse> SetDocumentAsync(string doc_id, UploadDocument upload_document, CancellationToken cancellation_token = default);
        /// <summary>
        /// Takes both import settings and the file content, and files the result into the given
        /// folder id.
        /// </summary>
        Task<ApiResponse<Document>> SupervisedImportAsync(string folder_id, SupervisedImport upload_document, RestFile upload_file, CancellationToken cancellation_token = default);
        Task<SecurityResponse> GetDocumentSecurityAsync(string doc_id, CancellationToken cancellation_token = default);
        Task<SecurityResponse> SetDocumentSecurityAsync(string doc_id, SecurityRequest document_security, CancellationToken cancellation_token = default);
        /// <summary>
        /// Create, revise and replace share the UploadDocument and RestFile pair; create targets a
        /// folder id, the other two an existing document id.
        /// </summary>
        Task<ApiResponse<Document>> CreateDocumentAsync(string folder_id, UploadDocument upload_document, RestFile upload_file, CancellationToken cancellation_token = default);
        Task<ApiResponse<Document>> ReviseDocumentAsync(string doc_id, UploadDocument upload_document, RestFile upload_file, CancellationToken cancellation_token = default);
        Task<ApiResponse<Document>> ReplaceDocumentAsync(string doc_id, UploadDocument upload_document, RestFile upload_file, CancellationToken cancellation_token = default);
        /// <summary>
        /// Returns the content as a bare Stream rather than an ApiResponse.
        /// </summary>
        Task<Stream> DownloadDocumentAsync(string doc_id, CancellationToken cancellation_token = default);
        Task<ApiResponse<CheckoutResponse>> GetDocumentCheckoutAsync(string doc_id, CancellationToken cancellation_token = default);
        /// <summary>
        /// Delete reports only a bool, and rename returns the Document itself rather than a
        /// wrapper.
        /// </summary>
        Task<bool> DeleteDocumentAsync(string doc_id, CancellationToken cancellation_token = default);
        Task<Document> RenameDocumentAsync(string doc_id, string new_name, CancellationToken cancellation_token = default);
        /// <summary>
        /// Three overloads create a folder under a folder id, a Folder object or a Workspace
        /// object.
        /// </summary>
        Task<ApiResponse<Folder>> CreateFolderAsync(string folder_id, UploadFolder upload_folder, CancellationToken cancellation_token = default);
        Task<ApiResponse<Folder>> CreateFolderAsync(Folder parent_folder, UploadFolder upload_folder, CancellationToken cancellation_token = default);
        Task<ApiResponse<Folder>> CreateFolderAsync(Workspace parent_workspace, UploadFolder upload_folder, CancellationToken cancellation_token = default);
        /// <summary>
        /// Tabs can be created here only under a Workspace object.
        /// </summary>
        Task<ApiResponse<Tab>> CreateTabAsync(Workspace parent_workspace, TabCreateRequest upload_tab, CancellationToken cancellation_token = default);
        Task<bool> DeleteFolderAsync(string folder_id, CancellationToken cancellation_token = default);
        Task<Folder> RenameFolderAsync(string folder_id, string new_name, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<Custom>>> GetRecentClientsAsync(CancellationToken cancellation_token = default);
        /// <summary>
        /// user_id is optional and defaults to null in both this and GetMyMattersAsync.
        /// </summary>
        Task<ApiResponse<IList<Workspace>>> GetRecentMattersAsync(string user_id = null, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<IShortcut>>> GetMyMattersAsync(string user_id = null, CancellationToken cancellation_token = default);
        Task<ApiResponse<IList<IShortcut>>> GetFavouritesAsync(CancellationToken cancellation_token = default);
        /// <summary>
        /// Like GetCaptions, returns a read-only list.
        /// </summary>
        Task<ApiResponse<IReadOnlyList<DocumentType>>> GetDocumentTypesAsync(DocumentTypesQueryParams query_params, CancellationToken cancellation_token = default);
    }
}
