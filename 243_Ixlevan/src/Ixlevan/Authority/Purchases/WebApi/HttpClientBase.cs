using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// Base of the API clients that AuthorityClientFactory creates (written for the build, as 230's HttpClientBase for the
    /// Altitude API): it holds the factory that supplies a fresh HttpClient per request.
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
            return Task.FromResult(_httpClientFactory.Create());
        }
    }
}
