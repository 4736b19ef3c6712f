/*
 * An HTTP pipeline handler that logs each request's method and URI at Information level. It logs
 * each response's status at Information on success and at Warning otherwise. When Trace logging is
 * enabled, it also writes full request and response traces through HttpMessageTraceBuilder,
 * showing only JSON bodies.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.MessageHandlers {
	using System.Net.Http;
	using System.Threading;
	using System.Threading.Tasks;
	using Microsoft.Extensions.Logging;
	
	
	public class RequestLoggerHandler : DelegatingHandler {
		
		/// <summary>
		/// Only bodies with these media types appear in traces; others show the ignored marker.
		/// </summary>
		private static readonly string[] TRACE_MEDIA_TYPES = new string[] {
				"application/json",
				"text/json"};
		
		private readonly Microsoft.Extensions.Logging.ILogger _logger;
		
		public RequestLoggerHandler(Microsoft.Extensions.Logging.ILogger logger) {
			this._logger = logger;
		}
		
		protected override async Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, System.Threading.CancellationToken cancellation_token) {
			Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(this._logger, $"HTTP {request.Method} to: {request.RequestUri}");
			if (this._logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Trace)) {
				if ((request.Content != null)) {
					// Buffering lets the trace read the body while the content can still be sent
					// by the inner handler afterwards.
					await request.Content.LoadIntoBufferAsync().ConfigureAwait(false);
				}
				HttpMessageTraceBuilder builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
				string trace_request_message = await builder.TraceRequest(request).ConfigureAwait(false);
				Microsoft.Extensions.Logging.LoggerExtensions.LogTrace(this._logger, trace_request_message);
			}
			HttpResponseMessage response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
			// IsSuccessStatusCode covers 200 through 299, so a 404 or a 500 is logged as a
			// warning.
			if (response.IsSuccessStatusCode) {
				Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(this._logger, "StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);
			}
			else {
				Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(this._logger, "StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);
			}
			if (this._logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Trace)) {
				if ((response.Content != null)) {
					// Buffering keeps the response body readable by the caller after the trace has
					// consumed it.
					await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
				}
				HttpMessageTraceBuilder builder = new HttpMessageTraceBuilder(TRACE_MEDIA_TYPES);
				string trace_response_message = await builder.TraceResponse(response).ConfigureAwait(false);
				Microsoft.Extensions.Logging.LoggerExtensions.LogTrace(this._logger, trace_response_message);
			}
			return response;
		}
	}
}
