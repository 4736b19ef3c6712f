/*
 * Downloads a document from a URL into a local file and reports success or the error message as a
 * ClientResult instead of throwing. The request goes through a new HttpClient that has only a
 * logging handler, so no Authorization header is added.
 */
using PriraTor.Connectors.Bellerio.ApiClients;
using PriraTor.Connectors.Shared.Http;
using PriraTor.Connectors.Shared.Http.MessageHandlers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Bellerio.PEPPOL;

internal sealed class FileDownloadClient
{
    private readonly ILogger _logger;

    public FileDownloadClient(ILogger logger)
    {
        _logger = logger;
    }

    public async Task<ClientResult> DownloadFileAsync(string document_url, string local_file_path, CancellationToken cancellation_token)
    {
        try
        {
            var http_client_factory = new HttpClientFactory(_logger);
            using var http_client = http_client_factory.Create(options => options.MessageHandlers.Add(new LoggingMessageHandler(_logger)));

            var http_request = new HttpRequestMessage()
            {
                RequestUri = new Uri(document_url),
                Method = HttpMethod.Get,
            };
            http_request.Headers.Accept.Clear();
            http_request.Headers.Accept.Add(new("application/octet-stream"));

            var http_response_message = await http_client.SendAsync(http_request, cancellation_token).ConfigureAwait(false);
            // A non-success status throws here and lands in the catch below, before any local file
            // is opened.
            http_response_message.EnsureSuccessStatusCode();

            await using var http_stream = await http_response_message.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);

            // FileMode.Create overwrites an existing file at this path, truncating it first.
            await using var file_stream = new FileStream(local_file_path, FileMode.Create, FileAccess.ReadWrite);
            await http_stream.CopyToAsync(file_stream, 4096, cancellation_token).ConfigureAwait(false);

            return ClientResult.Ok();
        }
        catch (Exception e)
        {
            _logger.LogError("Download file failed. Error = {ex}", e);
            return ClientResult.Error(e.Message);
        }
    }
}
