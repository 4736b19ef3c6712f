using System;
using System.Collections.Generic;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// An unsuccessful reply of the Authority API (written for the build, as 230's: the clients throw it with the status code,
    /// body and headers; the purchases connector (247) catches it and shows Response).
    /// </summary>
    public class SwaggerException : Exception
    {
        public SwaggerException(string message, int status_code, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception inner_exception)
            : base(message, inner_exception)
        {
            StatusCode = status_code;
            Response = response;
            Headers = headers;
        }

        public int StatusCode { get; }

        public string Response { get; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }
    }
}
