/*
 * Carries an HTTP failure from the service: the status code, the reason phrase (also used as the
 * exception message) and an untyped error payload.
 */
using System;
using System.Net;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Exceptions;

class ApiException : Exception {
    public HttpStatusCode StatusCode { get; }
    public string ReasonPhrase { get; }
    public object Error { get; }

    public ApiException(HttpStatusCode status_code, string reason_phrase, object error)
          : base(reason_phrase) {
        StatusCode = status_code;
        ReasonPhrase = reason_phrase;
        Error = error;
    }
}
