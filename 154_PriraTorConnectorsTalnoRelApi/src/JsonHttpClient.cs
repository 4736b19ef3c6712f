/*
 * Sends JSON requests to a fixed base address and turns the responses back into typed objects.
 * Each verb method builds an absolute URI from the base address and a relative path, then applies
 * headers through SetRequestHeaders. The request then passes through a handler chain of
 * authentication, logging and the TLS handler. Every method except PostRawAsync then calls
 * ThrowErrorIfNotSuccessful, which raises ApiException for any non-2xx status before the body is
 * read. One serialiser setup is shared by request and response bodies, and disposing the client
 * disposes the whole handler chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Api.MessageHandlers;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace PriraTor.Connectors.TalnoRel.Api;

internal class JsonHttpClient : IDisposable
{
    private readonly HttpClient _httpClient;
    private readonly Uri _baseAddress;
    private readonly ILogger _logger;
    /// <summary>
    /// May be null; when it holds any entry it replaces the default JSON Accept header instead of
    /// adding to it, as SetRequestHeaders shows.
    /// </summary>
    private readonly Dictionary<string, string> _defaultRequestHeaders;
    private readonly JsonSerializerSettings _serialiserSettings;
    /// <summary>
    /// Set by Dispose(bool) so that a second Dispose call does nothing.
    /// </summary>
    private bool _isDisposed;

    public JsonHttpClient(Uri base_uri, ILogger logger, IOAuth2AuthenticationHandler authentication_handler, Dictionary<string, string> default_request_headers = null)
    {
        // base_uri and logger must not be null; the header dictionary may be null, and
        // authentication_handler is passed on without a check.
        _baseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _defaultRequestHeaders = default_request_headers;
        // Dates are written in ISO 8601 form, and dates read from responses are converted to local
        // time.
        _serialiserSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Local
        };
        // Lets bool and bool? properties accept text such as "yes", "n" or "1" as well as real
        // JSON booleans.
        _serialiserSettings.Converters.Add(new BooleanJsonConverter());
        // Enums are written as their member names unchanged, and the true flag still lets numeric
        // enum values be read.
        _serialiserSettings.Converters.Add(new StringEnumConverter(new DefaultNamingStrategy(), true));

        HttpMessageHandler handler = CreateMessageHandlerChain(authentication_handler);
        // The true argument makes the HttpClient dispose the handler chain along with itself;
        // BaseAddress is set, yet each method still builds an absolute URI itself.
        _httpClient = new HttpClient(handler, true);
        _httpClient.BaseAddress = _baseAddress;
    }

    /// <summary>
    /// Outgoing requests pass through the authentication handler first, then the logging handler,
    /// then HttpClientHandler, and responses travel back in reverse order. SslProtocols.None leaves
    /// the choice of TLS version to the operating system.
    /// </summary>
    private HttpMessageHandler CreateMessageHandlerChain(IOAuth2AuthenticationHandler authentication_handler) => new AuthenticationMessageHandler(authentication_handler)
    {
        InnerHandler = new LoggingMessageHandler(_logger)
        {
            InnerHandler = new HttpClientHandler
            {
                SslProtocols = SslProtocols.None,
                ServerCertificateCustomValidationCallback = ValidateSslCertificate
            }
        }
    };

    /// <summary>
    /// Returns quietly for any 2xx status. Otherwise it reads the body once, pulls out an error
    /// text where possible, logs the status and the full body as a warning and throws ApiException,
    /// so callers never get a failed response back.
    /// </summary>
    private async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode)
        {
            return;
        }

        string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        string error_message = DeserialiseErrorResponse(content);
        _logger.Log(LogLevel.Warning, $"{nameof(JsonHttpClient)}: Request was unsuccessful. StatusCode={response.StatusCode} Content='{content}'");
        throw new ApiException(response.StatusCode, response.ReasonPhrase, error_message);
    }

    /// <summary>
    /// Looks for a top-level 'error' property first and then 'message', with names matched
    /// case-insensitively, and returns the value only when it is a JSON string. A body that is not
    /// a JSON object, including an empty one, yields null because the parse exception is swallowed.
    /// </summary>
    internal static string DeserialiseErrorResponse(string content)
    {
        string result = null;

        try
        {
            var json_obj = JObject.Parse(content);
            JProperty json_error_prop = json_obj.Property("error", StringComparison.InvariantCultureIgnoreCase);
            JProperty json_message_prop = json_obj.Property("message", StringComparison.InvariantCultureIgnoreCase);

            // A present 'error' property blocks the 'message' fallback even when it is not a
            // string: {"error": null, "message": "x"} yields null, because a JSON null is a token
            // and not a C# null.
            if (json_error_prop?.Value != null)
            {
                if (json_error_prop.Value.Type == JTokenType.String)
                    result = json_error_prop.Value.ToString();
            }
            else if (json_message_prop?.Value != null)
            {
                if (json_message_prop.Value.Type == JTokenType.String)
                    result = json_message_prop.Value.ToString();
            }
        }
        catch
        {
            // Not a valid JSON encoded error response. Ignore and return null
        }

        return result;
    }

    /// <summary>
    /// Appending a relative path to the base URI address.
    /// If the baseAddress is 'https://host.com/some_path/' and the path to append is '/some_action'
    /// the new relative URI will be 'https://host.com/some_path/some_action'
    /// </summary>
    /// <param name="base_address">A base URI to append the relative path to.</param>
    /// <param name="path">An absolute or relative path to append to the relative uri.</param>
    /// <returns>A new relative URI consisting of the base address concetanted with the path.</returns>
    private static Uri AppendPathToUri(Uri base_address, string path) => new Uri(base_address.ToString().TrimEnd('/') + "/" + path.TrimStart('/'));

    public async Task<TResponse> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage
        {
            RequestUri = AppendPathToUri(_baseAddress, path),
            Method = HttpMethod.Get
        };
        SetRequestHeaders(request);

        HttpResponseMessage response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

        string content_as_string = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return JsonConvert.DeserializeObject<TResponse>(content_as_string, _serialiserSettings);
    }

    /// <summary>
    /// UTF8Encoding(false) writes no byte order mark, and the content type becomes application/json
    /// with a utf-8 charset.
    /// </summary>
    public StringContent FormatJsonRequest<TRequest>(TRequest request) =>
        new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings), new UTF8Encoding(false), "application/json");

    /// <summary>
    /// Returns the raw response without checking its status, so the caller must inspect the status
    /// code itself and dispose the response.
    /// </summary>
    public async Task<HttpResponseMessage> PostRawAsync(string path, HttpContent request_content, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage
        {
            RequestUri = AppendPathToUri(_baseAddress, path),
            Method = HttpMethod.Post,
            Content = request_content
        };
        SetRequestHeaders(request);
        return await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Send a request to a server endpoint, suppling a JSON formatted object as the request body, and deserialise the response to a JSON object.
    /// </summary>
    /// <typeparam name="TResponse">Type to deserialise of the JSON encoded response.</typeparam>
    /// <param name="path">Relative server endpoint path to post request to.</param>
    /// <param name="request_content">Request content containing object to be sent to server.</param>
    /// <param name="cancellation_token">Request cancellation notification token.</param>
    /// <returns>A task promising the deserialised response object from the API server.</returns>
    public async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content = null, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage
        {
            RequestUri = AppendPathToUri(_baseAddress, path),
            Method = HttpMethod.Post,
            Content = request_content
        };
        SetRequestHeaders(request);

        HttpResponseMessage response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

        // A 204 reply returns default(TResponse) without reading the body, so an empty body never
        // reaches the deserialiser.
        if (response.StatusCode == HttpStatusCode.NoContent)
        {
            return default;
        }

        string content_as_string = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return JsonConvert.DeserializeObject<TResponse>(content_as_string, _serialiserSettings);
    }

    /// <summary>
    /// Serialises the request the same way FormatJsonRequest does and hands it to the content-based
    /// overload, so a 204 reply also yields default here.
    /// </summary>
    public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
    {
        var request_content_serialised = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings), new UTF8Encoding(false), "application/json");
        return PostAsync<TResponse>(path, request_content_serialised, cancellation_token);
    }

    /// <summary>
    /// Unlike PostAsync there is no 204 shortcut here: after the status check the body is always
    /// read and deserialised.
    /// </summary>
    public async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content = null, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage
        {
            RequestUri = AppendPathToUri(_baseAddress, path),
            Method = HttpMethod.Put,
            Content = request_content
        };
        SetRequestHeaders(request);

        HttpResponseMessage response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

        string content_as_string = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return JsonConvert.DeserializeObject<TResponse>(content_as_string, _serialiserSettings);
    }

    public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
    {
        StringContent request_content_serialised = FormatJsonRequest(request);
        return PutAsync<TResponse>(path, request_content_serialised, cancellation_token);
    }

    /// <summary>
    /// Returns true after any 2xx reply and ignores the body; a failure throws ApiException, so
    /// false is never returned.
    /// </summary>
    public async Task<bool> DeleteAsync(string path, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage
        {
            RequestUri = AppendPathToUri(_baseAddress, path),
            Method = HttpMethod.Delete
        };
        SetRequestHeaders(request);

        HttpResponseMessage response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// The PATCH method is built from its name; otherwise the flow is the same as PutAsync.
    /// </summary>
    public async Task<TResponse> PatchAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage
        {
            RequestUri = AppendPathToUri(_baseAddress, path),
            Method = new HttpMethod("PATCH"),
            Content = request_content
        };
        SetRequestHeaders(request);

        HttpResponseMessage response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

        string content_as_string = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return JsonConvert.DeserializeObject<TResponse>(content_as_string, _serialiserSettings);
    }

    public Task<TResponse> PatchAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
    {
        StringContent request_content_serialised = FormatJsonRequest(request);
        return PatchAsync<TResponse>(path, request_content_serialised, cancellation_token);
    }

    /// <summary>
    /// The status is checked before the stream is handed over. The caller owns the returned stream
    /// and should dispose it, and the response object is not disposed here.
    /// </summary>
    public async Task<Stream> GetStreamAsync(string path, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage
        {
            RequestUri = AppendPathToUri(_baseAddress, path),
            Method = HttpMethod.Get
        };
        SetRequestHeaders(request);

        HttpResponseMessage response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
        return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Custom validation to check additional elements for the cert for cases such as Certificate Revocation lists, which the default .NET X509 verification
    /// does not support when using the default behaviour.
    /// </summary>
    private bool ValidateSslCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors ssl_policy_errors)
    {
        // A certificate is accepted only when the platform reports no policy errors. A name
        // mismatch, a chain error or a missing certificate is logged as a warning and rejected,
        // which makes the request fail.
        if (ssl_policy_errors == SslPolicyErrors.None)
        {
            return true;
        }

        _logger.Log(LogLevel.Warning, $"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate.ToString(false)}");
        return false;
    }

    /// <summary>
    /// Accept is cleared first so no earlier value remains. If any default headers are configured
    /// they are added as given and the JSON Accept header is left out; with null or empty defaults
    /// only Accept: application/json is set. A content header such as Content-Type among the
    /// defaults makes Headers.Add throw.
    /// </summary>
    private void SetRequestHeaders(HttpRequestMessage request)
    {
        request.Headers.Accept.Clear();

        if (_defaultRequestHeaders?.Any() == true)
        {
            foreach (KeyValuePair<string, string> header in _defaultRequestHeaders)
            {
                request.Headers.Add(header.Key, header.Value);
            }
        }
        else
        {
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
    }

    /// <summary>
    /// Only the first call disposes the HttpClient and, through it, the handler chain; later calls
    /// return without any effect.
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
}
