using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// Base of the API clients that AuthorityClientFactory creates (written for the build, as 230's HttpClientBase for the
    /// Altitude API): it holds the factory that supplies a fresh HttpClient per request, and sends the clients' requests:
    /// JSON in and out, any status but 200 thrown as a SwaggerException.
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

        /// <summary>
        /// The OData list query of a GET: the options that are set, escaped, after the path.
        /// </summary>
        internal static string ODataPath(string path, string filter, string orderby, int? top, int? skip)
        {
            var query = new List<string>();
            if (!string.IsNullOrEmpty(filter)) query.Add("$filter=" + System.Uri.EscapeDataString(filter));
            if (!string.IsNullOrEmpty(orderby)) query.Add("$orderby=" + System.Uri.EscapeDataString(orderby));
            if (top.HasValue) query.Add("$top=" + top.Value.ToString(CultureInfo.InvariantCulture));
            if (skip.HasValue) query.Add("$skip=" + skip.Value.ToString(CultureInfo.InvariantCulture));
            return query.Count == 0 ? path : path + "?" + string.Join("&", query);
        }

        internal static HttpContent JsonContent(object body) =>
            new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

        internal async Task<T> SendAsync<T>(HttpMethod method, string path, HttpContent content, CancellationToken cancellation_token)
        {
            using var client = await CreateHttpClientAsync(cancellation_token).ConfigureAwait(false);
            return await SendAsync<T>(client, method, path, content, cancellation_token).ConfigureAwait(false);
        }

        internal static async Task<T> SendAsync<T>(HttpClient client, HttpMethod method, string path, HttpContent content, CancellationToken cancellation_token)
        {
            using var request = new HttpRequestMessage(method, path) { Content = content };
            request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellation_token).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var headers = new Dictionary<string, IEnumerable<string>>();
                foreach (var header in response.Headers) headers[header.Key] = header.Value;
                foreach (var header in response.Content.Headers) headers[header.Key] = header.Value;
                throw new SwaggerException($"The HTTP status code of the response was not expected ({(int)response.StatusCode}).", (int)response.StatusCode, text, headers, null);
            }

            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
