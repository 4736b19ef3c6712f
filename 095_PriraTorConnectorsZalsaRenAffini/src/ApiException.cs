/*
 * Exception for an unsuccessful HTTP response that keeps the response's status code and reason
 * phrase.
 */
using System;
using System.Net;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    public class ApiException : Exception
    {
        public HttpStatusCode StatusCode { get; }
        public string ReasonPhrase { get; }

        public ApiException(HttpStatusCode status_code, string reason_phrase)
        {
            StatusCode = status_code;
            ReasonPhrase = reason_phrase;
        }

        public override string Message
        {
            // Built on each read; the status is cast to its number, so NotFound shows as 404.
            get { return $"Server returned HTTP status {(int)StatusCode}. Error = {ReasonPhrase}."; }
        }
    }
}
