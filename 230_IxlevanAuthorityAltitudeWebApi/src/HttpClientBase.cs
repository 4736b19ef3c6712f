using PriraTor.Connectors.Shared;
using Newtonsoft.Json.Linq;

namespace Ixlevan.AuthorityAltitude.WebApi;

/// <summary>
/// Base for API clients; holds the factory that supplies a fresh HttpClient per request.
/// </summary>
public class HttpClientBase
{
    private readonly IHttpClientFactory _httpClientFactory;

    internal HttpClientBase(IHttpClientFactory http_client_factory)
    {
        _httpClientFactory = http_client_factory;
    }

    protected Task<HttpClient> CreateHttpClientAsync(CancellationToken cancellation_token)
    {
        // Synchronous creation wrapped in a completed task; the cancellation token is not used.
        return Task.FromResult(_httpClientFactory.Create());
    }
}
