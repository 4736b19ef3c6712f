/*
 * Wraps the Box SDK client so each folder, file, search, upload, download, delete, rename and
 * metadata operation returns a ClientResult value instead of throwing. ConnectAsync must run
 * first: it builds the SDK client from the injected session, and the other methods read the
 * _service field it sets. Nearly every public method passes its work through ClientCall, which
 * maps exceptions to Cancel, Unauthorised or Error results. On an unauthorised failure it
 * invalidates the session once and repeats the work. SDK calls are raced against the caller's
 * cancellation token by CancellationWrapper, so a cancelled token ends the wait with an
 * OperationCanceledException.
 */
using Box.V2;
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Exceptions;
using Box.V2.Models;
using Box.V2.Models.Request;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Box.Library
{
    /// <summary>
    /// Holds the SDK client created by ConnectAsync. Public operations can call one another, such
    /// as upload checking a folder or download deleting the server copy, and each of those nested
    /// calls has its own ClientCall retry.
    /// </summary>
    public class BoxClient : IBoxClient
    {
        /// <summary>
        /// Receives progress messages and the warnings written for unexpected exceptions.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Supplies authentication to ConnectAsync and is invalidated by the retry path when Box
        /// rejects a call as unauthorised and CanBeInvalidated is true.
        /// </summary>
        private readonly ISession _session;
        /// <summary>
        /// Null until ConnectAsync runs. Any operation called before then dereferences null, and
        /// ClientCall turns the resulting exception into an Error result.
        /// </summary>
        private global::Box.V2.BoxClient _service;

        /// <summary>
        /// Field names passed to Box listing and search requests so that returned items carry only
        /// these properties.
        /// </summary>
        private static readonly string[] DEFAULT_FIELDS = new string[] { "type", "id", "name", "size" };

        public BoxClient(ILogger logger, ISession session)
        {
            _logger = logger;
            _session = session;
        }

        /// <summary>
        /// Classifies an exception as a result status. Any OperationCanceledException, including
        /// the TaskCanceledException raised by CancellationWrapper, becomes Cancel; a
        /// session-invalidated exception or an API 401 becomes Unauthorised. Other API errors fall
        /// out of the switch without a log entry, and only non-API exceptions reach the warning in
        /// the default case; both end as Error with the exception message.
        /// </summary>
        private ClientResult<TResult> ProcessException<TResult>(Exception ex)
        {
            switch (ex)
            {
                case OperationCanceledException cancelled_ex:
                    return ClientResult<TResult>.Cancel(cancelled_ex.Message);
                case BoxSessionInvalidatedException session_ex:
                    return ClientResult<TResult>.Unauthorised(session_ex.Message);
                case BoxAPIException api_ex:
                    if (api_ex.StatusCode == HttpStatusCode.Unauthorized)
                        return ClientResult<TResult>.Unauthorised(api_ex.Message);
                    break;
                default:
                    _logger.LogWarning(ex, ex.ToString());
                    break;
            }

            return ClientResult<TResult>.Error(ex.Message);
        }

        /// <summary>
        /// Runs the delegate and, on failure, maps the exception. When the mapped status is
        /// Unauthorised and the session allows invalidation, it hands over to the retry path, which
        /// runs the delegate one more time. For example, an expired token gives a 401
        /// BoxAPIException, the session is invalidated, and the second attempt's result or mapped
        /// failure is returned.
        /// </summary>
        private async Task<ClientResult<TResult>> ClientCall<TResult>(ParamsAction<TResult> func)
        {
            try
            {
                return await func().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var result = ProcessException<TResult>(ex);

                if (result.Status == ResultStatus.Unauthorised && _session.CanBeInvalidated)
                {
                    return await InvalidateSessionAndRetryClientCallAsync(func).ConfigureAwait(false);
                }

                return result;
            }
        }

        /// <summary>
        /// Makes the single retry: a second failure is only mapped by ProcessException, even if it
        /// is Unauthorised again, so the delegate runs at most twice.
        /// </summary>
        private async Task<ClientResult<TResult>> InvalidateSessionAndRetryClientCallAsync<TResult>(ParamsAction<TResult> func)
        {
            _logger.LogInformation("Invalidating session and retrying request");

            // The session is invalidated before the delegate reruns, so the second attempt sees
            // whatever state InvalidateAsync leaves in the session.
            await _session.InvalidateAsync().ConfigureAwait(false);
            
            try
            {
                return await func().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return ProcessException<TResult>(ex);
            }
        }

        /// <summary>
        /// Same flow as the generic ClientCall for operations that return no value; the exception
        /// is mapped through ProcessException&lt;object&gt; so that its status can be checked.
        /// </summary>
        private async Task<ClientResult> ClientCall(ParamsAction func)
        {
            try
            {
                return await func().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var result = ProcessException<object>(ex);

                if (result.Status == ResultStatus.Unauthorised && _session.CanBeInvalidated)
                {
                    return await InvalidateSessionAndRetryClientCallAsync(func).ConfigureAwait(false);
                }

                return result;
            }
        }

        /// <summary>
        /// Non-generic twin of the retry path: one invalidation, one rerun, and any second failure
        /// is only mapped.
        /// </summary>
        private async Task<ClientResult> InvalidateSessionAndRetryClientCallAsync(ParamsAction func)
        {
            _logger.LogInformation("Invalidating session and retrying request");

            await _session.InvalidateAsync().ConfigureAwait(false);

            try
            {
                return await func().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return ProcessException<object>(ex);
            }
        }

        /// <summary>
        /// Creates the SDK client inside ClientCall, so an authorisation failure while the session
        /// is created gets the same invalidate-and-retry handling as any other operation.
        /// </summary>
        public Task<ClientResult> ConnectAsync()
        {
            return ClientCall(async () =>
            {
                // The config is built with null for all three constructor arguments;
                // authentication comes entirely from the session object that AuthRepository
                // creates.
                var config = new BoxConfig(null, null, null);
                var auth = await AuthRepository.CreateSessionAsync(_session).ConfigureAwait(false);
                this._service = new global::Box.V2.BoxClient(config, auth);

                _logger.LogInformation("Attempting to connect to Box");

                return (this._service != null) ? ClientResult.Ok() : ClientResult.Error("Not connected");
            });
        }

        /// <summary>
        /// Reports only whether ConnectAsync has assigned a client object; it makes no request to
        /// Box.
        /// </summary>
        public bool IsConnected => (_service != null);

        /// <summary>
        /// Passes file_id to the SDK unchanged; unlike the folder methods, a null id is not
        /// replaced with the root id.
        /// </summary>
        public Task<ClientResult<BoxFile>> GetFileAsync(string file_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                return ClientResult<BoxFile>.Ok(await CancellationWrapper(this._service.FilesManager.GetInformationAsync(file_id), cancellation_token).ConfigureAwait(false));
            });
        }

        /// <summary>
        /// A null folder_id is replaced by BoxConstants.ROOT_ID, so calling this without an id
        /// returns the root folder.
        /// </summary>
        public Task<ClientResult<BoxFolder>> GetFolderAsync(string folder_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                return ClientResult<BoxFolder>.Ok(await CancellationWrapper(this._service.FoldersManager.GetInformationAsync(folder_id ?? BoxConstants.ROOT_ID), cancellation_token).ConfigureAwait(false));
            });
        }

        /// <summary>
        /// Searches items of any type by name. A null parent means no folder restriction is sent.
        /// </summary>
        public Task<ClientResult<IList<BoxItem>>> SearchAsync(string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                if (parent_folder_id == null)
                    _logger.LogInformation("Searching Box root for documents and folders with names matching '" + search_term + "'");
                else
                    _logger.LogInformation($"Searching Box folder '{parent_folder_id}' for documents and folders with names matching '{search_term}'");
                // The ancestor list stays empty when no parent is given, and the query below then
                // passes null rather than an empty list, so Box applies no folder filter.
                IEnumerable<string> ancestor_folder_ids = new List<string>();
                if (parent_folder_id != null)
                    ancestor_folder_ids = ancestor_folder_ids.Append(parent_folder_id);
                // Returns only the Entries of the search response.
                return ClientResult<IList<BoxItem>>.Ok((await CancellationWrapper(this._service.SearchManager.QueryAsync(query: search_term, ancestorFolderIds: ancestor_folder_ids.Any() ? ancestor_folder_ids : null), cancellation_token).ConfigureAwait(false)).Entries);
            });
        }

        /// <summary>
        /// Same search with type "folder"; every entry is cast to BoxFolder, so a result of another
        /// type would make the cast throw and ClientCall would report Error.
        /// </summary>
        public Task<ClientResult<IList<BoxFolder>>> SearchFoldersAsync(string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                if (parent_folder_id == null)
                    _logger.LogInformation("Searching Box root for folders with names matching '" + search_term + "'");
                else
                    _logger.LogInformation($"Searching Box folder '{parent_folder_id}' for folders with names matching '{search_term}'");

                IEnumerable<string> ancestor_folder_ids = new List<string>();
                if (parent_folder_id != null)
                    ancestor_folder_ids = ancestor_folder_ids.Append(parent_folder_id);

                // Cast<BoxFolder>().ToList() materialises the list inside the try of ClientCall,
                // so a bad cast is caught there.
                return ClientResult<IList<BoxFolder>>.Ok((await CancellationWrapper(this._service.SearchManager.QueryAsync(query: search_term, ancestorFolderIds: ancestor_folder_ids.Any() ? ancestor_folder_ids : null, type: "folder"), cancellation_token).ConfigureAwait(false)).Entries.Cast<BoxFolder>().ToList());
            });
        }

        /// <summary>
        /// File-only search that also asks for DEFAULT_FIELDS, so the BoxFile entries carry just
        /// type, id, name and size.
        /// </summary>
        public Task<ClientResult<IList<BoxFile>>> SearchDocumentsAsync(string search_term, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                if (parent_folder_id == null)
                    _logger.LogInformation("Searching Box root for documents with names matching '" + search_term + "'");
                else
                    _logger.LogInformation($"Searching Box folder '{parent_folder_id}' for documents with names matching '{search_term}'");

                IEnumerable<string> ancestor_folder_ids = new List<string>();
                if (parent_folder_id != null)
                    ancestor_folder_ids = ancestor_folder_ids.Append(parent_folder_id);

                // Entries are cast to BoxFile; type "file" restricts the query to files.
                return ClientResult<IList<BoxFile>>.Ok((await CancellationWrapper(this._service.SearchManager.QueryAsync(query: search_term, ancestorFolderIds: ancestor_folder_ids.Any() ? ancestor_folder_ids : null, type: "file", fields: DEFAULT_FIELDS), cancellation_token).ConfigureAwait(false)).Entries.Cast<BoxFile>().ToList());
            });
        }

        /// <summary>
        /// Lists a folder's direct children, with a null id meaning the root.
        /// </summary>
        public Task<ClientResult<IList<BoxItem>>> GetFolderChildrenAsync(string folder_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                _logger.LogInformation("Querying Box files and directories");
                // Arguments are folder id, page size 100, offset 0, DEFAULT_FIELDS and
                // auto-pagination on, so the SDK follows pages and Entries holds every child, not
                // just the first 100.
                return ClientResult<IList<BoxItem>>.Ok((await CancellationWrapper(this._service.FoldersManager.GetFolderItemsAsync(folder_id ?? BoxConstants.ROOT_ID, 100, 0, DEFAULT_FIELDS, true), cancellation_token).ConfigureAwait(false)).Entries);
            });
        }

        /// <summary>
        /// Uploads a local file and optionally applies an enterprise metadata template. The target
        /// folder comes from upload_folder_id, or from the request's Parent when a request is
        /// supplied and already has one.
        /// </summary>
        public Task<ClientResult<BoxFile>> UploadFileAsync(string file_path, BoxFileRequest? upload_request, string? upload_folder_id = null, string? template_name = null, Dictionary<string, object>? metadata_values = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            // The requested name is captured before the delegate runs. The delegate overwrites
            // request.Name, so if ClientCall reruns it after a session invalidation, the extension
            // is appended to the original name again rather than doubled; "Q1" stays "Q1.pdf" on
            // the retry and does not become "Q1.pdf.pdf".
            var requested_name = upload_request?.Name;
            return ClientCall(async () =>
            {
                // With no folder id the existence check fails or reports false, but the null test
                // below lets the upload go ahead to the root folder anyway.
                var folder_result = await DirectoryExistsAsync(upload_folder_id, cancellation_token).ConfigureAwait(false);
                if (folder_result.Value || upload_folder_id == null)
                {
                    _logger.LogInformation("Attempting to upload document to folder " + (upload_folder_id ?? "Root"));

                    // The name and extension come from the local path: "C:\in\report.pdf" gives
                    // "report" and ".pdf", and the extension selects the MIME type.
                    var filename = Path.GetFileNameWithoutExtension(file_path);
                    var extension = Path.GetExtension(file_path);
                    var content_type = MimeTypeMapper.Instance.QueryMimeType(extension);

                    // With no request supplied, the file keeps its local name and goes into the
                    // given folder or the root.
                    var request = upload_request;
                    if (request == null)
                        request = new BoxFileRequest()
                        {
                            Name = filename + extension,
                            Parent = new BoxRequestEntity() { Id = upload_folder_id ?? BoxConstants.ROOT_ID }
                        };
                    else
                    {
                        // A caller's request keeps its base name but always takes the local file's
                        // extension; the caller's request object is changed in place.
                        request.Name = requested_name + extension;
                        request.Parent = request.Parent ?? new BoxRequestEntity() { Id = upload_folder_id ?? BoxConstants.ROOT_ID };
                    }

                    // is_complete is set only after UploadAsync returns without throwing; an
                    // exception leaves the using block and is handled by ClientCall instead.
                    bool is_complete = false;
                    BoxFile? result = null;
                    // The local file is opened read-only and closed once the upload call returns.
                    using (FileStream stream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                    {
                        result = await CancellationWrapper(this._service.FilesManager.UploadAsync(request, (Stream)stream), cancellation_token).ConfigureAwait(false);
                        is_complete = true;
                    }

                    if (is_complete)
                    {
                        _logger.LogInformation("Upload file completed");
                        // Metadata is applied only when both a template name and values are given.
                        // If that step fails, its failure is returned even though the file is
                        // already uploaded.
                        if (template_name != null && metadata_values != null)
                        {
                            var metadata_result = await AddFileMetadataAsync(result.Id, template_name, metadata_values, cancellation_token).ConfigureAwait(false);
                            return metadata_result.Success ? ClientResult<BoxFile>.Ok(result) : metadata_result.AsType<BoxFile>();
                        }
                        else
                            return ClientResult<BoxFile>.Ok(result);
                    }
                    else
                    {
                        _logger.LogWarning("Upload file failed");
                        return ClientResult<BoxFile>.Error("Upload file failed");
                    }
                }
                else
                {
                    _logger.LogWarning("Upload folder id (" + upload_folder_id + ") is not valid");
                    return ClientResult<BoxFile>.Error("Upload folder id (" + upload_folder_id + ") is not valid");
                }
            });
        }

        /// <summary>
        /// Shorthand overload with no request object and no metadata; it passes neither the request
        /// nor this method's cancellation token on.
        /// </summary>
        public Task<ClientResult<BoxFile>> UploadFileAsync(string file_path, string? upload_folder_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return UploadFileAsync(file_path, null, upload_folder_id);
        }

        /// <summary>
        /// Creates a folder under a parent, with a null parent meaning the root.
        /// </summary>
        public Task<ClientResult<BoxFolder>> CreateFolderAsync(string name, string parent_folder_id = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                // With a null id GetFolderAsync fetches the root, so the checks below also run for
                // the root case.
                var parent_folder_result = await GetFolderAsync(parent_folder_id, cancellation_token).ConfigureAwait(false);

                if (parent_folder_result.Success || parent_folder_id == null)
                {
                    // Uses the BoxItem overload, which only tests whether the fetched item is a
                    // BoxFolder; with a failed lookup the item is null and the answer is false.
                    var dir_exists_result = await DirectoryExistsAsync(parent_folder_result.Value, cancellation_token).ConfigureAwait(false);

                    // A null parent id bypasses both checks, so the create request is sent to the
                    // root even if the root lookup failed.
                    if (dir_exists_result.Value || parent_folder_id == null)
                    {
                        _logger.LogInformation("Attempting to create folder in folder " + (parent_folder_result.Value?.Id ?? "Root"));

                        var request = new BoxFolderRequest()
                        {
                            Name = name,
                            Parent = new BoxRequestEntity() { Id = parent_folder_id ?? BoxConstants.ROOT_ID }
                        };

                        // The SDK call creates the folder; a null result is reported as a failed
                        // creation.
                        var result = await CancellationWrapper(this._service.FoldersManager.CreateAsync(request), cancellation_token).ConfigureAwait(false);
                        
                        if (result != null)
                        {
                            _logger.LogInformation("Create folder completed");

                            return ClientResult<BoxFolder>.Ok(result);
                        }
                        else
                        {
                            _logger.LogWarning("Create folder failed");

                            return ClientResult<BoxFolder>.Error("Create folder failed");
                        }
                    }
                    else
                    {
                        if (!dir_exists_result.Cancelled)
                            _logger.LogWarning("Parent folder id (" + parent_folder_id + ") is not valid");
                        // A cancelled check is returned as is without the warning, so callers see
                        // Cancel rather than Error.
                        return dir_exists_result.AsType<BoxFolder>();
                    }
                }
                else
                {
                    if (!parent_folder_result.Cancelled)
                        _logger.LogWarning("Parent folder is not found");
                    return parent_folder_result.AsType<BoxFolder>();
                }
            });
        }

        /// <summary>
        /// Fetches file information and applies the recent-change test to it.
        /// </summary>
        private async Task<bool> FileIsInUse(string file_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            var file = await CancellationWrapper(this._service.FilesManager.GetInformationAsync(file_id), cancellation_token).ConfigureAwait(false);
            return FileIsInUse(file);
        }

        private bool FileIsInUse(BoxItem file)
        {
            if (file is BoxFile)
                return FileIsInUse((BoxFile)file);
            return false;
        }

        /// <summary>
        /// A file counts as in use when its content changed within the last 30 seconds; for
        /// example, content modified at 10:00:00 is in use at 10:00:20 and no longer in use at
        /// 10:00:31.
        /// </summary>
        private bool FileIsInUse(BoxFile file)
        {
            return file.ContentModifiedAt > DateTimeOffset.Now.AddSeconds(-30);
        }

        /// <summary>
        /// Fetches the item by id and reports whether it is a folder. A lookup failure, such as an
        /// unknown id, comes back as a failed result whose Value is the default false.
        /// </summary>
        public Task<ClientResult<bool>> DirectoryExistsAsync(string directory_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                var folder = await CancellationWrapper(this._service.FoldersManager.GetInformationAsync(directory_id), cancellation_token).ConfigureAwait(false);
                
                return await DirectoryExistsAsync(folder, cancellation_token).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Needs no request: a null item gives false, and otherwise the answer is whether the item
        /// is a BoxFolder.
        /// </summary>
        public Task<ClientResult<bool>> DirectoryExistsAsync(BoxItem? folder, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(() =>
            {
                if (folder != null)
                    return Task.FromResult(ClientResult<bool>.Ok(IsDirectory(folder)));
                return Task.FromResult(ClientResult<bool>.Ok(false));
            });
        }

        /// <summary>
        /// True only for BoxFolder instances, so files and any other BoxItem kind give false.
        /// </summary>
        public static bool IsDirectory(BoxItem item)
        {
            return (item is BoxFolder);
        }

        /// <summary>
        /// Downloads one file into output_directory and returns the local path; it can also delete
        /// the Box copy afterwards.
        /// </summary>
        public Task<ClientResult<string>> DownloadFileAsync(string file_id, string output_directory, bool delete_server_file, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                var file = await CancellationWrapper(this._service.FilesManager.GetInformationAsync(file_id), cancellation_token).ConfigureAwait(false);

                // The original extension is kept without its dot so it can be added back after the
                // name is sanitised.
                var original_extension = Path.GetExtension(file.Name)?.TrimStart('.') ?? "";
                var file_name = new InvalidCharacters(_logger).RemoveFromFilename(file.Name);

                // Check if there was an extension to this filename, if not, then restore it
                if (String.IsNullOrEmpty(Path.GetExtension(file_name)))
                {
                    if (!string.IsNullOrEmpty(original_extension))
                        file_name = file_name + "." + original_extension;
                }

                // The local path joins the output directory and the sanitised name.
                var output_file_path = Path.Combine(output_directory, file_name);

                // An existing local file is never overwritten; UniqueFilePathGenerator supplies a
                // different path instead.
                if (File.Exists(output_file_path))
                {
                    output_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(output_file_path);

                    _logger.LogInformation($"Downloading Box file {file_id} to {output_file_path} as a local file already exists with the same name");
                }

                // The recent-change test runs after the path is chosen but before any local file
                // is created, so a refused download leaves nothing on disk.
                if (FileIsInUse(file))
                {
                    _logger.LogInformation("Not downloading Box file " + file_id + ", it appears to have changed recently");
                    return ClientResult<string>.Error("Not downloading Box file " + file_id + ", it appears to have changed recently");
                }
                _logger.LogInformation("Downloading Box file " + file_id + " binrary data, size = " + PriraTor.Connectors.Shared.Core.Environment.ByteFormatter.FormatValue((int)file.Size, ByteFormats.Auto));
                // CreateNew fails if a file appeared at the path since the existence check, and
                // FileShare.None keeps other handles off the file while it is written. The rights
                // are the Windows access flags given to the new handle.
                using (FileStream file_stream = FileSystemAclExtensions.Create(new FileInfo(output_file_path), FileMode.CreateNew, FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions, FileShare.None, 4096, FileOptions.None, null))
                {
                    // keep_file stays false on every path except full success, including an
                    // exception or a failed server delete.
                    bool keep_file = false;

                    try
                    {
                        using (Stream http_stream = await CancellationWrapper(this._service.FilesManager.DownloadAsync(file.Id), cancellation_token).ConfigureAwait(false))
                        {
                            // The response is copied in 81920-byte buffers; the copy itself also
                            // observes the cancellation token.
                            await http_stream.CopyToAsync(file_stream, 81920, cancellation_token).ConfigureAwait(false);
                        }
                        // The Box copy is deleted only after the whole stream has been written
                        // locally; DeleteFileAsync applies its own recent-change test.
                        if (delete_server_file)
                        {
                            _logger.LogInformation("Deleting Box file - " + file_id);
                            var delete_result = await DeleteFileAsync(file_id, cancellation_token).ConfigureAwait(false);
                            if (!delete_result.Success)
                            {
                                if (!delete_result.Cancelled)
                                    _logger.LogWarning("Failed to delete Box file " + file_id);
                                // Returning here leaves keep_file false, so the downloaded local
                                // copy is discarded when the server delete fails or is cancelled.
                                return delete_result.AsType<string>();
                            }
                        }

                        keep_file = true;

                        return ClientResult<string>.Ok(output_file_path);
                    }
                    finally
                    {
                        // For any outcome other than success, the open stream is handed to
                        // StreamHelper so the local file is deleted when the stream closes, as the
                        // log line states.
                        if (!keep_file)
                        {
                            _logger.LogInformation("Deleting file '{FilePath}' on stream close", output_file_path);
                            new StreamHelper(_logger).SetStreamToBeDeletedOnClose(file_stream);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Downloads every file in a folder whose name matches the download wildcards, then deletes
        /// from Box the files that matched only the delete wildcards.
        /// </summary>
        public Task<ClientResult<IList<string>>> DownloadFilesAsync(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                List<string> files_to_delete = null;

                // The listing runs synchronously. An authorisation failure there propagates to
                // ClientCall's retry path; any other failure only yields this generic error.
                if (!GetDownloadFilenames(folder_id, download_matching_wildcards, delete_matching_wildcards, file_count_limit, out List<string> files_to_download, out files_to_delete))
                    return ClientResult<IList<string>>.Error("Unable to get filenames from Box directory");

                // Collects local paths in download order; on an early failure the paths already
                // collected are not returned, although those files remain on disk.
                List<string> output_file_paths = new List<string>();

                // Download the files to download
                foreach (var file_id in files_to_download)
                {
                    // Each file goes through DownloadFileAsync with the same delete flag, and the
                    // first failure stops the loop and becomes the overall result.
                    var result = await DownloadFileAsync(file_id, output_directory, delete_server_file, cancellation_token).ConfigureAwait(false);
                    if (!result.Success)
                        return result.AsType<IList<string>>();
                    else
                        output_file_paths.Add(result.Value);
                }

                // Delete the files to delete
                foreach (var file_id in files_to_delete)
                {
                    // Deletion starts only after every download has succeeded, and the first
                    // failed delete stops the loop.
                    var result = await DeleteFileAsync(file_id, cancellation_token).ConfigureAwait(false);
                    if (!result.Success)
                        return result.AsType<IList<string>>();
                }

                return ClientResult<IList<string>>.Ok(output_file_paths);
            });
        }

        /// <summary>
        /// Lists the folder and sorts matching file ids into two output lists. It returns false for
        /// any failure except an authorisation failure, which is rethrown for ClientCall to handle.
        /// </summary>
        private bool GetDownloadFilenames(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, int file_count_limit, out List<string> files_to_download, out List<string> files_to_delete)
        {
            files_to_download = new List<string>();
            files_to_delete = new List<string>();
            try
            {
                // Get Box file list
                if (String.IsNullOrEmpty(download_matching_wildcards))
                    download_matching_wildcards = "*.*";
                // Each wildcard becomes a regex fragment: dots are escaped and "*" becomes ".*".
                // For example "*.pdf|*.txt" gives ".*\.pdf" and ".*\.txt", and the default "*.*"
                // gives ".*\..*", which matches only names containing a dot.
                var download_filter_regex_parts = download_matching_wildcards.Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Replace(".", "\\.").Replace("*", ".*"));
                var delete_filter_regex_parts = delete_matching_wildcards.Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Replace(".", "\\.").Replace("*", ".*"));
                var filter_regex_array = download_filter_regex_parts.Concat(delete_filter_regex_parts);
                // Download and delete patterns are joined into one anchored alternation, so the
                // listing keeps a file that matches either set; for example "*.pdf" and "*.tmp"
                // give "^(.*\.pdf|.*\.tmp)$".
                var filter_regex_command = "^(" + String.Join("|", filter_regex_array) + ")$";

                // Take all files that match the expression
                var file_regex = new Regex(filter_regex_command);
                // All pages are listed, 100 entries at a time, and the call blocks the calling
                // thread.
                var filenames = _service.FoldersManager.GetFolderItemsAsync(folder_id ?? BoxConstants.ROOT_ID, 100, 0, autoPaginate: true).GetAwaiter().GetResult().Entries
                     .Where(x => !IsDirectory(x))
                    .Where(x => file_regex.IsMatch(x.Name));

                // A limit of zero or less means no limit. The limit counts matching files before
                // the in-use test, so fewer ids than the limit can come back.
                var request_limit = (file_count_limit <= 0) ? filenames.Count() : file_count_limit;

                // Entries are cast to BoxFile as they are enumerated, since folders were filtered
                // out above.
                foreach (BoxFile file in filenames.Take(request_limit))
                {
                    // Blocks on the folder check. Files changed within the last 30 seconds are
                    // skipped and are neither downloaded nor deleted.
                    if (!DirectoryExistsAsync(file).Result.Value && !FileIsInUse(file))
                    {
                        // Ensure the file has a valid extension
                        var file_name = new InvalidCharacters(_logger).RemoveFromFilename(file.Name);
                        // The extension is taken from the Box name and added back only when
                        // sanitising left the name without one.
                        var file_extension = Path.GetExtension(file.Name).TrimStart('.');
                        if (string.IsNullOrEmpty(Path.GetExtension(file_name)))
                            file_name = file_name + "." + file_extension;

                        //  Add the filename to the list of filenames to download
                        if (new Wildcard(download_matching_wildcards).MatchesFilename(file_name, true))
                        {
                            _logger.LogDebug($"Adding Box file (name: {file.Name}, id: {file.Id}) to download filenames");
                            files_to_download.Add(file.Id);
                        }
                        // Add the filename to the list of filenames to delete
                        else if (new Wildcard(delete_matching_wildcards).MatchesFilename(file_name, true))
                        {
                            _logger.LogDebug($"Adding Box file (name: {file.Name}, id: {file.Id}) to delete filenames");
                            files_to_delete.Add(file.Id);
                        }
                        // This should never happen
                        else
                            _logger.LogDebug($"Not downloading or deleting Box file (name: {file.Name}, id: {file.Id})");
                    }
                }
            }
            catch (Exception ex) when (!(ex is BoxSessionInvalidatedException) && !(ex is BoxAPIException api_ex && api_ex.StatusCode == HttpStatusCode.Unauthorized))
            {
                _logger.LogWarning(ex, ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes a Box file unless its content changed in the last 30 seconds, in which case an
        /// Error result is returned and nothing is deleted.
        /// </summary>
        public Task<ClientResult> DeleteFileAsync(string file_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                var file = await CancellationWrapper(this._service.FilesManager.GetInformationAsync(file_id), cancellation_token).ConfigureAwait(false);
                // The file is fetched first, so an unknown id fails at the lookup and the in-use
                // test uses current information.
                if (!FileIsInUse(file))
                {
                    _logger.LogInformation("Deleting Box file " + file_id);
                    // The SDK returns a boolean, and false becomes the "Deletion unsuccessful"
                    // error.
                    return await CancellationWrapper(this._service.FilesManager.DeleteAsync(file.Id), cancellation_token).ConfigureAwait(false) ? ClientResult.Ok() : ClientResult.Error("Deletion unsuccessful");
                }
                else
                {
                    _logger.LogInformation("Not deleting Box file " + file_id + ", it appears to have changed recently");
                    return ClientResult.Error("Not deleting Box file " + file_id + ", it appears to have changed recently");
                }
            });
        }

        /// <summary>
        /// Deletes a folder with recursive set, so its contents are removed with it; the preceding
        /// lookup makes an unknown id fail before any delete is attempted.
        /// </summary>
        public Task<ClientResult> DeleteFolderAsync(string folder_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                var folder = await CancellationWrapper(this._service.FoldersManager.GetInformationAsync(folder_id), cancellation_token).ConfigureAwait(false);

                _logger.LogInformation("Deleting Box folder " + folder_id);
                return await CancellationWrapper(this._service.FoldersManager.DeleteAsync(folder.Id, recursive: true), cancellation_token).ConfigureAwait(false) ? ClientResult.Ok() : ClientResult.Error("Deletion unsuccessful");
            });
        }

        /// <summary>
        /// Renames a file by sending an update request that has only the id and new name set, and
        /// returns the updated file.
        /// </summary>
        public Task<ClientResult<BoxFile>> RenameFileAsync(string new_name, string file_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                var request = new BoxFileRequest { Id = file_id, Name = new_name };

                var result = await CancellationWrapper(this._service.FilesManager.UpdateInformationAsync(request), cancellation_token).ConfigureAwait(false);

                _logger.LogDebug($"Renaming object of id {file_id}, with name {result.Name} to {new_name}");

                if (result != null)
                {
                    _logger.LogInformation("Rename object completed");

                    return ClientResult<BoxFile>.Ok(result);
                }
                else
                {
                    _logger.LogWarning("Rename object failed");

                    return ClientResult<BoxFile>.Error("Rename object failed");
                }
            });
        }

        /// <summary>
        /// Folder counterpart of RenameFileAsync, using a folder update request.
        /// </summary>
        public Task<ClientResult<BoxFolder>> RenameFolderAsync(string new_name, string folder_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                var request = new BoxFolderRequest { Id = folder_id, Name = new_name };

                var result = await CancellationWrapper(this._service.FoldersManager.UpdateInformationAsync(request), cancellation_token).ConfigureAwait(false);

                _logger.LogDebug($"Renaming object of id {folder_id}, with name {result.Name} to {new_name}");

                if (result != null)
                {
                    _logger.LogInformation("Rename object completed");

                    return ClientResult<BoxFolder>.Ok(result);
                }
                else
                {
                    _logger.LogWarning("Rename object failed");

                    return ClientResult<BoxFolder>.Error("Rename object failed");
                }
            });
        }

        /// <summary>
        /// Lists the metadata templates in the "enterprise" scope.
        /// </summary>
        public Task<ClientResult<List<BoxMetadataTemplate>>> GetEnterpriseMetadataTemplatesAsync(CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                return ClientResult<List<BoxMetadataTemplate>>.Ok((await CancellationWrapper(this._service.MetadataManager.GetEnterpriseMetadataAsync("enterprise"), cancellation_token).ConfigureAwait(false)).Entries);
            });
        }

        /// <summary>
        /// Fetches one template by key from the "enterprise" scope.
        /// </summary>
        public Task<ClientResult<BoxMetadataTemplate>> GetEnterpriseMetadataTemplateAsync(string key, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                return ClientResult<BoxMetadataTemplate>.Ok(await CancellationWrapper(this._service.MetadataManager.GetMetadataTemplate("enterprise", key), cancellation_token).ConfigureAwait(false));
            });
        }

        /// <summary>
        /// Attaches an instance of the named enterprise template to the file. The created metadata
        /// is not returned, only success or a mapped failure.
        /// </summary>
        public Task<ClientResult> AddFileMetadataAsync(string file_id, string template_name, Dictionary<string, object> metadata_values, CancellationToken cancellation_token = default(CancellationToken))
        {
            return ClientCall(async () =>
            {
                var metadata = await CancellationWrapper(this._service.MetadataManager.CreateFileMetadataAsync(file_id, metadata_values, "enterprise", template_name), cancellation_token).ConfigureAwait(false);
                return ClientResult.Ok();
            });
        }

        /// <summary>
        /// Waits for the task or for cancellation, whichever comes first. The Box request itself is
        /// not aborted; only this wait ends.
        /// </summary>
        protected static async Task CancellationWrapper(Task task, CancellationToken cancellation_token)
        {
            // An infinite delay finishes only when the token is cancelled, and awaiting it then
            // throws TaskCanceledException, which ProcessException maps to Cancel.
            var cancel_task = Task.Delay(Timeout.Infinite, cancellation_token);
            // WhenAny returns the first task to finish, and awaiting that task again rethrows its
            // exception or cancellation.
            await (await Task.WhenAny(task, cancel_task)).ConfigureAwait(false);
        }

        /// <summary>
        /// Generic form, returning the task's result unless the token fires first.
        /// </summary>
        protected static async Task<TResult> CancellationWrapper<TResult>(Task<TResult> task, CancellationToken cancellation_token)
        {
            var task_completion_source = new TaskCompletionSource<TResult>();
            // Register runs the callback at once if the token is already cancelled, so a cancelled
            // token ends the wait straight away.
            cancellation_token.Register(() => { task_completion_source.TrySetCanceled(); });
            // When the cancellation source wins, awaiting its cancelled task throws
            // TaskCanceledException; otherwise the SDK task's result or exception comes through.
            return await (await Task.WhenAny(task, task_completion_source.Task)).ConfigureAwait(false);
        }
    }
}
