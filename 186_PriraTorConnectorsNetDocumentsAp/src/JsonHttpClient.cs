/*
 * Wraps one HttpClient whose base address always ends in a slash, so every public call takes a
 * path relative to it. Each verb method hands SendAsync a factory that builds a new request
 * message, because a sent HttpRequestMessage cannot be sent again and the 401 retry needs a second
 * one. SendAuthorisedAsync adds the bearer token and the JSON Accept header to each attempt.
 * SendAsync makes the single retry and turns a failing status into an ApiException carrying the
 * parsed error text. ReadAsync then maps a successful body to a Stream, the raw string, default
 * for an empty body, or a Newtonsoft-deserialised object.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.NetDocuments.ApiClients;

/// <summary>
/// The HTTP side of <see cref="NetDocumentsClient"/>: sends each request to a path relative to the base address with
/// the access token of the authentication handler (once more with a new token after a 401 when the handler can drop
/// it), reads JSON answers and throws <see cref="ApiException"/> for an unsuccessful status.
/// </summary>
internal sealed class JsonHttpClient : IDisposable
{
    /// <summary>
    /// Created in the constructor, owned by this instance and disposed in Dispose.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly ILogger _logger;
    private readonly IAuthenticationHandler _authenticationHandler;

    public JsonHttpClient(Uri base_url, ILogger logger, IAuthenticationHandler authentication_handler)
    {
        // A base address without its trailing slash would lose its last segment to every relative path.
        var base_address = base_url.AbsoluteUri.EndsWith('/') ? base_url : new Uri(base_url.AbsoluteUri + "/");
        _httpClient = new HttpClient { BaseAddress = base_address };
        _logger = logger;
        _authenticationHandler = authentication_handler;
    }

    /// <summary>
    /// Sends a GET through the retrying SendAsync and maps the body through ReadAsync, so an empty
    /// body yields default rather than an error.
    /// </summary>
    public async Task<TResponse> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
    {
        using var response = await SendAsync(() => new HttpRequestMessage(HttpMethod.Get, path), cancellation_token).ConfigureAwait(false);
        return await ReadAsync<TResponse>(response, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>The response body as a stream, which the caller disposes.</summary>
    public async Task<Stream> GetStreamAsync(string path, CancellationToken cancellation_token = default)
    {
        // The response is not disposed here, because disposing it would also dispose the content
        // stream handed back.
        var response = await SendAsync(() => new HttpRequestMessage(HttpMethod.Get, path), cancellation_token).ConfigureAwait(false);
        return await response.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// The request object is serialised again on each attempt, so a 401 retry sends an equal JSON
    /// body.
    /// </summary>
    public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default) =>
        SendAsync<TResponse>(HttpMethod.Post, path, () => JsonContent(request), cancellation_token);

    /// <summary>
    /// The caller's content is attached as given, and null sends a POST with no body.
    /// </summary>
    public Task<TResponse> PostAsync<TResponse>(string path, HttpContent? request_content, CancellationToken cancellation_token = default) =>
        SendAsync<TResponse>(HttpMethod.Post, path, () => request_content, cancellation_token);

    /// <summary>The parameters are sent as a form (name=value pairs).</summary>
    public Task<TResponse> PostAsync<TResponse>(string path, Dictionary<string, object>? post_parameters, CancellationToken cancellation_token = default) =>
        SendAsync<TResponse>(HttpMethod.Post, path, () => post_parameters == null ? null : PrepareFormUpload(post_parameters), cancellation_token);

    /// <summary>
    /// The PUT forms build their bodies exactly as the matching POST forms do, and differ only in
    /// the method.
    /// </summary>
    public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default) =>
        SendAsync<TResponse>(HttpMethod.Put, path, () => JsonContent(request), cancellation_token);

    public Task<TResponse> PutAsync<TResponse>(string path, HttpContent? request_content, CancellationToken cancellation_token = default) =>
        SendAsync<TResponse>(HttpMethod.Put, path, () => request_content, cancellation_token);

    /// <summary>
    /// Despite the parameter name, this PUT sends the same url-encoded form as the form-based POST.
    /// </summary>
    public Task<TResponse> PutAsync<TResponse>(string path, Dictionary<string, object>? post_parameters, CancellationToken cancellation_token = default) =>
        SendAsync<TResponse>(HttpMethod.Put, path, () => post_parameters == null ? null : PrepareFormUpload(post_parameters), cancellation_token);

    /// <summary>
    /// Always returns true: any unsuccessful status has already thrown ApiException inside
    /// SendAsync, and the body is never read.
    /// </summary>
    public async Task<bool> DeleteAsync(string path, CancellationToken cancellation_token = default)
    {
        using var response = await SendAsync(() => new HttpRequestMessage(HttpMethod.Delete, path), cancellation_token).ConfigureAwait(false);
        return true;
    }

    /// <summary>A multipart body: the file (named as on disk, of the given MIME type) and the parameters as text parts.</summary>
    public HttpContent PrepareUpload(Stream file_stream, string document_path, string? mime_type, Dictionary<string, object>? post_parameters)
    {
        // The text parts are added before the file part, so the file comes last in the body; the
        // stream is wrapped, not copied.
        var content = PrepareMultipartUpload(post_parameters);
        var file_content = new StreamContent(file_stream);
        file_content.Headers.ContentType = new MediaTypeHeaderValue(string.IsNullOrEmpty(mime_type) ? "application/octet-stream" : mime_type);
        // The part name is always "file", and the file name is the last segment of document_path,
        // so C:\docs\memo.docx gives memo.docx.
        content.Add(file_content, "file", Path.GetFileName(document_path));
        return content;
    }

    public MultipartFormDataContent PrepareMultipartUpload(Dictionary<string, object>? post_parameters)
    {
        var content = new MultipartFormDataContent();
        // A null dictionary yields an empty multipart body, and entries whose value is null are
        // skipped rather than sent as empty text.
        foreach (var (name, value) in post_parameters ?? [])
        {
            if (value != null)
                content.Add(new StringContent(Text(value)), name);
        }
        return content;
    }

    /// <summary>
    /// Null values are dropped here too, so {a: 1, b: null, c: true} encodes as a=1&amp;c=true.
    /// </summary>
    public HttpContent PrepareFormUpload(Dictionary<string, object> post_parameters) =>
        new FormUrlEncodedContent(post_parameters.Where(p => p.Value != null).Select(p => new KeyValuePair<string, string>(p.Key, Text(p.Value))));

    /// <summary>
    /// Strings go as they are, booleans in lower case, and formattable values such as numbers and
    /// dates in the invariant culture (1.5 stays 1.5 under any locale). JSON tokens and other
    /// enumerables go as JSON, and anything else by ToString. The string case must stay first,
    /// because a string is also IEnumerable and would otherwise be sent as JSON.
    /// </summary>
    private static string Text(object value) => value switch
    {
        string text => text,
        bool flag => flag ? "true" : "false",
        IFormattable formattable => formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => value is JToken or System.Collections.IEnumerable ? JsonConvert.SerializeObject(value) : value.ToString() ?? string.Empty,
    };

    /// <summary>
    /// NullValueHandling.Ignore leaves null properties out of the JSON, so unset nullable members
    /// of a request model are not sent at all.
    /// </summary>
    private static HttpContent JsonContent<T>(T request) =>
        new StringContent(JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");

    private async Task<TResponse> SendAsync<TResponse>(HttpMethod method, string path, Func<HttpContent?> content, CancellationToken cancellation_token)
    {
        // The content factory runs inside the request factory, so a retry gets a newly built
        // message with its content produced again.
        using var response = await SendAsync(() => new HttpRequestMessage(method, path) { Content = content() }, cancellation_token).ConfigureAwait(false);
        return await ReadAsync<TResponse>(response, cancellation_token).ConfigureAwait(false);
    }

    private async Task<HttpResponseMessage> SendAsync(Func<HttpRequestMessage> make_request, CancellationToken cancellation_token)
    {
        var response = await SendAuthorisedAsync(make_request(), cancellation_token).ConfigureAwait(false);
        // There is only one retry: a second 401, or a 401 when the handler cannot be invalidated,
        // falls through to the failure branch below.
        if (response.StatusCode == HttpStatusCode.Unauthorized && _authenticationHandler.CanBeInvalidated)
        {
            // Disposed before the retry, since only the second response is returned or read.
            response.Dispose();
            await _authenticationHandler.InvalidateAsync(cancellation_token).ConfigureAwait(false);
            response = await SendAuthorisedAsync(make_request(), cancellation_token).ConfigureAwait(false);
        }
        if (!response.IsSuccessStatusCode)
        {
            // The body is read before disposal so that it can be logged and turned into the
            // exception message.
            var body = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
            _logger.LogWarning("Request was unsuccessful. StatusCode={StatusCode} Content='{Content}'", response.StatusCode, body);
            response.Dispose();
            // StatusCode and ReasonPhrase stay readable after Dispose, which releases only the
            // content.
            throw new ApiException(response.StatusCode, response.ReasonPhrase, ErrorMessage(body));
        }
        return response;
    }

    private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        // A token is fetched for every attempt, so after InvalidateAsync the retry carries
        // whatever the handler returns then; a null or empty token sends no Authorization header.
        var token = await _authenticationHandler.GetAccessTokenAsync(cancellation_token).ConfigureAwait(false);
        if (!string.IsNullOrEmpty(token))
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        // Each attempt has its own new request, so adding to Accept never duplicates the header.
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        return await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>The "error" or "message" text of a JSON error body, else the body itself (null when empty).</summary>
    private static string? ErrorMessage(string body)
    {
        if (string.IsNullOrWhiteSpace(body))
            return null;
        try
        {
            var json = JToken.Parse(body);
            // The shapes are tried in order: a plain "error" value, then "message", then a nested
            // error.message, and finally the whole body. For {"error":{"message":"Not found"}},
            // json["error"] is an object and not a JValue, so the first test gives null and the
            // third returns Not found.
            return (json["error"] as JValue)?.ToString() ?? json["message"]?.ToString() ?? json["error"]?["message"]?.ToString() ?? body;
        }
        catch (JsonException)
        {
            // A body that is not JSON, such as an HTML error page, is returned whole.
            return body;
        }
    }

    private static async Task<TResponse> ReadAsync<TResponse>(HttpResponseMessage response, CancellationToken cancellation_token)
    {
        // A Stream result is handed back without reading the body into a string.
        if (typeof(TResponse) == typeof(Stream))
            return (TResponse)(object)await response.Content.ReadAsStreamAsync(cancellation_token).ConfigureAwait(false);
        var body = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
        // An empty or whitespace body, such as a 204 response, yields default: null for reference
        // types, and 0 or false for value types.
        if (string.IsNullOrWhiteSpace(body))
            return default!;
        // A string result is the raw body and is not parsed, so a JSON string literal keeps its
        // quotes.
        if (typeof(TResponse) == typeof(string))
            return (TResponse)(object)body;
        return JsonConvert.DeserializeObject<TResponse>(body)!;
    }

    /// <summary>
    /// Disposes only the owned HttpClient; the authentication handler passed in is left alone.
    /// </summary>
    public void Dispose() => _httpClient.Dispose();
}
