using System;
using System.Net;

namespace PriraTor.WebApps.Seedwork.API.ErrorHandling
{
    /// <summary>
    /// Thrown by request handlers to answer with a status code and an optional body;
    /// HttpResponseExceptionFilter turns it into the response.
    /// </summary>
    public class HttpResponseException : Exception
    {
        public HttpResponseException(HttpStatusCode status, object value = null)
            : base(value as string ?? status.ToString())
        {
            Status = (int)status;
            Value = value;
        }

        public int Status { get; }

        public object Value { get; }
    }
}
