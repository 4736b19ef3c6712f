/*
 * Logs the method and URI of each request, then the response status, at Information on success and
 * Warning otherwise. When Trace logging is enabled it also writes full request and response traces
 * through HttpMessageTraceBuilder, printing bodies only for the XML media types.
 */
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients.MessageHandlers
{
    public class RequestLoggerHandler : DelegatingHandler
    {
        private static readonly string[] TRACE_MEDIA_TYPES = { MediaTypeNames.Application.Xml, MediaTypeNames.Text.Xml };
        private readonly ILogger _logger;

        public RequestLoggerHandler(ILogger logger)
        {
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            _logger.LogInformation($"HTTP {request.Method} to: {request.RequestUri}");

            if (_logger.IsEnabled(LogLevel.Trace))
            {
                if (request.Content != null)
                {
                    // Buffering lets the tracer read the body while leaving it intact for sending;
                    // without it, a stream body could be consumed before it is transmitted.
                    await request.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                }

                // A new builder is created for each trace because a builder's text accumulates.
                var traceBuilder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
                string trace = await traceBuilder.TraceRequest(request).ConfigureAwait(false);

                _logger.LogTrace(trace);
            }

            HttpResponseMessage response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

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
                    // Buffered so that both the tracer and the later deserialisation in
                    // XmlHttpClient can read the same response body.
                    await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                }

                var traceBuilder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
                string trace = await traceBuilder.TraceResponse(response).ConfigureAwait(false);

                _logger.LogTrace(trace);
            }

            return response;
        }
    }
}
