/*
 * Runs an OData GET against a caller-given path and returns the reply as an ApiResponse whose
 * result is a list of raw JObjects. QueryAsync builds the query string from ODataQueryOptions and
 * sends it with an HttpClient from the base class. It then either stream-deserializes a 200 reply
 * through DeserialiseJsonResponse or throws a SwaggerException with the body and the headers
 * collected by ReadHeaders.
 */
using System.Globalization;
using PriraTor.Connectors.Shared;
using Newtonsoft.Json.Linq;

namespace Ixlevan.AuthorityAltitude.WebApi;

public class ODataQueryClient : HttpClientBase
{
    internal ODataQueryClient(IHttpClientFactory http_client_factory) : base(http_client_factory) { }

    public async Task<ApiResponse<IReadOnlyList<JObject>>> QueryAsync(string path, ODataQueryOptions options, CancellationToken cancellation_token)
    {
    
        var urlBuilder_ = new System.Text.StringBuilder();
        urlBuilder_.Append(path);
        // Every option below appends a trailing '&', and the last character is cut afterwards:
        // that removes the final '&', or this '?' when no option is set.
        urlBuilder_.Append('?');
        if (!string.IsNullOrEmpty(options.Filter))
        {
            // EscapeDataString also escapes the '$' of the key, so Filter "x" with Top 5 yields
            // "path?%24filter=x&%24top=5", unlike the literal '$' written by ODataPath.
            urlBuilder_.AppendFormat("{0}={1}&", Uri.EscapeDataString("$filter"), Uri.EscapeDataString(options.Filter));
        }
        if (!string.IsNullOrEmpty(options.OrderBy))
        {
            urlBuilder_.AppendFormat("{0}={1}&", Uri.EscapeDataString("$orderby"), Uri.EscapeDataString(options.OrderBy));
        }
        if (options.Top.HasValue)
        {
            urlBuilder_.AppendFormat("{0}={1}&", Uri.EscapeDataString("$top"), Uri.EscapeDataString(options.Top.Value.ToString(CultureInfo.InvariantCulture)));
        }
        if (options.Skip.HasValue)
        {
            urlBuilder_.AppendFormat("{0}={1}&", Uri.EscapeDataString("$skip"), Uri.EscapeDataString(options.Skip.Value.ToString(CultureInfo.InvariantCulture)));
        }
        urlBuilder_.Length--;
            
        using var client = await CreateHttpClientAsync(cancellation_token).ConfigureAwait(false);
        using var request = new HttpRequestMessage(HttpMethod.Get, urlBuilder_.ToString());
        request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

        // ResponseHeadersRead returns once the headers arrive, so the body is streamed by
        // DeserialiseJsonResponse while the response is still undisposed.
        using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellation_token).ConfigureAwait(false);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await DeserialiseJsonResponse(response).ConfigureAwait(false);
        }
        else
        {
            var headers = ReadHeaders(response);
            var responseText = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // The message shows the status enum name, such as NotFound, while the exception's
            // status argument is the number.
            throw new SwaggerException($"The HTTP status code of the response was not expected ({response.StatusCode}).", (int)response.StatusCode, responseText, headers, null);
        }
    }
    
    
    private static Dictionary<string, IEnumerable<string>> ReadHeaders(HttpResponseMessage response)
    {
        var headers = new Dictionary<string, IEnumerable<string>>();
        
        foreach (var item in response.Headers)
        {
            headers[item.Key] = item.Value;
        }

        // Content headers are added last, so they overwrite response headers of the same name.
        if (response.Content is not null && response.Content.Headers is not null)
        {
            foreach (var item in response.Content.Headers)
            {
                headers[item.Key] = item.Value;
            }
        }

        return headers;
    }
    
    private static async Task<ApiResponse<IReadOnlyList<JObject>>> DeserialiseJsonResponse(HttpResponseMessage response)
    {
        using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        using var streamReader = new StreamReader(stream);
        using var jsonTextReader = new Newtonsoft.Json.JsonTextReader(streamReader);
        var serialiser = Newtonsoft.Json.JsonSerializer.Create();

        // Reads straight from the stream without building a string; field names and Status enum
        // parsing come from ApiResponse's attributes.
        return serialiser.Deserialize<ApiResponse<IReadOnlyList<JObject>>>(jsonTextReader)!;
    }
}

/// <summary>
/// Every member must be named when the record is created, but any may be null; a null or empty
/// Filter or OrderBy is left out of the query.
/// </summary>
public record ODataQueryOptions
{
    public required string Filter { get; init; }
    public required string OrderBy { get; init; }
    public required int? Skip { get; init; }
    public required int? Top { get; init; }
}
