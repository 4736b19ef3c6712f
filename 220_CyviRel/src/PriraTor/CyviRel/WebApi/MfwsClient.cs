/*
 * Wraps calls to a JSON web service behind blocking, typed methods and defines the data-contract
 * classes that travel over it. MfwsClientFactory builds a DefaultHttpClientHandler, which decides
 * whether server certificate errors are accepted, and passes it to a new MfwsClient that then owns
 * it. Get, Post, Put and Delete, whether called directly or through a Resource bound to one path,
 * all go through SendMessageAsync. That method calls SendMessageCoreAsync to build the request
 * with the X-Authentication header and a JSON or raw-stream body, then send it. A success response
 * comes back as a Stream copy or is deserialized with DataContractJsonSerializer; any other status
 * is read as a WebServiceError and thrown as an MfwsException chain.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.CyviRel.WebApi;
using CyviRel.WebApi.Models;
using Microsoft.Extensions.Logging;

// Everything below here should be public to allow code to use these objects
// to fiddle with things

namespace PriraTor.CyviRel.WebApi
{
    // this is our public api
    public class MfwsClient : IDisposable
    {
        private readonly ILogger _logger;
        private readonly string _endpoint;
        /// <summary>
        /// Built once per client around the handler given to the constructor. Every request on this
        /// client shares it, and Dispose releases it.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Set by the first Dispose(bool) call so that later calls do nothing.
        /// </summary>
        private bool _isDisposed;

        #region Constructor

        /// <summary>
        /// creates a client against the given endpoint using the given message handler
        /// </summary>
        internal MfwsClient(ILogger logger, string endpoint, HttpMessageHandler message_handler)
        {
            _logger = logger;
            _endpoint = endpoint.TrimEnd('/') + "/";
            // The HttpClient(HttpMessageHandler) constructor disposes the handler along with the
            // client, so the handler passed in belongs to this client from here on.
            _httpClient = new HttpClient(message_handler);
        }

        #endregion

        /// <summary>
        /// authentication token sent in the X-Authentication header
        /// </summary>
        public string Authentication { get; set; }

        /// <summary>
        /// performs a HTTP GET and passes back the value of the output object.
        /// For fine control over the action performed, use Resource constructs.
        /// </summary>
        public TReturn Get<TReturn>(string path)
        {
            // Blocks the calling thread until the request completes and passes no cancellation
            // token. The returned object is cast to TReturn, so TReturn must match the type the
            // body was deserialized into.
            return (TReturn)SendMessageAsync(HttpMethod.Get, path, null, typeof (TReturn), default(CancellationToken)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// performs a HTTP POST and passes back the value of the output object
        /// For fine control over the action performed, use Resource constructs.
        /// </summary>
        public TReturn Post<TReturn>(string path, object content)
        {
            // Same blocking pattern as Get. The content object becomes the request body as either
            // JSON or raw bytes, as decided in SendMessageCoreAsync.
            return (TReturn)SendMessageAsync(HttpMethod.Post, path, content, typeof (TReturn), default(CancellationToken)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sends a POST carrying a _method=PUT query parameter instead of a true PUT request. The
        /// body and result handling are the same as in Post.
        /// </summary>
        public TReturn Put<TReturn>(string path, object content)
        {
            // Appends with "&" if the path already has a query string and with "?" otherwise. For
            // example, "objects/0/5?x=1" becomes "objects/0/5?x=1&_method=PUT", and "objects/0/5"
            // becomes "objects/0/5?_method=PUT".
            path += (path.Contains("?")) ? "&" : "?";
            path += "_method=PUT";
            return (TReturn)SendMessageAsync(HttpMethod.Post, path, content, typeof (TReturn), default(CancellationToken)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// performs an HTTP DELETE
        /// For fine control over the action performed, use Resource constructs.
        /// </summary>
        public void Delete(string path)
        {
            path += (path.Contains("?")) ? "&" : "?";
            path += "_method=DELETE";
            // Sent as a POST with the _method=DELETE marker. A null return type makes
            // SendMessageAsync skip reading the body, so only a failure status has any visible
            // effect, and that effect is an MfwsException.
            SendMessageAsync(HttpMethod.Post, path, null, null, default(CancellationToken)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Builds the path with string.Format, so for example ("objects/{0}/{1}", 0, 42) gives
        /// "objects/0/42". Literal braces in the pattern must be doubled, and a missing argument
        /// throws FormatException before any request is sent.
        /// </summary>
        public global::CyviRel.WebApi.Models.Resource Resource(string pattern, params object[] arguments)
        {
            return new global::CyviRel.WebApi.Models.Resource(this, string.Format(pattern, arguments));
        }

        /// <summary>
        /// Turns a success response into the caller's object. SendMessageCoreAsync either returns a
        /// success response or throws, so this method only handles success. The using block
        /// disposes the response when the method returns, which is why nothing here may keep a
        /// reference to its content stream.
        /// </summary>
        private async Task<object> SendMessageAsync(HttpMethod method, string path, object content, Type return_type, CancellationToken cancellation_token)
        {
            using (var response = await SendMessageCoreAsync(method, path, content, return_type, cancellation_token).ConfigureAwait(false))
            {
                // Delete passes a null return type, so the body is never read; the response is
                // still disposed by the using block.
                if (return_type == null)
                    return null;

                // Read only after the null check, so a response whose body is ignored is never
                // opened.
                var response_stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                if (return_type == typeof(Stream))
                {
                    // the response is disposed on return, so hand back a copy
                    var copy = new MemoryStream();
                    // Buffers the whole body in memory because the response stream will be
                    // unusable once the response is disposed.
                    await response_stream.CopyToAsync(copy).ConfigureAwait(false);
                    // Rewinds the copy so that the caller reads from the first byte rather than
                    // from the end left by CopyToAsync.
                    copy.Position = 0;
                    return copy;
                }

                // Deserializes straight into the requested type. JSON members that match no
                // DataMember are ignored, and a body that is not valid JSON for that type throws
                // from ReadObject.
                var serializer = new DataContractJsonSerializer(return_type);
                return serializer.ReadObject(response_stream);
            }
        }

        /// <summary>
        /// Builds and sends one request and returns the response undisposed on success;
        /// SendMessageAsync takes ownership of that response. Any non-success status is converted
        /// into an MfwsException here, so callers only ever see successful responses.
        /// </summary>
        private async Task<HttpResponseMessage> SendMessageCoreAsync(HttpMethod method, string path, object content, Type return_type, CancellationToken cancellation_token)
        {
            using (var request = new HttpRequestMessage(method, _endpoint + path.TrimStart('/')))
            {
                // Read on every request, so changing Authentication after construction affects
                // later calls. A null or empty value sends no header at all.
                if (!string.IsNullOrEmpty(Authentication))
                    request.Headers.Add("X-Authentication", Authentication);

                // The Accept header follows the expected result: Stream asks for octet-stream, any
                // other type asks for JSON, and a null type (Delete) leaves Accept unset.
                if (return_type == typeof(Stream))
                {
                    request.Headers.Accept.Clear();
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/octet-stream"));
                }
                else if (return_type != null)
                {
                    request.Headers.Accept.Clear();
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                }

                if (content != null)
                {
                    // first determine if this is a stream; if it is send it raw
                    var stream_content = content as Stream;
                    // Streams are sent unchanged as the request body, read from their current
                    // position. Any other object is serialized to JSON.
                    if (stream_content != null)
                    {
                        request.Content = new StreamContent(stream_content);
                        request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    }
                    else
                    {
                        // else serialize to json
                        using (var stream = new MemoryStream())
                        {
                            // Uses the object's runtime type rather than the declared one, so the
                            // members written are those of the actual class passed in.
                            var serializer = new DataContractJsonSerializer(content.GetType());
                            serializer.WriteObject(stream, content);
                            // DataContractJsonSerializer writes UTF-8 bytes, so they are decoded
                            // to text here and re-encoded by StringContent.
                            var text = Encoding.UTF8.GetString(stream.ToArray());
                            // UTF8Encoding(false) writes no byte-order mark. The content type that
                            // StringContent sets is replaced on the next line with a plain
                            // application/json value, which has no charset parameter.
                            request.Content = new StringContent(text, new UTF8Encoding(false));
                            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                        }
                    }
                }

                // The request is logged at Information level before sending, so it appears even
                // when the send then throws.
                _logger.LogInformation("{Method} {RequestUri}", request.Method, request.RequestUri);

                // Transport failures, timeouts and certificate rejection from the handler surface
                // here as exceptions from SendAsync, not as MfwsException.
                var response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);

                // The status is logged at Debug level for every response, whether or not it
                // succeeds.
                _logger.LogDebug("StatusCode={StatusCode} ReasonPhrase={ReasonPhrase}", response.StatusCode, response.ReasonPhrase);

                // Any 2xx status counts as success.
                if (response.IsSuccessStatusCode)
                    return response;

                // Error bodies are expected to be JSON shaped like WebServiceError. A body of any
                // other shape throws the serializer's own exception instead of MfwsException.
                using (var response_stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    var serializer = new DataContractJsonSerializer(typeof(WebServiceError));
                    var object_obj = serializer.ReadObject(response_stream);
                    // The Exception member of the error body becomes the message, and the chain of
                    // inner exceptions, of the thrown MfwsException.
                    throw new MfwsException(((WebServiceError)object_obj).Exception);
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Standard dispose pattern. Only a call with disposing true releases the HttpClient, and
        /// through it the handler; repeated calls do nothing once _isDisposed is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                    _httpClient.Dispose();

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // Tells the runtime that no finalization is needed once Dispose has run.
            GC.SuppressFinalize(this);
        }
        #endregion

    }

    /// <summary>
    /// Carries the error message reported by the service instead of the local transport details.
    /// </summary>
    public class MfwsException : Exception
    {
        /// <summary>
        /// Rebuilds the service's exception chain recursively, one MfwsException per ExceptionInfo
        /// level. For example, an error with Message "A" whose InnerException has Message "B"
        /// becomes MfwsException("A") wrapping MfwsException("B"). The error must not be null, and
        /// the Stack elements are not carried over.
        /// </summary>
        public MfwsException(ExceptionInfo error)
            : base(error.Message, error.InnerException != null ? new MfwsException(error.InnerException) : null)
        {
        }
    }

}

namespace CyviRel.WebApi
{
    // factories
    public class DefaultHttpClientHandler : HttpClientHandler
    {
        private readonly ILogger _logger;

        /// <summary>
        /// true to ignore ssl-related errors such as a self-issued certificate chain or
        /// hostname-certificate mismatch; false otherwise
        /// for production installations (against loopback), this should be false;
        /// for demonstrations against a separate server using self-issued certificates,
        /// this should be true.
        /// </summary>
        public bool IgnoreSslCertificateErrors { get; set; }

        /// <summary>
        /// The logger is used only to report rejected certificates in ValidateSslCertificate.
        /// </summary>
        public DefaultHttpClientHandler(ILogger logger)
        {
            _logger = logger;

            // by default, support all protocols; they will be negotiated
            SslProtocols = System.Security.Authentication.SslProtocols.None;

            // intercept and validate ssl errors
            ServerCertificateCustomValidationCallback = ValidateSslCertificate;
        }

        /// <summary>
        /// Returns true to accept the server certificate. A certificate with no policy errors is
        /// always accepted. A certificate with errors is accepted only when
        /// IgnoreSslCertificateErrors is true; otherwise the result is false, and the request then
        /// fails inside SendAsync.
        /// </summary>
        private bool ValidateSslCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors ssl_policy_errors)
        {
            // The flag is read on every validation rather than copied at construction, so the
            // object initializer in MfwsClientFactory.Create takes effect even though it runs
            // after this constructor.
            if (ssl_policy_errors != System.Net.Security.SslPolicyErrors.None && !IgnoreSslCertificateErrors)
            {
                // ToString(false) gives the short form of the certificate description for the log.
                _logger.LogWarning("SSL certificate validation failed: Error={Errors} Certificate={CertificateInfo}", ssl_policy_errors, certificate.ToString(false));
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Holds one logger and shares it with every handler and client it creates.
    /// </summary>
    public class MfwsClientFactory
    {
        private readonly ILogger _logger;

        public MfwsClientFactory(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Each call builds a fresh handler that the new client then owns, so disposing one client
        /// never affects another. A null or omitted ticket means no X-Authentication header is sent
        /// until Authentication is set on the client.
        /// </summary>
        public PriraTor.CyviRel.WebApi.MfwsClient Create(Uri endpoint_uri, bool ignore_ssl_certificate_errors, string authentication_ticket = null)
        {
            var message_handler = new DefaultHttpClientHandler(_logger)
            {
                IgnoreSslCertificateErrors = ignore_ssl_certificate_errors
            };

            // The Uri is turned back into text and then normalized to one trailing slash by the
            // MfwsClient constructor.
            return new PriraTor.CyviRel.WebApi.MfwsClient(_logger, endpoint_uri.ToString(), message_handler)
            {
                Authentication = authentication_ticket
            };
        }
    }
}

namespace CyviRel.WebApi.Models
{
    /// <summary>
    /// Model classes from here on use data-contract serialization: only members marked with
    /// DataMember are read or written as JSON, and they keep their property names as JSON member
    /// names.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class AssociatedPropertyDef : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PropertyDef { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Required { get; set; }
    }


    /// <summary>
    /// Sent or received as JSON like the other models. The ExpirationDate helper below is not a
    /// DataMember, so only the Expiration text travels over the wire.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class Authentication : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Username { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Domain { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WindowsUser { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ComputerName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VaultGuid { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Expiration { get; set; }

        /// <summary>
        /// Typed view over Expiration. A null or empty string maps to null; any other text must
        /// match yyyy-MM-ddTHH:mm:ssZ exactly, or the getter throws FormatException.
        /// </summary>
        public System.Nullable<System.DateTime> ExpirationDate
        {
            get
            {
                if (string.IsNullOrEmpty(Expiration))
                    return null;

                // The T and Z in the format are matched as literal characters. With no
                // DateTimeStyles given, the result holds the written clock time with Kind
                // Unspecified.
                return DateTime.ParseExact(Expiration, "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // Null clears the string. Otherwise the clock time is written as it stands with a
                // literal Z, whatever the Kind of the value; no conversion to UTC takes place.
                Expiration = !value.HasValue ? null : value.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReadOnly { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string URL { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Method { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ClassGroup : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
    }


    /// <summary>
    /// Nested through InnerException to any depth, which is how MfwsException rebuilds its chain.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ExceptionInfo : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.ExceptionInfo InnerException { get; set; }

        /// <summary>
        /// Not copied into MfwsException, so it is available only from a directly deserialized
        /// instance.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.StackTraceElement[] Stack { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ExtendedObjectClass : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.AssociatedPropertyDef[] AssociatedPropertyDefs { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.ObjectVersion[] Templates { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ExtendedObjectVersion : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.PropertyValue[] Properties { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class FolderContentItem : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.MFFolderContentItemType FolderContentItemType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.ObjectVersion ObjectVersion { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.TypedValue PropertyFolder { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.Lookup TraditionalFolder { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.View View { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class FolderContentItems : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.FolderContentItem[] Items { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path { get; set; }

        /// <summary>
        /// Set together with Items so a caller can tell whether the listing was cut short.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MoreResults { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class Lookup : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Deleted { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayValue { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Hidden { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Item { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Version { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjectClass : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NamePropertyDef { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Workflow { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjectCreationInfo : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.PropertyValue[] PropertyValues { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.UploadInfo[] Files { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjectFile : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChangeTimeUtc { get; set; }

        /// <summary>
        /// Typed view over ChangeTimeUtc. It returns null for a null or empty string, and otherwise
        /// requires the exact yyyy-MM-ddTHH:mm:ssZ shape.
        /// </summary>
        public System.Nullable<System.DateTime> ChangeTimeUtcDate
        {
            get
            {
                if (string.IsNullOrEmpty(ChangeTimeUtc))
                    return null;

                // AssumeUniversal together with AdjustToUniversal reads the text as UTC and
                // returns Kind Utc, unlike the other date helpers in this file, which leave Kind
                // Unspecified.
                return DateTime.ParseExact(ChangeTimeUtc, "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
            }
            set
            {
                // Formats the clock time as it stands with a literal Z and does no conversion, so
                // the value should already be in UTC for the text to round-trip.
                ChangeTimeUtc = !value.HasValue ? null : value.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Extension { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Version { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjectVersion : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccessedByMeUtc { get; set; }

        /// <summary>
        /// Same parse and format rules as ExpirationDate: null for an empty string, exact format
        /// otherwise, Kind Unspecified on read, and no UTC conversion on write.
        /// </summary>
        public System.Nullable<System.DateTime> AccessedByMeUtcDate
        {
            get
            {
                if (string.IsNullOrEmpty(AccessedByMeUtc))
                    return null;

                return DateTime.ParseExact(AccessedByMeUtc, "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                AccessedByMeUtc = !value.HasValue ? null : value.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckedOutAtUtc { get; set; }

        /// <summary>
        /// Typed view over CheckedOutAtUtc, following the same rules as AccessedByMeUtcDate.
        /// </summary>
        public System.Nullable<System.DateTime> CheckedOutAtUtcDate
        {
            get
            {
                if (string.IsNullOrEmpty(CheckedOutAtUtc))
                    return null;

                return DateTime.ParseExact(CheckedOutAtUtc, "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                CheckedOutAtUtc = !value.HasValue ? null : value.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CheckedOutTo { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckedOutToUserName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Class { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CreatedUtc { get; set; }

        /// <summary>
        /// Typed view over CreatedUtc, following the same rules as AccessedByMeUtcDate.
        /// </summary>
        public System.Nullable<System.DateTime> CreatedUtcDate
        {
            get
            {
                if (string.IsNullOrEmpty(CreatedUtc))
                    return null;

                return DateTime.ParseExact(CreatedUtc, "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                CreatedUtc = !value.HasValue ? null : value.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Deleted { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.ObjectFile[] Files { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasAssignments { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasRelationshipsFromThis { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasRelationshipsToThis { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsStub { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastModifiedUtc { get; set; }

        /// <summary>
        /// Typed view over LastModifiedUtc, following the same rules as AccessedByMeUtcDate.
        /// </summary>
        public System.Nullable<System.DateTime> LastModifiedUtcDate
        {
            get
            {
                if (string.IsNullOrEmpty(LastModifiedUtc))
                    return null;

                return DateTime.ParseExact(LastModifiedUtc, "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                LastModifiedUtc = !value.HasValue ? null : value.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ObjectCheckedOut { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ObjectCheckedOutToThisUser { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.MFObjectVersionFlag ObjectVersionFlags { get; set; }

        /// <summary>
        /// Nested ObjVer object with ID, Type and Version, serialized as a JSON object inside this
        /// one.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.ObjVer ObjVer { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SingleFile { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ThisVersionLatestToThisUser { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Title { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VisibleAfterOperation { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjectWorkflowState : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.PropertyValue State { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StateID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StateName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.PropertyValue Workflow { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WorkflowID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WorkflowName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VersionComment { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjID : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Type { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjType : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowAdding { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanHaveFiles { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultPropertyDef { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool External { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NamePlural { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OwnerPropertyDef { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] ReadOnlyPropertiesDuringInsert { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] ReadOnlyPropertiesDuringUpdate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RealObjectType { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ObjVer : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Type { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Version { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute()]
    public class PasswordChange : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OldPassword { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NewPassword { get; set; }
    }


    /// <summary>
    /// Generic wrapper for a single Value member, usable as a request body or a result through Get,
    /// Post and Put.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class PrimitiveType<T> : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public T Value { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class PropertyDef : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllObjectTypes { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AutomaticValue { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.MFAutomaticValueType AutomaticValueType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BasedOnValueList { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.MFDataType DataType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ObjectType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ValueList { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class PropertyValue : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PropertyDef { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.TypedValue TypedValue { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class PublicKey : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Exponent { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Modulus { get; set; }
    }


    /// <summary>
    /// Binds one formatted path to a client so that the same path can be reused across verbs. It is
    /// not a data contract and is never serialized.
    /// </summary>
    public class Resource
    {
        /// <summary>
        /// The client is shared, not owned: the Resource never disposes it, and every call fails
        /// once the client has been disposed.
        /// </summary>
        private PriraTor.CyviRel.WebApi.MfwsClient client;

        /// <summary>
        /// Fixed at construction and settable only from derived classes.
        /// </summary>
        public string Path { get; protected set; }


        public Resource(PriraTor.CyviRel.WebApi.MfwsClient client, string path)
        {
            this.client = client;
            Path = path;
        }

        public TResult Get<TResult>()
        {
            // Each method forwards to the matching client method with the stored Path, so Put and
            // Delete keep their POST-with-_method behaviour.
            return client.Get<TResult>(Path);
        }

        public TResult Post<TResult>(object data)
        {
            return client.Post<TResult>(Path, data);
        }

        public TResult Put<TResult>(object data)
        {
            return client.Put<TResult>(Path, data);
        }

        public void Delete()
        {
            client.Delete(Path);
        }
    }


    /// <summary>
    /// Generic page of results; MoreResults signals whether more items exist beyond those in Items.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class Results<T> : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public T[] Items { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MoreResults { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class SessionInfo : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.MFACLMode ACLMode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.MFAuthType AuthenticationType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanForceUndoCheckout { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanManageCommonUISettings { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanManageCommonViews { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanManageTraditionalFolders { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanMaterializeViews { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanSeeAllObjects { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanSeeDeletedObjects { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool InternalUser { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LicenseAllowsModifications { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserID { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class StackTraceElement : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LineNumber { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClassName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MethodName { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class StatusResponse : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Successful { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class TypedValue : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.MFDataType DataType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasValue { get; set; }

        /// <summary>
        /// Declared as object, so the runtime type produced on deserialization is decided by
        /// DataContractJsonSerializer and not by DataType.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object Value { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.Lookup Lookup { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.Lookup[] Lookups { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayValue { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SortingKey { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerializedValue { get; set; }
    }


    /// <summary>
    /// Describes a file for ObjectCreationInfo.Files; Size is a long so that files over 2 GB fit.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class UploadInfo : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UploadID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Title { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Extension { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Size { get; set; }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class ValueListItem : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasOwner { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasParent { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OwnerID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ParentID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ValueListID { get; set; }
    }


    /// <summary>
    /// The Authentication member here is plain text, unrelated to the Authentication model class
    /// above and to MfwsClient.Authentication.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class Vault : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GUID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Authentication { get; set; }
    }


    /// <summary>
    /// Groups PropertyValue members with the ObjVer they belong to; each member is serialized as a
    /// nested JSON object.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class VersionComment : object
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.PropertyValue LastModifiedBy { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.ObjVer ObjVer { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.PropertyValue StatusChanged { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CyviRel.WebApi.Models.PropertyValue Comment { get; set; }
    }
}
