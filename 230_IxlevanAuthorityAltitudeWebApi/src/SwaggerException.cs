namespace Ixlevan.AuthorityAltitude.WebApi;

/// <summary>
/// An unsuccessful reply of the Authority Altitude API (written for the build: ODataQueryClient throws it with the
/// status code, body and headers; the connector (202) catches it).
/// </summary>
public class SwaggerException : Exception
{
    public SwaggerException(string message, int status_code, string? response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception? inner_exception)
        : base(message, inner_exception)
    {
        StatusCode = status_code;
        Response = response;
        Headers = headers;
    }

    public int StatusCode { get; }

    public string? Response { get; }

    public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }
}
