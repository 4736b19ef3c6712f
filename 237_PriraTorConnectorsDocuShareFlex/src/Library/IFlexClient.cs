/*
 * Declares the asynchronous DocuShare Flex client contract: connecting, reading classes and
 * properties, browsing folders, searching, uploading, downloading, and deleting or renaming
 * objects. Every operation returns a FlexClientResult, with a typed value where data comes back,
 * and most of them accept an optional CancellationToken. The three delegates describe deferred
 * operations that produce such results. The append and prepend members take an IDocumentCombiner
 * to merge the uploaded file with an existing document. Their New forms also take a target folder
 * and metadata, while the Replace forms take an optional comment instead.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.Sdk;

namespace PriraTor.Connectors.DocuShare.Flex.Library;

/// <summary>
/// A parameterless factory that starts an operation and yields an untyped result when awaited.
/// </summary>
public delegate Task<FlexClientResult> ParamsAction();

public delegate Task<FlexClientResult<T>> ParamsAction<T>();

/// <summary>
/// Takes a file path and a download path and yields an untyped result.
/// </summary>
public delegate Task<FlexClientResult> ParamsActionAmend<T>(string file_path, string download_path);

public interface IFlexClient
{
	bool IsConnected { get; }

	Task<FlexClientResult> ConnectAsync();

	Task<FlexClientResult<string>> CreateFolderAsync(string parent_handle, string title, CancellationToken cancellation_token = default);

	void Disconnect();

	Task<FlexClientResult<string>> DownloadFileAsync( string file_id, string output_directory, bool delete_server_file = false, CancellationToken cancellation_token = default );

	/// <summary>
	/// Uses separate wildcard strings for the files to download and the files to delete, plus a
	/// count limit; none of these have defaults, so every caller must supply them.
	/// </summary>
	Task<FlexClientResult<IList<string>>> DownloadFilesAsync(
        string folder_id, string download_matching_wildcards, string delete_matching_wildcards,
        string output_directory, bool delete_server_file, int file_count_limit, CancellationToken cancellation_token = default );
		
	string[] FormatPropertyItems(List<TypeMenuItemsItem> prop_items);

	Task<FlexClientResult<Classes>> GetClasses( string class_id = null, CancellationToken cancellation_token = default );

	Task<FlexClientResult<List<Mixin>>> GetClassPropertiesAsync( string class_name, CancellationToken cancellation_token = default ) ;

	Task<FlexClientResult<List<FoundObject>>> GetFolderChildrenAsync( string folder_handle, bool browsing_files = true, CancellationToken cancellation_token = default );
	
	Task<FlexClientResult<List<string>>> GetDocumentClassesAsync(CancellationToken cancellation_token = default);

	Task<FlexClientResult<List<string>>> GetMenuPropertiesFromSchemaAsync(CancellationToken cancellation_token = default);
		
	Task<FlexClientResult<RootFolder>> GetRootInfoAsync(CancellationToken cancellation_token = default);

	/// <summary>
	/// The type argument must derive from FoundObject; RoutingOutputDocument passes Document to
	/// find the folder holding a parent document.
	/// </summary>
	Task<FlexClientResult<T>> GetObjectInfoAsync<T>( string handle, CancellationToken cancellation_token = default ) where T : FoundObject;

	Task<FlexClientResult<List<TypeMenuItemsItem>>> GetPropertyMenuItemsAsync( string class_name, string property_name, CancellationToken cancellation_token = default );

	Task<FlexClientResult<List<Version>>> GetVersionsAsync( string file_id, CancellationToken cancellation_token = default );

	/// <summary>
	/// Searches beneath containing_folder, an empty string by default, and returns at most max_results results,
	/// 200 by default.
	/// </summary>
	Task<FlexClientResult<List<Folder>>> SearchFoldersAsync(List<SearchParameter> search_params, string containing_folder = "", int max_results = 200, CancellationToken cancellation_token = default );

	/// <summary>
	/// Uses the same defaults as SearchFoldersAsync, but returns documents.
	/// </summary>
	Task<FlexClientResult<List<Document>>> SearchDocumentsAsync(List<SearchParameter> search_params, string containing_folder = "", int max_results = 200, CancellationToken cancellation_token = default );
		
	/// <summary>
	/// Same defaults as the typed searches, but the parameters are named root and max_items.
	/// </summary>
	Task<FlexClientResult<List<FoundObject>>> SearchForFoldersOrDocumentsAsync(List<SearchParameter> search_params, string root = "", int max_items = 200, CancellationToken cancellation_token = default );

	Task<FlexClientResult<List<User>>> SearchUsersAsync( List<SearchParameter> search_params, int max_results = 200, CancellationToken cancellation_token = default );

	/// <summary>
	/// The optional Document supplies metadata; the CreateNew output path passes only the file path
	/// and folder.
	/// </summary>
	Task<FlexClientResult<string>> UploadFileAsync( string file_path, string upload_folder_id, Document file = null, CancellationToken cancellation_token = default );

	/// <summary>
	/// Combines the file at file_path with the document at file_handle and stores the result as a
	/// new document in folder_handle.
	/// </summary>
	Task<FlexClientResult<string>> AppendNewFileAsync(IDocumentCombiner document_combiner, string file_handle, string file_path, string folder_handle, Document new_metadata, CancellationToken cancellation_token = default);

	Task<FlexClientResult<string>> AppendReplaceFileAsync(IDocumentCombiner document_combiner, string file_handle, string file_path, string comment = null, CancellationToken cancellation_token = default);

	Task<FlexClientResult<string>> PrependNewFileAsync(IDocumentCombiner document_combiner, string file_handle, string file_path, string folder_handle, Document new_metadata, CancellationToken cancellation_token = default);

	Task<FlexClientResult<string>> PrependReplaceFileAsync(IDocumentCombiner document_combiner, string file_handle, string file_path, string comment = null, CancellationToken cancellation_token = default);
	/// <summary>
	/// The only replace member without a combiner, so it swaps in the file's content unmerged.
	/// </summary>
	Task<FlexClientResult<string>> ReplaceFileAsync(string file_handle, string file_path, string comment = null, CancellationToken cancellation_token = default);

	Task<FlexClientResult> DeleteObjectAsync(string object_id, CancellationToken cancellation_token = default);
	
	/// <summary>
	/// Both parameters are strings, so swapping new_name and object_id would still compile.
	/// </summary>
	Task<FlexClientResult> RenameObjectAsync(string new_name, string object_id, CancellationToken cancellation_token = default);
}
