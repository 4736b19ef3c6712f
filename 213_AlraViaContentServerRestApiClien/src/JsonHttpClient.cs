/*
 * Sends HTTP requests relative to a base address and turns JSON responses into typed objects,
 * using one set of serializer options for request bodies, form fields and responses. Every public
 * Get, Post, Put and Delete method picks a body builder (JsonBody, FormUrlBody, MultipartBody or
 * none) and hands it to SendForAsync, which reads and deserializes the reply, or to
 * SendWithoutResultAsync, which discards it. Both go through SendAsync, the one place that checks
 * the status and turns a failure into ApiException. The HttpClient passed in is disposed together
 * with this object.
 */
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Models.Base;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>
    /// The HTTP client under ApiClient and the sign-in clients: JSON (snake_case names) in and out, request objects
    /// sent as a JSON body, as form-url-encoded fields or as multipart form data with a file; a status outside 2xx
    /// throws ApiException with the server's error text. It owns the HttpClient.
    /// </summary>
    public class JsonHttpClient : IDisposable
    {
        /// <summary>
        /// Shared by all bodies and responses: a property FileName is written as file_name, reading
        /// ignores name case and accepts numbers sent as strings ("42" into a long), and null
        /// properties are left out when writing.
        /// </summary>
        internal static readonly JsonSerializerOptions SerializerOptions = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            Converters = { new PlainObjectConverter() },
        };

        /// <summary>Reads a JSON value held as object (extension data) as a plain value: string, bool, long or double, or null.</summary>
        private sealed class PlainObjectConverter : JsonConverter<object>
        {
            /// <summary>
            /// A number becomes long when it fits and double otherwise, so 3 gives long 3 and 2.5
            /// gives double 2.5; objects and arrays stay as JsonElement.
            /// </summary>
            public override object? Read(ref Utf8JsonReader reader, Type type_to_convert, JsonSerializerOptions options) => reader.TokenType switch
            {
                JsonTokenType.String => reader.GetString(),
                JsonTokenType.True => true,
                JsonTokenType.False => false,
                JsonTokenType.Null => null,
                JsonTokenType.Number when reader.TryGetInt64(out var integer) => integer,
                JsonTokenType.Number => reader.GetDouble(),
                _ => JsonElement.ParseValue(ref reader),
            };

            /// <summary>
            /// Writes the value by its runtime type, so a boxed long or string is written as that
            /// type.
            /// </summary>
            public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options) =>
                JsonSerializer.Serialize(writer, value, value.GetType(), options);
        }

        private readonly ILogger _logger;
        private readonly HttpClient _httpClient;

        public JsonHttpClient(ILogger logger, Uri base_address, HttpClient http_client)
        {
            _logger = logger;
            BaseAddress = base_address;
            _httpClient = http_client;
            // Fills in the base address only when the given HttpClient has none; the BaseAddress
            // property keeps the parameter in either case.
            _httpClient.BaseAddress ??= base_address;
        }

        public Uri BaseAddress { get; }

        public async Task<TResponse> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default) =>
            await SendForAsync<TResponse>(HttpMethod.Get, path, null, cancellation_token).ConfigureAwait(false);

        public async Task GetWithoutResultAsync(string path, CancellationToken cancellation_token = default) =>
            (await SendAsync(HttpMethod.Get, path, null, cancellation_token).ConfigureAwait(false)).Dispose();

        /// <summary>The response content as a stream (read to memory, so the response can be released).</summary>
        public async Task<Stream> GetStreamAsync(string path, CancellationToken cancellation_token = default)
        {
            // The whole body is copied into memory before the response is disposed; the position
            // is reset to 0 so the caller reads from the start, and the caller must dispose the
            // returned stream.
            using var response = await SendAsync(HttpMethod.Get, path, null, cancellation_token).ConfigureAwait(false);
            var stream = new MemoryStream();
            await response.Content.CopyToAsync(stream, cancellation_token).ConfigureAwait(false);
            stream.Position = 0;
            return stream;
        }

        public Task<TResponse> PostWithNormalBodyAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Post, path, JsonBody(request), cancellation_token);

        public Task<TResponse> PostWithFormUrlBodyAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Post, path, FormUrlBody(request), cancellation_token);

        /// <summary>
        /// The overloads taking upload_file always send multipart form data, even with a null file,
        /// in which case only the fields are sent.
        /// </summary>
        public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, UploadFile? upload_file, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Post, path, MultipartBody(request, upload_file), cancellation_token);

        public Task<TResponse> PostAsync<TResponse>(string path, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Post, path, null, cancellation_token);

        public Task PostWithNormalBodyWithoutResultAsync<TRequest>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendWithoutResultAsync(HttpMethod.Post, path, JsonBody(request), cancellation_token);

        public Task PostWithFormUrlBodyWithoutResultAsync<TRequest>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendWithoutResultAsync(HttpMethod.Post, path, FormUrlBody(request), cancellation_token);

        public Task PostWithoutResultAsync(string path, CancellationToken cancellation_token = default) =>
            SendWithoutResultAsync(HttpMethod.Post, path, null, cancellation_token);

        public Task<TResponse> PutWithNormalBodyAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Put, path, JsonBody(request), cancellation_token);

        public Task<TResponse> PutWithFormUrlBodyAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Put, path, FormUrlBody(request), cancellation_token);

        public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request, UploadFile? upload_file, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Put, path, MultipartBody(request, upload_file), cancellation_token);

        public Task PutWithNormalBodyWithoutResultAsync<TRequest>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendWithoutResultAsync(HttpMethod.Put, path, JsonBody(request), cancellation_token);

        public Task PutWithFormUrlBodyWithoutResultAsync<TRequest>(string path, TRequest request, CancellationToken cancellation_token = default) =>
            SendWithoutResultAsync(HttpMethod.Put, path, FormUrlBody(request), cancellation_token);

        public Task PutWithoutResultAsync(string path, CancellationToken cancellation_token = default) =>
            SendWithoutResultAsync(HttpMethod.Put, path, null, cancellation_token);

        public Task<TResponse> DeleteAsync<TResponse>(string path, CancellationToken cancellation_token = default) =>
            SendForAsync<TResponse>(HttpMethod.Delete, path, null, cancellation_token);

        public Task DeleteWithoutResultAsync(string path, CancellationToken cancellation_token = default) =>
            SendWithoutResultAsync(HttpMethod.Delete, path, null, cancellation_token);

        public void Dispose()
        {
            // The HttpClient is disposed even though the caller supplied it, so any other user of
            // that instance can no longer send with it.
            _httpClient.Dispose();
            GC.SuppressFinalize(this);
        }

        private static HttpContent JsonBody<T>(T request) =>
            new StringContent(JsonSerializer.Serialize(request, SerializerOptions), Encoding.UTF8, "application/json");

        /// <summary>The request's properties as fields (names as in JSON); an object or list value goes as its JSON text.</summary>
        private static IEnumerable<KeyValuePair<string, string>> Fields<T>(T request)
        {
            // A null request gives no fields, which makes an empty form.
            if (request is null)
            {
                yield break;
            }
            // Serialized by runtime type, so properties of a derived request are included; a
            // request that does not serialize to a JSON object gives no fields.
            var node = JsonSerializer.SerializeToNode(request, request.GetType(), SerializerOptions) as JsonObject ?? [];
            foreach (var (name, value) in node)
            {
                if (value is null)
                {
                    continue;
                }
                // Strings go as their raw text and everything else as JSON text: a request with
                // Name "Report" and ParentId 2000 gives name=Report and parent_id=2000, true gives
                // "true", and a list gives "[1,2]".
                yield return KeyValuePair.Create(name, value is JsonValue json_value && json_value.TryGetValue<string>(out var text) ? text : value.ToJsonString());
            }
        }

        private static HttpContent FormUrlBody<T>(T request) => new FormUrlEncodedContent(Fields(request));

        private static HttpContent MultipartBody<T>(T request, UploadFile? upload_file)
        {
            var content = new MultipartFormDataContent();
            foreach (var (name, value) in Fields(request))
            {
                content.Add(new StringContent(value, Encoding.UTF8), name);
            }
            if (upload_file is not null)
            {
                // The file stream is neither read nor rewound here; it is read from its current
                // position when the request is sent.
                var file = new StreamContent(upload_file.FileStream);
                // With no MimeType the file part is labelled application/octet-stream.
                file.Headers.ContentType = new MediaTypeHeaderValue(upload_file.MimeType ?? "application/octet-stream");
                content.Add(file, AttachmentName(typeof(T)), upload_file.FileName);
            }
            return content;
        }

        /// <summary>The attachment's name: the JSON name of the request type's UploadFile property ("file" where it has none).</summary>
        private static string AttachmentName(Type request_type) =>
            request_type.GetProperties().FirstOrDefault(property => property.PropertyType == typeof(UploadFile))?.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name ?? "file";

        private async Task SendWithoutResultAsync(HttpMethod method, string path, HttpContent? content, CancellationToken cancellation_token) =>
            (await SendAsync(method, path, content, cancellation_token).ConfigureAwait(false)).Dispose();

        private async Task<TResponse> SendForAsync<TResponse>(HttpMethod method, string path, HttpContent? content, CancellationToken cancellation_token)
        {
            using var response = await SendAsync(method, path, content, cancellation_token).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
            // An empty body gives default, which is null for a class and 0 for a number; a body of
            // "null" also deserializes to null.
            return text.Length == 0 ? default! : JsonSerializer.Deserialize<TResponse>(text, SerializerOptions)!;
        }

        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, HttpContent? content, CancellationToken cancellation_token)
        {
            // Disposing the request when this method exits also disposes its content, including a
            // multipart file's stream.
            using var request = new HttpRequestMessage(method, path) { Content = content };
            var response = await _httpClient.SendAsync(request, cancellation_token).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
                string? error = null;
                try
                {
                    // A body of {"error":"Node not found"} gives "Node not found"; JSON without an
                    // "error" property gives null.
                    error = JsonNode.Parse(text)?["error"]?.ToString();
                }
                catch (JsonException)
                {
                    // A body that is not JSON, such as an HTML page, is passed on whole; an empty
                    // body fails to parse and gives null.
                    error = text.Length > 0 ? text : null;
                }
                // The response is released before the throw, but its StatusCode and ReasonPhrase
                // stay readable for the exception.
                response.Dispose();
                throw new ApiException(response.StatusCode, response.ReasonPhrase ?? string.Empty, error!);
            }
            // A successful response is returned undisposed, and each caller disposes it once it
            // has read the body.
            return response;
        }
    }
}
