// Stand-in for the ServiceStack HTTP client (JsonHttpClient, WebServiceException, RouteAttribute), which no registry
// serves for use here. Only the members that 221 (QuabeVex Content Manager connector) calls: JSON GET/POST on a base
// URI, typed requests resolved through their [Route], multipart file posts, basic authentication and extra headers.
// JSON goes through the served ServiceStack.Text serialiser, so the JsConfig settings the callers make apply.
using System.Collections.Specialized;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using ServiceStack.Text;

namespace ServiceStack;

/// <summary>Names the path (with {Property} placeholders) and verbs of a typed request.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RouteAttribute : Attribute
{
    public RouteAttribute(string path) : this(path, null) { }
    public RouteAttribute(string path, string verbs) { Path = path; Verbs = verbs; }
    public string Path { get; }
    public string Verbs { get; }
}

/// <summary>The service's error status, read from an error response body.</summary>
public sealed class ResponseStatus
{
    public string ErrorCode { get; set; }
    public string Message { get; set; }
}

/// <summary>Thrown when the service answers a call with an error status.</summary>
public class WebServiceException : Exception
{
    public WebServiceException(string status_description) : base(status_description) { }

    public int StatusCode { get; set; }
    public string StatusDescription { get; set; }
    public string ResponseBody { get; set; }
    public ResponseStatus ResponseStatus { get; set; }
    public string ErrorCode => ResponseStatus?.ErrorCode ?? StatusDescription;
    public string ErrorMessage => ResponseStatus?.Message ?? StatusDescription;
}

public class JsonHttpClient : IDisposable
{
    private sealed class ErrorBody { public ResponseStatus ResponseStatus { get; set; } }

    public HttpClient HttpClient { get; set; }
    public string BaseUri { get; set; }
    public bool AlwaysSendBasicAuthHeader { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public NameValueCollection Headers { get; } = new();

    public void SetBaseUri(string base_uri) => BaseUri = base_uri;

    public Task<TResponse> GetAsync<TResponse>(string relative_or_absolute_url, CancellationToken token = default)
        => SendAsync<TResponse>(HttpMethod.Get, relative_or_absolute_url, null, token);

    public Task<TResponse> GetAsync<TResponse>(object request_dto, CancellationToken token = default)
        => SendAsync<TResponse>(HttpMethod.Get, ResolveTypedUrl("GET", request_dto), null, token);

    public Task<TResponse> PostAsync<TResponse>(string relative_or_absolute_url, object request, CancellationToken token = default)
        => SendAsync<TResponse>(HttpMethod.Post, relative_or_absolute_url, new StringContent(JsonSerializer.SerializeToString(request, request.GetType()), Encoding.UTF8, "application/json"), token);

    public Task<TResponse> PostFileAsync<TResponse>(string relative_or_absolute_url, Stream file_to_upload, string file_name, string mime_type = null, string field_name = "file", CancellationToken token = default)
    {
        var content = new MultipartFormDataContent();
        var file = new StreamContent(file_to_upload);
        file.Headers.ContentType = new MediaTypeHeaderValue(mime_type ?? "application/octet-stream");
        content.Add(file, field_name, file_name);
        return SendAsync<TResponse>(HttpMethod.Post, relative_or_absolute_url, content, token);
    }

    public Task<TResponse> PostFileWithRequestAsync<TResponse>(string relative_or_absolute_url, Stream file_to_upload, string file_name, object request, string field_name = "upload", CancellationToken token = default)
    {
        var content = new MultipartFormDataContent();
        foreach (var (name, value) in RequestValues(request))
            content.Add(new StringContent(value), name);
        var file = new StreamContent(file_to_upload);
        file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        content.Add(file, field_name, file_name);
        return SendAsync<TResponse>(HttpMethod.Post, relative_or_absolute_url, content, token);
    }

    /// <summary>The request's route path for the verb, its placeholders filled from the request; for GET and DELETE the
    /// request's other set properties follow as the query string.</summary>
    public string ResolveTypedUrl(string http_method, object request_dto)
    {
        var routes = request_dto.GetType().GetCustomAttributes<RouteAttribute>().ToList();
        // This takes the first route whose verbs include the method. A placeholder that no set
        // property fills stays in the path as written, and a request type with no matching [Route]
        // throws. ServiceStack instead picks the route whose placeholders the set properties fill,
        // and it falls back to its predefined reply route for a type with no [Route].
        var route = routes.FirstOrDefault(r => r.Verbs == null || r.Verbs.Split(',').Any(v => v.Trim().Equals(http_method, StringComparison.OrdinalIgnoreCase)))
            ?? throw new InvalidOperationException($"No {http_method} route on {request_dto.GetType().Name}");
        var path = route.Path;
        var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var (name, value) in RequestValues(request_dto))
        {
            var placeholder = "{" + name + "}";
            if (path.Contains(placeholder, StringComparison.OrdinalIgnoreCase))
            {
                path = path.Replace(placeholder, Uri.EscapeDataString(value), StringComparison.OrdinalIgnoreCase);
                used.Add(name);
            }
        }
        if (http_method.Equals("GET", StringComparison.OrdinalIgnoreCase) || http_method.Equals("DELETE", StringComparison.OrdinalIgnoreCase))
        {
            // Query values are written with ToString, so a bool becomes True and a list becomes
            // its type name. ServiceStack writes query values in its JSV text form instead.
            var query = RequestValues(request_dto).Where(p => !used.Contains(p.Name)).Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value)).ToList();
            if (query.Count > 0) path += "?" + string.Join("&", query);
        }
        return path;
    }

    private static IEnumerable<(string Name, string Value)> RequestValues(object request)
    {
        foreach (var property in request.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (property.GetIndexParameters().Length > 0) continue;
            var value = property.GetValue(request);
            if (value == null) continue;
            yield return (property.Name, value.ToString());
        }
    }

    private async Task<TResponse> SendAsync<TResponse>(HttpMethod method, string url, HttpContent content, CancellationToken token)
    {
        HttpClient ??= new HttpClient();
        using var request = new HttpRequestMessage(method, ToAbsolute(url)) { Content = content };
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        if (AlwaysSendBasicAuthHeader && UserName != null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(UserName + ":" + Password)));
        foreach (string key in Headers)
            request.Headers.TryAddWithoutValidation(key, Headers[key]);

        var response = await HttpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            using (response)
            {
                var body = await response.Content.ReadAsStringAsync(token).ConfigureAwait(false);
                ResponseStatus status = null;
                try { status = string.IsNullOrEmpty(body) ? null : JsonSerializer.DeserializeFromString<ErrorBody>(body)?.ResponseStatus; } catch { }
                throw new WebServiceException(response.ReasonPhrase ?? response.StatusCode.ToString())
                {
                    StatusCode = (int)response.StatusCode,
                    StatusDescription = response.ReasonPhrase ?? response.StatusCode.ToString(),
                    ResponseBody = body,
                    ResponseStatus = status,
                };
            }
        }
        // Only HttpResponseMessage is handed back raw, and every other type goes through the JSON
        // deserialiser. ServiceStack also returns the raw body for a string, byte[] or Stream
        // response type.
        if (typeof(TResponse) == typeof(HttpResponseMessage))
            return (TResponse)(object)response;
        using (response)
        {
            var json = await response.Content.ReadAsStringAsync(token).ConfigureAwait(false);
            return JsonSerializer.DeserializeFromString<TResponse>(json);
        }
    }

    private Uri ToAbsolute(string url)
    {
        if (Uri.TryCreate(url, UriKind.Absolute, out var absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            return absolute;
        var base_uri = (BaseUri ?? string.Empty).TrimEnd('/') + "/";
        return new Uri(new Uri(base_uri), url.TrimStart('/'));
    }

    public void Dispose() => HttpClient?.Dispose();
}
