// Stand-in for the core of the Microsoft Graph SDK v4 (Microsoft.Graph.Core 2.x, not served here): the client,
// HTTP provider, handler chain, query/header options, base requests and collection pages the Office 365 Outlook
// (107/136) and OneDrive (137) connectors call. Requests go as JSON over HTTP to the client's base address: the
// MICROSOFT_GRAPH_BASE_ADDRESS environment variable when set (a local stand-in such as stubs/MicrosoftGraphService),
// else the public v1.0 endpoint. A non-success answer throws ServiceException with its status code.
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Microsoft.Graph
{
    /// <summary>
    /// Models the Graph request pipeline. A request turns its URL and query options into an
    /// HttpRequestMessage, lets the client's authentication provider act on it, and sends it
    /// through the client's IHttpProvider. That provider's HttpClient runs the handler chain built
    /// by GraphClientFactory. Bodies and answers pass through GraphJson, and a non-success status
    /// comes back to the caller as a ServiceException.
    /// </summary>
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public interface IHttpProvider : IDisposable
    {
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken);
    }

    /// <summary>Sends requests through the given HttpClient; a non-success answer throws ServiceException.</summary>
    public class SimpleHttpProvider : IHttpProvider
    {
        private readonly HttpClient _httpClient;

        public SimpleHttpProvider(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request) =>
            SendAsync(request, HttpCompletionOption.ResponseContentRead, CancellationToken.None);

        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken)
        {
            var response = await _httpClient.SendAsync(request, completionOption, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var body = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                var status = response.StatusCode;
                response.Dispose();
                throw new ServiceException(Error.FromBody(body, status), status);
            }
            return response;
        }

        public void Dispose() => _httpClient.Dispose();
    }

    public static class GraphClientFactory
    {
        /// <summary>Chains the handlers in list order (the first sees a request first) over a plain HttpClientHandler.</summary>
        public static HttpClient Create(IEnumerable<DelegatingHandler> handlers, string version = "v1.0", string nationalCloud = "Global", IWebProxy proxy = null, HttpMessageHandler finalHandler = null)
        {
            // The version and nationalCloud arguments are never read here, so the returned client
            // gets no BaseAddress. The SDK's factory builds its base address from those two
            // arguments.
            HttpMessageHandler pipeline = finalHandler ?? new HttpClientHandler { Proxy = proxy, AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };
            foreach (var handler in (handlers ?? []).Where(h => h != null).Reverse())
            {
                handler.InnerHandler = pipeline;
                pipeline = handler;
            }
            return new HttpClient(pipeline) { Timeout = TimeSpan.FromSeconds(100) };
        }
    }

    /// <summary>Asks for a compressed answer (the final handler decompresses it).</summary>
    public class CompressionHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            return base.SendAsync(request, cancellationToken);
        }
    }

    /// <summary>Retries a 429/503/504 answer up to three times after its Retry-After delay (bodiless requests only).</summary>
    public class RetryHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            for (var attempt = 0; attempt < 3 && request.Content == null && IsRetry(response.StatusCode); attempt++)
            {
                var delay = response.Headers.RetryAfter?.Delta ?? TimeSpan.FromSeconds(1 << attempt);
                response.Dispose();
                await Task.Delay(delay, cancellationToken).ConfigureAwait(false);
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            return response;
        }

        private static bool IsRetry(HttpStatusCode code) =>
            code is HttpStatusCode.TooManyRequests or HttpStatusCode.ServiceUnavailable or HttpStatusCode.GatewayTimeout;
    }

    /// <summary>Follows up to five redirects, dropping the Authorization header when the host changes.</summary>
    public class RedirectHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            for (var hops = 0; hops < 5 && IsRedirect(response.StatusCode) && response.Headers.Location != null; hops++)
            {
                var location = response.Headers.Location.IsAbsoluteUri ? response.Headers.Location : new Uri(request.RequestUri, response.Headers.Location);
                var next = new HttpRequestMessage(response.StatusCode == HttpStatusCode.SeeOther ? HttpMethod.Get : request.Method, location);
                if (response.StatusCode != HttpStatusCode.SeeOther) next.Content = request.Content;
                foreach (var header in request.Headers.Where(h => h.Key != "Authorization" || location.Host == request.RequestUri.Host))
                    next.Headers.TryAddWithoutValidation(header.Key, header.Value);
                response.Dispose();
                request = next;
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            return response;
        }

        private static bool IsRedirect(HttpStatusCode code) => code is HttpStatusCode.MovedPermanently or HttpStatusCode.Found
            or HttpStatusCode.SeeOther or HttpStatusCode.TemporaryRedirect or HttpStatusCode.PermanentRedirect;
    }

    public interface IBaseClient
    {
        IAuthenticationProvider AuthenticationProvider { get; }
        string BaseUrl { get; }
        IHttpProvider HttpProvider { get; }
    }

    public class BaseClient : IBaseClient
    {
        public const string BASE_ADDRESS_VARIABLE = "MICROSOFT_GRAPH_BASE_ADDRESS";

        public BaseClient(string baseUrl, IAuthenticationProvider authenticationProvider, IHttpProvider httpProvider = null)
        {
            BaseUrl = (baseUrl ?? DefaultBaseUrl()).TrimEnd('/');
            AuthenticationProvider = authenticationProvider;
            HttpProvider = httpProvider ?? new SimpleHttpProvider(GraphClientFactory.Create(null));
        }

        internal static string DefaultBaseUrl()
        {
            var configured = Environment.GetEnvironmentVariable(BASE_ADDRESS_VARIABLE);
            return string.IsNullOrEmpty(configured) ? "https://graph.microsoft.com/v1.0" : configured;
        }

        public IAuthenticationProvider AuthenticationProvider { get; }
        public string BaseUrl { get; }
        public IHttpProvider HttpProvider { get; }
    }

    public class Error
    {
        public string Code { get; set; }
        public string Message { get; set; }

        public override string ToString() => $"Code: {Code}\nMessage: {Message}";

        internal static Error FromBody(string body, HttpStatusCode status)
        {
            try
            {
                using var json = JsonDocument.Parse(body);
                if (json.RootElement.TryGetProperty("error", out var error))
                {
                    return new Error
                    {
                        Code = error.TryGetProperty("code", out var code) ? code.GetString() : status.ToString(),
                        Message = error.TryGetProperty("message", out var message) ? message.GetString() : body,
                    };
                }
            }
            catch (JsonException)
            {
            }
            return new Error { Code = status.ToString(), Message = body };
        }
    }

    public class ServiceException : Exception
    {
        public ServiceException(Error error, HttpStatusCode statusCode, Exception innerException = null)
            : base(error?.ToString(), innerException)
        {
            Error = error;
            StatusCode = statusCode;
        }

        public Error Error { get; }
        public HttpStatusCode StatusCode { get; }
    }

    public abstract class Option
    {
        protected Option(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class QueryOption : Option
    {
        public QueryOption(string name, string value) : base(name, value) { }
    }

    public class HeaderOption : Option
    {
        public HeaderOption(string name, string value) : base(name, value) { }
    }

    public interface IBaseRequestBuilder
    {
        IBaseClient Client { get; }
        string RequestUrl { get; }
        string AppendSegmentToRequestUrl(string urlSegment);
    }

    public abstract class BaseRequestBuilder : IBaseRequestBuilder
    {
        protected BaseRequestBuilder(string requestUrl, IBaseClient client)
        {
            RequestUrl = requestUrl;
            Client = client;
        }

        public IBaseClient Client { get; }
        public string RequestUrl { get; }
        public string AppendSegmentToRequestUrl(string urlSegment) => RequestUrl + "/" + urlSegment;
    }

    public interface IBaseRequest
    {
        string ContentType { get; set; }
        IList<HeaderOption> Headers { get; }
        IBaseClient Client { get; }
        string Method { get; }
        string RequestUrl { get; }
        IList<QueryOption> QueryOptions { get; }
        HttpRequestMessage GetHttpRequestMessage();
    }

    public static class BaseRequestExtensions
    {
        public static T Header<T>(this T baseRequest, string headerName, string headerValue) where T : IBaseRequest
        {
            baseRequest.Headers.Add(new HeaderOption(headerName, headerValue));
            return baseRequest;
        }
    }

    /// <summary>
    /// One request: its URL (a query string in it becomes query options, as a next-page link carries them), options,
    /// headers and the JSON send/receive over the client's HTTP provider.
    /// </summary>
    public class BaseRequest : IBaseRequest
    {
        public BaseRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options = null)
        {
            Client = client;
            var query_start = requestUrl.IndexOf('?');
            RequestUrl = query_start < 0 ? requestUrl : requestUrl[..query_start];
            if (query_start >= 0)
            {
                foreach (var pair in requestUrl[(query_start + 1)..].Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var equals = pair.IndexOf('=');
                    QueryOptions.Add(equals < 0
                        ? new QueryOption(Uri.UnescapeDataString(pair), string.Empty)
                        : new QueryOption(Uri.UnescapeDataString(pair[..equals]), Uri.UnescapeDataString(pair[(equals + 1)..].Replace('+', ' '))));
                }
            }
            foreach (var option in options ?? [])
            {
                if (option is QueryOption query) QueryOptions.Add(query);
                else if (option is HeaderOption header) Headers.Add(header);
            }
        }

        public string ContentType { get; set; } = "application/json";
        public IList<HeaderOption> Headers { get; } = new List<HeaderOption>();
        public IBaseClient Client { get; }
        public string Method { get; set; } = "GET";
        public string RequestUrl { get; }
        public IList<QueryOption> QueryOptions { get; } = new List<QueryOption>();

        /// <summary>Sets a query option, replacing one of the same name.</summary>
        protected void SetQueryOption(string name, string value)
        {
            foreach (var existing in QueryOptions.Where(o => o.Name == name).ToList()) QueryOptions.Remove(existing);
            QueryOptions.Add(new QueryOption(name, value));
        }

        public HttpRequestMessage GetHttpRequestMessage()
        {
            var url = RequestUrl;
            if (QueryOptions.Count > 0)
                url += "?" + string.Join("&", QueryOptions.Select(o => Uri.EscapeDataString(o.Name) + "=" + Uri.EscapeDataString(o.Value ?? string.Empty)));
            var request = new HttpRequestMessage(new HttpMethod(Method), url);
            foreach (var header in Headers)
                request.Headers.TryAddWithoutValidation(header.Name, header.Value);
            return request;
        }

        private async Task<HttpResponseMessage> SendRequestAsync(HttpContent content, CancellationToken cancellationToken, HttpCompletionOption completionOption)
        {
            using var request = GetHttpRequestMessage();
            request.Content = content;
            if (Client.AuthenticationProvider != null)
                await Client.AuthenticationProvider.AuthenticateRequestAsync(request).ConfigureAwait(false);
            return await Client.HttpProvider.SendAsync(request, completionOption, cancellationToken).ConfigureAwait(false);
        }

        public async Task<T> SendAsync<T>(object serializableObject, CancellationToken cancellationToken, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            HttpContent content = null;
            if (serializableObject is Stream stream)
                content = new StreamContent(stream) { Headers = { ContentType = new MediaTypeHeaderValue(ContentType) } };
            else if (serializableObject != null)
                content = new StringContent(GraphJson.Serialize(serializableObject), Encoding.UTF8, ContentType);
            using var response = await SendRequestAsync(content, cancellationToken, completionOption).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.NoContent || typeof(T) == typeof(object))
                return default;
            var body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            return string.IsNullOrEmpty(body) ? default : GraphJson.Deserialize<T>(body);
        }

        public Task SendAsync(object serializableObject, CancellationToken cancellationToken, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead) =>
            SendAsync<object>(serializableObject, cancellationToken, completionOption);

        /// <summary>The answer's body as a stream (read whole into memory first with ResponseContentRead).</summary>
        public async Task<Stream> SendStreamRequestAsync(object serializableObject, CancellationToken cancellationToken, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            // Only an HttpContent body is sent here; any other object, a Stream included, is
            // dropped. The SDK instead wraps a Stream as content and serializes any other object.
            var response = await SendRequestAsync(serializableObject as HttpContent, cancellationToken, completionOption).ConfigureAwait(false);
            return await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    public interface ICollectionPage<T> : IList<T>
    {
        IList<T> CurrentPage { get; }
        IDictionary<string, object> AdditionalData { get; set; }
    }

    public class CollectionPage<T> : ICollectionPage<T>
    {
        public CollectionPage() : this(new List<T>()) { }

        public CollectionPage(IList<T> currentPage)
        {
            CurrentPage = currentPage;
        }

        public IList<T> CurrentPage { get; }
        public IDictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();

        public T this[int index] { get => CurrentPage[index]; set => CurrentPage[index] = value; }
        public int Count => CurrentPage.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => CurrentPage.Add(item);
        public void Clear() => CurrentPage.Clear();
        public bool Contains(T item) => CurrentPage.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => CurrentPage.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => CurrentPage.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => CurrentPage.GetEnumerator();
        public int IndexOf(T item) => CurrentPage.IndexOf(item);
        public void Insert(int index, T item) => CurrentPage.Insert(index, item);
        public bool Remove(T item) => CurrentPage.Remove(item);
        public void RemoveAt(int index) => CurrentPage.RemoveAt(index);
    }

    /// <summary>A page that knows the request for the page after it (null on the last page).</summary>
    public class PagedCollection<T, TRequest> : CollectionPage<T> where TRequest : class
    {
        public TRequest NextPageRequest { get; internal set; }
    }

    /// <summary>The serializer settings of the Graph JSON: camelCase names, enums as camelCase strings, nulls left out.</summary>
    public static class GraphJson
    {
        public static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase), new AttachmentConverter() },
        };

        public static string Serialize(object value) => JsonSerializer.Serialize(value, value.GetType(), Options);

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }
}
