/*
 * Sends JSON requests to paths under one base address and turns responses into typed objects with
 * Newtonsoft.Json. Each verb helper builds its message through CreateRequestMessage and sends it
 * through SendAsync. Every helper except PostRawAsync then calls ThrowErrorIfNotSuccessful before
 * touching the body, so a non-2xx status surfaces as an ApiException instead of a parse attempt.
 * Request and response bodies share one set of serialiser settings, kept for the object's
 * lifetime.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser
{
    internal sealed class JsonHttpClient
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger _logger;
        private readonly Uri _baseAddress;
        /// <summary>
        /// Built once in the constructor and reused for both serialising and deserialising, so a
        /// change here affects both directions of every request.
        /// </summary>
        private readonly JsonSerializerSettings _serialiserSettings;

        public JsonHttpClient(Uri base_uri, HttpClient http_client, ILogger logger)
        {
            // Only base_uri and logger are checked; a null http_client fails at the BaseAddress
            // assignment below with a NullReferenceException.
            _baseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            _serialiserSettings = new JsonSerializerSettings();
            _serialiserSettings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            _serialiserSettings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            // Enums are written as their member names, and allowIntegerValues set to true still
            // accepts numeric enum values when reading.
            _serialiserSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter(new Newtonsoft.Json.Serialization.DefaultNamingStrategy(), true));

            _httpClient = http_client;
            // This mutates the caller's HttpClient, and HttpClient throws
            // InvalidOperationException if BaseAddress changes after it has sent a request, so the
            // instance passed in must be unused. Requests built here carry absolute URIs from
            // _baseAddress regardless.
            _httpClient.BaseAddress = base_uri;
        }

        #region Protected methods

        public void ThrowErrorIfNotSuccessful(HttpResponseMessage response)
        {
            // Any status outside 200-299 throws with the status code attached, which lets
            // ClientRequestInvoker single out 401.
            if (!response.IsSuccessStatusCode)
                throw new ApiException(response.StatusCode, response.ReasonPhrase);
        }

        public string SerialiseObject<T>(T obj) => JsonConvert.SerializeObject(obj, _serialiserSettings);

        public T DeserialiseObject<T>(Stream stream)
        {
            // Disposing the reader also closes the response stream, so a stream can pass through
            // here only once.
            using var sr = new StreamReader(stream);
            return DeserialiseObject<T>(sr);
        }

        public T DeserialiseObject<T>(StreamReader stream_reader)
        {
            using var jtr = new JsonTextReader(stream_reader);
            // A serialiser is created per call from the shared settings; disposing the
            // JsonTextReader closes stream_reader as well.
            return JsonSerializer.Create(_serialiserSettings).Deserialize<T>(jtr);
        }

        private HttpRequestMessage CreateRequestMessage(HttpMethod method, string path, HttpContent? content = null)
        {
            // Paths resolve by URI rules. With a base ending in /api/EINVOICING/, "Suppliers"
            // becomes /api/EINVOICING/Suppliers, but "/Suppliers" goes to the host root. Without
            // the base's trailing slash, its last segment would be replaced.
            var uri = new Uri(_baseAddress, path);
            var req = new HttpRequestMessage(method, uri) { Content = content };
            // Clearing first leaves application/json as the only Accept value on this message.
            req.Headers.Accept.Clear();
            req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return req;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// A failed status throws before the body is read; the body is parsed straight from the
        /// stream without an intermediate string.
        /// </summary>
        public async Task<TResponse> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
        {
            var message = CreateRequestMessage(HttpMethod.Get, path);
            var response = await SendAsync(message, cancellation_token).ConfigureAwait(false);

            ThrowErrorIfNotSuccessful(response);

            var stream = await response.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);

            return DeserialiseObject<TResponse>(stream);
        }

        /// <summary>
        /// Returns the response whatever its status, leaving the caller to check it and read the
        /// content.
        /// </summary>
        public async Task<HttpResponseMessage> PostRawAsync(string path, HttpContent request_content, CancellationToken cancellation_token = default)
        {
            var message = CreateRequestMessage(HttpMethod.Post, path, request_content);
            var res = await SendAsync(message, cancellation_token).ConfigureAwait(false);
            return res;
        }

        public async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
        {
            var message = CreateRequestMessage(HttpMethod.Post, path, request_content);
            var response = await SendAsync(message, cancellation_token).ConfigureAwait(false);

            ThrowErrorIfNotSuccessful(response);

            // A 204 reply has no body to parse, so this returns default, which is null for
            // reference types, and callers must allow for it.
            if (response.StatusCode == HttpStatusCode.NoContent)
                return default!;

            var stream = await response.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);

            return DeserialiseObject<TResponse>(stream);
        }

        public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
        {
            // StringContent with UTF-8 and this media type sends Content-Type as application/json;
            // charset=utf-8.
            var content = new StringContent(SerialiseObject(request), Encoding.UTF8, "application/json");

            return PostAsync<TResponse>(path, content, cancellation_token);
        }

        public async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
        {
            var message = CreateRequestMessage(HttpMethod.Put, path, request_content);
            var response = await SendAsync(message, cancellation_token).ConfigureAwait(false);

            ThrowErrorIfNotSuccessful(response);

            var stream = await response.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);

            return DeserialiseObject<TResponse>(stream);
        }

        public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
        {
            // Like the POST and PATCH overloads, this serialises with the shared settings.
            var content = new StringContent(SerialiseObject(request), Encoding.UTF8, "application/json");

            return PutAsync<TResponse>(path, content, cancellation_token);
        }

        public async Task<bool> DeleteAsync(string path, CancellationToken cancellation_token = default)
        {
            var message = CreateRequestMessage(HttpMethod.Delete, path);
            var response = await SendAsync(message, cancellation_token).ConfigureAwait(false);

            ThrowErrorIfNotSuccessful(response);

            // Never returns false: a failure surfaces as an ApiException from
            // ThrowErrorIfNotSuccessful.
            return true;
        }

        public async Task<TResponse> PatchAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
        {
            var message = CreateRequestMessage(HttpMethod.Patch, path, request_content);
            var response = await SendAsync(message, cancellation_token).ConfigureAwait(false);

            ThrowErrorIfNotSuccessful(response);

            var stream = await response.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);

            return DeserialiseObject<TResponse>(stream);
        }

        public Task<TResponse> PatchAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
        {
            var content = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings), Encoding.UTF8, "application/json");

            return PatchAsync<TResponse>(path, content, cancellation_token);
        }

        /// <summary>
        /// Every helper funnels through here, so a change to sending affects all verbs.
        /// HttpClient's default buffers the whole body before this completes, and a cancelled token
        /// or timeout surfaces as TaskCanceledException.
        /// </summary>
        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token = default)
            => await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);

        #endregion
    }
}
