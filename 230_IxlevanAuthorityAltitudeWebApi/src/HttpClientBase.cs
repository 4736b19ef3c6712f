/*
 * Base for the typed API clients, holding the factory that supplies their HttpClients. SendAsync
 * makes one request per call with a fresh HttpClient that is disposed when the call ends. It
 * deserializes a 200 reply's JSON body and turns any other status into a SwaggerException carrying
 * the status, body and headers. ODataPath and JsonContent prepare the path and body that callers
 * pass in.
 */
using PriraTor.Connectors.Shared;
using Newtonsoft.Json.Linq;

namespace Ixlevan.AuthorityAltitude.WebApi;

public class HttpClientBase
{
    private readonly IHttpClientFactory _httpClientFactory;

    internal HttpClientBase(IHttpClientFactory http_client_factory)
    {
        _httpClientFactory = http_client_factory;
    }

    /// <summary>
    /// Wraps the factory's synchronous Create in an already completed task.
    /// </summary>
    protected Task<HttpClient> CreateHttpClientAsync(CancellationToken cancellation_token)
    {
        return Task.FromResult(_httpClientFactory.Create());
    }

    /// <summary>
    /// The OData list query of a GET (written for the build, with the accounts-payable clients): the options that are
    /// set, escaped, after the path.
    /// </summary>
    internal static string ODataPath(string path, string? filter, string? orderby, int? top, int? skip)
    {
        // Each option is added only when set, so with no options the path comes back with no '?'.
        // For example, path "bills" with filter "a eq 1" and top 10 gives
        // "bills?$filter=a%20eq%201&$top=10".
        var query = new List<string>();
        if (!string.IsNullOrEmpty(filter)) query.Add("$filter=" + Uri.EscapeDataString(filter));
        if (!string.IsNullOrEmpty(orderby)) query.Add("$orderby=" + Uri.EscapeDataString(orderby));
        if (top.HasValue) query.Add("$top=" + top.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (skip.HasValue) query.Add("$skip=" + skip.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return query.Count == 0 ? path : path + "?" + string.Join("&", query);
    }

    internal static HttpContent JsonContent(object body) =>
        new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");

    /// <summary>
    /// Sends a request of the accounts-payable clients (written for the build): JSON in and out, any status but 200
    /// thrown as a SwaggerException with the body and headers.
    /// </summary>
    internal async Task<T> SendAsync<T>(HttpMethod method, string path, HttpContent? content, CancellationToken cancellation_token)
    {
        using var client = await CreateHttpClientAsync(cancellation_token).ConfigureAwait(false);
        using var request = new HttpRequestMessage(method, path) { Content = content };
        request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

        // ResponseContentRead buffers the whole body before returning, which lets the body be read
        // as a string below for both success and failure.
        using var response = await client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellation_token).ConfigureAwait(false);
        var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
        // Only exactly 200 counts as success; 201 or 204 also throw.
        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            var headers = new Dictionary<string, IEnumerable<string>>();
            foreach (var header in response.Headers) headers[header.Key] = header.Value;
            // Content headers overwrite response headers of the same name.
            foreach (var header in response.Content.Headers) headers[header.Key] = header.Value;
            throw new SwaggerException($"The HTTP status code of the response was not expected ({(int)response.StatusCode}).", (int)response.StatusCode, text, headers, null);
        }

        return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text)!;
    }
}
