namespace PriraTor.Blackbaud.PaymentsApi
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Logging.Abstractions;

    /// <summary>
    /// Responsible for setting the authorisation header using the specified
    /// session's access token.  Needs to be derived from
    /// <see cref="HttpClientHandler"/>, as that is what gets called in the
    /// pipeline ("inner") to add further functionality.
    /// </summary>
    public class AuthorisationHandler : HttpClientHandler
    {
        private readonly ILogger _logger;
        private readonly ISession _session;
        private readonly IApiSubscription _subscription;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AuthorisationHandler"/> class.
        /// </summary>
        /// <param name="session">The authorisation session.</param>
        /// <param name="subscription">The subscription credentials.</param>
        /// <param name="logger">A logger for message pipeline information.</param>
        public AuthorisationHandler(ISession session, IApiSubscription subscription, ILogger logger = null)
        {
            // A missing logger falls back to a no-op logger, so the pipeline can log
            // unconditionally without null checks.
            _logger = logger ?? NullLogger.Instance;
            _session = session;
            _subscription = subscription;
            // None leaves the choice of TLS protocol version to the operating system rather than
            // pinning one here.
            this.SslProtocols = System.Security.Authentication.SslProtocols.None;
        }

        /// <summary>
        /// Sends a request to the specified URI as an asynchronous operation
        /// and return the response as a task with attached cancellation token
        /// and progress report.  Specifically, this adds the specified
        /// authorisation session's access token to the outgoing request's
        /// headers.
        /// </summary>
        /// <param name="request">The inbound request.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>Awaitable task.</returns>
        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request, CancellationToken cancellation_token)
        {
            // The subscription key is added once per outgoing request, before either attempt, so
            // the retry reuses the same request and keeps the header.
            request.Headers.Add("bb-api-subscription-key", _subscription.PrimaryKey);
            HttpResponseMessage response = await SendAuthorisedAsync(request, cancellation_token)
                .ConfigureAwait(false);
            // If it failed because of authorisation, get a new authorisation
            // token and try it all again
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // The session is invalidated before the retry so that the next token request
                // fetches a fresh token instead of returning the refused one.
                await _session.InvalidateAsync(cancellation_token)
                    .ConfigureAwait(false);
                // The refused response is released before being replaced, because only the second
                // response is returned to the caller.
                response.Dispose();
                // Only one retry is made; a second Unauthorized reply is returned as it stands and
                // is then treated as an error by the caller.
                response = await SendAuthorisedAsync(request, cancellation_token)
                    .ConfigureAwait(false);
            }

            return response;
        }

        /// <summary>
        /// Sets the bearer header from the session's current token and passes the request down the
        /// handler chain. Assigning Authorization replaces any earlier value, so calling this twice
        /// on the same request does not add a second header.
        /// </summary>
        private async Task<HttpResponseMessage> SendAuthorisedAsync(
            HttpRequestMessage request, CancellationToken cancellation_token)
        {
            string access_token = await _session.GetAccessTokenAsync(
                    cancellation_token).ConfigureAwait(false);
            request.Headers.Authorization = new AuthenticationHeaderValue(
                "Bearer", access_token);

            // Logs only the method and URI, so request bodies and headers never reach the log from
            // here.
            _logger.LogInformation($"{request.Method} {request.RequestUri}");

            return await base.SendAsync(request, cancellation_token)
                .ConfigureAwait(false);
        }
    }
}
