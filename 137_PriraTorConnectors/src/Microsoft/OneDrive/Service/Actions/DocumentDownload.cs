/*
 * Serves a OneDrive document as a stream for the download action. GetContentStreamAsync logs on
 * through the connector, reads the Delete on Download setting and decodes the node id into item,
 * drive and user ids. It then has the client download the file into the system temp folder. The
 * file is opened with DeleteOnClose and handed back, so the temporary copy lasts only as long as
 * the caller keeps the stream open. Client failures, unauthorised exceptions and other exceptions
 * are each mapped to a GetContentStreamResult status instead of being thrown.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.OneDrive.Service.Actions
{
    internal class DocumentDownload : IDownload
    {
        /// <summary>
        /// SettingDefinitions registers the check box under this key and
        /// LoadDocumentDownloadSettings reads it back, so both must use the same id.
        /// </summary>
        private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

        private readonly Connector _connector;

        public DocumentDownload(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            // The Checked state of this check box becomes DeleteOnDownload, which is passed to
            // DownloadFileAsync.
            download_settings.AddCheckBoxSetting(DELETE_ON_DOWNLOAD_PARAM_ID, 
                "Delete on Download", 
                "Delete the downloaded file from Microsoft OneDrive, after download.", 
                "true", 
                "false", false);

            return true;
        }

        private DocumentDownloadSettings LoadDocumentDownloadSettings(ISettings action_settings)
        {
            return new DocumentDownloadSettings
            {
                DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
            };
        }

        public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                ActionResult login_result = _connector.CreateClient(context, connection_settings, client_authorisation, out OneDriveClient one_drive_client);

                if (login_result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    // The generic logon message is placed ahead of the connector's own errors, and
                    // the logon status is passed on unchanged.
                    return new GetContentStreamResult(login_result.Status, new string[] { "Error logging on" }.Concat(login_result.Errors));
                }

                DocumentDownloadSettings doc_dl_settings = LoadDocumentDownloadSettings(download_settings);

                // The null-conditional accesses below let a null result pass null ids to the
                // client rather than throwing here.
                IdHandler drive_item_id = IdHandler.Deserialise(node_id);

                context.Logger.LogInformation($"Getting document by id '{node_id}'");

                string temp_path = Path.GetTempPath();
                var download_result =
                    await one_drive_client.DownloadFileAsync(
                        drive_item_id?.ItemId, temp_path, doc_dl_settings.DeleteOnDownload, 
                        drive_item_id?.DriveId, drive_item_id?.UserId, CancellationToken.None).ConfigureAwait(false);

                if (!download_result.Success)
                {
                    // Maps the client result's status to a connector status code and keeps its
                    // error message.
                    return new GetContentStreamResult(ClientResultExtensions.ToStatusCode(download_result), download_result.ErrorMessage);
                }

                // The client returns the downloaded file's name, which is combined with the temp
                // folder to locate the file.
                var drive_item_id_name = download_result.Value;

                string file_path = Path.Combine(temp_path, drive_item_id_name);
                context.Logger.LogInformation($"Downloaded file from Microsoft OneDrive: {node_id}");

                context.Logger.LogInformation($"Opening file stream with DeleteOnClose option '{file_path}'");
                // DeleteOnClose removes the temp file when the caller disposes the stream, so the
                // returned stream owns the file. FileShare.Read lets others read the file while
                // the stream is open.
                var reader = new FileStream(file_path, FileMode.OpenOrCreate, 
                    FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);

                return new GetContentStreamResult
                {
                    Status = StatusCodes.Success,
                    FileName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(drive_item_id_name, 0),
                    ContentLength = reader.Length,
                    ContentStream = reader
                };
            }
            catch (OneDriveClientException exception) when (exception.StatusCode == HttpStatusCode.Unauthorized)
            {
                // An unauthorised client exception is reported as LoginFailed without logging.
                return new GetContentStreamResult(StatusCodes.LoginFailed, exception.Message);
            }
            catch (Exception exception)
            {
                // Any other exception is logged with its full text and returned as Error, with the
                // message prefixed by the method name.
                context.Logger.LogWarning(exception, exception.ToString());
                return new GetContentStreamResult(StatusCodes.Error, $"GetContentStreamAsync Ex: {exception.Message}");
            }
        }
    }

    /// <summary>
    /// Holds the download options read from the action settings.
    /// </summary>
    internal record DocumentDownloadSettings
    {
        public bool DeleteOnDownload { get; init; }
    }
}
