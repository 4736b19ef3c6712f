namespace PriraTor.Blackbaud.PaymentsApi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    /// <summary>
    /// Base class for using the provided HTTP client to make requests and
    /// process the responses.
    /// </summary>
    public abstract class HttpClientBase : IDisposable
    {
        /// <summary>
        /// Kept alongside the client so the base address is fixed for this instance's lifetime.
        /// </summary>
        private readonly Uri _baseAddress;
        private readonly HttpClient _httpClient;
        private readonly JsonSerializer _serialiser;

        private bool _isDisposed;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="HttpClientBase"/> class.
        /// </summary>
        /// <param name="base_url">The base URL of the called service.</param>
        /// <param name="message_handler">A handler for the messages to the service.</param>
        public HttpClientBase(Uri base_url, HttpMessageHandler message_handler)
        {
            // Relative paths built by BuildUrlPath are resolved against this address, so it is
            // expected to end in a slash.
            _baseAddress = base_url;

            // Set up the HTTP client
            _httpClient = new(message_handler);
            _httpClient.BaseAddress = _baseAddress;
            // Clearing first ensures JSON is the only media type sent in Accept.
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

            // And for all the object conversion
            _serialiser = new JsonSerializer();
            // Dates are written in ISO form and read back as DateTime values rather than left as
            // strings.
            _serialiser.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            _serialiser.DateParseHandling = DateParseHandling.DateTime;
        }

        /// <summary>
        /// Serialises to UTF-8 without a byte order mark, so the body starts directly with the JSON
        /// text.
        /// </summary>
        private HttpContent SerialiseRequest<T>(T request)
        {
            UTF8Encoding encoding = new(encoderShouldEmitUTF8Identifier: false);
            using (MemoryStream stream = new())
            {
                using (StreamWriter text_writer = new(stream, encoding))
                {
                    _serialiser.Serialize(text_writer, request);
                    // The writer is flushed before the buffer is read; otherwise buffered
                    // characters would be missing from the body.
                    text_writer.Flush();

                    return new StringContent(
                        encoding.GetString(stream.ToArray()),
                        encoding,
                        "application/json");
                }
            }
        }

        /// <summary>
        /// Reads the body as UTF-8 JSON into the requested type, streaming instead of loading it
        /// all into a string first.
        /// </summary>
        private async Task<T> DeserialiseResponseAsync<T>(HttpResponseMessage response)
        {
            using (Stream response_stream = await response.Content.ReadAsStreamAsync()
                .ConfigureAwait(false))
            using (StreamReader stream_reader = new(response_stream, Encoding.UTF8))
            using (JsonTextReader json_reader = new(stream_reader))
            {
                return _serialiser.Deserialize<T>(json_reader);
            }
        }

        /// <summary>
        /// Given a base path and optional query parameters, build a web API URL.
        /// If query parameters are provided and any have null or empty values,
        /// exclude them.
        /// </summary>
        /// <param name="path">The base URL path.</param>
        /// <param name="query_params">The query parameters, if any.</param>
        /// <param name="include_empty_values">True, if empty/null query values
        ///     should be included.</param>
        /// <returns>The URL path with query parameters.</returns>
        private static string BuildUrlPath(
            string path, Dictionary<string, string> query_params, bool include_empty_values = false)
        {
            // A null dictionary and a dictionary whose values are all null or empty both leave the
            // path without a "?".
            if (query_params is not null)
            {
                // By default, pairs with null or empty values are dropped, so optional parameters
                // can be passed without checks. Example: { a = "1", b = "" } gives "a=1".
                var query_pairs = query_params
                    .Where(kvp => include_empty_values || !string.IsNullOrEmpty(kvp.Value));
                if (query_pairs.Any())
                {
                    // Only values are escaped, so keys must already be URL-safe. Example: { q = "a
                    // b" } gives "q=a%20b".
                    var encoded_query_pairs = query_pairs
                        .Select(kvp => kvp.Key + "=" + Uri.EscapeDataString(kvp.Value));
                    path += "?" + string.Join("&", encoded_query_pairs);
                }
            }

            // Full path must not start with a slash, as the base URL
            // is expected to end in a slash
            return path.TrimStart('/');
        }

        /// <summary>
        /// Sends a GET request to the specified URI as an asynchronous
        /// operation and return the response as a task with attached
        /// cancellation token and progress report.
        /// </summary>
        /// <typeparam name="TResponse">The response type.</typeparam>
        /// <param name="path">The request URI.</param>
        /// <param name="query_params">Optional query parameters.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>Awaitable task.</returns>
        public async Task<TResponse> GetAsync<TResponse>(
            string path, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            // GET, PUT, POST, PATCH and DELETE all check the status before reading the body, so
            // any non-success reply becomes an exception instead of a deserialised object.
            HttpResponseMessage response = await _httpClient.GetAsync(
                    BuildUrlPath(path, query_params), cancellation_token)
                .ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response)
                .ConfigureAwait(false);
            return await DeserialiseResponseAsync<TResponse>(response);
        }

        /// <summary>
        /// Sends a PUT request to the specified URI containing the specified
        /// request as an asynchronous operation with progress reporting and
        /// cancellation token.
        /// </summary>
        /// <typeparam name="TRequest">The request type.</typeparam>
        /// <typeparam name="TResponse">The response type.</typeparam>
        /// <param name="path">The request URI.</param>
        /// <param name="request">The request to be sent.</param>
        /// <param name="query_params">Optional query parameters.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>Awaitable task.</returns>
        protected async Task<TResponse> PutAsync<TRequest, TResponse>(
            string path, TRequest request, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            // The body is serialised before sending; a null request is written as the JSON literal
            // null.
            HttpResponseMessage response = await _httpClient.PutAsync(
                    BuildUrlPath(path, query_params), SerialiseRequest(request), cancellation_token)
                .ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response)
                .ConfigureAwait(false);
            return await DeserialiseResponseAsync<TResponse>(response);
        }

        /// <summary>
        /// Sends a POST request to the specified URI containing the specified
        /// request as an asynchronous operation with progress reporting and
        /// cancellation token.
        /// </summary>
        /// <typeparam name="TRequest">The request type.</typeparam>
        /// <typeparam name="TResponse">The response type.</typeparam>
        /// <param name="path">The request URI.</param>
        /// <param name="request">The request to be sent.</param>
        /// <param name="query_params">Optional query parameters.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>Awaitable task.</returns>
        protected async Task<TResponse> PostAsync<TRequest, TResponse>(
            string path, TRequest request, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            HttpResponseMessage response = await _httpClient.PostAsync(
                    BuildUrlPath(path, query_params), SerialiseRequest(request), cancellation_token)
                .ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response)
                .ConfigureAwait(false);
            return await DeserialiseResponseAsync<TResponse>(response);
        }

        /// <summary>
        /// Sends a PATCH request to the specified URI containing the specified
        /// request as an asynchronous operation with progress reporting and
        /// cancellation token.
        /// </summary>
        /// <typeparam name="TRequest">The request type.</typeparam>
        /// <param name="path">The request URI.</param>
        /// <param name="request">The request to be sent.</param>
        /// <param name="query_params">Optional query parameters.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>Awaitable task.</returns>
        protected async Task PatchAsync<TRequest>(
            string path, TRequest request, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            // PATCH is sent through SendAsync with an explicit method, and any response body is
            // ignored.
            using (HttpRequestMessage request_message = new(new("PATCH"), BuildUrlPath(path, query_params)))
            {
                request_message.Content = SerialiseRequest(request);

                HttpResponseMessage response = await _httpClient.SendAsync(request_message, cancellation_token)
                    .ConfigureAwait(false);
                await ThrowErrorIfNotSuccessful(response)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends a DELETE request to the specified URI as an asynchronous
        /// operation with progress reporting and cancellation token.
        /// </summary>
        /// <param name="path">The request URI.</param>
        /// <param name="query_params">Optional query parameters.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>Awaitable task.</returns>
        protected async Task DeleteAsync(
            string path, Dictionary<string, string> query_params = null, CancellationToken cancellation_token = default)
        {
            // Nothing is read from a successful DELETE reply.
            HttpResponseMessage response = await _httpClient.DeleteAsync(
                    BuildUrlPath(path, query_params), cancellation_token)
                .ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Turns a non-success reply into an exception. If the body parses as an array of errors,
        /// an ApiErrorsException carries them. If the body cannot be parsed as that array, an
        /// ApiException with the reason phrase is thrown instead.
        /// </summary>
        private async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                try
                {
                    var error = await DeserialiseResponseAsync<Error[]>(response)
                        .ConfigureAwait(false);
                    // This throw is inside the try, so the filter below lets it pass through
                    // unchanged rather than being wrapped.
                    throw new ApiErrorsException(response.StatusCode, error);
                }
                catch (Exception ex) when (ex is not ApiErrorsException)
                {
                    // Any parse failure is replaced by a plain status-and-reason exception, so
                    // callers see only ApiException types.
                    throw new ApiException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Disposing more than once is harmless, because the flag makes every call after the first
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Disposing the client also disposes the handler passed to the constructor, so
                    // that handler is owned by this object.
                    _httpClient.Dispose();
                }

                _isDisposed = true;
            }
        }

        public void Dispose() => Dispose(disposing: true);
    }
}
