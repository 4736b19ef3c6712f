/*
 * Declares the Box operations as asynchronous calls whose Box.V2 model results come back wrapped
 * in ClientResult or ClientResult<T>. Items are addressed by id strings, and every operation
 * accepts an optional cancellation token that defaults to none.
 */
using Box.V2.Models;

namespace PriraTor.Connectors.Box.Library
{
    /// <summary>
    /// The Box operations the connector's actions and browse window call, as BoxClient implements them.
    /// </summary>
    public interface IBoxClient
    {
        /// <summary>
        /// This returns the non-generic ClientResult, so it reports an outcome with no value,
        /// unlike most members.
        /// </summary>
        Task<ClientResult> ConnectAsync();
        /// <summary>
        /// The only synchronous member; it is read directly, without awaiting.
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// The file id and folder id parameters default to null; what a null id selects is left to
        /// the implementation.
        /// </summary>
        Task<ClientResult<BoxFile>> GetFileAsync(string file_id = null, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<BoxFolder>> GetFolderAsync(string folder_id = null, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// The three searches share the same parameters and differ only in the element type of the
        /// returned list: BoxItem, BoxFolder or BoxFile.
        /// </summary>
        Task<ClientResult<IList<BoxItem>>> SearchAsync(string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<IList<BoxFolder>>> SearchFoldersAsync(string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<IList<BoxFile>>> SearchDocumentsAsync(string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<IList<BoxItem>>> GetFolderChildrenAsync(string folder_id = null, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// This fuller overload adds a nullable BoxFileRequest, a template name and a metadata
        /// dictionary, all optional except the request. The overload after it takes only the path
        /// and target folder.
        /// </summary>
        Task<ClientResult<BoxFile>> UploadFileAsync(string file_path, BoxFileRequest? upload_request, string? upload_folder_id = null, string? template_name = null, Dictionary<string, object>? metadata_values = null, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<BoxFile>> UploadFileAsync(string file_path, string? upload_folder_id = null, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<BoxFolder>> CreateFolderAsync(string name, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// Existence is reported as ClientResult&lt;bool&gt;. This overload takes an id string, and
        /// the next one takes an already fetched item, which may be null.
        /// </summary>
        Task<ClientResult<bool>> DirectoryExistsAsync(string directory_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<bool>> DirectoryExistsAsync(BoxItem? folder, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// On success it yields a string. delete_server_file must be given explicitly with every
        /// call.
        /// </summary>
        Task<ClientResult<string>> DownloadFileAsync(string file_id, string output_directory, bool delete_server_file, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// The bulk download takes a download wildcard string, a delete wildcard string, the output
        /// directory, the delete flag and file_count_limit, and yields a list of strings.
        /// </summary>
        Task<ClientResult<IList<string>>> DownloadFilesAsync(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult> DeleteFileAsync(string file_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult> DeleteFolderAsync(string folder_id, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// The rename methods take the new name first and the id second, the reverse of every other
        /// method's id-first order, so positional calls must follow that order.
        /// </summary>
        Task<ClientResult<BoxFile>> RenameFileAsync(string new_name, string file_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<BoxFolder>> RenameFolderAsync(string new_name, string folder_id, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// Templates come back as a List, whereas searches and children return IList.
        /// </summary>
        Task<ClientResult<List<BoxMetadataTemplate>>> GetEnterpriseMetadataTemplatesAsync(CancellationToken cancellation_token = default(CancellationToken));
        Task<ClientResult<BoxMetadataTemplate>> GetEnterpriseMetadataTemplateAsync(string key, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// The metadata values have the same string-to-object shape as the metadata_values
        /// parameter of the fuller upload overload.
        /// </summary>
        Task<ClientResult> AddFileMetadataAsync(string file_id, string template_name, Dictionary<string, object> metadata_values, CancellationToken cancellation_token = default(CancellationToken));
    }
}
