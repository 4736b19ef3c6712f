/*
 * Logs each outgoing HTTP request and its response, and at Trace level also writes a full dump of
 * both. Method and URI are logged before the inner handler runs, status and reason after it; a
 * fresh HttpMessageTraceBuilder is made per message so the request and response texts stay
 * separate.
 */
using System.Net.Http;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.MessageHandlers;

/// <summary>
/// Implements message handling with logging of the request and response.
/// </summary>
internal class LoggingMessageHandler : DelegatingHandler
{
    /// <summary>
    /// Only JSON bodies are written into trace dumps; all other media types show as
    /// &lt;ignored-media-type&gt;.
    /// </summary>
    private static readonly string[] TRACE_MEDIA_TYPES = new[]
    {
        "application/json",
        "text/json"
    };

    private readonly ILogger _logger;

    public LoggingMessageHandler( ILogger logger )
    {
        _logger = logger;
    }

    protected override async Task<HttpResponseMessage> SendAsync( HttpRequestMessage request, CancellationToken cancellation_token )
    {
        _logger.LogInformation( "{Method} {RequestUri}", request.Method, request.RequestUri );

        if( _logger.IsEnabled( LogLevel.Trace ) )
        {
            if( request.Content != null )
            {
                // Buffering lets the trace read the body while the inner handler can still send
                // the same content.
                await request.Content.LoadIntoBufferAsync()
                             .ConfigureAwait( false );
            }

            var request_builder = new HttpMessageTraceBuilder( TRACE_MEDIA_TYPES );

            var request_message = await request_builder.TraceRequest( request )
                                                       .ConfigureAwait( false );

            _logger.LogTrace( request_message );
        }

        var response = await base.SendAsync( request, cancellation_token )
                                 .ConfigureAwait( false );

        // Non-2xx statuses log as warnings: a 401 logs at Warning, a 204 at Information.
        if( response.IsSuccessStatusCode )
        {
            _logger.LogInformation( "StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase );
        }
        else
        {
            _logger.LogWarning( "StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase );
        }

        if( _logger.IsEnabled( LogLevel.Trace ) )
        {
            if( response.Content != null )
            {
                // Buffering keeps the response body readable by the caller after the trace has
                // read it.
                await response.Content.LoadIntoBufferAsync()
                              .ConfigureAwait( false );
            }

            var response_builder = new HttpMessageTraceBuilder( TRACE_MEDIA_TYPES );

            var response_message = await response_builder.TraceResponse( response )
                                                         .ConfigureAwait( false );

            _logger.LogTrace( response_message );
        }

        return response;
    }
}
