/*
 * Logs each outgoing request's method and URI, passes it down the handler chain, then logs the
 * response status, reason phrase and elapsed milliseconds, as information for success codes and as
 * a warning otherwise.
 */
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Net.Http;

namespace PriraTor.AuthorityServer.Http.MessageHandlers
{
    /// <summary>Primary <see cref="DelegatingHandler"/> logging HTTP request count and durations.</summary>
    internal sealed class RequestLoggerHandler : DelegatingHandler
    {
        private readonly ILogger _logger;

        public RequestLoggerHandler(ILogger logger)
        {
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellation_token)
        {
            // The stopwatch starts before the request is logged and stops only when the inner
            // handlers return, so the time covers everything they do.
            System.Diagnostics.Stopwatch sw = Stopwatch.StartNew();
            _logger.LogInformation("HTTP {Method} {RequestUri}", request.Method, request.RequestUri);

            HttpResponseMessage response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

            sw.Stop();

            // IsSuccessStatusCode holds for 200–299; any other code, redirects included, is a
            // warning. If the inner call throws, no completion line is logged.
            if (response.IsSuccessStatusCode)
            {
                _logger.LogInformation("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase} ElapsedTime={ElapsedTime}ms",
                   response.StatusCode, response.ReasonPhrase, sw.ElapsedMilliseconds);
            }
            else
            {
                _logger.LogWarning("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase} ElapsedTime={ElapsedTime}ms",
                    response.StatusCode, response.ReasonPhrase, sw.ElapsedMilliseconds);
            }

            return response;
        }
    }
}
