// Missing from the shipped part: the FTP session the connector's actions work through, written from its callers
// on FluentFTP (the served FTP client): connect with the connection's options, list folders, and upload and
// download files (the download/delete wildcards and file limit as the import actions pass them).
using FluentFTP;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Ftp.Types;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Core.IO;

namespace PriraTor.Connectors.Ftp.Library;

/// <summary>
/// Owns one FluentFTP client configured from ConnectionOptions at construction; Connect or
/// EnsureConnected must succeed before listings and transfers, and Dispose disconnects and releases
/// the client.
/// </summary>
internal sealed class FtpSession : IDisposable
{
    private readonly ILogger _logger;
    private readonly FtpClient _client;

    public FtpSession(ILogger logger, ConnectionOptions connection_options)
    {
        _logger = logger;
        ConnectionOptions = connection_options;

        // The client is only created here; no connection is made until Connect.
        _client = new FtpClient(connection_options.Server, connection_options.Username, connection_options.Password, connection_options.Port);
        // ExplicitTls and ImplicitTls map to FluentFTP's explicit and implicit modes; every other
        // security type means an unencrypted connection.
        _client.Config.EncryptionMode = connection_options.SecurityType switch
        {
            SecurityTypes.ExplicitTls => FtpEncryptionMode.Explicit,
            SecurityTypes.ImplicitTls => FtpEncryptionMode.Implicit,
            _ => FtpEncryptionMode.None
        };
        // Active selects PORT mode; any other connection type uses passive PASV.
        _client.Config.DataConnectionType = connection_options.ConnectionType == ConnectionTypes.Active
            ? FtpDataConnectionType.PORT
            : FtpDataConnectionType.PASV;
        // ConnectTimeout is given in seconds and FluentFTP takes milliseconds, so 30 becomes
        // 30000.
        _client.Config.ConnectTimeout = connection_options.ConnectTimeout * 1000;
    }

    public ConnectionOptions ConnectionOptions { get; }

    /// <summary>Raised while a file uploads: the percentage done and a message.</summary>
    public event EventHandler<ProgressEventArgs>? UploadProgress;

    public bool IsConnected() => _client.IsConnected;

    /// <summary>
    /// Failures are returned rather than thrown: the ConnectResult carries false and the exception
    /// message, and a warning is logged.
    /// </summary>
    public ConnectResult Connect()
    {
        try
        {
            _logger.LogInformation("Connecting to FTP server {Server}:{Port}", ConnectionOptions.Server, ConnectionOptions.Port);
            _client.Connect();
            return new ConnectResult(true, string.Empty);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "FTP connect failed");
            return new ConnectResult(false, ex.Message);
        }
    }

    /// <summary>Reconnects a session whose connection has dropped.</summary>
    public ConnectResult EnsureConnected() => _client.IsConnected ? new ConnectResult(true, string.Empty) : Connect();

    /// <summary>
    /// The root is answered without a server call; any other path that GetObjectInfo cannot find
    /// throws FileNotFoundException to the caller.
    /// </summary>
    public FtpNode GetFolderOrFile(string path)
    {
        var full_path = FtpPath.GetFullPath(path);
        if (full_path == "/")
            return new FtpNode { Name = "/", Path = "/", IsDirectory = true };

        var item = _client.GetObjectInfo(full_path) ?? throw new FileNotFoundException($"'{full_path}' was not found on the FTP server");
        return ToNode(item);
    }

    /// <summary>
    /// Lists the folder's direct entries; listing errors propagate to the caller.
    /// </summary>
    public List<FtpNode> GetFolderChildren(string path) =>
        _client.GetListing(FtpPath.GetFullPath(path)).Select(ToNode).ToList();

    /// <summary>
    /// Links keep IsDirectory false even when they point at a folder, since only the listed object
    /// type is checked.
    /// </summary>
    private static FtpNode ToNode(FtpListItem item) => new()
    {
        Name = item.Name,
        Path = item.FullName,
        Size = item.Size,
        IsDirectory = item.Type == FtpObjectType.Directory,
        IsSymbolicLink = item.Type == FtpObjectType.Link
    };

    /// <summary>
    /// Uploads the file into the folder under its own name; with a temporary extension it is written under that
    /// name first and renamed when complete, so readers on the server never see a partial file.
    /// </summary>
    public bool UploadFile(string source_file, string target_folder, bool use_temporary_extension, string temporary_extension, out string message)
    {
        try
        {
            var target_file = FtpPath.Combine(FtpPath.GetFullPath(target_folder), Path.GetFileName(source_file));
            // For example, source "report.csv", folder "/in" and extension ".tmp" upload to
            // "/in/report.csv.tmp", which is then moved to "/in/report.csv".
            var upload_file = use_temporary_extension ? target_file + temporary_extension : target_file;

            _logger.LogInformation("Uploading '{Source}' to '{Target}'", source_file, upload_file);
            // An existing remote file is overwritten and missing remote folders are created;
            // progress values below zero are clamped to 0 before UploadProgress is raised.
            var status = _client.UploadFile(source_file, upload_file, FtpRemoteExists.Overwrite, true, FtpVerify.None,
                progress => UploadProgress?.Invoke(this, new ProgressEventArgs((int)Math.Max(0, progress.Progress), $"Uploading {Path.GetFileName(source_file)}")));
            if (status != FtpStatus.Success)
            {
                message = $"Upload of '{source_file}' failed";
                return false;
            }

            // The rename runs only after a successful upload and overwrites any file already under
            // the final name.
            if (use_temporary_extension && !_client.MoveFile(upload_file, target_file, FtpRemoteExists.Overwrite))
            {
                message = $"Unable to rename '{upload_file}' to '{target_file}'";
                return false;
            }

            message = string.Empty;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "FTP upload failed");
            message = ex.Message;
            return false;
        }
    }

    /// <summary>Downloads one file into the stream, deleting it from the server afterwards when asked.</summary>
    public DownloadResult DownloadFile(string remote_file_path, bool delete_server_file, Stream target_stream)
    {
        try
        {
            var full_path = FtpPath.GetFullPath(remote_file_path);
            // DownloadStream reports failure by returning false, which becomes a failed result
            // without touching the server file.
            if (!_client.DownloadStream(target_stream, full_path))
                return new DownloadResult { Success = false, ErrorMessage = $"Download of '{full_path}' failed" };

            // Rewinds so the caller reads from the start; the stream must therefore be seekable.
            target_stream.Position = 0;
            // Deletion happens only after a complete download; if it fails, the result is a
            // failure even though the stream already holds the data.
            if (delete_server_file)
            {
                var delete_result = DeleteFile(full_path);
                if (!delete_result.Success)
                    return new DownloadResult { Success = false, ErrorMessage = delete_result.ErrorMessage };
            }

            return new DownloadResult { Success = true };
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "FTP download failed");
            return new DownloadResult { Success = false, ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// Downloads the folder's files that match the download wildcards (at most file_limit of them, 0 for all) into
    /// save_to_folder, deleting each from the server when asked; files matching only the delete wildcards are
    /// deleted without being downloaded.
    /// </summary>
    public DownloadFilesResult DownloadFiles(string ftp_folder, string download_matching_wildcards, string delete_matching_wildcards,
        string save_to_folder, bool delete_server_file, IProgressItem progress, int file_limit)
    {
        try
        {
            // All file selection is decided up front from one listing, before anything is
            // downloaded or deleted.
            var work = CalculateDownloadWork(ftp_folder, download_matching_wildcards, delete_matching_wildcards, file_limit);
            if (!work.Success)
                return new DownloadFilesResult { Success = false, ErrorMessage = work.ErrorMessage, FilePaths = [] };

            var file_paths = new List<string>();
            foreach (var remote_file in work.FilesToDownload)
            {
                // The count passed is the number of files finished so far: 0 for the first file.
                progress.Update($"Downloading {Path.GetFileName(remote_file)}", file_paths.Count);
                // Saves under a name not already used locally, so earlier downloads are never
                // overwritten.
                var download = DownloadFile(remote_file, save_to_folder);
                // Stops at the first failure; the paths already downloaded are returned so the
                // caller can still use them.
                if (!download.Success)
                    return new DownloadFilesResult { Success = false, ErrorMessage = download.ErrorMessage, FilePaths = file_paths };
                file_paths.Add(download.FilePath);

                if (delete_server_file)
                {
                    var delete_result = DeleteFile(remote_file);
                    if (!delete_result.Success)
                        return new DownloadFilesResult { Success = false, ErrorMessage = delete_result.ErrorMessage, FilePaths = file_paths };
                }
            }

            // Delete-only files are removed after all downloads have finished.
            foreach (var remote_file in work.FilesToDelete)
            {
                var delete_result = DeleteFile(remote_file);
                if (!delete_result.Success)
                    return new DownloadFilesResult { Success = false, ErrorMessage = delete_result.ErrorMessage, FilePaths = file_paths };
            }

            return new DownloadFilesResult { Success = true, FilePaths = file_paths };
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "FTP download of files failed");
            return new DownloadFilesResult { Success = false, ErrorMessage = ex.Message, FilePaths = [] };
        }
    }

    private CalculateDownloadWorkResult CalculateDownloadWork(string ftp_folder, string download_matching_wildcards, string delete_matching_wildcards, int file_limit)
    {
        // Only plain files are considered; folders and links in the listing are skipped.
        var files = _client.GetListing(FtpPath.GetFullPath(ftp_folder)).Where(item => item.Type == FtpObjectType.File).ToList();

        var to_download = files.Where(item => new Wildcard(download_matching_wildcards).MatchesFilename(item.Name, true)).Select(item => item.FullName);
        // The limit keeps the first matches in listing order: with a limit of 2 and five matching
        // files, only the first two are downloaded.
        if (file_limit > 0)
            to_download = to_download.Take(file_limit);
        var download_list = to_download.ToList();

        // A file chosen for download is never in the delete list; a matching file left out by the
        // limit is deleted without download when it also matches the delete wildcards.
        var delete_list = files
            .Where(item => !download_list.Contains(item.FullName) && new Wildcard(delete_matching_wildcards).MatchesFilename(item.Name, true))
            .Select(item => item.FullName)
            .ToList();

        // Always reports success; a listing failure throws and is caught in DownloadFiles.
        return new CalculateDownloadWorkResult { Success = true, FilesToDownload = download_list, FilesToDelete = delete_list };
    }

    /// <summary>Downloads one file into the folder under a name not yet taken there.</summary>
    private DownloadFileResult DownloadFile(string remote_file, string save_to_folder)
    {
        var local_file = Path.Combine(save_to_folder, Path.GetFileName(remote_file));
        // If "a.csv" exists locally, the next names tried are "a (1).csv", "a (2).csv" and so on
        // until one is free.
        for (var i = 1; File.Exists(local_file); i++)
        {
            local_file = Path.Combine(save_to_folder, $"{Path.GetFileNameWithoutExtension(remote_file)} ({i}){Path.GetExtension(remote_file)}");
        }

        // Any status other than Success gives a failed result with no file path.
        var status = _client.DownloadFile(local_file, remote_file, FtpLocalExists.Overwrite);
        return status == FtpStatus.Success
            ? new DownloadFileResult { Success = true, FilePath = local_file }
            : new DownloadFileResult { Success = false, ErrorMessage = $"Download of '{remote_file}' failed" };
    }

    /// <summary>
    /// Delete errors are caught and turned into a result whose message names the file and gives the
    /// exception text.
    /// </summary>
    private DeleteFileResult DeleteFile(string remote_file)
    {
        try
        {
            _client.DeleteFile(remote_file);
            return new DeleteFileResult { Success = true };
        }
        catch (Exception ex)
        {
            return new DeleteFileResult { Success = false, ErrorMessage = $"Unable to delete '{remote_file}': {ex.Message}" };
        }
    }

    public void Dispose()
    {
        // Disconnects only a live connection, then always disposes the client.
        if (_client.IsConnected)
            _client.Disconnect();
        _client.Dispose();
    }
}
