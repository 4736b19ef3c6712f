/*
 * Logs the method and URI of each request at information level, then passes the request on
 * unchanged; the response is not logged.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Leap.ApiClients;

public class RequestLoggerHandler : DelegatingHandler
{
    private readonly ILogger _logger;
    public RequestLoggerHandler(ILogger logger)
    {
        _logger = logger;
    }

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        _logger.LogInformation($"HTTP {request.Method} to: {request.RequestUri}");
        return base.SendAsync(request, cancellation_token);
    }
}
