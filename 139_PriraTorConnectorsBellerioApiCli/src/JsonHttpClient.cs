/*
 * Wraps an HttpClient to send JSON requests against a fixed base URI and to read JSON responses
 * with one shared set of Newtonsoft settings. The checked verb methods build an absolute request,
 * send it through SendAsync, throw ApiException on a non-2xx status, then deserialise the body
 * stream into the requested type. The generic request overloads serialise the payload to UTF-8
 * JSON and delegate to the HttpContent overloads, so request and response bodies follow the same
 * date and enum rules.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser;

internal sealed class JsonHttpClient
{
    private readonly HttpClient _httpClient;
    private readonly ILogger _logger;
    private readonly Uri _baseAddress;
    /// <summary>
    /// Used for both serialisation and deserialisation, so dates and enums round-trip the same way.
    /// </summary>
    private readonly JsonSerializerSettings _serialiserSettings;

    public JsonHttpClient(Uri base_uri, HttpClient http_client, ILogger logger)
    {
        _baseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // Dates are written in ISO 8601 form, and DateTime values are converted to UTC on the way
        // in and on the way out.
        _serialiserSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };
        // Enums are written as their member names unchanged, and the true flag still accepts
        // numeric enum values when reading.
        _serialiserSettings.Converters.Add(new StringEnumConverter(new DefaultNamingStrategy(), true));
        _httpClient = http_client;
        // Mutates the passed HttpClient, which HttpClient only allows before its first request is
        // sent.
        _httpClient.BaseAddress = base_uri;
    }

    /// <summary>
    /// Any status outside 200–299 throws and carries the status code, so ClientRequestInvoker can
    /// map 401 to Unauthorised.
    /// </summary>
    public void ThrowErrorIfNotSuccessful(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            throw new ApiException(response.StatusCode, response.ReasonPhrase);
        }
    }

    public string SerialiseObject<T>(T obj)
    {
        return JsonConvert.SerializeObject(obj, _serialiserSettings);
    }

    public T DeserialiseObject<T>(System.IO.Stream stream)
    {
        // Disposing the StreamReader also disposes the underlying response stream once the object
        // has been read.
        using var stream_reader = new System.IO.StreamReader(stream);
        return DeserialiseObject<T>(stream_reader);
    }

    public T DeserialiseObject<T>(System.IO.StreamReader stream_reader)
    {
        using var json_reader = new JsonTextReader(stream_reader);
        // An empty body yields null for reference types, which InvokeAsync reports as "Request
        // failed".
        var json_serialiser = JsonSerializer.Create(_serialiserSettings);
        return json_serialiser.Deserialize<T>(json_reader);
    }

    private HttpRequestMessage CreateRequestMessage(HttpMethod method, string path, HttpContent content = null)
    {
        // The path resolves against the base URI by RFC 3986 rules. With base .../api/oauth2/ and
        // path v1/Suppliers, the request goes to .../api/oauth2/v1/Suppliers, whereas a path
        // starting with / would drop the base path.
        Uri full_uri = new(_baseAddress, path);
        var full_message = new HttpRequestMessage(method, full_uri)
        {
            Content = content
        };
        // Accept is set on each message, which leaves the shared HttpClient's default headers
        // untouched.
        full_message.Headers.Accept.Clear();
        full_message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        return full_message;
    }

    public async Task<TResponse> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
    {
        var request_message = CreateRequestMessage(HttpMethod.Get, path);
        var response_message = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        // Checked before the body is read, so error responses never reach the deserialiser.
        ThrowErrorIfNotSuccessful(response_message);

        // Explicitly deserialise, just in case API returns text.
        var response_stream = await response_message.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);
        return DeserialiseObject<TResponse>(response_stream);
    }

    /// <summary>
    /// Returns the response unchecked; the caller must inspect the status and dispose the message.
    /// </summary>
    public async Task<HttpResponseMessage> PostRawAsync(string path, HttpContent request_content, CancellationToken cancellation_token = default)
    {
        var request_message = CreateRequestMessage(HttpMethod.Post, path, request_content);
        return await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
    }

    public async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
    {
        var request_message = CreateRequestMessage(HttpMethod.Post, path, request_content);
        var response_message = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        ThrowErrorIfNotSuccessful(response_message);

        // A 204 has no body to parse, so this returns default, which is null for reference types.
        if (response_message.StatusCode == HttpStatusCode.NoContent)
        {
            return default;
        }

        // Explicitly deserialise, just in case API returns text.
        var response_stream = await response_message.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);
        return DeserialiseObject<TResponse>(response_stream);
    }

    public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
    {
        // Serialised with the shared settings, so the request uses the same date and enum formats
        // as the responses.
        var request_content = new StringContent(SerialiseObject(request), System.Text.Encoding.UTF8, "application/json");
        return PostAsync<TResponse>(path, request_content, cancellation_token);
    }

    public async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
    {
        var request_message = CreateRequestMessage(HttpMethod.Put, path, request_content);
        var response_message = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        ThrowErrorIfNotSuccessful(response_message);

        // Explicitly deserialise, just in case API returns text.
        var response_stream = await response_message.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);
        return DeserialiseObject<TResponse>(response_stream);
    }

    public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
    {
        // Same serialisation as SerialiseObject, written inline.
        var request_content = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings),
                                                System.Text.Encoding.UTF8,
                                                "application/json");
        return PutAsync<TResponse>(path, request_content, cancellation_token);
    }

    /// <summary>
    /// The body is never read. The result is true on any 2xx status, and failures throw instead of
    /// returning false.
    /// </summary>
    public async Task<bool> DeleteAsync(string path, CancellationToken cancellation_token = default)
    {
        var request_message = CreateRequestMessage(HttpMethod.Delete, path);
        var response_message = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        ThrowErrorIfNotSuccessful(response_message);
        return true;
    }

    public async Task<TResponse> PatchAsync<TResponse>(string path, HttpContent request_content, CancellationToken cancellation_token = default)
    {
        var request_message = CreateRequestMessage(HttpMethod.Patch, path, request_content);
        var response_message = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        ThrowErrorIfNotSuccessful(response_message);

        // Explicitly deserialise, just in case API returns text.
        var response_stream = await response_message.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);
        return DeserialiseObject<TResponse>(response_stream);
    }

    public Task<TResponse> PatchAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default)
    {
        var request_content = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings),
                                                System.Text.Encoding.UTF8,
                                                "application/json");
        return PatchAsync<TResponse>(path, request_content, cancellation_token);
    }

    /// <summary>
    /// No status check happens here. Cancellation surfaces as an OperationCanceledException from
    /// HttpClient.
    /// </summary>
    public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token = default)
    {
        var response_message = await _httpClient.SendAsync(request, cancellation_token)
                                          .ConfigureAwait(false);
        return response_message;
    }
}
