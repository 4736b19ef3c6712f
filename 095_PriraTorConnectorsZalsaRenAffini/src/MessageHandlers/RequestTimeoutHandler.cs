/*
 * Enforces a timeout on each request by linking the caller's cancellation token to a source that
 * cancels after the request's own timeout, or after the default when SetTimeout stored none. A
 * cancellation caused by that timer is turned into a TimeoutException.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients.MessageHandlers
{
    public class RequestTimeoutHandler : DelegatingHandler
    {
        private readonly ILogger _logger;
        private readonly TimeSpan _defaultTimeout;

        public RequestTimeoutHandler(ILogger logger, TimeSpan default_timeout)
        {
            _logger = logger;
            _defaultTimeout = default_timeout;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            using (CancellationTokenSource cts = GetCancellationTokenSource(request, cancellation_token))
            {
                try
                {
                    return await base.SendAsync(request, cts.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (!cancellation_token.IsCancellationRequested)
                {
                    // The filter separates the two causes: if the caller's token was cancelled,
                    // the OperationCanceledException propagates unchanged; otherwise only the
                    // timer can have fired.
                    throw new TimeoutException();
                }
            }
        }

        private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            TimeSpan? timeout = request.GetTimeout();

            if (timeout != null)
            {
                _logger.LogDebug($"Setting Timeout: {timeout}");
            }

            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellation_token);
            // For example, a stored 00:02:00 overrides the default, while a null or absent value
            // falls back to it.
            cts.CancelAfter(timeout ?? _defaultTimeout);

            return cts;
        }
    }
}
