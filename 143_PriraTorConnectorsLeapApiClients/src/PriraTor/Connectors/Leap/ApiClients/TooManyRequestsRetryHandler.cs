/*
 * Re-sends a request while the response is 429 Too Many Requests, for up to three retries and so
 * at most four sends. Before each retry it waits for the server's Retry-After value, or else for
 * an exponential backoff, and a cancelled token ends the wait with an exception. The last response
 * is returned even when it is still 429.
 */
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Leap.ApiClients;

public class TooManyRequestsRetryHandler : DelegatingHandler
{
    private const int TOO_MANY_REQUESTS = 429;
    private const int MAX_RETRIES = 3;

    private readonly ILogger _logger;

    public TooManyRequestsRetryHandler(ILogger logger)
    {
        _logger = logger;
    }
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

        var retry_count = 0;
        while (response.StatusCode == HttpStatusCode.TooManyRequests && retry_count < MAX_RETRIES)
        {
            _logger.LogWarning("Request failed with status Too Many Request");
            retry_count++;

            // retry_count is already 1 at the first wait, so without Retry-After the waits are 3,
            // 9 and 27 seconds.
            var retry_after = CalculateRetryDelay(response, retry_count);
            _logger.LogInformation($"Waiting {retry_after.TotalSeconds:0.##} seconds before retry");
            await Task.Delay(retry_after, cancellation_token).ConfigureAwait(false);

            // Each 429 response is disposed before the next send replaces it.
            response.Dispose();
            response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
        }

        return response;
    }

    /// <summary>
    /// A server Retry-After value takes priority over the local backoff. A Date that is already
    /// past gives a zero delay.
    /// </summary>
    private static TimeSpan CalculateRetryDelay(HttpResponseMessage response, int retry_count)
    {
        //check for any server-overrides
        if (response.Headers.RetryAfter != null)
        {
            if (response.Headers.RetryAfter.Date.HasValue)
            {
                // Example: a Date 10 seconds after now gives a 10 second wait, and one 5 seconds
                // before now gives zero.
                var date_delay = response.Headers.RetryAfter.Date.Value - DateTimeOffset.Now;
                return date_delay > TimeSpan.Zero ? date_delay : TimeSpan.Zero;
            }

            if (response.Headers.RetryAfter.Delta.HasValue)
            {
                return response.Headers.RetryAfter.Delta.Value;
            }
        }
        //otherwise use an exponential backoff delay of 1, 3, 9, 27 seconds (3^n)
        return TimeSpan.FromSeconds(Math.Pow(3, retry_count));
    }
}
