using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.ZenviNix.WebApi
{
    /// <summary>
    /// Base class for Http API clients; handles HTTP protocol.
    /// </summary>
    public class JsonHttpClient : IDisposable
    {
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Gets the base URI of the generic API service.
        /// </summary>
        public Uri BaseAddress { get; }

        /// <summary>
        /// Gets the API key (authentication token) sent with all requests.
        /// </summary>
        public string ApiKey { get; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        public ILogger Logger { get; }

        /// <summary>
        /// Gets the JSON serialiser settings.
        /// </summary>
        public JsonSerializerSettings SerialiserSettings { get; }

        /// <summary>
        /// Gets a value indicating if the client is disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Constructs a new <see cref="JsonHttpClient"/> instance.
        /// </summary>
        /// <param name="base_uri">The base URI of the API service.</param>
        /// <param name="api_key">API Key (authentication token).</param>
        /// <param name="logger">Optional logger.</param>
        public JsonHttpClient(Uri base_uri, string api_key, ILogger logger = null)
        {
            // BaseAddress is also used as the base for every request URI via new Uri(BaseAddress,
            // relative), so it should end with '/'; without the trailing slash the last path
            // segment of the base is replaced rather than extended.
            BaseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
            // An empty key is accepted here and is still sent as a Bearer header on every request
            // by SendAsync.
            ApiKey = api_key ?? throw new ArgumentNullException(nameof(api_key));
            // Falling back to NullLogger lets every other member call Logger without a null check.
            Logger = logger ?? NullLogger.Instance;
            SerialiserSettings = new JsonSerializerSettings();
            // StringEnumConverter makes enums travel as their names rather than integers, both
            // when serialising requests and when reading responses, as long as these settings are
            // passed in.
            SerialiserSettings.Converters.Add(new StringEnumConverter());

            // SslProtocols.None leaves the protocol choice to the operating system defaults rather
            // than pinning a version.
            HttpClientHandler handler = new HttpClientHandler
            {
                SslProtocols = SslProtocols.None,
                ServerCertificateCustomValidationCallback = ValidateSslCertificate
            };

            // The handler is owned by this HttpClient and is released when _httpClient is
            // disposed.
            _httpClient = new HttpClient(handler);
            // Requests below build absolute URIs themselves, so this BaseAddress only matters if
            // the HttpClient is ever given a relative URI.
            _httpClient.BaseAddress = BaseAddress;
        }

        /// <summary>
        /// Throws an error for unsuccessful requests.
        /// </summary>
        protected async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
        {
            // Any 2xx status returns without reading the body, so the caller can still read it
            // afterwards.
            if (response.IsSuccessStatusCode)
                return;

            // The error body is read in full and kept on the exception, so a large error page is
            // held in memory and written to the log.
            string message = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            Logger.LogWarning($"Request was unsuccessful. StatusCode={response.StatusCode} Content='{message}'");
            // ApiException.Message does not include this content; callers must read
            // ResponseContent to see the server's explanation.
            throw new ApiException(response.StatusCode, response.ReasonPhrase, message);
        }

        /// <summary>
        /// Builds a URL path from a path and query parameters.
        /// </summary>
        public static string BuildUrlPath(string path, Dictionary<string, string> query_params)
        {
            // A null or empty dictionary leaves the path unchanged apart from the leading slash
            // trim.
            if (query_params != null && query_params.Any())
            {
                // Only values are escaped; keys such as "$filter" are placed as given, so a key
                // must already be valid in a query string. A null value makes EscapeDataString
                // throw.
                IEnumerable<string> args = query_params
                    .Select(kvp => kvp.Key + "=" + Uri.EscapeDataString(kvp.Value));

                // Example: path "/buildings" with {"$top":"5","excludeLost":"true"} becomes
                // "/buildings?$top=5&excludeLost=true" before trimming.
                path = path + "?" + string.Join("&", args);
            }

            return path.TrimStart('/');
        }

        /// <summary>
        /// Perform a HTTP GET request an asynchronously read the result.
        /// </summary>
        /// <param name="path">The path for the request.</param>
        /// <param name="query_params">Query parameters.</param>
        /// <param name="cancellation_token">Stop waiting for a response when triggered.</param>
        /// <remarks>http://stackoverflow.com/a/24901558</remarks>
        protected async Task<TResponse> GetAsync<TResponse>(string path, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = new Uri(BaseAddress, BuildUrlPath(path, query_params)),
                Method = HttpMethod.Get
            };

            // Accept is cleared first so only application/json is requested for this message.
            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // The response is not disposed here; its content is read to a string below and left to
            // the garbage collector.
            HttpResponseMessage response = await SendAsync(request, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // An empty body deserialises to null (or default for value types) rather than
            // throwing.
            return JsonConvert.DeserializeObject<TResponse>(result, SerialiserSettings);
        }

        /// <summary>
        /// Perform a HTTP POST request an asynchronously read the result.
        /// </summary>
        /// <param name="path">The path for the request.</param>
        /// <param name="request_content">The request content.</param>
        /// <param name="query_params">Query parameters.</param>
        /// <param name="cancellation_token">Stop waiting for a response when triggered.</param>
        protected async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = new Uri(BaseAddress, BuildUrlPath(path, query_params)),
                Method = HttpMethod.Post,
                Content = request_content
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // request_content is attached to the message and is disposed with it by HttpClient, so
            // the same HttpContent cannot be sent twice.
            HttpResponseMessage response = await SendAsync(request, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<TResponse>(result, SerialiserSettings);
        }

        /// <summary>
        /// Perform a HTTP POST request an asynchronously read the result.
        /// </summary>
        /// <param name="path">The path for the request.</param>
        /// <param name="request">The request content.</param>
        /// <param name="query_params">Query parameters.</param>
        /// <param name="cancellation_token">Stop waiting for a response when triggered.</param>
        protected Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            // POST bodies are indented and use SerialiserSettings, so enums go as names.
            string json = JsonConvert.SerializeObject(request, Formatting.Indented, SerialiserSettings);
            StringContent content = new StringContent(json, Encoding.UTF8, "application/json");
            return PostAsync<TResponse>(path, content, query_params, cancellation_token);
        }

        /// <summary>
        /// Perform a HTTP PUT request an asynchronously read the result.
        /// </summary>
        /// <param name="path">The path for the request.</param>
        /// <param name="request_content">The request content.</param>
        /// <param name="query_params">Query parameters.</param>
        /// <param name="cancellation_token">Stop waiting for a response when triggered.</param>
        protected async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = new Uri(BaseAddress, BuildUrlPath(path, query_params)),
                Method = HttpMethod.Put,
                Content = request_content
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await SendAsync(request, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<TResponse>(result, SerialiserSettings);
        }

        /// <summary>
        /// Perform a HTTP PUT request an asynchronously read the result.
        /// </summary>
        /// <param name="path">The path for the request.</param>
        /// <param name="request">The request content.</param>
        /// <param name="query_params">Query parameters.</param>
        /// <param name="cancellation_token">Stop waiting for a response when triggered.</param>
        protected Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            // PUT bodies use SerialiserSettings, so enums go as names.
            string json = JsonConvert.SerializeObject(request, SerialiserSettings);
            StringContent content = new StringContent(json, Encoding.UTF8, "application/json");
            return PutAsync<TResponse>(path, content, query_params, cancellation_token);
        }

        /// <summary>
        /// Perform a HTTP GET request an asynchronously read the result.
        /// </summary>
        /// <param name="path">The path for the request.</param>
        /// <param name="query_params">Query parameters.</param>
        /// <param name="cancellation_token">Stop waiting for a response when triggered.</param>
        /// <remarks>http://stackoverflow.com/a/24901558</remarks>
        protected async Task<Stream> GetStreamAsync(string path, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = new Uri(BaseAddress, BuildUrlPath(path, query_params)),
                Method = HttpMethod.Get
            };

            // No Accept header is set for stream downloads, so the server chooses the content
            // type.
            HttpResponseMessage response = await SendAsync(request, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            // The stream belongs to the response; the caller must dispose it, and the response
            // stays open until then.
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the HTTP request using the underlying <see cref="HttpClient"/>.
        /// </summary>
        /// <param name="request">The HTTP request message.</param>
        /// <param name="cancellation_token">Stop waiting for a response when triggered.</param>
        protected Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token = default)
        {
            // Only method and URI are logged; the Authorization header is added after this line
            // and never logged.
            Logger.LogInformation($"HTTP {request.Method} to: {request.RequestUri}");
            // The bearer token is set on each message rather than on DefaultRequestHeaders, so
            // every request path passes through here to be authenticated.
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiKey);
            return _httpClient.SendAsync(request, cancellation_token);
        }

        // Called by the HttpClientHandler when validating an SSL server certificate.
        // Using this instead of ServicePointManager.ServerCertificateValidationCallback which affects all connections in the process.
        // Reference: https://docs.microsoft.com/en-us/dotnet/api/system.net.http.httpclientHandler.servercertificatecustomvalidationcallback?view=netcore-3.1
        private bool ValidateSslCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors ssl_policy_errors)
        {
            // Only a certificate with no policy errors is accepted; name mismatch, chain errors
            // and a missing certificate all reject the connection.
            if (ssl_policy_errors == SslPolicyErrors.None)
                return true;

            // If no certificate was presented, certificate is null and this line throws inside the
            // handler instead of logging.
            Logger.LogWarning($"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate.ToString(false)}");
            return false;
        }

        /// <summary>
        /// Dispose of the instance and resources.
        /// </summary>
        /// <param name="disposing">If disposing of managed objects.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls a no-op.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Only the HttpClient is disposed; there are no unmanaged resources, so the
                    // disposing=false path only sets the flag.
                    _httpClient.Dispose();
                }

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Dispose of the instance and resources.
        /// </summary>
        public void Dispose()
        {
            // No finaliser exists, so GC.SuppressFinalize is not needed.
            Dispose(true);
        }
    }
}
