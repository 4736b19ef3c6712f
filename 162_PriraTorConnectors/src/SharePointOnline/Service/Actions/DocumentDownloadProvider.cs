/*
 * Downloads one SharePoint document into memory for the connector SDK. It checks the node id,
 * opens a client through the shared Connector, and asks the client to write the document into a
 * MemoryStream. On success the rewound stream, its length and the file name taken from the node id
 * go back to the caller, who then owns the stream. On a failed download, a failed connection or an
 * exception, it returns only an error status and message.
 */
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.SharePointOnline.Client;

namespace PriraTor.Connectors.SharePointOnline.Service.Actions
{
    internal class DocumentDownloadProvider : IDownload
    {
        private readonly Connector _connectionManager;

        public DocumentDownloadProvider(Connector connection_manager)
        {
            _connectionManager = connection_manager;
        }

        #region IActionProvider

        /// <summary>
        /// The download action declares no settings, so download_settings is never read.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            return true;
        }

        #endregion

        #region IDownload

        public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token = default)
        {
            try
            {
                // A null or empty id is rejected before any connection is made.
                if (string.IsNullOrEmpty(node_id))
                {
                    context.Logger.LogWarning("Invalid node id specified");
                    return await Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Error, "Invalid node id specified"));
                }

                (var status_code, var client, var error_message) = _connectionManager.CreateConnection(context, connection_settings, client_authorisation);
                if (status_code != Sdk.Service.StatusCodes.Success)
                    return await Task.FromResult(new GetContentStreamResult(status_code, error_message));

                // The client is disposed when this block exits; the returned stream is separate
                // from it and stays open.
                using (client)
                {
                    var content_stream = new MemoryStream();
                    // The finally block frees the stream only when this flag is set, which happens
                    // only on the failure branch; on success the stream goes to the result and the
                    // caller must dispose it.
                    var dispose_stream = false;
                    try
                    {
                        var download_result = client.DownloadDocument(node_id, content_stream, out var message);
                        if (download_result == true)
                        {
                            // The download leaves the position at the end; rewinding lets the
                            // caller read from the first byte.
                            content_stream.Position = 0;
                            return await Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Success, "")
                            {
                                FileName = client.ExtractFileName(node_id),
                                ContentStream = content_stream,
                                ContentLength = content_stream.Length
                            });
                        }
                        else
                        {
                            // The stream is not returned on failure, so the finally block disposes
                            // it here.
                            dispose_stream = true;
                            return await Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Error, $"Unable to download file '{node_id}' - {message}"));
                        }
                    }
                    finally
                    {
                        if (dispose_stream)
                            content_stream.Dispose();
                    }
                }
            }
            catch (ConnectionException e)
            {
                return await Task.FromResult(new GetContentStreamResult(e.StatusCode, e.Message));
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return await Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Error, e.Message));
            }
        }

        #endregion
    }
}
