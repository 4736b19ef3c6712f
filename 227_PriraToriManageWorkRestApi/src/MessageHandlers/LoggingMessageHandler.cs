/*
 * Logs each HTTP call that passes through the handler pipeline. The method and URI go out at
 * Information, and the status at Information or Warning. At Trace level it also logs a full dump
 * of the request and response, built by HttpMessageTraceBuilder. The request is logged before it
 * is passed on, and the response after it returns.
 */
using Microsoft.Extensions.Logging;
using System.Net.Http;
using PriraTor.iManageWork.RestApi.MessageHandlers;
namespace PriraTor.iManageWork.RestApi.MessageHandlers;

internal class LoggingMessageHandler : DelegatingHandler
{
    /// <summary>
    /// Only JSON bodies are printed in traces; every other media type appears as
    /// &lt;ignored-media-type&gt;.
    /// </summary>
    private static readonly string[] TRACE_MEDIA_TYPES = new[]
    {
        "application/json",
        "text/json"
    };

    private readonly ILogger _logger;

    public LoggingMessageHandler(ILogger logger)
    {
        _logger = logger;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        _logger.LogInformation("{Method} {RequestUri}", request.Method, request.RequestUri);
        if (_logger.IsEnabled(LogLevel.Trace))
        {
            if (request.Content != null)
            {
                // Buffering lets the trace builder read the body while leaving it readable for
                // sending or for the caller.
                await request.Content.LoadIntoBufferAsync()
                    .ConfigureAwait(false);
            }
            var request_trace_builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
            var request_message = await request_trace_builder.TraceRequest(request)
                .ConfigureAwait(false);
            _logger.LogTrace(request_message);
        }

        var response = await base.SendAsync(request, cancellation_token)
            .ConfigureAwait(false);
        // Any status outside 200 to 299, such as 401 or 500, is logged at Warning.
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
                await response.Content.LoadIntoBufferAsync()
                    .ConfigureAwait(false);
            }
            // A new builder is made for each message, because a builder's text accumulates across
            // calls.
            var response_trace_builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
            var response_message = await response_trace_builder.TraceResponse(response)
                .ConfigureAwait(false);
            _logger.LogTrace(response_message);
        }
        return response;
    }
}
