/*
 * Wraps a failed HTTP response as an exception, keeping its status code and using its reason
 * phrase as the message.
 */
using System.Net;

namespace PriraTor.Connectors.Norvetra.Library;

class ApiException : Exception
{
    public ApiException(HttpStatusCode status_code, string? reason_phrase)
    {
        StatusCode = status_code;
        ReasonPhrase = reason_phrase;
    }

    public HttpStatusCode StatusCode { get; }
    public string? ReasonPhrase { get; }

    public override string Message => ReasonPhrase!;
}
