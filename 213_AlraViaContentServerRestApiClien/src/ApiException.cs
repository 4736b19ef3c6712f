using System;
using System.Net;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>Wraps the HTTP response which indicates an error.</summary>
    public class ApiException : Exception
    {
        /// <summary>
        /// Gets the HTTP status code.
        /// </summary>
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets the reason phrase, returned by the server.
        /// </summary>
        public string ReasonPhrase { get; }

        /// <summary>
        /// Gets the error, returned by the server.
        /// </summary>
        public string Error { get; }
       
        /// <summary>
        /// Initializes a new instance of the ApiException class.
        /// </summary>
        /// <param name="status_code">The status code.</param>
        /// <param name="reason_phrase">The reason phrase.</param>
        /// <param name="error">The error.</param>
        public ApiException(HttpStatusCode status_code, string reason_phrase, string error)
        {
            // No message is given to the base constructor; the text comes from the Message
            // override instead.
            StatusCode = status_code;
            ReasonPhrase = reason_phrase;
            Error = error;
        }

        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        public override string Message => $"Server returned HTTP status {(int)StatusCode}. ReasonPhrase = {ReasonPhrase}. Error = {Error}.";
    }
}
