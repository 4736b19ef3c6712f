using Microsoft.Extensions.Logging;

namespace FentaZo.Clients.MessageHandlers
{
    /// <summary>
    /// DelegatingHandler that logs request and response information to a specified abstract <see cref="ILogger"></see>.
    /// </summary>
    internal class LoggingMessageHandler : DelegatingHandler
    {
        private readonly ILogger _logger;

        /// <summary>
        /// initializes a new instance of the <see cref="LoggingMessageHandler"/> class.
        /// </summary>
        /// <param name="logger"><see cref="ILogger"></see> that is used for logging.</param>
        public LoggingMessageHandler(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Log the request, then sends a request to the inner handler to send to the server.
        /// During processing the response, the response is logged then the <see cref="HttpResponseMessage"/> is returned.
        /// </summary>
        /// <param name="request">The HTTP request message to send to the server.</param>
        /// <param name="cancellation_token">A cancellation token to cancel operation.</param>
        /// <returns>Returns <see cref="HttpResponseMessage"/>..The task object representing the asynchronous operation.</returns>
        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellation_token)
        {
            // The request is logged before it is sent, so it appears even when the inner handler
            // throws and no status line follows.
            _logger.LogInformation($"{request.Method} {request.RequestUri}");

            // Exceptions from the inner handler, including cancellation, pass through without
            // being logged here.
            var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

            // Only 2xx codes count as success. Other codes are logged as warnings but are still
            // returned to the caller, not thrown.
            if (response.IsSuccessStatusCode)
            {
                _logger.LogInformation($"StatusCode={response.StatusCode} ReasonPhrase={response.ReasonPhrase}");
            }
            else
            {
                _logger.LogWarning($"StatusCode={response.StatusCode} ReasonPhrase={response.ReasonPhrase}");
            }

            return response;
        }
    }
}
