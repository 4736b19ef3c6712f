using System.Net;
using PriraTor.Connectors.Leap.ApiClients.Models;

namespace PriraTor.Connectors.Leap.ApiClients;

/// <summary>
/// An unsuccessful reply of the API (written for the build: JsonHttpClient throws it with the status, reason and the
/// error the body held, which may be null; LeapClient turns it into a failed ClientResult).
/// </summary>
public class ApiException : Exception
{
    public ApiException(HttpStatusCode status_code, string? reason_phrase, IErrorResponse? error)
        : base(error?.Message ?? $"{(int)status_code} {reason_phrase}")
    {
        StatusCode = status_code;
        ReasonPhrase = reason_phrase;
        Error = error;
    }

    public HttpStatusCode StatusCode { get; }

    public string? ReasonPhrase { get; }

    public IErrorResponse? Error { get; }
}
