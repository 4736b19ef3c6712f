using System.Net;

namespace PriraTor.Connectors.NetDocuments.ApiClients;

/// <summary>A request the API answered with an unsuccessful status; ApiErrorMessage is the server's own text, if any.</summary>
public class ApiException(HttpStatusCode status_code, string? reason_phrase, string? api_error_message) : Exception
{
    public HttpStatusCode StatusCode { get; } = status_code;

    public string? ReasonPhrase { get; } = reason_phrase;

    public string? ApiErrorMessage { get; } = api_error_message;

    public override string Message => string.IsNullOrEmpty(ApiErrorMessage)
        ? $"{(int)StatusCode} {ReasonPhrase}"
        : $"{(int)StatusCode} {ReasonPhrase}: {ApiErrorMessage}";
}
