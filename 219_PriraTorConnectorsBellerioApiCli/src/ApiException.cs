/*
 * An exception carrying an HTTP status and reason phrase, with a message that reports the numeric
 * status.
 */
using System;
using System.Net;

namespace PriraTor.Connectors.Bellerio.ApiClients;

public class ApiException : Exception
{
    public HttpStatusCode StatusCode { get; }

    public string ReasonPhrase { get; }

    public ApiException(HttpStatusCode status_code, string reason_phrase)
    {
        StatusCode = status_code;
        ReasonPhrase = reason_phrase;
    }

    /// <summary>
    /// A status of NotFound is shown as 404, because of the int cast.
    /// </summary>
    public override string Message => $"Server returned HTTP status {(int) StatusCode}. Error = {ReasonPhrase}.";
}
