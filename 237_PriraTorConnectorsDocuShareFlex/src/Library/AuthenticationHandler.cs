using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.DocuShare.Flex.Library;

/// <summary>
/// Base for request signing: subclasses set credentials in ProcessRequest and ask for a retry in
/// ProcessResponse.
/// </summary>
public abstract class AuthenticationHandler : IDisposable
{
    public const string AUTH_SYMBOL = "Authorization";

    public ILogger Logger { get; }

    public bool IsDisposed { get; private set; }

    public AuthenticationHandler(ILogger logger)
    {
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task<HttpResponseMessage> SendAsync(HttpClient http_client, HttpRequestMessage request, CancellationToken cancellation_token)
    {
        // process the request...
        ProcessRequest(request, cancellation_token);

        // Checked after ProcessRequest so a cancellation during it stops the send.
        cancellation_token.ThrowIfCancellationRequested();

        // send the reqest and get the response...
        var response = await http_client.SendAsync(request, cancellation_token).ConfigureAwait(false);

        // check the response status and determine whether to retry...
        ProcessResponse(request, response, cancellation_token, out bool retry);

        // If required, retry a single time after some form of processing in the event handlers...
        if (retry)
        {
            cancellation_token.ThrowIfCancellationRequested();

            Logger.LogInformation("Retrying HTTP request");

            // The first response is dropped before its replacement is fetched, so only the last
            // response reaches the caller.
            response.Dispose();

            // A sent request message cannot be sent again, so a copy is sent and ProcessRequest
            // must update it for the second attempt.
            request = await CloneRequestAsync(request).ConfigureAwait(false);

            ProcessRequest(request, cancellation_token);

            cancellation_token.ThrowIfCancellationRequested();

            response = await http_client.SendAsync(request, cancellation_token).ConfigureAwait(false);

            // The retry flag is ignored here, so at most two sends happen.
            ProcessResponse(request, response, cancellation_token, out _); // retry only once
        }

        // The caller owns and must dispose the returned response.
        return response;
    }

    private static async Task<HttpRequestMessage> CloneRequestAsync(HttpRequestMessage request)
    {
        var clone = new HttpRequestMessage(request.Method, request.RequestUri) { Version = request.Version };
        foreach (var header in request.Headers)
            clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
        // ProcessRequest sets the credentials again.
        clone.Headers.Remove(AUTH_SYMBOL);
        if (request.Content != null)
        {
            var bytes = await request.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            clone.Content = new ByteArrayContent(bytes);
            foreach (var header in request.Content.Headers)
                clone.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }
        return clone;
    }

    protected abstract void ProcessRequest(HttpRequestMessage request, CancellationToken cancellationToken);

    protected abstract void ProcessResponse(HttpRequestMessage request, HttpResponseMessage response, CancellationToken cancellationToken, out bool retry);

    protected virtual void Dispose(bool disposing)
    {
        if (!IsDisposed)
        {
            // Only records disposal; subclasses that hold resources override this.
            IsDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(true);
    }
}
