/*
 * Message handler for an HttpClient pipeline that logs each outgoing request's method and URI,
 * passes the request to the inner handler, then logs the response status. Successful responses are
 * logged as information, and failed ones as warnings that include the body text.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication.ClientHandlers;

public class RequestLoggerHandler : DelegatingHandler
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
        _logger.LogInformation($"HTTP {request.Method} to: {request.RequestUri}");

        var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

        if (response.IsSuccessStatusCode)
        {
            _logger.LogInformation(
                "StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}",
                response.StatusCode, response.ReasonPhrase);
        }
        else
        {
            // Buffering the body first lets it be read here as a string while the caller can still
            // read it from the returned response.
            await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            _logger.LogWarning(
                "StatusCode={StatusCode} ReasonPhrase={ReasonPhrase} Content={Content}",
                response.StatusCode, response.ReasonPhrase, content);
        }
        return response;
    }
}
