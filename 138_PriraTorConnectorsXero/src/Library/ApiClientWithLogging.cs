/*
 * Subclasses the Xero client's ApiClient so every outgoing RestSharp request gets logging
 * callbacks attached before it is sent. The request callback logs method and URI at Information
 * level. The response callback logs status at Information on success and at Warning otherwise.
 * When Trace is enabled, both callbacks also buffer the body and pass the message to a new
 * HttpMessageTraceBuilder, limited to JSON media types, then log the full dump.
 */
using Microsoft.Extensions.Logging;
using RestSharp;
using Xero.NetStandard.OAuth2.Client;

namespace PriraTor.Connectors.Xero.Library;

public class ApiClientWithLogging : ApiClient {
    private readonly ILogger _logger;

    public ApiClientWithLogging(ILogger logger) {
        _logger = logger;
    }

    protected override void InterceptRequest(RestRequest request) {
        request.OnBeforeRequest = LogRequest;
        request.OnAfterRequest  = LogResponse;
    }

    private async ValueTask LogRequest(System.Net.Http.HttpRequestMessage request) {
        _logger.LogInformation($"HTTP {request.Method} to: {request.RequestUri}");
        if (_logger.IsEnabled(LogLevel.Trace)) {
            if (request.Content != null) {
                // Buffering the body lets the trace builder read it while the content can still be
                // read or sent afterwards.
                await request.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            }
            // A new builder is made per message because each one keeps appending to its own
            // StringBuilder and never clears it.
            HttpMessageTraceBuilder builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
            string trace = await builder.TraceRequest(request).ConfigureAwait(false);
            _logger.LogTrace(trace);
        }
    }

    private async ValueTask LogResponse(System.Net.Http.HttpResponseMessage response) {
        if (response.IsSuccessStatusCode) {
            _logger.LogInformation("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);
        } else {
            _logger.LogWarning("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);
        }
        if (_logger.IsEnabled(LogLevel.Trace)) {
            if (response.Content != null) {
                await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            }
            HttpMessageTraceBuilder builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
            string trace = await builder.TraceResponse(response).ConfigureAwait(false);
            _logger.LogTrace(trace);
        }
    }

    /// <summary>
    /// Only bodies with these media types are written into traces, compared case-insensitively by
    /// the builder; others show a placeholder.
    /// </summary>
    private static readonly string[] TRACE_MEDIA_TYPES = [
        "application/json",
        "text/json"
    ];
}
