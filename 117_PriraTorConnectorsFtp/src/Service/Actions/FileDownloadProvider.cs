namespace PriraTor.Connectors.Ftp.Service.Actions;

using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;

/// <summary>
/// Provides the file download functionality of the connector
/// Is responsible for defining connector specific user settings,
/// performs the download of a document from the external source
/// </summary>
/// <remarks>
/// Konstruct a new file download handler
/// </remarks>
/// <param name="connector">The connector the file download is running in</param>
internal class FileDownloadProvider(Connector connector) : IDownload
{
    /// <summary>
    /// Reference to the connector instance this class communicates with the external system with
    /// </summary>
    private readonly Connector _connector = connector;

    #region IDownload methods
    /// <summary>
    /// Define any connector specific settings for the file download process
    /// </summary>
    /// <param name="context">The context this connector is running in</param>
    /// <param name="download_settings">The settings defined for this connector </param>
    /// <returns></returns>
    public bool SettingDefinitions(IContext context, ISettings download_settings)
    {
        // No download specific settings are defined; returning true still reports that setup
        // succeeded.
        return true;
    }

    /// <summary>
    /// Download a file and return a stream object the file data is contained within
    /// </summary>
    /// <param name="context">The context this connector is running in</param>
    /// <param name="connection_settings">The settings defined by the user these settings provide the configuration to connect to the external system</param>
    /// <param name="client_authorisation">The authorisation object returned from authentication when the user tests the connection </param>
    /// <param name="download_settings">The settings defined by the user for this connector these settings provide the configuration of the file to download</param>
    /// <param name="node_id">The id of the file/item to download</param>
    /// <param name="cancellation_token">A token that can cancel the operation if the user or service asks for it</param>
    /// <returns></returns>
    public async Task<GetContentStreamResult> GetContentStreamAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings download_settings,
        string node_id,
        CancellationToken cancellation_token)
    {
        try
        {
            // Any failure to connect is reported as Forbidden, with the message given by the
            // connector.
            if (!_connector.CreateAndConnectSession(context, connection_settings, out var session, out string result_msg))
            {
                return new GetContentStreamResult(StatusCodes.Forbidden, result_msg);
            }

            try
            {
                string remote_file_path = node_id;
                // The file name is whatever follows the last '/', so "/in/scan.pdf" gives
                // "scan.pdf"; a path with no '/' gives the whole string, since LastIndexOf returns
                // -1 and the slice starts at 0.
                string remote_filename = remote_file_path[(remote_file_path.LastIndexOf('/') + 1)..];
                
                // The remote extension is kept on the temporary file, so "scan.pdf" becomes a
                // random name ending in ".pdf"; an empty extension leaves the random name without
                // one.
                string local_file_ext = Path.GetExtension(remote_filename);
                var path = GenerateTempFilePath(Path.GetTempPath(), local_file_ext);
                
                context.Logger.LogInformation($"Opening file stream '{path}'");
                
                // The stream is opened with DeleteOnClose, so the temporary file is removed by the
                // operating system as soon as the last handle is closed, whether by the caller or
                // by the finally block below.
                var file_stream = new FileStream(path, 
                    FileMode.Create, 
                    FileAccess.ReadWrite, 
                    FileShare.ReadWrite, 
                    4096, 
                    FileOptions.DeleteOnClose);
                
                // This flag decides who owns the stream: it is set only after a successful
                // download, and from then on the caller must dispose the returned stream to free
                // the handle and delete the file.
                bool keep_stream_open = false;
                try
                {
                    // The download is synchronous, so it runs on the thread pool to avoid blocking
                    // the caller; the cancellation token is not passed, so a running download
                    // cannot be cancelled here.
                    var result = await Task.Run(() => session.DownloadFile(remote_file_path, false, file_stream)).ConfigureAwait(false);
                    if (result.Success)
                    {
                        keep_stream_open = true;
                        return new GetContentStreamResult
                        {
                            Status = StatusCodes.Success,
                            FileName = new InvalidCharacters(context.Logger).RemoveFromFilename(remote_filename), 
                            ContentStream = file_stream,
                            ContentLength = file_stream.Length,
                        };
                    }
                
                    // On a failed download the message returned is the one left by session
                    // creation, not a download error.
                    return new GetContentStreamResult(StatusCodes.Failed, result_msg);
                }
                finally
                {
                    if (!keep_stream_open)
                    {
                        file_stream.Dispose();
                    }
                }
            }
            finally
            {
                // The session is closed on every path, including success, because the downloaded
                // data already sits in the local stream.
                session.Dispose();
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetContentStreamResult(StatusCodes.Failed, ex.Message);
        }
    }
    #endregion
    
    /// <summary>
    /// Generates a unique temporary file path within the specified folder using the given extension
    /// </summary>
    /// <param name="folder_path">The folder path where the temporary file will be created</param>
    /// <param name="extension">The file extension to use for the temporary file</param>
    /// <returns>A unique temporary file path</returns>
    private static string GenerateTempFilePath(string folder_path, string extension)
    {
        string file_path;
        int attempts = 0;
        // Each try draws a new random name; a name is rejected if either a file or a folder
        // already exists at that path, and after 100 collisions an IOException is thrown, which
        // the caller's catch turns into a Failed result.
        do
        {
            string file_name = Path.ChangeExtension(Path.GetRandomFileName(), extension);
            file_path = Path.Combine(folder_path, file_name);
            attempts++;
            if (attempts > 100)
            {
                throw new IOException($"Unable to create a unique temporary file name under path '{folder_path}'.");
            }
        }
        while (Exists(file_path));
        return file_path;
    }

    /// <summary>
    /// Check to see if a folder or a file exists at the path provided
    /// </summary>
    /// <param name="item_path">The path to check</param>
    /// <returns></returns>
    private static bool Exists(string item_path) => Directory.Exists(item_path) || File.Exists(item_path);
}
