/*
 * Logs each request's method and URI before sending. After sending, it logs the response status at
 * Information level on success and Warning level otherwise. When Trace level is enabled, it also
 * logs full request and response text built by HttpMessageTraceBuilder. Bodies are buffered first
 * so tracing can read them without consuming them.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Http.MessageHandlers;

/// <summary>
/// Logs HTTP message information.
/// </summary>
public sealed class LoggingMessageHandler(ILogger logger) : DelegatingHandler
{
    private readonly ILogger _logger = logger;
    /// <summary>
    /// Only bodies of these media types are written for string and stream content.
    /// </summary>
    private static readonly string[] TRACE_MEDIA_TYPES =
    [
        "application/json",
        "text/json"
    ];

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        _logger.LogInformation("{Method} {RequestUri}", request.Method, request.RequestUri);

        if (_logger.IsEnabled(LogLevel.Trace))
        {
            if (request.Content != null)
            {
                // Must be invoked prior to potentially reading the content
                await request.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            }
            // Creates a fresh builder per message because the builder's text accumulates.
            var trace_builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
            var request_trace = await trace_builder.TraceRequest(request).ConfigureAwait(false);

            _logger.LogTrace(request_trace);
        }

        var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

        if (response.IsSuccessStatusCode)
        {
            _logger.LogInformation("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);
        }
        else
        {
            _logger.LogWarning("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);
        }

        if (_logger.IsEnabled(LogLevel.Trace))
        {
            if (response.Content != null)
            {
                // Buffering lets the trace read the body while the caller can still read it
                // afterwards.
                await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            }

            var trace_builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
            var response_trace = await trace_builder.TraceResponse(response).ConfigureAwait(false);

            _logger.LogTrace(response_trace);
        }
        return response;
    }
}
