// Written for the build: see HttpClientOptions.cs.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NodaTime;
using NodaTime.Serialization.JsonNet;

namespace PriraTor.AuthorityServer.Client
{
    /// <summary>
    /// Sends JSON requests to the authority server through the factory's handler pipeline, with the
    /// API key and tenant headers that the server checks. JSON uses the server's settings: camel
    /// case and NodaTime.
    /// </summary>
    public abstract class AuthorityServerClientBase : IDisposable
    {
        /// <summary>
        /// Sent only when the options carry a key; see the constructor.
        /// </summary>
        public const string API_KEY_HEADER = "X-Api-Key";
        public const string TENANT_ID_HEADER = "X-Tenant-Id";

        /// <summary>
        /// Static, so one set of settings serves every client in both directions. Request bodies
        /// are written, and responses read, with camel-case names and Tzdb-backed NodaTime types.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
        }.ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);

        /// <summary>
        /// Created with disposeHandler true, so disposing this client also disposes the handler
        /// passed in.
        /// </summary>
        private readonly HttpClient _httpClient;

        protected ILogger Logger { get; }

        protected AuthorityServerClientBase(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
        {
            Logger = logger;
            // Every subclass path is relative with no leading slash, so it resolves under the base
            // address instead of replacing its path.
            _httpClient = new HttpClient(message_handler, true)
            {
                BaseAddress = options.BaseAddress,
                Timeout = options.Timeout,
            };
            // Default headers go on every request, downloads included. An empty key or tenant
            // sends no header at all, rather than an empty one.
            if (!string.IsNullOrEmpty(options.ApiKey))
                _httpClient.DefaultRequestHeaders.Add(API_KEY_HEADER, options.ApiKey);
            if (!string.IsNullOrEmpty(options.TenantId))
                _httpClient.DefaultRequestHeaders.Add(TENANT_ID_HEADER, options.TenantId);
        }

        /// <summary>
        /// The body is always read as text. On success an empty body gives default(T) and Success
        /// stays true; otherwise the text is deserialized. On failure the text goes into the
        /// message. Transport errors, timeouts and bad JSON are not caught; they surface as
        /// exceptions.
        /// </summary>
        protected async Task<ApiResult<T>> SendAsync<T>(HttpMethod method, string path, object? body = null)
        {
            using var response = await SendCoreAsync(method, path, body).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var result = new ApiResult<T> { Success = response.IsSuccessStatusCode, StatusCode = response.StatusCode };
            if (result.Success)
                result.Value = string.IsNullOrEmpty(text) ? default : JsonConvert.DeserializeObject<T>(text, _jsonSettings);
            else
                result.ErrorMessage = ErrorMessageOf(response, text);
            return result;
        }

        /// <summary>
        /// Reads the body only when the status fails, to build the message; a successful body is
        /// ignored.
        /// </summary>
        protected async Task<ApiResult> SendAsync(HttpMethod method, string path, object? body = null)
        {
            using var response = await SendCoreAsync(method, path, body).ConfigureAwait(false);
            var result = new ApiResult { Success = response.IsSuccessStatusCode, StatusCode = response.StatusCode };
            if (!result.Success)
                result.ErrorMessage = ErrorMessageOf(response, await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            return result;
        }

        /// <summary>
        /// Saves the body of a GET of the path to the target file.
        /// </summary>
        protected async Task<ApiResult> DownloadAsync(string path, string target_path)
        {
            // With the default completion option the whole body is buffered before the status
            // check.
            using var response = await _httpClient.GetAsync(path).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                return new ApiResult { Success = false, StatusCode = response.StatusCode, ErrorMessage = ErrorMessageOf(response, await response.Content.ReadAsStringAsync().ConfigureAwait(false)) };

            // File.Create overwrites any existing file. On the failure path above no file is
            // touched.
            await using (var target = System.IO.File.Create(target_path))
            {
                await response.Content.CopyToAsync(target).ConfigureAwait(false);
            }

            return new ApiResult { Success = true, StatusCode = response.StatusCode };
        }

        /// <summary>
        /// A null body sends no content, which bodiless GETs and DELETEs rely on. Any other body
        /// goes out as UTF-8 JSON written with the shared settings.
        /// </summary>
        private Task<HttpResponseMessage> SendCoreAsync(HttpMethod method, string path, object? body)
        {
            var request = new HttpRequestMessage(method, path);
            if (body is not null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body, _jsonSettings), Encoding.UTF8, "application/json");
            return _httpClient.SendAsync(request);
        }

        /// <summary>
        /// Example: a 404 "Not Found" with an empty body gives "HTTP 404 Not Found"; with body text
        /// x it gives "HTTP 404 Not Found: x".
        /// </summary>
        private static string ErrorMessageOf(HttpResponseMessage response, string text)
        {
            var status = $"HTTP {(int)response.StatusCode} {response.ReasonPhrase}";
            return string.IsNullOrWhiteSpace(text) ? status : $"{status}: {text}";
        }

        /// <summary>
        /// Disposes the HttpClient, and with it the handler it owns.
        /// </summary>
        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }
}
