/*
 * Exception types for failed Web API calls: ApiException keeps the status code, reason phrase and
 * raw response body, and ValidationException adds parsed validation details on top.
 */
using System;
using System.Net;

namespace PriraTor.ZenviNix.WebApi
{
    /// <summary>
    /// Exception thrown for HTTP errors.
    /// </summary>
    public class ApiException : Exception
    {
        public HttpStatusCode StatusCode { get; }
        public string ReasonPhrase { get; }
        public string ResponseContent { get; }

        public ApiException(HttpStatusCode status_code, string reason_phrase, string response_content)
        {
            StatusCode = status_code;
            ReasonPhrase = reason_phrase;
            ResponseContent = response_content;
        }

        public override string Message
        {
            get
            {
                // The status code is cast to int, so it prints as 404 rather than NotFound;
                // ResponseContent is kept on the exception but is never part of the message.
                string result = $"Web API request failed.\nStatusCode=[{(int)StatusCode}]";

                // A null or empty reason phrase adds no Error line, so the message is then just
                // two lines.
                if (!string.IsNullOrEmpty(ReasonPhrase))
                    result = result + "\nError=" + ReasonPhrase;

                return result;
            }
        }
    }

    /// <summary>
    /// Exception thrown for HTTP request validation errors.
    /// </summary>
    public class ValidationException : ApiException
    {
        public ValidationProblemDetails ErrorDetails { get; }

        public ValidationException(HttpStatusCode status_code, string reason_phrase, string response_content, ValidationProblemDetails error_details)
            : base(status_code, reason_phrase, response_content)
        {
            ErrorDetails = error_details;
        }
    }
}
