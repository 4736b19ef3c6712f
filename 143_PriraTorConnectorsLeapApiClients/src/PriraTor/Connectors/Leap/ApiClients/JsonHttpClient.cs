/*
 * Wraps an injected HttpClient as a small JSON REST client whose paths resolve against one base
 * address. Each verb method builds an HttpRequestMessage with an Accept: application/json header
 * and sends it through SendAsync. It then passes the response to ThrowErrorIfNotSuccessful, which
 * turns any non-2xx status into an ApiException carrying a best-effort parse of the error body.
 * Success bodies are deserialised with the shared settings built in the constructor. Disposing
 * this object also disposes the injected HttpClient.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using PriraTor.Connectors.Leap.ApiClients.Models;
using Microsoft.Extensions.Logging;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients
{
    public class JsonHttpClient : IDisposable
    {
        private readonly ILogger _logger;
        private readonly HttpClient _httpClient;
        private readonly Uri _baseAddress;
        /// <summary>
        /// Built once in the constructor and shared by every deserialisation. Of the request
        /// serialisers, only PostAsync and PatchAsync pass these settings.
        /// </summary>
        private readonly JsonSerializerSettings _serialiserSettings;
        /// <summary>
        /// Guards Dispose so the HttpClient is disposed at most once.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Base and logger are required, but http_client is stored as given. Ownership passes to
        /// this object, because Dispose disposes it.
        /// </summary>
        public JsonHttpClient(Uri base_uri, ILogger logger, HttpClient http_client)
        {
            _baseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _httpClient = http_client;
            _serialiserSettings = new JsonSerializerSettings();
            _serialiserSettings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            // RoundtripKind keeps each DateTime's Kind (UTC, local or unspecified) through
            // serialisation instead of converting it.
            _serialiserSettings.DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind;
            // Enums are written as their member names, unchanged by the default naming strategy.
            // allowIntegerValues still accepts numeric enum values when reading.
            _serialiserSettings.Converters.Add(new StringEnumConverter(new Newtonsoft.Json.Serialization.DefaultNamingStrategy(), allowIntegerValues: true));
        }

        /// <summary>
        /// Returns at once for 2xx. Otherwise it reads the body as a string, logs it with the
        /// status, and throws. The ApiException's error part is null when the body could not be
        /// parsed.
        /// </summary>
        private async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
                return;

            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            var error = DeserialiseErrorResponse(content);

            _logger.LogWarning($"{nameof(JsonHttpClient)}: Request was unsuccessful. StatusCode={response.StatusCode} Content='{content}'");

            throw new ApiException(response.StatusCode, response.ReasonPhrase, error);
        }

        /// <summary>
        /// Returns null for any body that is not a JSON object, such as empty text, plain text or
        /// an array, because the parse throws and the catch swallows it.
        /// </summary>
        private static IErrorResponse DeserialiseErrorResponse(string content)
        {
            // There are multiple versions of the error API spec...
            // So parse some key items to maximise the chances of us getting the error
            // message and code.
            try
            {
                var root = JObject.Parse(content);
                // ToObject maps whatever fields match BaseErrorResponse. The checks below then
                // overwrite them from the exact lowercase keys when those keys are present.
                var error = root.ToObject<BaseErrorResponse>();
                if (root.Property("code") != null)
                    error.Code = root.Value<int?>("code");
                if (root.Property("propertyname") != null)
                    error.PropertyName = root.Value<string>("propertyname");
                if (root.Property("message") != null)
                    error.Message = root.Value<string>("message");
                if (root.Property("messageheader") != null)
                    error.MessageHeader = root.Value<string>("messageheader");
                if (root.Property("lineitemnumber") != null)
                    error.LineItemNumber = root.Value<int?>("lineitemnumber");
                return error;
            }
            catch
            {
                // Don't care.
            }

            return null;
        }

        /// <summary>
        /// Relative paths resolve by standard URI rules. With base path /api/v1/, "orders" gives
        /// /api/v1/orders, but with base /api/v1 it gives /api/orders. A leading slash replaces the
        /// base path entirely.
        /// </summary>
        public async Task<TResponse> GetAsync<TResponse>(string path)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseAddress, path),
                Method = HttpMethod.Get
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var response = await SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            var str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // An empty success body deserialises to default(TResponse), which is null for
            // reference types.
            TResponse ret = JsonConvert.DeserializeObject<TResponse>(str, _serialiserSettings);

            return ret;
        }

        /// <summary>
        /// Skips the status check and deserialisation. The caller gets the raw response, must
        /// inspect its status, and owns its disposal.
        /// </summary>
        public async Task<HttpResponseMessage> PostRawAsync(string path, HttpContent request_content)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseAddress, path),
                Method = HttpMethod.Post,
                Content = request_content
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return await SendAsync(request).ConfigureAwait(false);
        }

        public async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseAddress, path),
                Method = HttpMethod.Post,
                Content = request_content
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var response = await SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            var str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            var ret = JsonConvert.DeserializeObject<TResponse>(str, _serialiserSettings);

            return ret;
        }

        public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request)
        {
            // UTF8Encoding(false) encodes without a byte-order mark. The content is then sent
            // through the HttpContent overload, so status handling is shared.
            var stringContent = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings), new UTF8Encoding(false), "application/json");

            return this.PostAsync<TResponse>(path, stringContent);
        }

        public async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseAddress, path),
                Method = HttpMethod.Put,
                Content = request_content
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var response = await SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            var str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            var ret = JsonConvert.DeserializeObject<TResponse>(str, _serialiserSettings);

            return ret;
        }

        public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request)
        {
            // Serialises with Json.NET defaults rather than _serialiserSettings. Enums therefore
            // go out as integers and dates keep the default handling.
            var stringContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

            return this.PutAsync<TResponse>(path, stringContent);
        }

        /// <summary>
        /// Never returns false: a failed status throws ApiException first. The response body is not
        /// read.
        /// </summary>
        public async Task<bool> DeleteAsync(string path)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseAddress, path),
                Method = HttpMethod.Delete
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var response = await SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Builds the verb from its name so the same code runs on frameworks without
        /// HttpMethod.Patch.
        /// </summary>
        public async Task<TResponse> PatchAsync<TResponse>(string path, HttpContent request_content)
        {
            // PATCH isn't available as a method until .NET 5...
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseAddress, path),
                Method = new HttpMethod("PATCH"),
                Content = request_content
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var response = await SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            var str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            var ret = JsonConvert.DeserializeObject<TResponse>(str, _serialiserSettings);

            return ret;
        }

        public Task<TResponse> PatchAsync<TRequest, TResponse>(string path, TRequest request)
        {
            var stringContent = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings), Encoding.UTF8, "application/json");

            return this.PatchAsync<TResponse>(path, stringContent);
        }

        /// <summary>
        /// Sends no Accept header, unlike the other verbs. Error statuses still throw before the
        /// stream is returned.
        /// </summary>
        public async Task<Stream> GetStreamAsync(string path)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseAddress, path),
                Method = HttpMethod.Get
            };

            var response = await SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            // The stream belongs to the undisposed response, so the caller should dispose the
            // stream when done. With the default completion option the body has already been
            // buffered by the time SendAsync finishes.
            var str = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

            return str;
        }

        /// <summary>
        /// The single path every verb uses to reach the HttpClient. Only callers of this method
        /// directly can pass a cancellation token, since the verb helpers use the default. No
        /// status check happens here.
        /// </summary>
        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellation_token = default)
        {
            return _httpClient.SendAsync(request, cancellation_token);
        }

        #region IDisposable Support
        /// <summary>
        /// Only the disposing path releases the HttpClient. A false argument just marks the object
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _httpClient.Dispose();
                }
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
