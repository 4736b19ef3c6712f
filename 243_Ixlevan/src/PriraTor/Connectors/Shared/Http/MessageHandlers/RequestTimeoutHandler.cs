/*
 * Bounds each request with a timeout scaled to the request body size. Before sending, it measures
 * the body, derives a duration from RequestTimeoutOptions and links a cancellation source to the
 * caller's token. A cancellation the caller did not ask for surfaces as TimeoutException.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Http.MessageHandlers;

/// <summary>
/// Controls the request timeout duration based on data sizes.
/// </summary>
public sealed class RequestTimeoutHandler(RequestTimeoutOptions options, ILogger logger) : DelegatingHandler
{
    private readonly RequestTimeoutOptions _options = options;
    private readonly ILogger _logger = logger;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        using var cts = await GetCancellationTokenSource(request, cancellation_token).ConfigureAwait(false);

        try
        {
            return await base.SendAsync(request, cts.Token).ConfigureAwait(false);
        }
        // If the exception is not caused by the cancellation token being tripped then rethrow as timeout exception
        catch (OperationCanceledException) when (!cancellation_token.IsCancellationRequested)
        {
            // Reached only when the size-based timer fired, not the caller's token.
            throw new TimeoutException();
        }
    }

    private async Task<CancellationTokenSource> GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var request_length = await GetRequestSizeAsync(request).ConfigureAwait(false);
        var timeout = CalculateRequestTimeout(request_length);

        _logger.LogDebug($"Setting Timeout: {timeout}");

        // The linked source lets caller cancellation still propagate. The using in SendAsync
        // disposes it after the send completes.
        var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellation_token);
        cts.CancelAfter(timeout);

        return cts;
    }

    private async Task<long> GetRequestSizeAsync(HttpRequestMessage request_message)
    {
        if (request_message.Content == null)
        {
            // A request with no body gets the Minimum timeout.
            return 0;
        }

        if (request_message.Content.Headers.ContentLength.HasValue)
        {
            return request_message.Content.Headers.ContentLength.Value;
        }

        // With no declared length, the body is buffered to measure it, which also lets it be read
        // again when sent.
        await request_message.Content.LoadIntoBufferAsync().ConfigureAwait(false);
        var stream = await request_message.Content.ReadAsStreamAsync().ConfigureAwait(false);

        return stream.Length;
    }

    private TimeSpan CalculateRequestTimeout(long content_length)
    {
        if (content_length == 0)
        {
            return _options.Minimum;
        }
        else
        {
            // Truncates the length to whole megabytes before multiplying. With the default
            // options, 3,670,016 bytes (3.5 MB) gives 3 × 25 s = 75 s, which is raised to the 100
            // s minimum. A 10 MB body gives 250 s.
            var calculated_time_ms = Math.Max((long)(content_length / 1048576.0) * _options.PerMegabyte.TotalMilliseconds, _options.Minimum.TotalMilliseconds);
            // Rounds to whole seconds using Math.Round's default to-even midpoint rule, so 4,500
            // ms becomes 4,000 ms.
            var request_timeout = Math.Round(calculated_time_ms / 1000, 0) * 1000;
            return TimeSpan.FromMilliseconds(request_timeout);
        }
    }
}
