/*
 * Sits in an HttpClient handler chain and logs each request's method and URI before passing it on.
 * It then logs the response status as information on success, or as a warning otherwise.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.MessagingHandlers
{
  class LoggingHandler : DelegatingHandler
  {
    readonly ILogger _logger;

    public LoggingHandler(ILogger logger)
    {
      _logger = logger;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
      _logger.LogInformation($"{request.Method} {request.RequestUri}");

      // The response is returned unchanged, so a failure status is logged here and left for the
      // caller to handle.
      var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

      if (response.IsSuccessStatusCode)
        _logger.LogInformation($"StatusCode={response.StatusCode} ReasonPhrase={response.ReasonPhrase}");
      else
        _logger.LogWarning($"StatusCode={response.StatusCode} ReasonPhrase={response.ReasonPhrase}");

      return response;
    }
  }
}
