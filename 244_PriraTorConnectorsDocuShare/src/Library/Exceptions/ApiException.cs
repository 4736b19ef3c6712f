/*
 * Exception that carries an HTTP status code and a message; the message defaults to empty and is
 * exposed as both Message and ErrorMessage.
 */
using System;
using System.Net;

namespace PriraTor.Connectors.DocuShare.Library.Exceptions;

internal class ApiException : Exception
{
    public HttpStatusCode StatusCode { get; }

    public string ErrorMessage { get; }

    public ApiException(HttpStatusCode status_code, string error_message = "")
        : base(error_message)
    {
        StatusCode = status_code;
        ErrorMessage = error_message;
    }
}
