/*
 * Provides delegating handlers for an HttpClient pipeline: one resends on 429 Too Many Requests,
 * one logs each request and its status, one puts a time limit on a request, and one attaches a
 * sign-in ticket and signs in again after a 401. Each handler passes the request on through
 * base.SendAsync and sees the response of the handlers below it. None keeps state between requests
 * except through the logger or the authentication handler it is given.
 */
using System.Net;
using Microsoft.Extensions.Logging;

namespace AlraVia.ContentServer.Rest.Api.Clients.MessageHandlers
{
    /// <summary>Sends a request again, after the server's Retry-After (or 1, 2, 4 s), while it answers 429 Too Many Requests (3 retries).</summary>
    public class TooManyRequestsRetryHandler(ILogger logger) : DelegatingHandler
    {
        /// <summary>
        /// Counts retries, not sends, so a request goes out at most four times.
        /// </summary>
        private const int MAXIMUM_RETRIES = 3;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            for (var attempt = 0; ; attempt++)
            {
                var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
                // Attempts run 0 to 3; a 429 on attempt 3 is returned to the caller as is, like
                // any other status.
                if (response.StatusCode != HttpStatusCode.TooManyRequests || attempt == MAXIMUM_RETRIES)
                {
                    return response;
                }
                // Only a Retry-After given in seconds has a Delta; a date form or a missing header
                // falls back to 1 << attempt, so 1 s, 2 s and then 4 s.
                var delay = response.Headers.RetryAfter?.Delta ?? TimeSpan.FromSeconds(1 << attempt);
                logger.LogInformation("Too many requests: retrying {Method} {Uri} in {Delay}", request.Method, request.RequestUri, delay);
                // Each refused response is released before waiting; only the last response reaches
                // the caller.
                response.Dispose();
                // Cancelling during the wait ends the loop with an OperationCanceledException.
                await Task.Delay(delay, cancellation_token).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Logs each request and the status it got.</summary>
    public class RequestLoggerHandler(ILogger logger) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            logger.LogDebug("Request: {Method} {Uri}", request.Method, request.RequestUri);
            var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
            logger.LogDebug("Response: {Method} {Uri} {Status}", request.Method, request.RequestUri, (int)response.StatusCode);
            return response;
        }
    }

    /// <summary>Ends a request that takes longer than Timeout (100 s) with a TaskCanceledException.</summary>
    public class RequestTimeoutHandler(ILogger logger) : DelegatingHandler
    {
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            // The linked token fires on the caller's cancellation or when the timer runs out,
            // whichever comes first.
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellation_token);
            timeout.CancelAfter(Timeout);
            try
            {
                return await base.SendAsync(request, timeout.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellation_token.IsCancellationRequested)
            {
                logger.LogWarning("Request timed out: {Method} {Uri}", request.Method, request.RequestUri);
                throw new TaskCanceledException($"The request timed out after {Timeout.TotalSeconds} seconds.");
            }
        }
    }

    /// <summary>
    /// Adds the authentication handler's ticket to each request; when the server refuses it (401), signs in again
    /// and sends the request once more.
    /// </summary>
    public class TicketAuthorisationHandler(ILogger logger, IAuthenticationHandler authentication_handler) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            var ticket = await authentication_handler.GetTicketAsync(cancellation_token).ConfigureAwait(false);
            // The header is removed before it is added, so a resent request carries only one
            // ticket.
            request.Headers.Remove(authentication_handler.HeaderName);
            request.Headers.TryAddWithoutValidation(authentication_handler.HeaderName, ticket);
            var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
            // A 401 on a request with a stream or multipart body is returned without a resend,
            // since that content was read by the first send.
            if (response.StatusCode != HttpStatusCode.Unauthorized || request.Content is StreamContent or MultipartContent)
            {
                return response;
            }
            logger.LogInformation("Ticket refused: signing in again");
            response.Dispose();
            // The refused ticket is handed back so the next GetTicketAsync signs in again instead
            // of returning it.
            authentication_handler.InvalidateTicket(ticket);
            ticket = await authentication_handler.GetTicketAsync(cancellation_token).ConfigureAwait(false);
            request.Headers.Remove(authentication_handler.HeaderName);
            request.Headers.TryAddWithoutValidation(authentication_handler.HeaderName, ticket);
            // The second answer is returned whatever its status; there is no further retry.
            return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
        }
    }
}
