using PriraTor.iManageWork.RestApi.MessageHandlers;
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.iManageWork.RestApi
{
    /// <summary>
    /// This extends the base HttpClient to deserialise JSON request/responses to/from
    /// POCO objects. This takes care of using the correct request and response headers,
    /// URL prefixes etc. and works with a Message Handler pipeline to deal with things
    /// such as logging and authentication.
    /// </summary>
    public class JsonHttpClient : IDisposable
    {
        private readonly HttpClient _httpClient;
        public Uri BaseAddress { get; }
        public Microsoft.Extensions.Logging.ILogger Logger { get; }
        public JsonSerializerSettings SerialiserSettings { get; }
        public bool IsDisposed { get; private set; }

        public JsonHttpClient(
          Uri base_uri,
          Microsoft.Extensions.Logging.ILogger logger,
          AuthenticationMessageHandler? authentication_handler = null,
          bool ignore_ssl_certificate_errors = false)
        {
            BaseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Use converters so that enums are serialised as strings
            // instead of their numeric value (useful when sending filter GET query parameters)
            SerialiserSettings = new JsonSerializerSettings();
            // One settings instance is shared by every serialise and deserialise call, so an enum
            // is written as its member name rather than its number in both directions.
            SerialiserSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());

            var handler = CreateMessageHandlerChain(logger, authentication_handler, ignore_ssl_certificate_errors);
            _httpClient = new HttpClient(handler);
            this._httpClient.BaseAddress = this.BaseAddress;
        }

        /// <summary>
        /// The handler pipeline consists of the following outer to inner wrappers:
        /// 1. AuthenticationMessageHandler (if any)
        /// 2. LoggingMessageHandler 
        /// 3. SslCertificateMessageHandler
        /// </summary>
        /// <param name="authentication_handler"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        private HttpMessageHandler CreateMessageHandlerChain(Microsoft.Extensions.Logging.ILogger logger, AuthenticationMessageHandler? authentication_handler = null, bool ignore_ssl_certificate_errors = false)
        {
            var handlers = new List<HttpMessageHandler>();

            // Authentication is optional
            if (authentication_handler != null)
                handlers.Add(authentication_handler);
            handlers.Add(new LoggingMessageHandler(logger));
            // This handler is always the innermost entry in the chain and is added even when no
            // authentication handler is given.
            handlers.Add(new SslCertificateMessageHandler(logger) { IgnoreSslCertificateErrors = ignore_ssl_certificate_errors });   // NOTE: if - optional (but recommended) - SSL certificate pinning is being used then this will be used to validate the target URLs untrusted certificate

            // Now link the handler pipeline together
            handlers.Aggregate((HttpMessageHandler)null, (previous, current) =>
            {
                var previous_ = previous as DelegatingHandler;
                if (null != previous_) previous_.InnerHandler = current;
                return current;
            });

            // Returns the outermost handler, which is the authentication handler when one is given
            // and the logging handler otherwise; the last handler in the list keeps whatever inner
            // handler it already has.
            return handlers.First();
        }

        public async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
                return; // Success - no error to be thrown

            // The body is read before throwing so that it can be logged in full and parsed into
            // the error details.
            var response_str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            ErrorResponse error = DeserialiseErrorResponse(response_str);

            this.Logger.LogWarning($"{nameof(JsonHttpClient)}: Request was unsuccessful. StatusCode={response.StatusCode} Content='{response_str}'");

            // ReasonPhrase can be null, for example under HTTP/2; the null-forgiving operator only
            // silences the warning and passes the null through.
            throw new ApiException(response.StatusCode, response.ReasonPhrase!, error);
        }

        private static ErrorResponse DeserialiseErrorResponse(string content)
        {
            try
            {
                // Any parse or mapping failure is swallowed and null is returned, so an error body
                // that is not JSON still produces an ApiException carrying a null error object.
                JObject featureCollection = JObject.Parse(content);

                // Some error bodies wrap the details in an "error" property while others are flat,
                // and both shapes are accepted. If "error" exists but is not an object, the cast
                // yields null and the catch returns null.
                var error = featureCollection.Property("error");
                if (error != null)
                    featureCollection = error.Value as JObject;

                var ret = featureCollection.ToObject<ErrorResponse>();

                // A top-level "message" string is copied into CodeMessage after the mapping, so it
                // overrides anything ToObject assigned there.
                if (featureCollection.Property("message") != null)
                    ret.CodeMessage = featureCollection.Value<string>("message");

                return ret;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// GET a resource/object and deserialising it from JSON response to a POCO object
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="path"></param>
        /// <param name="cancellation_token"></param>
        /// <returns></returns>
        /// <exception cref="ApiException"></exception>
        public async Task<TResponse?> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
        {
            var req = new HttpRequestMessage()
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Get,
            };
            // Any Accept values already on the request are cleared first, so only JSON is
            // requested.
            req.Headers.Accept.Clear();
            req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The response is disposed when the method ends, so the body must be fully read into a
            // string before returning.
            using var response = await this.SendAsync(req, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            var response_as_str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // An empty or "null" body deserialises to default(TResponse), which is why the return
            // type is nullable.
            return JsonConvert.DeserializeObject<TResponse>(response_as_str, this.SerialiserSettings);
        }

        /// <summary>
        /// POST request, sending the given content as the post body, and
        /// then returning a formatted POCO object of the JSON respose.
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="path"></param>
        /// <param name="request_content">The content that is sent as the post body</param>
        /// <param name="cancellation_token"></param>
        /// <returns></returns>
        /// <exception cref="ApiException"></exception>
        public async Task<TResponse?> PostAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
        {
            var req = new HttpRequestMessage()
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Post,
                Content = request_content
            };
            req.Headers.Accept.Clear();
            req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            using var response = await this.SendAsync(req, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            var response_as_str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<TResponse>(response_as_str, this.SerialiserSettings);
        }

        public Task<TResponse?> PostAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
        {
            // The request is serialised with the same settings as responses, so enums in the body
            // are sent as strings.
            var request_content = new StringContent(
                content: JsonConvert.SerializeObject(request, this.SerialiserSettings),
                encoding: Encoding.UTF8,
                mediaType: "application/json");

            return PostAsync<TResponse>(path, request_content, cancellation_token);
        }

        public async Task<TResponse?> PutAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
        {
            var req = new HttpRequestMessage()
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Put,
                // For Post/Put requests
                Content = request_content
            };
            req.Headers.Accept.Clear();
            req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            using var response = await this.SendAsync(req, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            var response_as_str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<TResponse>(response_as_str, this.SerialiserSettings);
        }

        public Task<TResponse?> PutAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
        {
            var request_content = new StringContent(JsonConvert.SerializeObject(request, this.SerialiserSettings), Encoding.UTF8, "application/json");
            return PutAsync<TResponse>(path, request_content, cancellation_token);
        }

        public async Task<bool> DeleteAsync(string path, CancellationToken cancellation_token = default)
        {
            var req = new HttpRequestMessage()
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Delete,
            };
            req.Headers.Accept.Clear();
            req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            using var response = await this.SendAsync(req, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            // The method either returns true or throws, so it never returns false.
            return true;
        }

        public async Task<TResponse?> PatchAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
        {
            var req = new HttpRequestMessage()
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = new HttpMethod("PATCH"),
                // For Post/Put/Patch requests
                Content = request_content
            };
            req.Headers.Accept.Clear();
            req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            using var response = await this.SendAsync(req, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            var response_as_str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<TResponse>(response_as_str, this.SerialiserSettings);
        }


        public Task<TResponse?> PatchAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
        {
            var request_content = new StringContent(
                content: JsonConvert.SerializeObject(request, this.SerialiserSettings),
                encoding: Encoding.UTF8,
                mediaType: "application/json");

            return PatchAsync<TResponse>(path, request_content, cancellation_token);
        }

        /// <summary>
        /// This uses a GET request to download a binary object (e.g. a document binary or
        /// preview image). It is the responsibility of the caller to dispose of the stream
        /// once they have finished with it.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        /// <exception cref="ApiException"></exception>
        public async Task<Stream> GetStreamAsync(string path, CancellationToken cancellation_token = default)
        {
            // No Accept header is set, so the server may return any content type for binary
            // downloads.
            var req = new HttpRequestMessage()
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Get,
            };

            // The response is not disposed here, because disposing it would close the stream that
            // is returned. Disposing the returned stream is the caller's only cleanup, and on an
            // error status the response is left for collection when the exception is thrown.
            var response = await SendAsync(req, cancellation_token).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
            // NOTE: we don't dispose of the response message in this case - that is the responsibility of the caller
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// This simply passes the message pack through the handle pipeline.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellation_token"></param>
        /// <returns></returns>
        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token = default)
        {
            // Every helper funnels through here, so each request passes through the full handler
            // chain. The request's RequestUri is already absolute, so the client's BaseAddress is
            // not applied again.
            return this._httpClient.SendAsync(request, cancellation_token);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calling Dispose more than once is harmless, because only the first call disposes the
            // inner HttpClient.
            if (this.IsDisposed == false)
            {
                if (disposing)
                {
                    // Disposing the HttpClient also disposes the handler chain passed to its
                    // constructor, including any authentication handler that was supplied.
                    this._httpClient.Dispose();
                }
                this.IsDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            this.Dispose(disposing: true);
        }
    }
}
