/*
 * Downloads a SharePoint document, found by its node id, into memory and hands it back inside a
 * result that also carries the file name and length. A client is created from the connection
 * settings for each call, and the document is copied into a MemoryStream before the client is
 * disposed. Failures come back as status codes and messages instead of exceptions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.SharePoint2016.Library;
using Microsoft.Extensions.Logging;
using System.IO;

namespace PriraTor.Connectors.SharePoint2016.Service.Actions
{
    /// <summary>
    /// Downloads a SharePoint document.
    /// </summary>
    internal class DocumentDownloadProvider : IDownload, IActionProvider
    {
        /// <summary>
        /// Builds the SharePoint client from the connection settings on each call; a failed
        /// connection comes back as a status code and message.
        /// </summary>
        private readonly Connector _connectionManager;

        public DocumentDownloadProvider(Connector connection_manager)
        {
            _connectionManager = connection_manager;
        }

        /// <summary>
        /// Define the settings required for this integration.
        /// </summary>
        /// <param name="context">context about the currently executing operation</param>
        /// <param name="download_settings">Configurable settings for this job</param>
        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            // This action declares no settings of its own, so it only reports success.
            return true;
        }

        /// <summary>
        /// Downloads the document, then returns a stream with the contents.
        /// </summary>
        public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // A null or empty node id is rejected before any connection is opened.
                if (string.IsNullOrEmpty(node_id))
                {
                    context.Logger.LogWarning("Invalid node id specified");
                    return new GetContentStreamResult(StatusCodes.Error, "Invalid node id specified");
                }

                var (status_code, client, msg) = _connectionManager.CreateConnection(context, connection_settings, client_authorisation);
                if (status_code != StatusCodes.OK)
                    return new GetContentStreamResult(status_code, msg);

                // The client is disposed when the method returns, including on success; the
                // returned stream holds its own copy of the content, so it stays readable
                // afterwards.
                using var c = client;

                var file_stream = new MemoryStream();
                // On success the caller owns the stream through the result. The flag is set only
                // on the reported-failure path, so finally disposes the stream only there.
                var dispose_stream = false;
                try
                {
                    //suck down the file
                    if (c.DownloadDocument(node_id, file_stream, out var error_msg))
                    {
                        // Rewind after writing; otherwise the caller would start reading at the
                        // end and get no bytes.
                        file_stream.Position = 0;

                        return new GetContentStreamResult(StatusCodes.OK, "")
                        {
                            FileName = c.ExtractFileName(node_id),
                            ContentStream = file_stream,
                            ContentLength = file_stream.Length
                        };
                    }

                    dispose_stream = true;
                    return new GetContentStreamResult(StatusCodes.Error, $"Unable to download file '{node_id}' - {error_msg}");
                }
                finally
                {
                    if (dispose_stream)
                        file_stream.Dispose();
                }
            }
            catch (ConnectionException ce)
            {
                // Connection failures keep their own status code; any other exception is logged
                // and mapped to Error.
                return new GetContentStreamResult(ce.StatusCode, ce.Message);
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new GetContentStreamResult(StatusCodes.Error, e.Message);
            }
        }
    }
}
