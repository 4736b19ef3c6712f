using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Service.Actions
{
    /// <summary>
    /// Action to download a document to the PriraTor server
    /// </summary>
    internal class DocumentDownload : IDownload
    {
        private readonly Connector _connector;

        public DocumentDownload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Provide an opportunity to modify the download settings
        /// </summary>
        /// <param name="context"></param>
        /// <param name="download_settings"></param>
        /// <returns></returns>
        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            // Returning true leaves the download settings unchanged.
            return true;
        }

        /// <summary>
        /// Download the document content from the source repository as a Stream
        /// </summary>
        /// <param name="context">Service context</param>
        /// <param name="connection_settings">Connection settings for the service to connect to the source repository</param>
        /// <param name="client_authorisation">Client authorisation or credentials</param>
        /// <param name="download_settings">Field set specific to the download action</param>
        /// <param name="node_id">The node, document, or folder id to download</param>
        /// <param name="cancellation_token">Token to cancel the operation</param>
        /// <returns>ActionResult Result containing the download stream or temporary file path</returns>
        public async Task<Sdk.Service.Actions.Download.GetContentStreamResult> GetContentStreamAsync(IContext context,
                                                                              ISettings connection_settings,
                                                                              ClientAuthorisation client_authorisation,
                                                                              ISettings download_settings,
                                                                              string node_id,
                                                                              CancellationToken cancellation_token)
        {
            try
            {
                //Create a new client connection
                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out IAltusEcmClient altus_client);
                // Any non-success status from the logon is returned as is, with a leading message
                // added ahead of the client's own errors.
                if (result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new Sdk.Service.Actions.Download.GetContentStreamResult(result.Status, new List<string> { "Error logging on" }.Concat(result.Errors));
                }

                context.Logger.LogInformation($"Getting document by id '{node_id}'");

                //Use the temp prefix to generate a temporary file path
                var temp_prefix = Path.GetTempPath();
                // The system temp directory is passed as the target folder, and the cancellation
                // token is not forwarded, so a cancel request does not stop the transfer.
                var download_result = await altus_client.DownloadFileAsync(node_id, temp_prefix, default).ConfigureAwait(false);

                //If unsuccessful, return the error
                if (!download_result.Success)
                {
                    return new Sdk.Service.Actions.Download.GetContentStreamResult(download_result.ToStatusCode(), download_result.ErrorMessage);
                }

                var file_name = download_result.Value;
                // The client returns only a file name, so the full path is rebuilt against the
                // same temp prefix that was passed in; the two must stay in step.
                var files_path = Path.Combine(temp_prefix, file_name);

                context.Logger.LogInformation($"Downloaded file from AltusECM: {node_id}");
                context.Logger.LogInformation($"Opening file stream with DeleteOnClose option '{files_path}'");

                //Return a stream to the file with the DeleteOnClose file options    
                const FileOptions file_options = FileOptions.DeleteOnClose;
                const int buffer_size = 4096;
                // DeleteOnClose ties the temp file's lifetime to this stream: once the caller
                // disposes ContentStream the downloaded copy is removed, so nothing else may
                // reopen it by path. OpenOrCreate means a missing file yields an empty stream
                // rather than an exception.
                var file_stream = new FileStream(files_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, buffer_size, file_options);

                // The name handed back is a versioned name built from file_name, not the temp
                // path; the caller gets a bare file name while the stream still points at the temp
                // copy.
                var file_path = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(file_name, 0);

                return new Sdk.Service.Actions.Download.GetContentStreamResult
                {
                    Status = StatusCodes.Success,
                    FileName = file_path,                       //Return the file name, NOT a full path
                    ContentLength = file_stream.Length,
                    ContentStream = file_stream
                };
            }
            catch (Exception ex)
            {
                // Every exception, including I/O failure opening the temp file, becomes an Error
                // result rather than propagating to the caller.
                context.Logger.LogWarning(ex, ex.ToString());
                var result = new Sdk.Service.Actions.Download.GetContentStreamResult(StatusCodes.Error,
                    $"GetContentStreamAsync Ex: {ex.Message}");
                return result;
            }
        }
    }
}
