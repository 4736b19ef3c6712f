/*
 * Turns a Drive document into a stream for the SDK's download action. GetContentStreamAsync opens
 * a DriveClient through the shared Connector and reads the DeleteOnDownload checkbox. It then has
 * DriveClient save the file into the system temp folder and opens that file as the result's
 * stream. The caller owns that stream, and because it is opened with DeleteOnClose, closing it
 * also removes the temp file. Errors come back as status results, following the same pattern as
 * the browse action.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Google.Drive.Service.Actions
{
    /// <summary>
    /// Parsed form of the download settings; its one flag is passed straight to
    /// DriveClient.DownloadFileAsync.
    /// </summary>
    internal record class DocumentDownloadSettings
    {
        public bool DeleteOnDownload { get; init; }
    }

    internal class DocumentDownload : IDownload
    {
        private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

        private readonly Connector _connector;

        public DocumentDownload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the single checkbox that LoadSettings reads back; always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            download_settings.AddCheckBoxSetting(DELETE_ON_DOWNLOAD_PARAM_ID, "Delete on Download", "Delete the downloaded file from Google Drive, after download.", "true", "false", false);
            return true;
        }

        private static DocumentDownloadSettings LoadSettings(ISettings action_settings)
        {
            return new DocumentDownloadSettings
            {
                DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
            };
        }

        /// <summary>
        /// The stream is opened only after DownloadFileAsync reports success, so a failed login or
        /// download returns a status result with no open file handle.
        /// </summary>
        public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token)
        {
            DriveClient client = null;
            try
            {
                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out client);
                if (result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new GetContentStreamResult(result.Status, result.Errors.Prepend("Error logging on"));
                }

                var settings = LoadSettings(download_settings);

                context.Logger.LogInformation("Getting document by id '" + node_id + "'");

                // Download the source node to a directory. This will delete the source document if required.
                // The reason for downloading to a file, is because GetContentStreamResult uses a stream.

                FileStream file_stream = null;

                string temp_path = Path.GetTempPath();

                // The value returned on success is the saved file's name, not a full path, which
                // is why it is joined with temp_path below.
                var downloaded_result = await client.DownloadFileAsync(node_id, temp_path, settings.DeleteOnDownload).ConfigureAwait(false);

                if(!downloaded_result.Success)
                {
                    return new GetContentStreamResult(downloaded_result.ToStatusCode(), downloaded_result.ErrorMessage);
                }

                var downloaded_file_name = downloaded_result.Value;
                var file_path = Path.Combine(temp_path, downloaded_file_name);

                context.Logger.LogInformation("Downloaded file from Google Drive: " + node_id);

                // Open a file stream with DeleteOnClose option so temp OS files will be auto cleaned up after the stream has been consumed
                context.Logger.LogInformation("Opening file stream with DeleteOnClose option '" + file_path + "'");

                // FileShare.Read lets other readers open the file while this stream is held, and
                // ContentLength is read from the open stream, so it matches the bytes on disk.
                file_stream = new FileStream(file_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);

                // FileName is not the raw Drive name but whatever GenerateVersionedFilePath
                // derives from it.
                var get_content_stream_result = new GetContentStreamResult
                {
                    Status = StatusCodes.Success,
                    FileName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(downloaded_file_name),
                    ContentLength = file_stream.Length,
                    ContentStream = file_stream
                };
                return get_content_stream_result;
            }
            catch (DriveClientException drve_ex) when (drve_ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                return new GetContentStreamResult(StatusCodes.Unauthorised, drve_ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // Unlike the other results, this message is prefixed with the method name.
                return new GetContentStreamResult(StatusCodes.CriticalError, "GetContentStreamAsync Ex: " + ex.Message);
            }
        }
    }
}
