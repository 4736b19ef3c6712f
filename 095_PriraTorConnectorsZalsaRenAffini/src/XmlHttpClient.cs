/*
 * XML-over-HTTP client that builds requests against a base address, sends them through a fixed
 * handler chain and maps responses to typed objects with XmlSerializer. The chain runs the
 * timeout, authorisation and logging handlers in that order before the HttpClientHandler, so the
 * timeout spans the whole pipeline. Each verb method asks for XML, throws ApiException on a
 * non-success status and deserialises the body. POST, PUT and DELETE return default on 204.
 * HttpClient's own timeout is disabled, so only RequestTimeoutHandler limits how long a request
 * runs.
 */
using System.Xml.Serialization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients.MessageHandlers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    public class XmlHttpClient : IDisposable
    {
        #region Fields

        /// <summary>
        /// Owns the handler chain through disposeHandler: true, so disposing it disposes every
        /// handler as well.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly ILogger _logger;

        #endregion Fields

        #region Properties

        public Uri BaseAddress
        {
            get;
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        public XmlHttpClient(Uri base_uri, ILogger logger, string username, string password, TimeSpan default_timeout)
        {
            BaseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Handlers are listed outermost first; CreateMessageHandlerChain links each one to the
            // next and returns the first.
            HttpMessageHandler handler_chain = CreateMessageHandlerChain(
                new RequestTimeoutHandler(logger, default_timeout),
                new AuthorisationHandler(username, password),
                new RequestLoggerHandler(logger),
                CreateCoreWebRequestHandler());

            _httpClient = new HttpClient(handler_chain, disposeHandler: true);
            _httpClient.BaseAddress = BaseAddress;
            // Disabled so that HttpClient's default 100-second limit cannot cut short the
            // per-request timeouts RequestTimeoutHandler applies.
            _httpClient.Timeout = Timeout.InfiniteTimeSpan;
        }

        #endregion

        #region Construction Helpers

        private HttpMessageHandler CreateCoreWebRequestHandler()
        {
            // SslProtocols.None lets the operating system choose the protocol version; server
            // certificates are still checked by ValidateSslCertificate.
            return new HttpClientHandler()
            {
                SslProtocols = System.Security.Authentication.SslProtocols.None,
                ServerCertificateCustomValidationCallback = ValidateSslCertificate,
            };
        }

        private HttpMessageHandler CreateMessageHandlerChain(params HttpMessageHandler[] message_handlers)
        {
            // Aggregate is used only for its side effect: each DelegatingHandler gets the next
            // array element as its InnerHandler. The last element must be a terminal handler, and
            // a non-delegating handler earlier in the list ends the chain there.
            message_handlers.Aggregate((HttpMessageHandler)null, (previous, current) =>
            {
                if (previous is DelegatingHandler delegating_handler)
                {
                    delegating_handler.InnerHandler = current;
                }

                return current;
            });

            // Throws on an empty array; with the constructor's four handlers it returns
            // RequestTimeoutHandler.
            return message_handlers.First();
        }

        #endregion

        public async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            //Ensure response content is read to allow connection reuse
            await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

            _logger.LogWarning($"{nameof(XmlHttpClient)}: Request was unsuccessful. StatusCode={response.StatusCode}");
            // If the reason phrase is null, ApiException's message shows empty error text.
            throw new ApiException(response.StatusCode, response.ReasonPhrase);
        }

        public static string SerializeObject<T>(T obj, XmlAttributeOverrides overrides = default)
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                CloseOutput = false,
                Encoding = Encoding.UTF8,
                Indent = false
            };

            StringBuilder buffer = new StringBuilder();
            // Both writers are disposed before the buffer is read, which flushes any output the
            // XmlWriter still holds.
            using (var text_writer = new Utf8StringWriter(buffer))
            using (var xml_writer = XmlWriter.Create(text_writer, settings))
            {
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its default xsi and xsd declarations to the root element.
                namespaces.Add("", "");

                // Null overrides are replaced with an empty set, so a single constructor call
                // serves both cases.
                overrides = overrides ?? new XmlAttributeOverrides();

                var xmlSerializer = new XmlSerializer(typeof(T), overrides);
                xmlSerializer.Serialize(xml_writer, obj, namespaces);
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Disposing the StreamReader also closes the stream that was passed in.
        /// </summary>
        public static T DeserialiseObject<T>(Stream stream)
        {
            using (var stream_reader = new StreamReader(stream))
            {
                return DeserialiseObject<T>(stream_reader);
            }
        }

        /// <summary>
        /// Goes through CustomXmlTextReader, so namespaces are ignored and boolean text is
        /// normalised; the XmlReader and XmlNode overloads below use their readers as given and get
        /// neither behaviour.
        /// </summary>
        public static T DeserialiseObject<T>(StreamReader stream_reader)
        {
            using (XmlReader xml_reader = new CustomXmlTextReader(stream_reader))
            {
                var xml_serializer = new XmlSerializer(typeof(T));
                return (T)xml_serializer.Deserialize(xml_reader);
            }
        }

        public static T DeserialiseObject<T>(XmlReader xml_reader)
        {
            var xml_serializer = new XmlSerializer(typeof(T));
            return (T)xml_serializer.Deserialize(xml_reader);
        }

        public static T DeserialiseObject<T>(XmlNode xml_node)
        {
            var xml_serializer = new XmlSerializer(typeof(T));
            using (var xml_reader = new XmlNodeReader(xml_node))
            {
                // The first Read positions the reader on the node itself before the serializer
                // starts.
                xml_reader.Read();
                return (T)xml_serializer.Deserialize(xml_reader);
            }
        }

        /// <summary>
        /// Has no 204 check, so every successful response body is deserialised.
        /// </summary>
        public async Task<TResponse> GetAsync<TResponse>(string path)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Get,
            };

            // Clearing first means the request asks only for application/xml.
            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaTypeNames.Application.Xml));

            HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            // The response stream is closed by DeserialiseObject's StreamReader once it has been
            // read.
            return DeserialiseObject<TResponse>(await response.Content.ReadAsStreamAsync().ConfigureAwait(false));
        }

        public async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content, TimeSpan? timeout = default)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Post,
                Content = request_content,
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaTypeNames.Application.Xml));
            // A null timeout is stored as null, so RequestTimeoutHandler uses its default.
            request.SetTimeout(timeout);

            HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            // A 204 response yields default(TResponse), for example null for a class type, without
            // the body being read.
            if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                return default;
            }
            return DeserialiseObject<TResponse>(await response.Content.ReadAsStreamAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// The content is optional; with the default null, no body is sent.
        /// </summary>
        public async Task<TResponse> DeleteAsync<TResponse>(string path, HttpContent request_content = default)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Delete,
                Content = request_content,
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaTypeNames.Application.Xml));

            HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                return default;
            }
            return DeserialiseObject<TResponse>(await response.Content.ReadAsStreamAsync().ConfigureAwait(false));
        }

        public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, XmlAttributeOverrides overrides = default)
        {
            // The body is the request object serialised as UTF-8 XML; no per-request timeout is
            // passed, so the default applies.
            var content = new StringContent(SerializeObject<TRequest>(request, overrides), Encoding.UTF8, MediaTypeNames.Application.Xml);

            return this.PostAsync<TResponse>(path, content);
        }

        public async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Put,
                Content = request_content,
            };

            request.Headers.Accept.Clear();
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaTypeNames.Application.Xml));

            HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                return default;
            }
            return DeserialiseObject<TResponse>(await response.Content.ReadAsStreamAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Unlike the POST overload, this takes no XmlAttributeOverrides, so the type's own
        /// attributes decide the XML.
        /// </summary>
        public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request)
        {
            var content = new StringContent(SerializeObject<TRequest>(request), Encoding.UTF8, MediaTypeNames.Application.Xml);

            return this.PutAsync<TResponse>(path, content);
        }

        /// <summary>
        /// Returns the raw body with no Accept header and no deserialisation; the caller reads and
        /// disposes the returned stream.
        /// </summary>
        public async Task<Stream> GetStreamAsync(string path)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(this.BaseAddress, path),
                Method = HttpMethod.Get,
            };

            HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        #region Helpers

        /// <summary>
        /// Accepts only certificates with no policy errors; any error is logged with a short
        /// certificate summary and the connection fails.
        /// </summary>
        private bool ValidateSslCertificate(HttpRequestMessage sender, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors ssl_policy_errors)
        {
            if (ssl_policy_errors == SslPolicyErrors.None)
            {
                return true;
            }

            _logger.LogWarning($"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate.ToString(verbose: false)}");

            return false;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// The IsDisposed guard means repeated Dispose calls dispose the HttpClient only once;
        /// disposing is always true here because only Dispose() calls this method.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    _httpClient.Dispose();
                }

                this.IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
