// The ECM REST API client that 156 calls, written from its callers: JSON over HTTP to the server URL of the
// connector's settings. Resource paths are the plural resource names under api/ (api/documents/{id}, ...).
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PriraTor.ObjectiveEcmApi.API.Exceptions;
using PriraTor.ObjectiveEcmApi.Authentication;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;

namespace PriraTor.ObjectiveEcmApi;

public partial class EcmHttpClient : IDisposable
{
    /// <summary>
    /// Request bodies leave out null members, so unset options are not sent. Names go camel case
    /// (ParentId becomes parentId), and no $type metadata is written or read.
    /// </summary>
    internal static readonly JsonSerializerSettings JsonSettings = new()
    {
        NullValueHandling = NullValueHandling.Ignore,
        ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
        TypeNameHandling = TypeNameHandling.None
    };

    private readonly ILogger _logger;
    private readonly HttpClient _http;
    private readonly AuthenticationHandler _authentication;

    public EcmHttpClient(ILogger logger, Uri server_url, HttpMessageHandler handler, AuthenticationHandler authentication_handler)
    {
        _logger = logger;
        _http = new HttpClient(handler, true) { BaseAddress = WithSlash(server_url) };
        _authentication = authentication_handler;
        AdvancedSearch = new AdvancedSearchClient(this);
    }

    public Uri BaseAddress => _http.BaseAddress;

    /// <summary>The search endpoint (api/search).</summary>
    public AdvancedSearchClient AdvancedSearch { get; }

    internal static Uri WithSlash(Uri url) => url.AbsoluteUri.EndsWith("/") ? url : new Uri(url.AbsoluteUri + "/");

    /// <summary>
    /// Null or empty values are left out, and values are escaped but names are not. E.g. api/x?a=1
    /// with ("page","0") and ("q","") gives api/x?a=1&amp;page=0.
    /// </summary>
    internal static string Query(string path, params (string Name, string Value)[] parameters)
    {
        var set = parameters.Where(p => !string.IsNullOrEmpty(p.Value)).ToList();

        return set.Count == 0
            ? path
            : path + (path.Contains('?') ? "&" : "?") + string.Join("&", set.Select(p => $"{p.Name}={Uri.EscapeDataString(p.Value)}"));
    }

    /// <summary>
    /// Takes a factory because HttpClient refuses to send one HttpRequestMessage twice, so each
    /// attempt builds and signs a new one. Only the first attempt may retry, and only after a 401
    /// once the handler reports it invalidated its credentials, so there are at most two sends. A
    /// success comes back after its headers only, unread, and the caller must dispose it; any other
    /// status throws ObjectiveServerException.
    /// </summary>
    internal async Task<HttpResponseMessage> SendRawAsync(Func<HttpRequestMessage> make_request, CancellationToken cancellation_token)
    {
        for (var attempt = 0; ; attempt++)
        {
            var request = make_request();

            if (_authentication != null)
            {
                await _authentication.ApplyAsync(request, cancellation_token).ConfigureAwait(false);
            }

            var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellation_token).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized && attempt == 0 && _authentication != null
                && await _authentication.InvalidateAsync(cancellation_token).ConfigureAwait(false))
            {
                response.Dispose();
                continue;
            }

            if (!response.IsSuccessStatusCode)
            {
                var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
                response.Dispose();
                // The server's message comes first; without one, e.g. "404 Not Found".
                var message = ReadErrorMessage(text) ?? $"{(int) response.StatusCode} {response.ReasonPhrase}";
                _logger?.LogDebug("{Method} {Path} failed: {Message}", request.Method, request.RequestUri, message);
                throw new ObjectiveServerException(response.StatusCode, message);
            }

            return response;
        }
    }

    /// <summary>
    /// A JSON object gives its message property, or null if it has none. Text that fails to parse
    /// comes back as it stands, and blank text gives null, so the status line is used.
    /// </summary>
    private static string ReadErrorMessage(string text)
    {
        try
        {
            return string.IsNullOrWhiteSpace(text) ? null : (string) JObject.Parse(text)["message"];
        }
        catch (JsonException)
        {
            return text;
        }
    }

    /// <summary>
    /// A blank response body gives default(T), which is null for the response classes, instead of a
    /// parse error.
    /// </summary>
    internal async Task<T> SendAsync<T>(HttpMethod method, string path, object body = null, CancellationToken cancellation_token = default)
    {
        using var response = await SendRawAsync(() =>
        {
            var request = new HttpRequestMessage(method, path);

            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
            }

            return request;
        }, cancellation_token).ConfigureAwait(false);

        var json = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);

        return string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json, JsonSettings);
    }

    internal Task<T> GetAsync<T>(string path, ExpandOptions expand = null, CancellationToken cancellation_token = default)
        => SendAsync<T>(HttpMethod.Get, Query(path, ("expand", expand?.ToString())), null, cancellation_token);

    /// <summary>Pages through a listing (page and size query parameters) until a page comes back short.</summary>
    internal async IAsyncEnumerable<IPageResult<IList<T>>> PagesAsync<T>(string path, int page_size,
        [EnumeratorCancellation] CancellationToken cancellation_token = default)
    {
        for (var page = 0; ; page++)
        {
            // A blank body becomes a new ResponseList, so the checks below read its defaults.
            var result = await SendAsync<ResponseList<T>>(HttpMethod.Get, Query(path, ("page", page.ToString()), ("size", page_size.ToString())), null, cancellation_token).ConfigureAwait(false)
                         ?? new ResponseList<T>();

            // More pages only follow a full page that still falls short of the total. E.g. size 50
            // and TotalElements 120 give pages of 50, 50 and 20. With a total of exactly 100, page
            // 1 ends the loop because 2*50 is not below 100, which saves a request for an empty
            // page.
            var more = result.Content.Count == page_size && (page + 1) * page_size < result.TotalElements;
            yield return new PageResult<IList<T>> { Content = result.Content, HasMoreItems = more };

            if (!more)
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// The handler goes with the HttpClient; the authentication handler is not disposed here.
    /// </summary>
    public void Dispose() => _http.Dispose();
}

/// <summary>api/search: one page or every page of a search's hits.</summary>
public class AdvancedSearchClient
{
    private readonly EcmHttpClient _client;

    internal AdvancedSearchClient(EcmHttpClient client)
    {
        _client = client;
    }

    /// <summary>
    /// One POST of the options as JSON; a blank body gives null.
    /// </summary>
    public Task<ResponseAdvancedSearch> PostAsync(SearchOptions options, CancellationToken cancellation_token = default)
        => _client.SendAsync<ResponseAdvancedSearch>(HttpMethod.Post, "api/search", options, cancellation_token);

    /// <summary>
    /// Requests ranges by offset, starting at 0 and stepping by page_size, through
    /// options.WithRange.
    /// </summary>
    public async IAsyncEnumerable<IPageResult<ResponseAdvancedSearch>> PostPaginatedAsync(SearchOptions options, int page_size = 50,
        [EnumeratorCancellation] CancellationToken cancellation_token = default)
    {
        for (var start = 0; ; start += page_size)
        {
            var page = options.WithRange(start, page_size);
            var result = await PostAsync(page, cancellation_token).ConfigureAwait(false);
            // Stops on a null or short hit list, at HitCount, or when the next offset reaches a
            // MaxResults above zero. E.g. size 50, HitCount 200, MaxResults 120: the offsets are
            // 0, 50 and 100, and the page at 100 stops because 150 >= 120.
            var more = result?.Hits != null && result.Hits.Count == page.Size && start + page_size < result.HitCount
                       && !(options.MaxResults is > 0 and var max && start + page_size >= max);
            yield return new PageResult<ResponseAdvancedSearch> { Content = result, HasMoreItems = more };

            if (!more)
            {
                yield break;
            }
        }
    }
}
