/*
 * Declares the Dropbox operations callers use: connecting, fetching, searching and listing
 * metadata, uploading, creating folders, checking folder existence, downloading, deleting,
 * renaming and reading the signed-in account. Every method returns a Task of ClientResult, generic
 * where a value comes back. Every method except ConnectAsync also takes an optional
 * CancellationToken. Objects are addressed by string ids, and most folder arguments default to
 * null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Dropbox.Api;
using Dropbox.Api.Files;
using Dropbox.Api.Users;

namespace PriraTor.Connectors.Dropbox.Library {
	public interface IDropboxClient {
		bool IsConnected { get; }

		Task<ClientResult> ConnectAsync();

		Task<ClientResult<Metadata>> GetFileAsync (string file_id = null, CancellationToken cancellation_token = default);

		Task<ClientResult<IList<Metadata>>> SearchAsync (string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default);

		/// <summary>
		/// SearchFoldersAsync and SearchDocumentsAsync narrow their results to the SDK's
		/// FolderMetadata and FileMetadata subtypes of Metadata.
		/// </summary>
		Task<ClientResult<IList<FolderMetadata>>> SearchFoldersAsync (string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default);

		Task<ClientResult<IList<FileMetadata>>> SearchDocumentsAsync (string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default);

		Task<ClientResult<IList<Metadata>>> GetFolderChildrenAsync (string folder_id = null, CancellationToken cancellation_token = default);

		Task<ClientResult<FileMetadata>> UploadFileAsync (string file_path, Metadata file, string upload_folder_id = null, CancellationToken cancellation_token = default);
		/// <summary>
		/// This overload omits the Metadata argument that the overload above takes.
		/// </summary>
		Task<ClientResult<FileMetadata>> UploadFileAsync (string file_path, string upload_folder_id = null, CancellationToken cancellation_token = default);

		Task<ClientResult<FolderMetadata>> CreateFolderAsync (string name, string parent_folder_id = null, CancellationToken cancellation_token = default);

		Task<ClientResult<bool>> DirectoryExistsAsync (string directory_id, CancellationToken cancellation_token = default);
		Task<ClientResult<bool>> DirectoryExistsAsync (Metadata folder, CancellationToken cancellation_token = default);

		Task<ClientResult<string>> DownloadFileAsync (string file_id, string output_directory, bool delete_server_file, CancellationToken cancellation_token = default);

		/// <summary>
		/// Takes separate wildcard strings for downloading and for deleting, plus a file count
		/// limit, and returns a list of strings.
		/// </summary>
		Task<ClientResult<IList<string>>> DownloadFilesAsync (string folder_id, string download_matching_wildcards, string delete_matching_wildcards,
		                                                      string output_directory, bool delete_server_file,
		                                                      int file_count_limit, CancellationToken cancellation_token = default);

		Task<ClientResult> DeleteObjectAsync (string file_id, CancellationToken cancellation_token = default);

		/// <summary>
		/// new_name comes before object_id, and both are strings, so swapped arguments still
		/// compile.
		/// </summary>
		Task<ClientResult<Metadata>> RenameObjectAsync (string new_name, string object_id, CancellationToken cancellation_token = default);

		Task<ClientResult<FullAccount>> GetCurrentAccountAsync (CancellationToken cancellation_token = default);
	}
}
