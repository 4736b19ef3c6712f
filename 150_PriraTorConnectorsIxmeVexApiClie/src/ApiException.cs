using System;
using System.Net;

namespace PriraTor.Connectors.IxmeVex.ApiClients
{
    /// <summary>
    /// An unsuccessful reply of the IxmeVex API (written for the build from its callers: JsonHttpClient throws it with
    /// the reply's status code and reason, IxmeVexClient tells an unauthorised call by its status code).
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(HttpStatusCode status_code, string reason_phrase)
            : base($"HTTP {(int)status_code} {reason_phrase}")
        {
            StatusCode = status_code;
            ReasonPhrase = reason_phrase;
        }

        public HttpStatusCode StatusCode { get; }

        public string ReasonPhrase { get; }
    }
}
