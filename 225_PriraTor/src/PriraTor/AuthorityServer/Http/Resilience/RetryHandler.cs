/*
 * Resends a request after a 408, 429 or 503 status, a connection failure or a TimeoutException,
 * asking an IRetryStrategy each time whether to retry and how long to wait. SendAsyncCore turns a
 * retryable outcome into null, and SendAsync loops on null, waiting the delay the strategy last
 * chose. ShouldRetry passes the attempt count to the strategy and stores its delay in a
 * per-request RetryContext.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.Http.Resilience
{
    /// <summary>Primary <see cref="DelegatingHandler"/> retry logic.</summary>
    internal sealed class RetryHandler : DelegatingHandler
    {
        private readonly ILogger _logger;
        private readonly IRetryStrategy _strategy;

        public RetryHandler(IRetryStrategy strategy, ILogger logger)
        {
            _logger = logger;
            _strategy = strategy;
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellation_token)
        {
            RetryContext retry_context = new RetryContext
            {
                RetryCount = 0,
                Delay = TimeSpan.FromSeconds(3),
            };
            // The first failure reaches the strategy as attempt 0.
            HttpResponseMessage? msg = await SendAsyncCore(request, retry_context, cancellation_token).ConfigureAwait(false);

            // Null comes only after the strategy agreed to retry, which also stored its delay.
            // Example with WaitAndRetryStrategy(3) and repeated 503s: attempts 0, 1 and 2 wait 1,
            // 2 and 4 s; at attempt 3 Retry is false and AuthorityServerOfflineException is
            // thrown.
            while (msg == null)
            {
                retry_context.RetryCount++;
                _logger.LogWarning("Service is unavailable. Waiting {Delay:0.##} seconds before retrying", retry_context.Delay.TotalSeconds);

                // If the caller's token is cancelled during the wait, the delay throws and no
                // further attempt is made.
                await Task.Delay(retry_context.Delay, cancellation_token).ConfigureAwait(false);

                msg = await SendAsyncCore(request, retry_context, cancellation_token).ConfigureAwait(false);
            }

            return msg;
        }

        /// <summary>
        /// Core SendAsync method, intercepts response messages from the inner handler, and also intercepts known exception
        /// types to either return null (which triggers a retry), or, convert them to known exception types for the
        /// client to handle.
        /// </summary>
        private async Task<HttpResponseMessage?> SendAsyncCore(HttpRequestMessage request, RetryContext retry_context, CancellationToken cancellation_token)
        {
            try
            {
                HttpResponseMessage msg = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

                switch (msg.StatusCode)
                {
                    case HttpStatusCode.RequestTimeout:
                        if (ShouldRetry(retry_context, RetryReason.RequestTimeout))
                        {
                            // The discarded response is disposed before retrying so its connection
                            // and content are released.
                            msg.Dispose();
                            return null;
                        }
                        // When the strategy declines, a 408 or 429 response is returned to the
                        // caller unchanged.
                        break;
                    case (HttpStatusCode)429:
                        if (ShouldRetry(retry_context, RetryReason.TooManyRequests))
                        {
                            msg.Dispose();
                            return null;
                        }
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                        if (ShouldRetry(retry_context, RetryReason.ServiceUnavailable))
                        {
                            msg.Dispose();
                            return null;
                        }

                        // A 503 the strategy declines is raised as an exception rather than
                        // returned.
                        throw new AuthorityServerOfflineException("Server returned HTTP 503 Service Unavailable");
                }

                return msg;
            }
            catch (HttpRequestException e) when (IsConnectFailure(e))
            {
                // No response exists here, so nothing is disposed; if the strategy declines, the
                // original exception is passed to AuthorityServerOfflineException.
                if (ShouldRetry(retry_context, RetryReason.ConnectFailure))
                    return null;

                throw new AuthorityServerOfflineException(e);
            }
            catch (TimeoutException)
            {
                // A TimeoutException from the inner handlers counts as a request timeout; when
                // declined, it is rethrown with its stack trace kept. Other exceptions are not
                // caught.
                if (ShouldRetry(retry_context, RetryReason.RequestTimeout))
                    return null;

                throw;
            }
        }

        private bool ShouldRetry(RetryContext retry_context, RetryReason reason)
        {
            ShouldRetryArguments shouldRetryArguments = new ShouldRetryArguments
            {
                RetryAttempt = retry_context.RetryCount,
                Reason = reason,
            };
            ShouldRetryResult shouldRetryResult = _strategy.ShouldRetry(shouldRetryArguments);

            // The delay is stored even when Retry is false; the loop reads it only after a retry
            // was granted.
            retry_context.Delay = shouldRetryResult.Delay;

            return shouldRetryResult.Retry;
        }

        private static bool IsConnectFailure(HttpRequestException request_exception)
        {
            // A WebException with ConnectFailure status (.NET Framework) or a connection error
            // (.NET) counts; other request failures pass through uncaught.
            if (request_exception.InnerException is WebException webException &&
                    webException.Status == WebExceptionStatus.ConnectFailure)
            {
                return true;
            }

            if (request_exception.HttpRequestError == HttpRequestError.ConnectionError)
            {
                return true;
            }

            return false;
        }

        /// <summary>Context for retries.</summary>
        private sealed class RetryContext
        {
            public int RetryCount { get; set; }
            public TimeSpan Delay { get; set; }
        }
    }
}
