using PriraTor.Connectors.Sftp.Library.Models;

namespace PriraTor.Connectors.Sftp.Library;

/// <summary>
/// Conceptual wrapping of an FTP client
/// </summary>
public interface ISftpClient : IDisposable
{
    /// <summary>
    /// Server address for the current connection, as used in logs and messages.
    /// </summary>
    string ServerUrl { get; }

    string LoggedInUserName { get; }

    bool IsConnected { get; }

    /// <summary>
    /// Failures come back in the result object rather than as exceptions.
    /// </summary>
    SftpClientResult Connect(ConnectionOptions connection_info);

    /// <summary>
    /// Closes the session; Connect must run again before further calls.
    /// </summary>
    void Disconnect();

    /// <summary>
    /// Determines whether the specified directory exists.
    /// </summary>
    /// <param name="directory">The directory.</param>
    /// <returns>Returns true if the directory exists. Returns false if not.</returns>
    SftpClientResult<bool> DirectoryExists(string directory);

    /// <summary>
    /// Creates a directory.
    /// </summary>
    /// <param name="remote_directory_path">The remote_directory_path.</param>
    SftpClientResult CreateDirectory(string remote_directory_path);

    /// <summary>
    /// Lists the direct children of one folder, as used by the browse dialog.
    /// </summary>
    SftpClientResult<List<FtpNode>> GetFolderChildren(string folder_path);

    /// <summary>
    /// Uploads the file.
    /// </summary>
    /// <param name="file_path">The file_path.</param>
    /// <param name="upload_folder">The upload_folder.</param>
    SftpClientResult UploadFile(string file_path, string upload_folder);

    /// <summary>
    /// Downloads the file.
    /// </summary>
    /// <param name="remote_file_path">The remote_file_path.</param>
    /// <param name="output_directory">The output_directory.</param>
    /// <param name="delete_server_file">if set to <c>true</c> [delete server file].</param>
    /// <returns>Full path to file created</returns>
    SftpClientResult<string> DownloadFile(string remote_file_path, string output_directory, bool delete_server_file);

    /// <summary>
    /// Download multiple files in single operation
    /// </summary>
    /// <param name="remote_folder_path">Path on the server to download from</param>
    /// <param name="download_matching_wildcards">* and ? wildcard strings to match files on the server</param>
    /// <param name="delete_matching_wildcards">* and ? wildcard strings to select which files to remove from the server after they've been downloaded</param>
    /// <param name="output_directory">The directory to save the files!</param>
    /// <param name="delete_server_file">REmove the file from the server after completing the download or not</param>
    /// <param name="file_count_limit">The number of files to retrieve from the server.  If 0, no limit is used.</param>
    SftpClientResult<List<string>> DownloadFiles(string remote_folder_path, string download_matching_wildcards, string delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit);
}
