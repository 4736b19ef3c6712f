/*
 * Wraps the Dropbox SDK client so that every public operation returns a ClientResult instead of
 * throwing. Each operation passes its work as a lambda to ClientCall, which turns exceptions into
 * Cancel, Unauthorised or Error results. When a call comes back Unauthorised and the session
 * allows it, ClientCall invalidates the session once and runs the lambda a second time.
 * ConnectAsync has to run first: it builds the SDK client from the session token, and all other
 * operations use that stored client. Downloads and deletes first fetch the item's metadata and
 * refuse files the server modified in the last 30 seconds. DownloadFilesAsync lists a folder,
 * sorts its files into download and delete lists using wildcards, then downloads first and deletes
 * after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Dropbox.Api;
using Dropbox.Api.Files;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using FileMode = System.IO.FileMode;

namespace PriraTor.Connectors.Dropbox.Library;

public class DropboxClient : IDropboxClient
{
    private readonly ILogger _logger;
    private readonly ISession _session;
    /// <summary>
    /// Holds the SDK client, which stays null until ConnectAsync sets it, and IsConnected only
    /// checks for null. Operations use it with the null-forgiving operator. If one runs before
    /// connecting, the NullReferenceException is thrown inside the ClientCall lambda, logged as a
    /// warning and returned as an Error result.
    /// </summary>
    private global::Dropbox.Api.DropboxClient? _service;

    public bool IsConnected => _service != null;

    public DropboxClient(ILogger logger, ISession session)
    {
        _logger = logger;
        _session = session;
    }

    /// <summary>
    /// Maps an exception to a failed result. Cancellations, including TaskCanceledException, become
    /// Cancel. An AuthException or an HTTP 401 becomes Unauthorised, which is the only status
    /// ClientCall retries. Any other HttpException becomes Error without being logged. Everything
    /// else is logged as a warning and then becomes Error. The guarded 401 case must stay above the
    /// bare HttpException case, or 401s would be treated as plain errors.
    /// </summary>
    private ClientResult<TResult> ProcessException<TResult>(Exception ex)
    {
        switch (ex)
        {
            case OperationCanceledException cancelled:
                return ClientResult<TResult>.Cancel(cancelled.Message);
            case AuthException auth:
                return ClientResult<TResult>.Unauthorised(auth.Message);
            case HttpException http when http.StatusCode == 401:
                return ClientResult<TResult>.Unauthorised(http.Message);
            case HttpException:
                break;
            default:
                _logger.LogWarning(ex, "{exception_tostring}", ex.ToString());
                break;
        }

        return ClientResult<TResult>.Error(ex.Message);
    }

    /// <summary>
    /// Runs the lambda and converts any exception through ProcessException. Only an Unauthorised
    /// result on a session that can be invalidated leads to a retry. The retry path maps its own
    /// exceptions directly and never retries again, so one call makes at most two attempts.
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
    /// Invalidates the session, then runs the same lambda a second time. If the second attempt
    /// fails, even with another 401, its exception is mapped and returned as it is. If
    /// InvalidateAsync itself throws, nothing here catches it.
    /// </summary>
    private async Task<ClientResult<TResult>> InvalidateSessionAndRetryClientCallAsync<TResult>(ParamsAction<TResult> func)
    {
        _logger.LogInformation("Invalidating session and retrying request");
        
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
    /// Non-generic twin of the ClientCall above, for operations that return no value. It maps
    /// exceptions through ProcessException&lt;object&gt; and returns that typed result as a plain
    /// ClientResult.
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
    /// Gets the access token from the session and stores a new SDK client built from it. If
    /// fetching the token fails, the exception goes through ClientCall like any other operation. A
    /// failure here can itself cause a session invalidation and a second token fetch.
    /// </summary>
    public Task<ClientResult> ConnectAsync()
    {
        return ClientCall(async () =>
        {
            var access_token = await _session.GetAccessTokenAsync().ConfigureAwait(false);
            _service = new global::Dropbox.Api.DropboxClient(access_token);

            _logger.LogInformation("Attempting to connect to Dropbox");

            return _service != null ? ClientResult.Ok() : ClientResult.Error("Not connected");
        });
    }

    public Task<ClientResult<Metadata>> GetFileAsync(string? file_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // A null id means the root, which has no metadata to return, so this returns Error
            // without calling the service. CreateFolderAsync relies on this Error for a root
            // parent and lets it through with its own null check.
            if (file_id == null)
            {
                return ClientResult<Metadata>.Error("Getting metadata on the root is not supported");
            }
            
            // The token is checked only here, before the request. It is not passed to the SDK
            // call, so a request that has started is not cancelled by it.
            cancellation_token.ThrowIfCancellationRequested();
            
            var obj = await _service!.Files.GetMetadataAsync(file_id!).ConfigureAwait(false);
            
            return ClientResult<Metadata>.Ok(obj);
        });
    }

    public Task<ClientResult<IList<Metadata>>> SearchAsync(string search_term, string? parent_folder_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            if (parent_folder_id is null)
            {
                _logger.LogInformation($"Searching Dropbox root for documents and folders with names matching '{search_term}'");
            }
            else
            {
                _logger.LogInformation($"Searching Dropbox folder '{parent_folder_id}' for documents and folders with names matching '{search_term}'");
            }

            cancellation_token.ThrowIfCancellationRequested();
            
            // An empty path tells the search to cover the whole account, so a null parent means
            // the root. Matches come back as metadata of any kind: files, folders or others.
            var results = await _service!.Files.SearchAsync(new SearchArg(parent_folder_id ?? "", search_term)).ConfigureAwait(false);

            return ClientResult<IList<Metadata>>.Ok((from results_match in results.Matches
                                                     select results_match.Metadata).ToList());
        });
    }
    
    public Task<ClientResult<IList<FolderMetadata>>> SearchFoldersAsync(string search_term, string? parent_folder_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            if (parent_folder_id is null)
            {
                _logger.LogInformation($"Searching Dropbox root for folders with names matching '{search_term}'");
            }
            else
            {
                _logger.LogInformation($"Searching Dropbox folder '{parent_folder_id}' for folders with names matching '{search_term}'");
            }
            
            cancellation_token.ThrowIfCancellationRequested();
            
            var results = await _service!.Files.SearchAsync(new SearchArg(parent_folder_id ?? "", search_term)).ConfigureAwait(false);
            
            // Keeps only folder matches. IsFolder was checked on each item first, so the cast to
            // FolderMetadata cannot fail.
            return ClientResult<IList<FolderMetadata>>.Ok((from results_match in results.Matches
                                                     where results_match.Metadata.IsFolder
                                                     select (FolderMetadata)results_match.Metadata).ToList());
        });
    }
    
    public Task<ClientResult<IList<FileMetadata>>> SearchDocumentsAsync(string search_term, string? parent_folder_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            if (parent_folder_id is null)
            {
                _logger.LogInformation($"Searching Dropbox root for documents with names matching '{search_term}'");
            }
            else
            {
                _logger.LogInformation($"Searching Dropbox folder '{parent_folder_id}' for documents with names matching '{search_term}'");
            }
            
            cancellation_token.ThrowIfCancellationRequested();
            
            var results = await _service!.Files.SearchAsync(new SearchArg(parent_folder_id ?? "", search_term)).ConfigureAwait(false);
            
            // Keeps only file matches. IsFile guards the cast the same way as in
            // SearchFoldersAsync.
            return ClientResult<IList<FileMetadata>>.Ok((from results_match in results.Matches
                                                     where results_match.Metadata.IsFile
                                                     select (FileMetadata)results_match.Metadata).ToList());
        });
    }
    
    public Task<ClientResult<IList<Metadata>>> GetFolderChildrenAsync(string? folder_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            _logger.LogInformation("Querying Dropbox files and directories");
            
            cancellation_token.ThrowIfCancellationRequested();
            
            // A null folder id becomes the empty path, which is the root. Only the entries in this
            // single response are returned, and no continuation request is made.
            var response = await _service!.Files.ListFolderAsync(folder_id ?? "").ConfigureAwait(false);

            return ClientResult<IList<Metadata>>.Ok(response.Entries);
        });
    }

    /// <summary>
    /// Uploads a local file into a folder. It proceeds when the folder's metadata is a folder, or
    /// when upload_folder_id is null, which means the root. A null id concatenates as empty, so the
    /// target becomes "/name.ext". For a lookup that fails, DirectoryExistsAsync returns a failed
    /// result, and its Value is what gets tested here.
    /// </summary>
    public Task<ClientResult<FileMetadata>> UploadFileAsync(string file_path, Metadata? file, string? upload_folder_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            if ((await DirectoryExistsAsync(upload_folder_id, cancellation_token).ConfigureAwait(false)).Value || upload_folder_id is null)
            {
                _logger.LogInformation("Attempting to upload document to folder " + upload_folder_id);

                var filename_without_extension = Path.GetFileNameWithoutExtension(file_path);
                var extension = Path.GetExtension(file_path);
                var mime_type = MimeTypeMapper.Instance.QueryMimeType(extension);
                
                var service_valid = false;
                FileMetadata? meta_result = null;
                using (var stream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                {
                    cancellation_token.ThrowIfCancellationRequested();
                    
                    // The target is the folder value, "/", the file name and its extension. For
                    // example, "C:\in\report.pdf" with folder "/docs" becomes "/docs/report.pdf".
                    // Overwrite mode replaces any file already at that path instead of renaming
                    // the upload. The file stream is disposed once the upload completes.
                    meta_result = await _service!.Files.UploadAsync(upload_folder_id + "/" + filename_without_extension + extension, WriteMode.Overwrite.Instance, false, null, false, null, stream).ConfigureAwait(false);
                    file = meta_result;
                    service_valid = true;
                }

                if (service_valid)
                {
                    _logger.LogInformation("Upload file completed");

                    return ClientResult<FileMetadata>.Ok(meta_result);
                }

                _logger.LogWarning("Upload file failed");

                return ClientResult<FileMetadata>.Error("Upload file failed");
            }

            _logger.LogWarning("Upload folder id (" + upload_folder_id + ") is not valid");

            return ClientResult<FileMetadata>.Error("Upload folder id (" + upload_folder_id + ") is not valid");
        });
    }

    /// <summary>
    /// Convenience overload that supplies no existing metadata.
    /// </summary>
    public Task<ClientResult<FileMetadata>> UploadFileAsync(string file_path, string? upload_folder_id = null, CancellationToken cancellation_token = default)
    {
        return UploadFileAsync(file_path, null, upload_folder_id, cancellation_token);
    }

    /// <summary>
    /// Creates a folder named name under a parent given by id, or at the root when the parent is
    /// null. The parent is first fetched and confirmed to be a folder. The new path is the parent's
    /// lowercase path, "/", and the name. For example, a parent "/docs" and name "Reports" give
    /// "/docs/Reports". A null parent gives "/Reports". Autorename is off.
    /// </summary>
    public Task<ClientResult<FolderMetadata>> CreateFolderAsync(string name, string? parent_folder_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var parent_folder_result = await GetFileAsync(parent_folder_id).ConfigureAwait(false);
            if (parent_folder_result.Success || parent_folder_id is null)
            {
                if ((await DirectoryExistsAsync(parent_folder_result.Value!, cancellation_token).ConfigureAwait(false)).Value || parent_folder_id is null)
                {
                    // The cast holds because DirectoryExistsAsync just confirmed the metadata is a
                    // folder. For a root parent the value is null, and PathLower then contributes
                    // nothing to the path.
                    var parent_folder = (FolderMetadata?)parent_folder_result.Value;
                    _logger.LogInformation("Attempting to create folder in folder " + (parent_folder?.Id ?? "Root"));

                    cancellation_token.ThrowIfCancellationRequested();
                    
                    var meta_result = await _service!.Files.CreateFolderV2Async(new CreateFolderArg(parent_folder?.PathLower + "/" + name, false)).ConfigureAwait(false);
                    
                    if (meta_result != null)
                    {
                        _logger.LogInformation("Create folder completed");

                        return ClientResult<FolderMetadata>.Ok(meta_result.Metadata);
                    }

                    _logger.LogWarning("Create folder failed");
                    
                    return ClientResult<FolderMetadata>.Error("Create folder failed");
                }

                _logger.LogWarning("Parent folder id (" + parent_folder_id + ") is not valid");
                
                return ClientResult<FolderMetadata>.Error("Parent folder id (" + parent_folder_id + ") is not valid");
            }

            // A cancelled lookup is not logged as a missing folder. Either way, the lookup's
            // failure is passed on, re-typed to the folder result.
            if (parent_folder_result.Cancelled == false)
            {
                _logger.LogWarning("Parent folder is not found");
            }

            return parent_folder_result.AsType<FolderMetadata>();
        });
    }

    /// <summary>
    /// Fetches the item's metadata by id and applies the recent-change test below to it.
    /// </summary>
    private async Task<bool> FileIsInUse(string file_id)
    {
        var metadata = await _service!.Files.GetMetadataAsync(file_id).ConfigureAwait(false);

        return FileIsInUse(metadata);
    }
    
    /// <summary>
    /// Only files can count as in use. Folders and other metadata kinds always give false.
    /// </summary>
    private bool FileIsInUse(Metadata file)
    {
        return file is FileMetadata file_info && FileIsInUse(file_info);
    }
    
    /// <summary>
    /// A file counts as in use when the server changed it within the last 30 seconds. For example,
    /// a file modified 10 seconds ago is newer than "now minus 30 s" and gives true. One modified
    /// 45 seconds ago gives false.
    /// </summary>
    private bool FileIsInUse(FileMetadata file)
    {
        const int maximum_last_changed_in_seconds = 30;
        
        return file.ServerModified > DateTime.Now.AddSeconds(-maximum_last_changed_in_seconds);
    }
    
    /// <summary>
    /// Looks up metadata by id or path, with null meaning the empty root path, and then applies the
    /// folder test. If the item does not exist, the lookup throws inside ClientCall and the result
    /// is Error rather than Ok(false).
    /// </summary>
    public Task<ClientResult<bool>> DirectoryExistsAsync(string directory_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            cancellation_token.ThrowIfCancellationRequested();
            
            var folder = await _service!.Files.GetMetadataAsync(directory_id ?? "").ConfigureAwait(false);

            return await DirectoryExistsAsync(folder, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Local check only, with no request to the server. Null metadata gives Ok(false).
    /// </summary>
    public Task<ClientResult<bool>> DirectoryExistsAsync(Metadata? folder, CancellationToken cancellation_token = default)
    {
        return ClientCall(() =>
        {
            if (folder is not null)
            {
                return Task.FromResult(ClientResult<bool>.Ok(IsDirectory(folder)));
            }
            
            return Task.FromResult(ClientResult<bool>.Ok(false));
        });
    }

    /// <summary>
    /// Static so that the LINQ filter in GetDownloadFilenames can use it. Null metadata counts as
    /// not a directory.
    /// </summary>
    public static bool IsDirectory(Metadata? folder)
    {
        return folder?.IsFolder ?? false;
    }
    
    /// <summary>
    /// Downloads one file into output_directory and returns the local path. Optionally, it then
    /// deletes the server copy.
    /// </summary>
    public Task<ClientResult<string>> DownloadFileAsync(string file_id, string output_directory, bool delete_server_file, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            cancellation_token.ThrowIfCancellationRequested();
            
            var metadata = await _service!.Files.GetMetadataAsync(file_id).ConfigureAwait(false);

            // The extension is taken from the server name before the name is sanitised. That way
            // it can be put back if sanitising strips it. For example, "report.pdf" whose
            // sanitised name has no extension gets ".pdf" appended again.
            var extension = Path.GetExtension(metadata.Name)?.TrimStart('.') ?? "";
            
            var invalid_characters = new InvalidCharacters(_logger);

            var filename = invalid_characters.RemoveFromFilename(metadata.Name);
            
            if (string.IsNullOrEmpty(Path.GetExtension(filename)) && !string.IsNullOrEmpty(extension))
            {
                filename += $".{extension}";
            }
            
            var output_file_path = Path.Combine(output_directory, filename);
            
            // A local name clash is resolved by asking UniqueFilePathGenerator for a versioned
            // path, so the existing local file is not overwritten.
            if(File.Exists(output_file_path))
            {
                var output_path_generator =  new UniqueFilePathGenerator(_logger);
                
                var new_output_file_path = output_path_generator.GenerateVersionedFilePath(output_file_path, 0);

                _logger.LogInformation($"Downloading Dropbox file {file_id} to {new_output_file_path} as a local file already exists with the same name");

                output_file_path = new_output_file_path;
            }

            // Files changed on the server within the last 30 seconds are not downloaded, and the
            // result is an Error naming the file.
            if (FileIsInUse(metadata) == false)
            {
                _logger.LogInformation("Downloading Dropbox file " + file_id + " binrary data, size = " + ByteFormatter.FormatValue((int)((FileMetadata)metadata).Size, ByteFormats.Auto, "#,##0", "#,##0.0"));

                var service_valid = false;
                using (var download_task = _service.Files.DownloadAsync(new DownloadArg(metadata.PathLower)))
                {
                    var result = download_task.Result;

                    // CreateNew throws if a file appears at the path after the existence check
                    // above. ClientCall turns that IOException into an Error result.
                    using (var stream = new FileStream(output_file_path, FileMode.CreateNew))
                    {
                        using (var response_stream = result.GetContentAsStreamAsync().Result)
                        {
                            response_stream.CopyTo(stream);
                            service_valid = true;
                        }
                    }
                }

                if (service_valid)
                {
                    // Deletion happens only after a complete download. If the server delete fails,
                    // the local copy is removed and the delete failure is returned, so the caller
                    // gets no path for a file that still exists on the server. A cancelled delete
                    // skips the warning.
                    if (delete_server_file)
                    {
                        _logger.LogInformation("Deleting Dropbox file - " + file_id);

                        var delete_error = await DeleteObjectAsync(file_id, cancellation_token).ConfigureAwait(false);

                        if (!delete_error.Success)
                        {
                            _logger.LogInformation("Removing local copy of file " + output_file_path);

                            var safe_file_deleter = new LoggedSafeFileDeleter(_logger);
                            
                            safe_file_deleter.Delete(output_file_path);
                            if (!delete_error.Cancelled)
                            {
                                _logger.LogWarning("Failed to delete Dropbox file " + file_id);
                            }

                            return delete_error.AsType<string>();
                        }
                    }

                    return ClientResult<string>.Ok(output_file_path);
                }

                _logger.LogWarning("Downloading of Dropbox file " + file_id + " has failed");

                return ClientResult<string>.Error("Downloading of Dropbox file " + file_id + " has failed");
            }

            _logger.LogInformation("Not downloading Dropbox file " + file_id + ", it appears to have changed recently");

            return ClientResult<string>.Error("Not downloading Dropbox file " + file_id + ", it appears to have changed recently");
        });
    }
    
    /// <summary>
    /// Sorts the folder's files into download and delete lists, then downloads each one, passing
    /// delete_server_file through. Then it deletes each file on the delete list. It stops at the
    /// first failed download or delete and returns that failure. Files already downloaded or
    /// deleted by then stay as they are.
    /// </summary>
    public Task<ClientResult<IList<string>>> DownloadFilesAsync(string folder_id, string download_matching_wildcards, string? delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit,
                                                                 CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // The lister reports only true or false, with the exception logged inside it, so
            // callers get this generic error.
            if (GetDownloadFilenames(folder_id, download_matching_wildcards, delete_matching_wildcards, file_count_limit, out var download_file_ids, out var delete_file_ids) == false)
            {
                return ClientResult<IList<string>>.Error("Unable to get filenames from Dropbox directory");
            }

            var output_file_paths = new List<string>();
            foreach (var download_file_id in download_file_ids)
            {
                cancellation_token.ThrowIfCancellationRequested();
                
                var result = await DownloadFileAsync(download_file_id, output_directory, delete_server_file, cancellation_token).ConfigureAwait(false);
                
                if (!result.Success)
                {
                    return result.AsType<IList<string>>();
                }
                
                output_file_paths.Add(result.Value!);
            }

            foreach (var delete_file_id in delete_file_ids)
            {
                cancellation_token.ThrowIfCancellationRequested();

                var result = await DeleteObjectAsync(delete_file_id, cancellation_token).ConfigureAwait(false);
                
                if (!result.Success)
                {
                    return result.AsType<IList<string>>();
                }
            }
            
            return ClientResult<IList<string>>.Ok(output_file_paths);
        });
    }
    
    /// <summary>
    /// Fills the two id lists from a single folder listing and returns false if any exception
    /// occurs. Both lists start empty so the out parameters are set on every path. An empty
    /// download wildcard means "*.*".
    /// </summary>
    private bool GetDownloadFilenames(string folder_id, string download_matching_wildcards, string? delete_matching_wildcards, int file_count_limit, out List<string> files_to_download, out List<string> files_to_delete)
    {
        files_to_download = new List<string>();
        files_to_delete = new List<string>();
        
        try
        {
            if (string.IsNullOrEmpty(download_matching_wildcards))
            {
                download_matching_wildcards = "*.*";
            }

            // Splits on "|" and its variants and escapes each wildcard into a regex. For example,
            // "*.pdf|*.txt" becomes ".*\.pdf" and ".*\.txt".
            var include_patterns = from wildcard in download_matching_wildcards.Split(new[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries) select wildcard.Replace(".", "\\.").Replace("*", ".*"); // Converts from DOS file wildcard to RegEx wildcard

            var exclude_patterns = from wildcard in delete_matching_wildcards!.Split(new[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries) select wildcard.Replace(".", "\\.").Replace("*", ".*"); // Converts from DOS file wildcard to RegEx wildcard

            var all_patterns = include_patterns.Concat(exclude_patterns);

            // Anchors one regex that matches both include and delete patterns. For example, it
            // gives "^(.*\.pdf|.*\.txt|.*\.tmp)$", which prefilters the listing to names either
            // list could use.
            var join_filenames = "^(" + string.Join("|", all_patterns) + ")$";

            var file_regex = new Regex(join_filenames);

            var files = from file in _service!.Files.ListFolderAsync(folder_id).Result.Entries where DropboxClient.IsDirectory(file) == false where file_regex.IsMatch(file.Name) select file;
            
            // A limit of zero or less means no limit. The limit is applied to matching entries
            // before the in-use and wildcard checks below, so fewer ids than the limit can come
            // back.
            var count = file_count_limit <= 0 ? files.Count() : file_count_limit;
            
            foreach (FileMetadata file in files.Take(count))
            {
                // Skips folders and files changed on the server within the last 30 seconds. The
                // directory check here is local and makes no request.
                if ((DirectoryExistsAsync(file!).Result.Value == false) && (FileIsInUse(file!) == false))
                {
                    var invalid_characters = new InvalidCharacters(_logger);
                    
                    var filename = invalid_characters.RemoveFromFilename(file.Name);
                    var extension = Path.GetExtension(file.Name).TrimStart('.');
                    
                    // Puts the original extension back when sanitising removed it, the same as in
                    // DownloadFileAsync, so the wildcards see the real extension.
                    if (string.IsNullOrEmpty(Path.GetExtension(filename)))
                    {
                        filename += $".{extension}";
                    }

                    // The download wildcards are tested first. A name that matches both lists is
                    // therefore downloaded, not deleted.
                    if (new Wildcard(download_matching_wildcards).MatchesFilename(filename, true))
                    {
                        _logger.LogDebug($"Adding Dropbox file (name: {file.Name}, id: {file.Id}) to download filenames");
                        
                        files_to_download.Add(file.Id);
                    }
                    else if (new Wildcard(delete_matching_wildcards).MatchesFilename(filename, true))
                    {
                        _logger.LogDebug($"Adding Dropbox file (name: {file.Name}, id: {file.Id}) to delete filenames");
                        
                        files_to_delete.Add(file.Id);
                    }
                    else
                    {
                        _logger.LogDebug($"Not downloading or deleting Dropbox file (name: {file.Name}, id: {file.Id})");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "{exception_tostring}", ex.ToString());

            return false; // Error
        }

        return true;
    }
    
    /// <summary>
    /// Deletes a file or folder by id after fetching its metadata. It refuses files changed on the
    /// server within the last 30 seconds. The result is Ok only when the delete response carries
    /// metadata.
    /// </summary>
    public Task<ClientResult> DeleteObjectAsync(string file_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            cancellation_token.ThrowIfCancellationRequested();
            
            var metadata = await _service!.Files.GetMetadataAsync(file_id).ConfigureAwait(false);

            if (FileIsInUse(metadata) == false)
            {
                _logger.LogInformation("Deleting Dropbox file " + file_id);

                var meta_result = await _service.Files.DeleteV2Async(new DeleteArg(file_id)).ConfigureAwait(false);

                return meta_result.Metadata != null ? ClientResult.Ok() : ClientResult.Error("Deletion unsuccessful");
            }

            _logger.LogInformation("Not deleting Dropbox file " + file_id + ", it appears to have changed recently");

            return ClientResult.Error("Not deleting Dropbox file " + file_id + ", it appears to have changed recently");
        });
    }
    
    public Task<ClientResult<Metadata>> RenameObjectAsync(string new_name, string object_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            cancellation_token.ThrowIfCancellationRequested();
            
            var metadata = await _service!.Files.GetMetadataAsync(object_id).ConfigureAwait(false);

            // Drops the last path segment to get the parent path. For example, "/docs/old.txt"
            // splits into "", "docs" and "old.txt", joins back as "/docs", and the target becomes
            // "/docs/new.txt". A root item "/a.txt" leaves only "", which gives "/new.txt".
            var splat = metadata.PathLower.Split('/');
            var parent_path = string.Join("/", splat.Reverse().Skip(1).Reverse());
            
            var result = await _service.Files.MoveV2Async(metadata.PathLower, parent_path + '/' + new_name).ConfigureAwait(false);

            _logger.LogDebug($"Renaming object of id {object_id}, with name {result.Metadata.Name} to {new_name}");

            if (result != null)
            {
                _logger.LogInformation("Rename object completed");

                return ClientResult<Metadata>.Ok(result.Metadata);
            }
            
            _logger.LogWarning("Rename object failed");
            
            return ClientResult<Metadata>.Error("Rename object failed");
        });
    }

    /// <summary>
    /// Returns the account that owns the current access token. The value-taking ClientResult.Ok
    /// factory produces the typed result.
    /// </summary>
    public Task<ClientResult<global::Dropbox.Api.Users.FullAccount>> GetCurrentAccountAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
                          {
                              cancellation_token.ThrowIfCancellationRequested();
                              
                              return ClientResult.Ok(await _service!.Users.GetCurrentAccountAsync().ConfigureAwait(false));
                          });
    }
}
