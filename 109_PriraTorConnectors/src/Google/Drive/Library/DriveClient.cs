/*
 * Wraps the Google Drive v3 API so a connector can list, search, upload, create folders, download,
 * delete and rename items, and get a ClientResult back instead of an exception. ConnectAsync must
 * run first, because every request is built on the DriveService it stores. Each public operation
 * runs its body through ClientCall, which turns exceptions into Cancel, Unauthorised or Error
 * results. On Unauthorised it invalidates the shared session and retries once. Downloads and
 * deletes skip files modified in the last 30 seconds. For batch work, GetDownloadFilenames sorts a
 * folder's files into download and delete lists, and DownloadFilesAsync then processes those lists
 * in that order.
 */
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Http;
using Google.Apis.Services;
using Google.Apis.Upload;
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using Constants = PriraTor.Connectors.Google.Drive.Library.Constants;

namespace PriraTor.Connectors.Google.Drive.Library;

public class DriveClient
{
  /// <summary>
  /// Receives warnings for unexpected exceptions and information messages for each operation.
  /// </summary>
  private readonly ILogger _logger;
  /// <summary>
  /// Shared with UserCredential in ConnectAsync, and invalidated by the retry path when the server
  /// answers 401.
  /// </summary>
  private readonly ISession _session;
  private UserCredential _credential;
  /// <summary>
  /// Null until ConnectAsync runs. Every request method dereferences it, so calling them before
  /// connecting fails inside ClientCall and comes back as an Error result.
  /// </summary>
  private DriveService _service;

  public bool IsConnected => _service != null;
  /// <summary>
  /// Field masks sent as request.Fields, so the server returns only these properties. Code that
  /// reads other properties of the returned objects, such as size or modifiedTime, needs a mask
  /// that includes them. DOCUMENT_FIELDS is the mask that adds size and properties.
  /// </summary>
  static readonly string DRIVE_FIELDS = "id, name, kind";
  static readonly string FOLDER_FIELDS = "id, name, kind, shared, mimeType, modifiedTime, owners, parents, driveId";
  static readonly string DOCUMENT_FIELDS = "id, name, kind, shared, mimeType, modifiedTime, owners, size, parents, properties, driveId";

  public DriveClient(ILogger logger, ISession session)
  {
    _logger = logger;
    _session = session;
  }

  private static string EscapeQueryValue(string value)
  {
    // Escapes for a single-quoted Drive query literal. Backslashes are doubled first so that the
    // backslashes added before quotes are not doubled again: O'Brien becomes O\'Brien, and a\b
    // becomes a\\b. Null stays null.
    return value?.Replace("\\", "\\\\").Replace("'", "\\'");
  }

  private ClientResult<TResult> ProcessException<TResult>(Exception ex)
  {
    // Maps an exception to a result status. Cancellation becomes Cancel. A DriveClientException
    // with 401 becomes Unauthorised. Any other DriveClientException becomes a plain Error without
    // a log entry. Any other exception type is logged as a warning first and then returned as
    // Error.
    if (ex is OperationCanceledException oce)
      return ClientResult<TResult>.Cancel(oce.Message);
    if (ex is DriveClientException dce)
    {
      if (dce.StatusCode == HttpStatusCode.Unauthorized)
        return ClientResult<TResult>.Unauthorised(dce.Message);
    }
    else
      _logger.LogWarning(ex, ex.ToString());

    return ClientResult<TResult>.Error(ex.Message);
  }

  private async Task<ClientResult<TResult>> ClientCall<TResult>(ParamsAction<TResult> func)
  {
    try
    {
      // The delegate is awaited inside the try, so exceptions thrown while building or running the
      // request all reach the catch below.
      return await func().ConfigureAwait(false);
    }
    catch (Exception ex)
    {
      var res = ProcessException<TResult>(ex);
      // Only an Unauthorised result triggers the retry, and only when the session says it can be
      // invalidated. Every other failure is returned as mapped.
      if (res.Status == ResultStatus.Unauthorised && _session.CanBeInvalidated)
        return await InvalidateSessionAndRetryClientCallAsync(func).ConfigureAwait(false);
      else
        return res;
    }
  }

  /// <summary>
  /// Second and last attempt. Failures here are mapped but never retried again, so a persistent 401
  /// ends as an Unauthorised result instead of looping.
  /// </summary>
  private async Task<ClientResult<TResult>> InvalidateSessionAndRetryClientCallAsync<TResult>(ParamsAction<TResult> func)
  {
    _logger.LogInformation("Invalidating session and retrying request");
    // The session is invalidated before the delegate runs again. The delegate builds its request
    // from scratch, using the same _service and credential.
    await _session.InvalidateAsync().ConfigureAwait(false);
    try
    {
      return await func.Invoke().ConfigureAwait(false);
    }
    catch (Exception ex)
    {
      return ProcessException<TResult>(ex);
    }
  }

  /// <summary>
  /// Non-generic twin of ClientCall for operations that return no value. It maps exceptions through
  /// ProcessException&lt;object&gt; and follows the same single-retry rule on 401.
  /// </summary>
  private async Task<ClientResult> ClientCall(ParamsAction func)
  {
    try
    {
      return await func().ConfigureAwait(false);
    }
    catch (Exception ex)
    {
      var res = ProcessException<object>(ex);
      if (res.Status == ResultStatus.Unauthorised && _session.CanBeInvalidated)
        return await InvalidateSessionAndRetryClientCallAsync(func).ConfigureAwait(false);
      else
        return res;
    }
  }

  /// <summary>
  /// Non-generic twin of the retry path: invalidate the session, run once more, and map any failure
  /// without a further retry.
  /// </summary>
  private async Task<ClientResult> InvalidateSessionAndRetryClientCallAsync(ParamsAction func)
  {
    _logger.LogInformation("Invalidating session and retrying request");
    await _session.InvalidateAsync().ConfigureAwait(false);
    try
    {
      return await func.Invoke().ConfigureAwait(false);
    }
    catch (Exception ex)
    {
      return ProcessException<object>(ex);
    }
  }

  /// <summary>
  /// Builds the credential from the session and creates the service. No Drive request is sent here,
  /// so an Ok result does not show that the credentials are accepted.
  /// </summary>
  public Task<ClientResult> ConnectAsync(CancellationToken cancellation_token = default)
  {
    return ClientCall(() =>
    {
      _credential = new UserCredential(_session);

      _service = new DriveService(new BaseClientService.Initializer()
      {
        HttpClientInitializer = _credential,
        ApplicationName = "PriraTor Google Drive Connector"
      });

      _logger.LogInformation("Attempting to connect to Google Drive");

      return Task.FromResult(_service != null ? ClientResult.Ok() : ClientResult.Error("Not connected"));
    });
  }

  public Task<ClientResult<global::Google.Apis.Drive.v3.Data.File>> GetFileAsync(string file_id, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var request = _service.Files.Get(file_id);
      // The DOCUMENT_FIELDS mask includes size, parents and properties.
      request.Fields = DOCUMENT_FIELDS ?? "";
      // Needed so that ids of items on shared drives resolve as well as ids in My Drive.
      request.SupportsAllDrives = true;

      return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Ok(await request.ExecuteAsync(cancellation_token).ConfigureAwait(false));
    });
  }

  public Task<ClientResult<IList<global::Google.Apis.Drive.v3.Data.Drive>>> GetSharedDrivesAsync(CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var request = _service.Drives.List();
      // Only the first page is read, so at most 10 shared drives are returned.
      request.PageSize = 10;
      request.Fields = "nextPageToken, drives(" + DRIVE_FIELDS + ")";

      return ClientResult<IList<global::Google.Apis.Drive.v3.Data.Drive>>.Ok((await request.ExecuteAsync(cancellation_token).ConfigureAwait(false)).Drives);
    });
  }

  public Task<ClientResult<global::Google.Apis.Drive.v3.Data.Drive>> GetDriveAsync(string drive_id, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var request = _service.Drives.Get(drive_id);
      request.Fields = DRIVE_FIELDS ?? "";

      return ClientResult<global::Google.Apis.Drive.v3.Data.Drive>.Ok(await request.ExecuteAsync(cancellation_token).ConfigureAwait(false));
    });
  }

  /// <summary>
  /// Lists files across My Drive with folder-level fields. Only the first page of up to 10 entries
  /// is returned.
  /// </summary>
  public Task<ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>> GetFilesAsync(CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var request = _service.Files.List();
      request.PageSize = 10;
      request.Fields = "nextPageToken, files(" + FOLDER_FIELDS + ")";
      request.Spaces = "drive";
      request.SupportsAllDrives = true;

      return ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>.Ok((await request.ExecuteAsync(cancellation_token).ConfigureAwait(false)).Files);
    });
  }

  public Task<ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>> SearchAsync(string search_term, string parent_folder_id = null, string drive_id = null, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      // Logs the parent as given, so a null parent appears as '' even though the query below uses
      // a default.
      _logger.LogInformation($"Searching Google Drive folder '{parent_folder_id}' for folders and/or documents with names matching '{search_term}'");


      var request = _service.Files.List();
      request.PageSize = 10;
      request.Fields = "nextPageToken, files(" + DOCUMENT_FIELDS + ")";
      request.Spaces = "drive";
      request.SupportsAllDrives = true;

      // With a drive id, the search is scoped to that shared drive, and a missing parent defaults
      // to the drive id, which addresses the drive's root folder. Without one, the search uses the
      // root alias of the user's My Drive.
      if (drive_id != null)
      {
        request.DriveId = drive_id;
        request.Corpora = "drive";
        request.IncludeItemsFromAllDrives = true;
        parent_folder_id = parent_folder_id ?? drive_id;
      }
      else
      {
        parent_folder_id = parent_folder_id ?? "root";
      }

      // Matches direct children of the parent only, not deeper descendants. Only the search term
      // is escaped. At most 10 matches come back.
      request.Q = $"name contains '{EscapeQueryValue(search_term)}' and '{parent_folder_id}' in parents";

      return ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>.Ok((await request.ExecuteAsync(cancellation_token).ConfigureAwait(false)).Files);
    });
  }

  /// <summary>
  /// Same scoping rules as SearchAsync, with the results limited to folders by the folder MIME
  /// type.
  /// </summary>
  public Task<ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>> SearchFoldersAsync(string search_term, string parent_folder_id = null, string drive_id = null, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      _logger.LogInformation($"Searching Google Drive folder '{parent_folder_id}' for folders with names matching '{search_term}'");

      var request = _service.Files.List();
      request.PageSize = 10;
      request.Fields = "nextPageToken, files(" + FOLDER_FIELDS + ")";
      request.Spaces = "drive";
      request.SupportsAllDrives = true;

      if (drive_id != null)
      {
        request.DriveId = drive_id;
        request.Corpora = "drive";
        request.IncludeItemsFromAllDrives = true;
        parent_folder_id = parent_folder_id ?? drive_id;
      }
      else
      {
        parent_folder_id = parent_folder_id ?? "root";
      }

      request.Q = $"name contains '{EscapeQueryValue(search_term)}' and '{parent_folder_id}' in parents and mimeType = '{Constants.FOLDER_MIMETYPE}'";

      return ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>.Ok((await request.ExecuteAsync(cancellation_token).ConfigureAwait(false)).Files);
    });
  }

  /// <summary>
  /// Same scoping rules as SearchAsync, with folders excluded by a not-equal MIME type test, so
  /// every other item type matches.
  /// </summary>
  public Task<ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>> SearchDocumentsAsync(string search_term, string parent_folder_id = null, string drive_id = null, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      _logger.LogInformation($"Searching Google Drive folder '{parent_folder_id}' for documents with names matching '{search_term}'");

      var request = _service.Files.List();
      request.PageSize = 10;
      request.Fields = "nextPageToken, files(" + DOCUMENT_FIELDS + ")";
      request.Spaces = "drive";
      request.SupportsAllDrives = true;

      if (drive_id != null)
      {
        request.DriveId = drive_id;
        request.Corpora = "drive";
        request.IncludeItemsFromAllDrives = true;
        parent_folder_id = parent_folder_id ?? drive_id;
      }
      else
      {
        parent_folder_id = parent_folder_id ?? "root";
      }

      request.Q = $"name contains '{EscapeQueryValue(search_term)}' and '{parent_folder_id}' in parents and mimeType != '{Constants.FOLDER_MIMETYPE}'";

      return ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>.Ok((await request.ExecuteAsync(cancellation_token).ConfigureAwait(false)).Files);
    });
  }

  /// <summary>
  /// Lists the direct children of a folder, or of the drive root or My Drive root when folder_id is
  /// null. Only the first 10 are returned.
  /// </summary>
  public Task<ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>> GetFolderChildrenAsync(string folder_id = null, string drive_id = null, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      _logger.LogInformation("Querying Google Drive files and directories");

      var request = _service.Files.List();
      request.PageSize = 10;
      request.Fields = "nextPageToken, files(" + DOCUMENT_FIELDS + ")";
      request.Spaces = "drive";
      request.SupportsAllDrives = true;

      if (drive_id != null)
      {
        request.DriveId = drive_id;
        request.Corpora = "drive";
        request.IncludeItemsFromAllDrives = true;
        folder_id = folder_id ?? drive_id;
      }
      else
      {
        folder_id = folder_id ?? "root";
      }

      // look for items filtering on parent folder, drive id etc
      request.Q = $"'{folder_id}' in parents";

      return ClientResult<IList<global::Google.Apis.Drive.v3.Data.File>>.Ok((await request.ExecuteAsync(cancellation_token).ConfigureAwait(false)).Files);
    });
  }

  /// <summary>
  /// Uploads a local file into a folder and returns the created Drive file. The target id is
  /// checked first, so a non-folder id gives an Error result before any bytes are read. A file id
  /// that does not exist throws, and ClientCall maps that.
  /// </summary>
  public Task<ClientResult<global::Google.Apis.Drive.v3.Data.File>> UploadFileAsync(string file_path, global::Google.Apis.Drive.v3.Data.File file, string upload_folder_id, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var request_folder = _service.Files.Get(upload_folder_id);
      request_folder.Fields = FOLDER_FIELDS ?? "";
      request_folder.SupportsAllDrives = true;

      var folder = await request_folder.ExecuteAsync(cancellation_token).ConfigureAwait(false);
      // Calls the File overload of DirectoryExistsAsync, which always yields Ok with true or
      // false, so reading Value directly is sound here.
      if ((await DirectoryExistsAsync(folder, cancellation_token).ConfigureAwait(false)).Value)
      {
        // upload the document

        _logger.LogInformation("Attempting to upload document to folder " + upload_folder_id);

        var file_name = System.IO.Path.GetFileNameWithoutExtension(file_path);
        var extension = System.IO.Path.GetExtension(file_path);

        if (file == null)
        {
          file = new global::Google.Apis.Drive.v3.Data.File()
          {
            Name = file_name + extension,
            MimeType = PriraTor.Connectors.Shared.Core.IO.Windows.MimeTypeMapper.Instance.QueryMimeType(extension),
            Parents = new List<string>() { upload_folder_id },
          };
        }
        else
        {
          // The local extension is appended to whichever name is used. For example, a caller Name
          // of "Q3" with the path report.pdf gives "Q3.pdf". When Name is null it gives
          // "report.pdf".
          file.Name = (file.Name ?? file_name) + extension;
          file.MimeType = PriraTor.Connectors.Shared.Core.IO.Windows.MimeTypeMapper.Instance.QueryMimeType(extension);
          // Any parents the caller set are replaced, so the upload always lands in
          // upload_folder_id.
          file.Parents = new List<string>() { upload_folder_id };
        }

        // Declared with using var, so the stream stays open until the lambda returns, which is
        // after UploadAsync has finished reading it.
        using var stream = new FileStream(file_path, FileMode.Open, FileAccess.Read);

        var create_request = _service.Files.Create(file, stream, file.MimeType);
        create_request.Fields = DOCUMENT_FIELDS ?? "";
        create_request.SupportsAllDrives = true;

        // UploadAsync reports failure through the returned progress instead of throwing. The
        // status check below decides the result.
        var progress = await create_request.UploadAsync(cancellation_token).ConfigureAwait(false);
        // ResponseBody holds the server's metadata for the new file, limited to DOCUMENT_FIELDS,
        // once the upload completes.
        file = create_request.ResponseBody;
        if (progress.Status == UploadStatus.Completed)
        {
          _logger.LogInformation("Upload file completed");
          return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Ok(file);
        }
        else
        {
          _logger.LogWarning("Upload file failed - " + progress.Exception.Message);
          return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Error("Upload file failed - " + progress.Exception.Message);
        }
      }
      else
      {
        _logger.LogWarning("Upload folder id (" + upload_folder_id + ") is not valid");
        return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Error("Upload folder id (" + upload_folder_id + ") is not valid");
      }
    });
  }

  public Task<ClientResult<global::Google.Apis.Drive.v3.Data.File>> UploadFileAsync(string file_path, string upload_folder_id, CancellationToken cancellation_token = default)
  {
    return UploadFileAsync(file_path, (global::Google.Apis.Drive.v3.Data.File)null, upload_folder_id, cancellation_token);
  }

  /// <summary>
  /// Creates a folder under parent_folder_id after confirming that the parent is a folder. If the
  /// parent is a file, the result is an Error naming the id.
  /// </summary>
  public Task<ClientResult<global::Google.Apis.Drive.v3.Data.File>> CreateFolderAsync(string name, string parent_folder_id, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      {
        var request_folder = _service.Files.Get(parent_folder_id);
        request_folder.Fields = FOLDER_FIELDS ?? "";
        request_folder.SupportsAllDrives = true;

        var folder = await request_folder.ExecuteAsync(cancellation_token).ConfigureAwait(false);
        if ((await DirectoryExistsAsync(folder, cancellation_token).ConfigureAwait(false)).Value)
        {
          _logger.LogInformation("Attempting to create folder in folder " + parent_folder_id);

          var file = new global::Google.Apis.Drive.v3.Data.File()
          {
            Name = name,
            MimeType = Constants.FOLDER_MIMETYPE,
            Parents = new List<string>() { parent_folder_id },
          };

          // A create request with metadata only and the folder MIME type makes an empty folder,
          // with no content upload.
          var request = _service.Files.Create(file);
          request.Fields = FOLDER_FIELDS ?? "";
          request.SupportsAllDrives = true;

          file = await request.ExecuteAsync(cancellation_token).ConfigureAwait(false);

          if (file != null)
          {
            _logger.LogInformation("Create folder completed");
            return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Ok(file);
          }
          else
          {
            _logger.LogWarning("Create folder failed");
            return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Error("Create folder failed");
          }
        }
        else
        {
          _logger.LogWarning("Parent folder id (" + parent_folder_id + ") is not valid");
          return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Error("Parent folder id (" + parent_folder_id + ") is not valid");
        }
      }
    });
  }


  /// <summary>
  /// Needs an extra metadata request. The requested field set includes modifiedTime, which the
  /// check below depends on.
  /// </summary>
  private async Task<bool> FileIsInUse(string file_id, CancellationToken cancellation_token = default)
  {
    var file_request = _service.Files.Get(file_id);
    file_request.Fields = DOCUMENT_FIELDS ?? "";
    file_request.SupportsAllDrives = true;

    var file = await file_request.ExecuteAsync(cancellation_token).ConfigureAwait(false);
    return await FileIsInUse(file).ConfigureAwait(false);
  }

  private Task<bool> FileIsInUse(global::Google.Apis.Drive.v3.Data.File file)
  {
    // Check that the file is not currently being uploaded to Google Drive
    return Task.FromResult(file.ModifiedTime > DateTime.Now.AddSeconds(-30));
  }

  /// <summary>
  /// Looks up the id with default fields and reports whether it is a folder. An id that cannot be
  /// fetched gives an Error or Unauthorised result, not false.
  /// </summary>
  public Task<ClientResult<bool>> DirectoryExistsAsync(string directory_id, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var request_folder = _service.Files.Get(directory_id);
      request_folder.SupportsAllDrives = true;

      var folder = await request_folder.ExecuteAsync(cancellation_token).ConfigureAwait(false);

      return await DirectoryExistsAsync(folder, cancellation_token).ConfigureAwait(false);
    });
  }


  /// <summary>
  /// Never fails: null gives Ok(false), and otherwise the result is Ok of whether the MIME type is
  /// the Drive folder type.
  /// </summary>
  public Task<ClientResult<bool>> DirectoryExistsAsync(global::Google.Apis.Drive.v3.Data.File folder, CancellationToken cancellation_token = default)
  {
    return ClientCall(() =>
    {
      bool result = false;

      if (folder != null)
        result = folder.MimeType == Constants.FOLDER_MIMETYPE;

      return Task.FromResult(ClientResult<bool>.Ok(result));
    });
  }


  /// <summary>
  /// Static, unwrapped version of the same folder test, safe to call with null.
  /// </summary>
  public static bool IsDirectory(global::Google.Apis.Drive.v3.Data.File folder)
  {
    return folder?.MimeType == Constants.FOLDER_MIMETYPE;
  }

  /// <summary>
  /// Downloads one file into output_directory and returns the local path. With delete_server_file
  /// it also deletes the Drive copy, and if that delete fails it removes the local copy again.
  /// </summary>
  public Task<ClientResult<string>> DownloadFileAsync(string file_id, string output_directory, bool delete_server_file, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var file_request = _service.Files.Get(file_id);
      file_request.Fields = DOCUMENT_FIELDS ?? "";
      file_request.SupportsAllDrives = true;

      var file = await file_request.ExecuteAsync(cancellation_token).ConfigureAwait(false);

      // The extension comes from the server MIME type, with its leading dot removed. For an
      // unknown type it becomes empty, so no extension is added.
      var extension = PriraTor.Connectors.Shared.Core.IO.Windows.MimeTypeMapper.Instance.QueryExtension(file.MimeType)?.TrimStart('.') ?? "";

      var name_without_invalid_characters = new PriraTor.Connectors.Shared.Core.IO.InvalidCharacters(_logger).RemoveFromFilename(file.Name);
      // The extension is added only when the cleaned name has none. For example, a Google file
      // named "Budget" with a mapped extension "xlsx" becomes "Budget.xlsx", while "notes.txt" is
      // kept as it is.
      if (string.IsNullOrEmpty(System.IO.Path.GetExtension(name_without_invalid_characters)) && !string.IsNullOrEmpty(extension))
      {
        name_without_invalid_characters = $"{name_without_invalid_characters}.{extension}";
      }

      var output_file_path = System.IO.Path.Combine(output_directory, name_without_invalid_characters);

      if (System.IO.File.Exists(output_file_path))
      {
        // A colliding name is replaced by a versioned path, so the CreateNew open below does not
        // hit an existing file.
        output_file_path = new PriraTor.Connectors.Shared.Core.IO.UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(output_file_path, 0);
        _logger.LogInformation($"Downloading Google Drive file {file_id} to {output_file_path} as a local file already exists with the same name");
      }

      // Checked before any local file is created, so a recently modified file leaves nothing on
      // disk.
      if (await FileIsInUse(file).ConfigureAwait(false))
      {
        _logger.LogInformation($"Not downloading Google Drive file {file_id}, it appears to have changed recently");
        return ClientResult<string>.Error($"Not downloading Google Drive file {file_id}, it appears to have changed recently");
      }

      // download the file content into the file stream
      _logger.LogInformation("Downloading Google Drive file " + file_id + " binary data, size = " +
          PriraTor.Connectors.Shared.Core.Environment.ByteFormatter.FormatValue((int)file.Size.Value, PriraTor.Connectors.Shared.Core.Environment.ByteFormats.Auto, "#,##0", "#,##0.0"));

      bool downloaded_successfully;
      // CreateNew throws if the path appeared since the existence check, and ClientCall maps that
      // to an Error.
      using (var stream = new FileStream(output_file_path, FileMode.CreateNew))
      {
        var progress = await file_request.DownloadAsync(stream, cancellation_token).ConfigureAwait(false);

        // The stream is closed before the result is acted on, which lets the later cleanup delete
        // the local file.
        downloaded_successfully = progress.Status == global::Google.Apis.Download.DownloadStatus.Completed;
      }

      if (!downloaded_successfully)
      {
        _logger.LogWarning("Downloading of Google Drive file " + file_id + " has failed");
        return ClientResult<string>.Error("Downloading of Google Drive file " + file_id + " has failed");
      }

      if (delete_server_file)
      {
        _logger.LogInformation("Deleting Google Drive file - " + file_id);
        var delete_result = await DeleteObjectAsync(file_id, cancellation_token).ConfigureAwait(false);
        if (!delete_result.Success)
        {
          _logger.LogInformation("Removing local copy of file " + output_file_path);
          // Removing the local copy on a failed server delete means that a file still on the
          // server is not also present locally.
          new PriraTor.Connectors.Shared.Core.IO.LoggedSafeFileDeleter(_logger).Delete(output_file_path);

          if (!delete_result.Cancelled) {
              _logger.LogWarning("Failed to delete Google Drive file " + file_id);
          }

          // Passes the delete's own status through, such as Cancel or Unauthorised, and not a
          // generic error.
          return delete_result.AsType<string>();
        }
      }
      return ClientResult<string>.Ok(output_file_path);
    });
  }


  /// <summary>
  /// Picks files in folder_id by the two wildcard sets, downloads the download list in order, and
  /// then deletes the delete list. The first failure stops the run and is returned. Files already
  /// downloaded stay on disk and are not listed in that result.
  /// </summary>
  public Task<ClientResult<IList<string>>> DownloadFilesAsync(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      var target_results = await GetDownloadFilenames(folder_id, download_matching_wildcards, delete_matching_wildcards, file_count_limit, cancellation_token).ConfigureAwait(false);
      if (!target_results.Success)
        return target_results.AsType<IList<string>>();

      List<string> output_file_paths = new List<string>();
      foreach (var name in target_results.Value.Item1)
      {
        // Each download runs through its own ClientCall, including the retry on 401, and may
        // delete the server file when delete_server_file is set.
        var result = await DownloadFileAsync(name, output_directory, delete_server_file, cancellation_token).ConfigureAwait(false);
        if (!result.Success)
          return result.AsType<IList<string>>();

        output_file_paths.Add(result.Value);
      }

      // The delete list is processed only after every download has succeeded.
      foreach (var name in target_results.Value.Item2)
      {
        var result = await DeleteObjectAsync(name, cancellation_token).ConfigureAwait(false);
        if (!result.Success)
          return result.AsType<IList<string>>();
      }

      return ClientResult<IList<string>>.Ok(output_file_paths);
    });
  }

  /// <summary>
  /// Returns two id lists: files to download and files to delete. It queries the folder with a
  /// server-side name and type pre-filter, then matches each cleaned name locally against the
  /// wildcards. Exceptions are caught here, logged and returned as Error.
  /// </summary>
  private async Task<ClientResult<(List<string>, List<string>)>> GetDownloadFilenames(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, int file_count_limit, CancellationToken cancellation_token = default)
  {
    List<string> files_to_download = new List<string>();
    List<string> files_to_delete = new List<string>();

    try
    {
      // An empty or null download pattern means every file.
      if (string.IsNullOrEmpty(download_matching_wildcards))
        download_matching_wildcards = "*.*";

      // Read the wilcards passed to the function to create a list of documents to work on
      var download_wildcards = download_matching_wildcards.Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries);
      // Entries are split on any of the separators, and empty entries are dropped.
      var delete_wildcards = delete_matching_wildcards.Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries);

      List<(string, string)> wildcards_to_query = new List<(string, string)>();

      foreach (var wildcard in download_wildcards.Concat(delete_wildcards))
      {
        // Splits a wildcard at dots into a name part and a type part. "report*.pdf" gives
        // ("report*", the MIME type for pdf), and "report" gives ("report", null). With more dots
        // only the first two pieces are used, so "a.b.c" gives ("a", the type for b).
        var components = wildcard.Split('.');

        if (components.Count() > 0)
        {
          if (components.Count() == 1)
          {
            wildcards_to_query.Add((components[0].Trim(), null));
          }
          else
          {
            var mime_type = PriraTor.Connectors.Shared.Core.IO.Windows.MimeTypeMapper.Instance.QueryMimeType(components[1]);

            wildcards_to_query.Add((components[0].Trim(), mime_type));
          }
        }
      }

      var request = _service.Files.List();
      request.PageSize = 10;
      request.Fields = "nextPageToken, files(" + DOCUMENT_FIELDS + ")";
      request.Spaces = "drive";
      // Restricts the listing to direct children of folder_id. Only the first page of up to 10
      // files is examined.
      request.Q = $"'{folder_id}' in parents";
      request.SupportsAllDrives = true;

      // Get the list of documents in the query folder
      List<string> parts = new List<string>();

      foreach (var wildcard in wildcards_to_query)
      {
        var query_part = "";

        // A name part made only of asterisks adds no name clause. With no type either, the
        // wildcard adds nothing to the server query.
        if (string.IsNullOrEmpty(wildcard.Item1?.Trim('*')))
        {
          if (string.IsNullOrEmpty(wildcard.Item2))
          {
            // nothing to query on
            continue;
          }
          else
          {
            query_part = $"mimeType = '{wildcard.Item2}'";
          }
        }
        else
        {
          // The name is cut at each asterisk, and every piece must occur in the name. For example,
          // "inv*final" becomes name contains 'inv' and name contains 'final'. The order of the
          // pieces and their position are checked later by the local Wildcard match.
          var name_condition = string.Join(" and ", wildcard.Item1.Split(new[] { '*' }, StringSplitOptions.RemoveEmptyEntries).Select(x => $"name contains '{EscapeQueryValue(x)}'"));
          if (!string.IsNullOrEmpty(wildcard.Item2))
          {
            query_part = $"{name_condition} and mimeType = '{wildcard.Item2}'";
          }
          else
          {
            query_part = name_condition;
          }
        }
        parts.Add(query_part);
      }

      // build the full or'd cases
      if (parts.Any())
      {
        var conditions = string.Join(" or ", parts.Select(x => $"({x})"));
        // Each wildcard becomes one OR alternative, joined to the parent filter by AND: '<folder>'
        // in parents and ((a) or (b)).
        request.Q = $"{request.Q} and ({conditions})";
      }

      var list_result = await request.ExecuteAsync(cancellation_token).ConfigureAwait(false);

      // evaluate the quantity of files we want to list for definition/download
      var files_to_take = file_count_limit <= 0 ? list_result.Files.Count() : file_count_limit;

      foreach (var file in list_result.Files.Take(files_to_take))
      {
        // Folders are never downloaded or deleted.
        if ((await DirectoryExistsAsync(file).ConfigureAwait(false)).Value == true) // always returns success
          continue;

        // this is a file
        // check a given file is not recent (being uploaded) as the metadata is updated during the upload and then when it is closed
        if (await FileIsInUse(file).ConfigureAwait(false))
          continue;

        var name_without_invalid_characters = new PriraTor.Connectors.Shared.Core.IO.InvalidCharacters(_logger).RemoveFromFilename(file.Name);
        var extension = PriraTor.Connectors.Shared.Core.IO.Windows.MimeTypeMapper.Instance.QueryExtension(file.MimeType)?.TrimStart('.') ?? "";

        if (string.IsNullOrEmpty(System.IO.Path.GetExtension(name_without_invalid_characters)) && !string.IsNullOrEmpty(extension))
        {
          name_without_invalid_characters = $"{name_without_invalid_characters}.{extension}";
        }

        // Matching is done on the cleaned name with the extension inferred from the MIME type, the
        // same name DownloadFileAsync writes. A file that matches both patterns is only
        // downloaded.
        if (new PriraTor.Connectors.Shared.Core.IO.Wildcard(download_matching_wildcards).MatchesFilename(name_without_invalid_characters, true))
        {
          _logger.LogDebug($"Adding Google Drive file (name: {file.Name}, id: {file.Id}) to download filenames");
          files_to_download.Add(file.Id);
        }
        else if (new PriraTor.Connectors.Shared.Core.IO.Wildcard(delete_matching_wildcards).MatchesFilename(name_without_invalid_characters, true))
        {
          _logger.LogDebug($"Adding Google Drive file (name: {file.Name}, id: {file.Id}) to delete filenames");
          files_to_delete.Add(file.Id);
        }
        else
        {
          _logger.LogDebug($"Not downloading or deleting Google Drive file (name: {file.Name}, id: {file.Id})");
        }
      }
    }
    catch (Exception ex)
    {
      _logger.LogWarning(ex, ex.ToString());
      return ClientResult<(List<string>, List<string>)>.Error(ex.Message);
    }

    return ClientResult<(List<string>, List<string>)>.Ok((files_to_download, files_to_delete));
  }


  /// <summary>
  /// Fetches the file's metadata first and deletes it only when it was not modified in the last 30
  /// seconds. Otherwise it returns an Error and leaves the file in place.
  /// </summary>
  public Task<ClientResult> DeleteObjectAsync(string file_id, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      // Check that the file is not currently being uploaded to Google Drive
      if (!await FileIsInUse(file_id).ConfigureAwait(false))
      {
        _logger.LogInformation("Deleting Google Drive file " + file_id);
        var request = _service.Files.Delete(file_id);
        request.SupportsAllDrives = true;

        await request.ExecuteAsync(cancellation_token).ConfigureAwait(false);

        return ClientResult.Ok();
      }
      else
      {
        _logger.LogInformation($"Not deleting Google Drive file {file_id}, it appears to have changed recently");
        return ClientResult.Error($"Not deleting Google Drive file {file_id}, it appears to have changed recently");
      }
    });
  }

  /// <summary>
  /// Renames a file or folder by id and returns the updated metadata.
  /// </summary>
  public Task<ClientResult<global::Google.Apis.Drive.v3.Data.File>> RenameObjectAsync(string new_name, string object_id, CancellationToken cancellation_token = default)
  {
    return ClientCall(async () =>
    {
      {
        var request_folder = _service.Files.Get(object_id);
        request_folder.Fields = FOLDER_FIELDS ?? "";
        request_folder.SupportsAllDrives = true;

        // This lookup is used only for the log line below. An unknown id fails here, before any
        // update is sent.
        var folder = await request_folder.ExecuteAsync(cancellation_token).ConfigureAwait(false);

        _logger.LogDebug($"Renaming object of id {object_id}, with name {folder.Name} to {new_name}");


        // Only Name is set, so the update changes the name and leaves the other metadata as it is.
        var rename = new global::Google.Apis.Drive.v3.Data.File()
        {
          Name = new_name
        };

        var request = _service.Files.Update(rename, object_id);
        request.Fields = FOLDER_FIELDS ?? "";
        request.SupportsAllDrives = true;

        folder = await request.ExecuteAsync(cancellation_token).ConfigureAwait(false);

        if (folder != null)
        {
          _logger.LogInformation("Rename object completed");
          return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Ok(folder);
        }
        else
        {
          _logger.LogWarning("Rename object failed");
          return ClientResult<global::Google.Apis.Drive.v3.Data.File>.Error("Rename object failed");
        }
      }
    });
  }
}
