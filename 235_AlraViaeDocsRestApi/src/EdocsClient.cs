/*
 * Wraps the document-management REST routes in typed async methods over one HttpClient. Each
 * public method builds a relative path with an escaped query through Path and picks a body from
 * Json, Multipart or none. The request then goes through SendAsync, which adds every header in the
 * configuration's Headers dictionary, sends, and throws a SwaggerException on any non-success
 * status. Typed results then go through ReadAsync. SendAsync reads that shared dictionary on every
 * call, so a token stored by SetAuthenticationToken goes out with every later request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace AlraVia.eDocs.RestApi;

/// <summary>
/// The DM REST API client (routes relative to the configuration's base address, e.g. http://edocs:8000/edocsapi/v1.0/),
/// written from the connector's (178's) calls. JSON in and out; documents go up as multipart (file + profile); after
/// POST connect every call carries the session token in the X-DM-DST header.
/// </summary>
public class EdocsClient : IDisposable
{
	public const string AUTHENTICATION_HEADER = "X-DM-DST";

	/// <summary>
	/// Shared by all calls; null properties are left out of request bodies entirely rather than
	/// sent as JSON null.
	/// </summary>
	private static readonly JsonSerializerOptions _json = new() { DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull };

	private readonly ClientConfiguration _configuration;
	private readonly ILogger _logger;
	private readonly HttpClient _http;

	public EdocsClient(ClientConfiguration configuration, ILogger logger)
	{
		_configuration = configuration;
		_logger = logger;
		// Every path built by Path is resolved against BaseAddress, so a base ending in a slash
		// keeps its last segment, while a base without the slash has that segment replaced.
		_http = new HttpClient { BaseAddress = configuration.BaseUrl };
	}

	/// <summary>The answer of the sign-in: the library and user of this session.</summary>
	public ConnectResponse ConnectionInfo { get; set; } = null!;

	/// <summary>
	/// Writes into the configuration's header dictionary, so the token applies to every later
	/// request made with that configuration; a second call replaces the earlier token.
	/// </summary>
	public void SetAuthenticationToken(string token) => _configuration.Headers[AUTHENTICATION_HEADER] = token;

	/// <summary>
	/// The body is deserialised first; then only the first value of each response header is copied
	/// into the result's Headers, or an empty string when a header has no value.
	/// </summary>
	public async Task<ConnectResponse> ConnectPostAsync(string library, ConnectData data, CancellationToken cancellation_token = default)
	{
		using var response = await SendAsync(HttpMethod.Post, Path("connect", ("library", library)), Json(data), cancellation_token).ConfigureAwait(false);
		var result = await ReadAsync<ConnectResponse>(response, cancellation_token).ConfigureAwait(false);
		foreach (var header in response.Headers)
		{
			result.Headers[header.Key] = header.Value.FirstOrDefault() ?? string.Empty;
		}
		return result;
	}

	public Task<ListResponse<Item>> LibrariesGetAsync(CancellationToken cancellation_token = default) =>
		GetAsync<ListResponse<Item>>(Path("libraries"), cancellation_token);

	/// <summary>
	/// Null arguments are dropped by Path, and item_types is sent under the query name "filters";
	/// for example, FoldersByIdGetAsync("7", "LIB") requests "folders/7?library=LIB".
	/// </summary>
	public Task<ListResponse<Item>> FoldersByIdGetAsync(string id, string library, int? start = null, int? max = null,
		string? ascending = null, string? descending = null, string? filter = null, string? item_types = null, CancellationToken cancellation_token = default) =>
		GetAsync<ListResponse<Item>>(Path($"folders/{Uri.EscapeDataString(id)}", ("library", library), ("start", start?.ToString()), ("max", max?.ToString()),
			("ascending", ascending), ("descending", descending), ("filter", filter), ("filters", item_types)), cancellation_token);

	public Task<Item> FoldersProfileByIdGetAsync(string id, string library, CancellationToken cancellation_token = default) =>
		GetAsync<Item>(Path($"folders/{Uri.EscapeDataString(id)}/profile", ("library", library)), cancellation_token);

	public Task<ListResponse<Item>> SearchesEvaluationPostAsync(string library, SearchFormData search, int? start = null, int? max = null,
		string? ascending = null, string? descending = null, CancellationToken cancellation_token = default) =>
		SendForAsync<ListResponse<Item>>(HttpMethod.Post, Path("searches/evaluation", ("library", library), ("start", start?.ToString()), ("max", max?.ToString()),
			("ascending", ascending), ("descending", descending)), Json(search), cancellation_token);

	public Task<Item> DocumentsProfileByIdGetAsync(string id, string library, CancellationToken cancellation_token = default) =>
		GetAsync<Item>(Path($"documents/{Uri.EscapeDataString(id)}/profile", ("library", library)), cancellation_token);

	public async Task DocumentsProfileByIdPutAsync(string id, string library, DocumentOperation operation, CancellationToken cancellation_token = default)
	{
		// The body is not read; if the status was not a success, SendAsync has already thrown.
		using var response = await SendAsync(HttpMethod.Put, Path($"documents/{Uri.EscapeDataString(id)}/profile", ("library", library)), Json(operation), cancellation_token).ConfigureAwait(false);
	}

	/// <summary>
	/// The limit argument is sent under the query name "max", as in the other list routes.
	/// </summary>
	public Task<ListResponse<Item>> DocumentsVersionsByIdGetAsync(string id, string library, int? start = null, int? limit = null,
		string? ascending = null, string? sort = null, string? descending = null, CancellationToken cancellation_token = default) =>
		GetAsync<ListResponse<Item>>(Path($"documents/{Uri.EscapeDataString(id)}/versions", ("library", library), ("start", start?.ToString()), ("max", limit?.ToString()),
			("ascending", ascending), ("sort", sort), ("descending", descending)), cancellation_token);

	/// <summary>Writes the content of a version of a document to the destination stream.</summary>
	public async Task DocumentsVersionsByIdAndVersionGetAsync(string id, string version, string library, string? share = null, string? convert_to = null,
		Stream? destination = null, CancellationToken cancellation_token = default)
	{
		// The body is still unread when SendAsync returns, so it streams into destination while
		// the response is open; with a null destination it is released unread on dispose.
		using var response = await SendAsync(HttpMethod.Get, Path($"documents/{Uri.EscapeDataString(id)}/versions/{Uri.EscapeDataString(version)}",
			("library", library), ("share", share), ("convert", convert_to)), null, cancellation_token).ConfigureAwait(false);
		if (destination is not null)
		{
			await response.Content.CopyToAsync(destination, cancellation_token).ConfigureAwait(false);
		}
	}

	/// <summary>Adds a new version (of the given version, "0" the latest) with the file.</summary>
	public Task<ListResponse<Item>> DocumentsVersionsByIdAndVersionPostAsync(string id, string version, string library, Stream file, string file_name,
		VersionProfile profile, CancellationToken cancellation_token = default) =>
		SendForAsync<ListResponse<Item>>(HttpMethod.Post, Path($"documents/{Uri.EscapeDataString(id)}/versions/{Uri.EscapeDataString(version)}", ("library", library)),
			Multipart(file, file_name, profile), cancellation_token);

	/// <summary>Replaces the content of a version with the file.</summary>
	public Task<ListResponse<Item>> DocumentsVersionsByIdAndVersionPutAsync(string id, string version, string library, Stream file, string file_name,
		CancellationToken cancellation_token = default) =>
		SendForAsync<ListResponse<Item>>(HttpMethod.Put, Path($"documents/{Uri.EscapeDataString(id)}/versions/{Uri.EscapeDataString(version)}", ("library", library)),
			Multipart(file, file_name, null), cancellation_token);

	/// <summary>Profiles a new document with the file.</summary>
	public Task<ListResponse<Item>> DocumentsPostAsync(string library, Stream file, string file_name, DocumentProfile profile, CancellationToken cancellation_token = default) =>
		SendForAsync<ListResponse<Item>>(HttpMethod.Post, Path("documents", ("library", library)), Multipart(file, file_name, profile), cancellation_token);

	/// <summary>Relates a document to others ("library:number" joined by "|").</summary>
	public async Task DocumentsAssociationsByIdPostAsync(string id, string library, string associations, CancellationToken cancellation_token = default)
	{
		// No body is sent; the associations go in the query and are escaped by Path, so
		// "LIB:12|LIB:13" goes out with ":" and "|" percent-encoded.
		using var response = await SendAsync(HttpMethod.Post, Path($"documents/{Uri.EscapeDataString(id)}/associations", ("library", library), ("associations", associations)),
			null, cancellation_token).ConfigureAwait(false);
	}

	public Task<ListResponse<Item>> FormsGetAsync(string library, string? type = null, CancellationToken cancellation_token = default) =>
		GetAsync<ListResponse<Item>>(Path("forms", ("library", library), ("filter", type)), cancellation_token);

	public Task<FormDefinition> FormsProfileByIdGetAsync(string id, string library, CancellationToken cancellation_token = default) =>
		GetAsync<FormDefinition>(Path($"forms/{Uri.EscapeDataString(id)}/profile", ("library", library)), cancellation_token);

	/// <summary>The profile columns of a form by name.</summary>
	public Task<Dictionary<string, ColumnDefinition>> FormsColumnsByIdGetAsync(string id, string library, CancellationToken cancellation_token = default) =>
		GetAsync<Dictionary<string, ColumnDefinition>>(Path($"forms/{Uri.EscapeDataString(id)}/columns", ("library", library)), cancellation_token);

	public Task<ListResponse<LookupItem>> LookupsByIdGetAsync(string id, string library, string? property_name = null, string? key = null, int? start = null, int? max = null,
		string? ascending = null, string? descending = null, string? filter = null, CancellationToken cancellation_token = default) =>
		GetAsync<ListResponse<LookupItem>>(Path($"lookups/{Uri.EscapeDataString(id)}", ("library", library), ("property", property_name), ("key", key),
			("start", start?.ToString()), ("max", max?.ToString()), ("ascending", ascending), ("descending", descending), ("filter", filter)), cancellation_token);

	/// <summary>
	/// Disposes only the HttpClient; the configuration and logger are not disposed.
	/// </summary>
	public void Dispose()
	{
		_http.Dispose();
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Parameters with a null value are skipped, values are escaped but names are not, and "?" is
	/// added only when something remains. Example: ("library","A B") and ("start",null) give
	/// "documents?library=A%20B".
	/// </summary>
	private static string Path(string path, params (string Name, string? Value)[] query)
	{
		var parameters = query.Where(parameter => parameter.Value is not null).Select(parameter => parameter.Name + "=" + Uri.EscapeDataString(parameter.Value!));
		var text = string.Join("&", parameters);
		return text.Length == 0 ? path : path + "?" + text;
	}

	/// <summary>
	/// Serialised with the shared options, so null properties are omitted, and sent as UTF-8
	/// application/json.
	/// </summary>
	private static HttpContent Json<T>(T value) => new StringContent(JsonSerializer.Serialize(value, _json), Encoding.UTF8, "application/json");

	/// <summary>
	/// The profile, when given, goes first as a JSON part named "data", serialised by its runtime
	/// type so a derived profile keeps its extra properties. The file follows as an octet-stream
	/// part named "file", read from the stream's current position when the request is sent.
	/// </summary>
	private static HttpContent Multipart(Stream file, string file_name, object? profile)
	{
		var content = new MultipartFormDataContent();
		if (profile is not null)
		{
			content.Add(new StringContent(JsonSerializer.Serialize(profile, profile.GetType(), _json), Encoding.UTF8, "application/json"), "data");
		}
		var file_content = new StreamContent(file);
		file_content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
		content.Add(file_content, "file", file_name);
		return content;
	}

	private async Task<T> GetAsync<T>(string path, CancellationToken cancellation_token) =>
		await SendForAsync<T>(HttpMethod.Get, path, null, cancellation_token).ConfigureAwait(false);

	private async Task<T> SendForAsync<T>(HttpMethod method, string path, HttpContent? content, CancellationToken cancellation_token)
	{
		using var response = await SendAsync(method, path, content, cancellation_token).ConfigureAwait(false);
		return await ReadAsync<T>(response, cancellation_token).ConfigureAwait(false);
	}

	private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, HttpContent? content, CancellationToken cancellation_token)
	{
		// Disposing the request also disposes its content; the response is returned undisposed for
		// the caller's using.
		using var request = new HttpRequestMessage(method, path) { Content = content };
		foreach (var header in _configuration.Headers)
		{
			// Header format checks are skipped, and a header that cannot go on the request headers
			// is dropped without error.
			request.Headers.TryAddWithoutValidation(header.Key, header.Value);
		}
		_logger.LogDebug("{Method} {Path}", method, path);
		// The call returns once the headers arrive, leaving the body unread so that downloads can
		// be streamed.
		var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellation_token).ConfigureAwait(false);
		if (!response.IsSuccessStatusCode)
		{
			// The body, the status and both header sets are captured before the response is
			// disposed, because nothing can be read from it afterwards.
			var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
			var headers = response.Headers.Concat(response.Content.Headers).ToDictionary(header => header.Key, header => header.Value);
			var status = (int)response.StatusCode;
			response.Dispose();
			var message = $"The HTTP status code of the response was not expected ({status}).";
			ErrorResponse? error = null;
			// A body that is not valid JSON is not an error in itself: the parse exception is
			// discarded and the plain SwaggerException below is thrown instead.
			try
			{
				error = JsonSerializer.Deserialize<ErrorResponse>(text, _json);
			}
			catch (JsonException)
			{
			}
			// Only a body whose Error member is set produces the typed SwaggerException<Error>.
			if (error?.Error is not null)
			{
				throw new SwaggerException<Error>(message, status, text, headers, error.Error);
			}
			throw new SwaggerException(message, status, text, headers);
		}
		return response;
	}

	private static async Task<T> ReadAsync<T>(HttpResponseMessage response, CancellationToken cancellation_token)
	{
		var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
		try
		{
			return JsonSerializer.Deserialize<T>(text, _json)!;
		}
		catch (JsonException exception)
		{
			// Only the response headers are included here, not the content headers, and the
			// JsonException is kept as the inner exception.
			var headers = response.Headers.ToDictionary(header => header.Key, header => header.Value);
			throw new SwaggerException("Could not deserialize the response body.", (int)response.StatusCode, text, headers, exception);
		}
	}
}
