/*
 * Limits each request to a fixed time by linking a timer-based cancellation token with the
 * caller's token and passing the linked token down the chain. When the timer fires, the
 * cancellation is logged and turned into a TimeoutException, while cancellation by the caller
 * propagates unchanged.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.Http.MessageHandlers
{
    /// <summary>Primary <see cref="DelegatingHandler"/> enforcing request timeouts.</summary>
    internal sealed class RequestTimeoutHandler : DelegatingHandler
    {
        private readonly TimeSpan _requestTimeout;
        private readonly ILogger _logger;

        public RequestTimeoutHandler(TimeSpan request_timeout, ILogger logger)
        {
            _requestTimeout = request_timeout;
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellation_token)
        {
            // The timer starts here, so the limit covers the whole inner SendAsync call; both
            // token sources are disposed when it ends.
            using (CancellationTokenSource timeout_cts = new CancellationTokenSource(_requestTimeout))
            {
                CancellationToken timeout_cancellation_token = timeout_cts.Token;
                using (CancellationTokenSource linked_cts = CancellationTokenSource.CreateLinkedTokenSource(timeout_cancellation_token, cancellation_token))
                {
                    try
                    {
                        return await base.SendAsync(request, linked_cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        // The timer token is checked rather than the caller's, so if both were
                        // cancelled the timeout wins. Example: a 5 s limit expiring gives "Request
                        // timed out after 5000ms".
                        if (timeout_cancellation_token.IsCancellationRequested)
                        {
                            _logger.LogWarning("Request timed out after {RequestTimeout:0}ms", _requestTimeout.TotalMilliseconds);
                            throw new TimeoutException($"Request timed out after {_requestTimeout.TotalMilliseconds:0}ms");
                        }

                        throw;
                    }
                }
            }
        }
    }
}
