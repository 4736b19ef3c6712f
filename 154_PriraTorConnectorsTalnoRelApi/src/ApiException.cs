/*
 * Wraps an unsuccessful HTTP response as an exception, keeping the status code, reason phrase and
 * optional server error text, all fixed at construction.
 */
using System;
using System.Net;

namespace PriraTor.Connectors.TalnoRel.Api;

public class ApiException : Exception
{
    public HttpStatusCode StatusCode { get; }
    public string ReasonPhrase { get; }

    /// <summary>
    /// When null or empty, Message leaves out the API Error part, so a 404 gives 'Server returned
    /// HTTP status 404. HTTP Error = Not Found.'
    /// </summary>
    public string? ApiErrorMessage { get; }

    public ApiException(HttpStatusCode status_code, string reason_phrase, string? api_error_message = null)
    {
        StatusCode = status_code;
        ReasonPhrase = reason_phrase;
        ApiErrorMessage = api_error_message;
    }

    /// <summary>
    /// &lt;inheritdoc /&gt;
    /// </summary>
    public override string Message => string.IsNullOrEmpty(ApiErrorMessage)
        ? $"Server returned HTTP status {(int) StatusCode}. HTTP Error = {ReasonPhrase}."
        : $"Server returned HTTP status {(int) StatusCode}. HTTP Error = {ReasonPhrase}. API Error = {ApiErrorMessage}";
}
